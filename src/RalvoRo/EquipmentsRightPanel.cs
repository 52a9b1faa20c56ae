/*
 * Drives a search toggle button and forwards category choices from its child category panel. Each
 * click flips the selected state, swaps the button sprite and raises the search event with the new
 * state and a title. The close handlers put the toggle, the category panel or both back to their
 * resting state.
 */
using UnityEngine;
using UnityEngine.UI;
using RalvoRo.UI;
using DG.Tweening;
using RalvoRo.LabFramework;
namespace RalvoRo
{
    public class EquipmentsRightPanel : MonoBehaviour
    {
        public Text title;
        public string searchTitleName;
        public Button searchBtn;
        public Sprite searchBtnNormalSprite;
        public Sprite searchBtnSelectedSprite;
        //类型面板
        public EquipmentsCategoryPanel equipmentsCategoryPanel;



        //按钮选中状态
        private bool searchBtnSelectedState = false;

        //左边面板关闭，传递显示事件
        public CommonEvent2<bool, string> searchButtonClickEvent = new CommonEvent2<bool, string>();
        /// <summary>
        /// Returns the public field, so listeners added through either name land on the same event
        /// object.
        /// </summary>
        public CommonEvent2<bool, string> OnSearchButtonClickEvent
        {
            get { return searchButtonClickEvent; }
        }

        //实验器材分类类型选择
        public CommonEvent1<EquipmentsCategoryPanel.CategorySelectedStruct> OnCategorySelected
        {
            // Gives null when no category panel is assigned, so callers must check before adding
            // listeners.
            get { return equipmentsCategoryPanel ? equipmentsCategoryPanel.OnCategorySelected : null; }
        }


        void Start()
        {
            // With no button assigned, no listener is added and the click handler never runs.
            if (searchBtn != null)
            {
                searchBtn.onClick.AddListener(OnClickSearchButton);
            }
        }


        void OnClickSearchButton()
        {
            // Toggles, so a second click reports false and shows the normal sprite again.
            searchBtnSelectedState = !searchBtnSelectedState;
            searchBtn.image.sprite = searchBtnSelectedState ? searchBtnSelectedSprite : searchBtnNormalSprite;

            // A null or empty searchTitleName falls back to the built-in default title.
            OnSearchButtonClickEvent.Invoke(searchBtnSelectedState, string.IsNullOrEmpty(searchTitleName) ? "器材列表" : searchTitleName);
        }



        /// <summary>
        /// Resets both the search toggle and the category panel, whereas the overload below resets
        /// only one of them.
        /// </summary>
        public void OnCloseEvent()
        {
            searchBtnSelectedState = false;

            searchBtn.image.sprite = searchBtnNormalSprite;

            equipmentsCategoryPanel.OnEquipmentsLeftPanelClose();
        }



        public void OnCloseEvent(bool fromSearch)
        {
            // A close coming from the search side resets only the category panel and leaves the
            // search toggle as it is. Any other close resets just the toggle.
            if (fromSearch)
            {
                equipmentsCategoryPanel.OnEquipmentsLeftPanelClose();
            }
            else
            {
                searchBtnSelectedState = false;
                searchBtn.image.sprite = searchBtnNormalSprite;
            }
        }
    }
}
