/*
 * Drives a menu-bar button that opens and closes its submenu panel while keeping the other menus
 * closed. Every BtnMenu joins one static list in Start, and opening one menu closes the rest. The
 * IsSubMenuOpen setter also swaps the button image between the hover sprite and a transparent one.
 * On frames with a key press, hotkey checks are handed to the submenu items. Subclasses can hook
 * WillOpenSubMenu and WillCloseSubMenu and override DoOnClick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RalvoRo
{
    public class BtnMenu : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Button Btn;
        public Text BtnText;
        public int Group; // 属于第几组
        public Transform SubMenuParent;
        public BtnSubMenu[] SubMenus;
        public string Text;

        public bool EnableHotKey;
        public KeyCode HotKey;
        public bool HotKeyShift;
        public bool HotKeyCtrl;
        public bool HotKeyAlt = true;

        public Sprite SprPointerEnter; // 指针悬停时的图标

        public bool IsSubMenuOpen { 
            get { return m_bOpenSubMenu; }
            // Opening shows SprPointerEnter at full alpha, or only logs if the image or sprite is
            // missing. Closing clears the sprite and makes the image transparent, which needs
            // m_btnImage from Start.
            set {
                m_bOpenSubMenu = value;
                if (m_bOpenSubMenu)
                {
                    if (m_btnImage != null && SprPointerEnter != null)
                    {
                        m_btnImage.sprite = SprPointerEnter;
                        UGUIUtil.SetImageAlpha(m_btnImage, 1f);
                        return;
                    }
                    else
                        U3DUtil.PrintDebugData("BtnMenu OnPointerExit " +
                        "Image or SprPointerEnter NULL!");
                }
                else
                {
                    m_btnImage.sprite = null;
                    UGUIUtil.SetImageAlpha(m_btnImage, 0f);
                }
            }
        }

        /// <summary>
        /// Static and shared by all menus in all scenes; destroyed menus leave it when a new one joins.
        /// </summary>
        private static List<BtnMenu> m_btnMenuGroup = new List<BtnMenu>(); // 此组菜单的引用
        private Image m_btnImage;
        [SerializeField]
        private bool m_bOpenSubMenu;
        public static void CloseAllMenus()
        {
            foreach (var v in m_btnMenuGroup)
            {
                // Setting the flag first resets the icon even for a menu with no submenu panel,
                // where CloseSubMenu returns early.
                v.IsSubMenuOpen = false; // 关闭子菜单后，图标恢复初始
                v.CloseSubMenu();
            }
        }

        /// <summary>
        /// Resets the icons of all other menus without hiding their panels or calling their close
        /// hooks.
        /// </summary>
        public static void ChangeAllMenuToNormal(BtnMenu self)
        {
            foreach (var v in m_btnMenuGroup)
            {
                if (v != self) // 除了自己以外，都关闭图标
                {
                    v.IsSubMenuOpen = false;
                }    
            }
        }

        protected virtual void Start()
        {
            SetMenuText();
            BindEvents();

            // The image is fetched only here, so IsSubMenuOpen and the pointer handlers rely on
            // Start having run.
            m_btnImage = GetComponent<Image>();
            m_btnMenuGroup.RemoveAll(v => v == null);
            if (!m_btnMenuGroup.Contains(this))
                m_btnMenuGroup.Add(this);
            // The panel starts hidden; the serialized open flag is not changed here.
            SubMenuParent.gameObject.SetActive(false);
        }

        public virtual void Update()
        {
            DoSubMenuHotKey();
        }

        private void BindEvents()
        {
            if (Btn != null)
                Btn.onClick.AddListener(BtnClick);
            else
                U3DUtil.PrintDebugData("BtnMenu BindEvents() Btn NULL! ");
        }

        protected virtual void DoOnClick()
        {
            // 关闭子菜单，相应事件，触发图片变化
            if (IsSubMenuOpen) // 如果自己已经是开的，就关掉它
            {
                CloseSubMenu();
                return;
            }

            // The flag is known to be false at this point, so this always opens: it sets the hover
            // icon, shows the panel and closes every other menu.
            IsSubMenuOpen = !IsSubMenuOpen;
            OpenSubMenu(IsSubMenuOpen); // 打开自己的子菜单

        }

        private void BtnClick()
        {
            DoOnClick();
        }

        public void SetMenuText()
        {
            if (BtnText)
            {
                if (Text != "")
                {
                    // With a hotkey, the KeyCode name is added in brackets, so Text "File" with
                    // HotKey F gives "File(F)".
                    if (EnableHotKey)
                        BtnText.text = String.Format("{0}({1})", Text, HotKey);
                    else
                        BtnText.text = String.Format("{0}", Text);
                }
                else
                    U3DUtil.PrintDebugData("BtnMenu SetMenuText() Text not set! ");
            }
            else
                U3DUtil.PrintDebugData("BtnMenu SetMenuText() BtnText NULL! ");
                
        }

        private void DoHotkey()
        {
            if (!EnableHotKey)
                return;

            if (!Input.GetKeyDown(HotKey))
                return;

            if (HotKeyShift)
            {
                if (!Input.GetKey(KeyCode.RightShift) && !Input.GetKey(KeyCode.LeftShift))
                    return;
            }

            if (HotKeyCtrl)
            {
                if (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl))
                    return;
            }

            if (HotKeyAlt)
            {
                if (!Input.GetKey(KeyCode.LeftAlt) && !Input.GetKey(KeyCode.RightAlt))
                    return;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!IsSubMenuOpen)  // 如何按钮已打开，鼠标移开后不要改变图标
            {
                m_btnImage.sprite = null;
                UGUIUtil.SetImageAlpha(m_btnImage, 0f);
            } 
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hover always shows the highlight, even on a closed menu; OnPointerExit removes it
            // again unless the submenu is open.
            if (m_btnImage != null && SprPointerEnter != null)
            {
                m_btnImage.sprite = SprPointerEnter;
                UGUIUtil.SetImageAlpha(m_btnImage, 1f);
                return;
            }
            else
                U3DUtil.PrintDebugData("BtnMenu OnPointerExit " +
                    "Image or SprPointerEnter NULL!");
        }

        private void OpenSubMenu(bool bOpen)
        {
            if (SubMenuParent == null)
            {
                U3DUtil.PrintDebugData("BtnMenu OpenSubMenu() SubMenu NULL!");
                return;
            }

            SubMenuParent.gameObject.SetActive(bOpen);

            if (bOpen)
            {
                WillOpenSubMenu();
            }
            else
            {
                WillCloseSubMenu();
            }


            // 对组里面的所有菜单进行判断
            foreach (BtnMenu v in m_btnMenuGroup)
            {
                if (v == this)
                    continue;

                // Each other menu goes through CloseSubMenu, so its flag, icon and
                // WillCloseSubMenu hook are reset even if it was already closed.
                v.CloseSubMenu();
            }
        }

        /// <summary>
        /// Empty hooks for subclasses: OpenSubMenu calls them after showing or hiding the panel,
        /// and CloseSubMenu calls the close hook before hiding it.
        /// </summary>
        public virtual void WillOpenSubMenu()
        {

        }

        public virtual void WillCloseSubMenu()
        {

        }

        private void CloseSubMenu()
        {
            if(SubMenuParent == null)
            {
                U3DUtil.PrintDebugData("BtnMenu OpenSubMenu() SubMenu NULL!");
                return;
            }
            IsSubMenuOpen = false; // 关闭后，图标恢复初始
            WillCloseSubMenu();
            SubMenuParent.gameObject.SetActive(false);
        }

        private void DoSubMenuHotKey()
        {
            // Frames without a new key press skip the loop; SubMenus has to be assigned, since the
            // loop reads its length.
            if (!Input.anyKeyDown)
                return;

            for (int i = 0; i < SubMenus.Length; i++)
            {
                SubMenus[i].DoHotKey();
            }
        }
    }

}
