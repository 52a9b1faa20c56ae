/*
 * A help window with one toggle tab per subject and a content area that lists the chosen subject's
 * menu buttons. InitMenu creates the tabs under tabTrans in one ToggleGroup, stores each subject's
 * menus by name and selects the first tab. Turning a tab on clears contentTrans and rebuilds it
 * from that tab's menus. SetPutHelp selects the second tab, and the close button closes the window
 * through VLabUIComponent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VLab;
using RalvoRo.UI;
using RalvoRo.LabFramework;

namespace RalvoRo
{
    public class PlayerHelpWnd : UI.VLabWndBase
    {
        [SerializeField]
        private Transform menuTrans;
        [SerializeField]
        private Transform tabTrans;
        [SerializeField]
        private Transform contentTrans;
        [SerializeField]
        private Button btnClose;

        List<PlayerToggleItem> items = new List<PlayerToggleItem>();

        Dictionary<string, SettingHelper.Menu[]> _menus = new Dictionary<string, SettingHelper.Menu[]>();

        protected override void InitWnd()
        {
            base.InitWnd();
        }

        public void InitMenu(SettingHelper.Subject[] subs)
        {
            if (btnClose != null)
            {
                // Removing before adding stops repeated InitMenu calls from stacking close
                // listeners.
                btnClose.onClick.RemoveListener(OnBtnClick);
                btnClose.onClick.AddListener(OnBtnClick);
            }
            for (int i = 0; i < subs.Length; i++)
            {
                PlayerToggleItem item = VLabUIComponent.Instance.LoadUIItem<PlayerToggleItem>("PlayerHelperToggleItem", tabTrans);
                item.SetData(subs[i].Name, tabTrans.GetComponent<ToggleGroup>());
                if (subs[i].Menus != null)
                {
                    // Dictionary.Add throws on a repeated subject name. A subject with null Menus
                    // still gets a tab, but selecting it only empties the content.
                    _menus.Add(subs[i].Name, subs[i].Menus);
                }
                // The lambda captures this iteration's item, so each tab rebuilds the content for
                // its own name. Turning a tab off does nothing.
                item.ItemClick = (bool isOn) =>
                {
                    if (isOn)
                    {
                        AddMenus(item.ItemName);
                    }
                };
                items.Add(item);
            }
            if (items.Count > 0)
            {
                items[0].SetSelect(true);
            }
        }


        void AddMenus(string itemName)
        {

            U3DUtil.DestroyAllChild(contentTrans.gameObject, false);


            SettingHelper.Menu[] menus = null;
            if (_menus.TryGetValue(itemName, out menus))
            {
                foreach (var menu in menus)
                {
                    SettingMenuBaseItem item = VLabUIComponent.Instance.LoadUIItem<SettingMenuBaseItem>("PlayerHelperBtnItem", contentTrans);
                    item.InitItem(menu.Name, menu.Resource);
                    item.SetImgNativeSize();
                }
            }
        }

        private void OnBtnClick()
        {
            CloseSelf();
        }

        public void SetPutHelp()
        {
            if (items.Count > 1)
            {
                items[1].SetSelect(true);
            }
        }

        void CloseSelf()
        {
            VLabUIComponent.Instance.CloseWnd<PlayerHelpWnd>();
        }

        protected override bool IsPointerOn(Vector3 pos)
        {
            // The hit test covers the whole window rect, seen through the UI3Dto2D camera.
            return U3DUtil.IsPointerOnUI(pos, transform as RectTransform, LabCameraMgr.Instance.GetCamera(LabFramework.LabCameraType.UI3Dto2D).CameraObject);
        }
    }
}
