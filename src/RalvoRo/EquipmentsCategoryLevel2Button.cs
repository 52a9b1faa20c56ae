/*
 * A second-level category button that flips its own Category.Selected on click and then raises
 * buttonClickEvent. The icon is loaded from Resources under IconPath plus the category's Icon
 * name. It is loaded again only on the first assignment or when that name changes. The background
 * uses the normal, hover or selected sprite, and hover only applies while the category is not
 * selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RalvoRo
{
    [RequireComponent(typeof (Image))]
    public class EquipmentsCategoryLevel2Button : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler,
        IPointerClickHandler, IPointerExitHandler, IPointerUpHandler
    {
        /// <summary>
        /// For example, an Icon of "Glass" loads "UITextures/EquipmentsCategory/Glass".
        /// </summary>
        private static readonly string IconPath = "UITextures/EquipmentsCategory/";

        public Sprite normalSprite;
        public Sprite hoverSprite;
        public Sprite selectedSprite;
        public string defaultText;
        public Color defaultTextColor;

        public CommonEvent1<EquipmentsCategoryUIHelper.Category> buttonClickEvent = new CommonEvent1<EquipmentsCategoryUIHelper.Category>();

        protected Image bg;
        protected Image icon;
        protected Text displayName;
        private EquipmentsCategoryUIHelper.Category category;

        public EquipmentsCategoryUIHelper.Category Category
        {
            get { return category; }
            set
            {
                if (value == null)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    gameObject.SetActive(true);
                    if (icon != null)
                    {
                        // Loads on the first assignment. After that it loads only when the name
                        // differs and is not null, so a null Icon keeps the earlier sprite.
                        if (category == null)
                        {
                            if (value.Icon != null)
                            {
                                icon.sprite = Resources.Load<Sprite>(IconPath + value.Icon);
                            }
                        }
                        else if (category.Icon != value.Icon && value.Icon != null)
                        {
                            icon.sprite = Resources.Load<Sprite>(IconPath + value.Icon);
                        }
                    }
                }

                category = value;
                // Also runs for a null value, where ResetTextAndBg returns at once.
                ResetTextAndBg();
            }
        }

        void Awake()
        {
            bg = GetComponent<Image>();
            // Child objects named "Icon" and "DisplayName" are required.
            icon = transform.Find("Icon").GetComponent<Image>();
            displayName = transform.Find("DisplayName").GetComponent<Text>();
            if (displayName != null)
            {
                displayName.color = defaultTextColor;
            }
            ResetTextAndBg();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // A selected button keeps its selected sprite while hovered.
            if (category != null && !category.Selected && bg != null && hoverSprite != null)
            {
                bg.sprite = hoverSprite;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (category != null && !category.Selected && bg != null && normalSprite != null)
            {
                bg.sprite = normalSprite;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (category == null)
            {
                return;
            }
            // For example, a Selected of false becomes true, the selected sprite is shown, and
            // then listeners are told.
            category.Selected = !category.Selected;
            if (bg != null && selectedSprite != null)
            {
                bg.sprite = category.Selected ? selectedSprite : normalSprite;
            }
            buttonClickEvent.Invoke(category);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Does nothing until a category is assigned. Otherwise it syncs the background to Selected
        /// and shows DisplayName, or an empty string when it has none.
        /// </summary>
        private void ResetTextAndBg()
        {
            if (category == null)
            {
                return;
            }
            if (bg != null && normalSprite != null && selectedSprite != null)
            {
                bg.sprite = category.Selected ? selectedSprite : normalSprite;
            }
            if (displayName != null)
            {
                displayName.text = string.IsNullOrEmpty(category.DisplayName) ? "" : category.DisplayName;
            }
        }

        public void ResetBg()
        {
            if (category == null)
            {
                return;
            }
            if (bg != null && normalSprite != null && selectedSprite != null)
            {
                bg.sprite = category.Selected ? selectedSprite : normalSprite;
            }
        }
    }
}
