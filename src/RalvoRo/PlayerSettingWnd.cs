/*
 * A player settings popup anchored at its parent's bottom-right corner. InitWnd(Transform) builds
 * the general menu rows and an optional help row under _menuRect, gives each row a background by
 * its position, then sizes and places the window. A press of either mouse button outside both this
 * window and toggleTransform closes it and destroys the blocker object, and OnClose invokes
 * wndClose. The static InitClassifyMenus builds setting rows under another transform, filtered by
 * tag and by the player's display settings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LabFramework;
using VLab;
using RalvoRo.UI;
using RalvoRo.LabFramework;

namespace RalvoRo
{
    public class PlayerSettingWnd : UI.VLabWndBase
    {
        /// <summary>
        /// _menuWidth sizes the divider lines. _height starts at 34 and grows by 44 per row and 1
        /// per divider: three general rows plus help give 34 + 3*44 + 1 + 44 = 211.
        /// </summary>
        private float _menuWidth = 196;
        private float _height = 34;

        [SerializeField]
        private RectTransform _menuRect;

        private Vector2 wndPos;

        public UnityEngine.Events.UnityAction wndClose;

        List<SettingMenuBaseItem> items = new List<SettingMenuBaseItem>();

        public Transform toggleTransform;

        public void InitWnd(Transform trans)
        {
            // InitMenus must run first, because SetPos reads _height, which is final only after
            // every row is added.
            InitMenus();
            SetPos(trans);
        }

        private void SetPos(Transform trans)
        {
            RectTransform rect = GetComponent<RectTransform>();
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _height);
            Vector2 pos = (trans as RectTransform).anchoredPosition;
            wndPos = new Vector2(-42, 112);
            // Anchor (1,0) is the parent's bottom-right corner; the window is then offset 42 left
            // and 112 up from it.
            rect.anchorMin = Vector2.right;
            rect.anchorMax = Vector2.right;
            rect.anchoredPosition = wndPos;
        }

        private void InitMenus()
        {
            // Entry 1 is read as the general menus and entry 2 as the help entry; a shorter array
            // skips those parts.
            var setting = SettingHelper.Instance.SettingConfigs.Settings;
            // 常规菜单
            if (setting.Length > 1 && setting[1].Menus != null)
            {
                var menus = setting[1].Menus;
                // When XianShiGuanChaChuangKou is off, the first menu whose Name equals the
                // literal is dropped from a copy; the configured array is left as it is.
                if (!LabModelInstance.Instance.settingModelInstance.XianShiGuanChaChuangKou)
                {
                    var lstMenus = new List<SettingHelper.Menu>(menus)
                    {

                    };
                    foreach (var lstMenu in lstMenus)
                    {
                        if (lstMenu.Name == "观察窗口")
                        {
                            lstMenus.Remove(lstMenu);
                            // Breaking right after Remove keeps the foreach from throwing on a
                            // list changed during enumeration.
                            break;
                        }
                    }

                    menus = lstMenus.ToArray();
                }
                AddGeneralMenu(menus);
            }
            if (setting.Length > 2)
            {
                AddHelpMenu(setting[2]);
            }
            // Backgrounds go by position: a single row gets the fully rounded image; otherwise the
            // last row gets the bottom-rounded image and every other row the default. With zero
            // rows nothing is loaded.
            int count = items.Count;
            if (count == 1)
            {
                //全圆角
                string png = Application.streamingAssetsPath + "/UITextures/PlayerMenuSettingUI/allCircle.png";
                var texture = UnityHelper.LoadSpriteFromFile(png, 20, 20);
                items[0].SetSprite(texture);
                return;
            }
            for (int i = 0; i < count; i++)
            {
                // The first row and the middle rows load the same 218 by 46 image; only the last
                // row differs.
                if (i == 0)
                {
                    string png = Application.streamingAssetsPath + "/UITextures/PlayerMenuSettingUI/icon_tick_nor_bg.png";
                    //默认小图
                    var texture = UnityHelper.LoadSpriteFromFile(png, 218, 46);
                    items[i].SetSprite(texture);
                }
                else if (i == count - 1)
                {
                    string png = Application.streamingAssetsPath + "/UITextures/PlayerMenuSettingUI/downCircle.png";
                    //下节点圆角
                    var texture = UnityHelper.LoadSpriteFromFile(png, 20, 20);
                    items[i].SetSprite(texture);
                }
                else
                {
                    string png = Application.streamingAssetsPath + "/UITextures/PlayerMenuSettingUI/icon_tick_nor_bg.png";
                    //默认小图
                    var texture = UnityHelper.LoadSpriteFromFile(png, 218, 46);
                    items[i].SetSprite(texture);
                }
            }

        }

        private void AddHelpMenu(SettingHelper.Setting setting)
        {
            // A divider goes above the help row. Clicking the row opens PlayHelpWnd placed from
            // this window's parent, makes it the editor's current window and records an event.
            AddLine();
            var item = VLabUIComponent.Instance.LoadUIItem<SettingBtnMenu>("PlayerSettingBtnWithIconItem", _menuRect);
            item.InitItem(setting.Name, setting.Resource);
            item.InitTag(-1);
            item.BtnClick = delegate ()
            {
                VLabUIComponent.Instance.OpenWnd<PlayHelpWnd>().SetPos(this.transform.parent);
                VLabEditor.Instance.SetCurrentWnd("PlayHelpWnd");
                VellaVel.AddEvent("playbackmode001006022");//埋点 播放器使用帮助按钮
            };
            _height += 44;
            items.Add(item);
        }

        /// <summary>
        /// The rows, under the menu, of the subjects' display settings with one of the tags; the
        /// bottom bar's discipline panels are made so.
        /// </summary>
        internal static void InitClassifyMenus(Transform menuRect, params int[] tags)
        {
            List<MenuNode> lstMenu;
            // Only nodes stored under key 3 are used; each whose nodeTag appears in tags goes on
            // to the display-setting filter. With no tags, or no entry under that key, nothing is
            // added.
            if (SettingHelper.Instance.LevelMenuNodes.TryGetValue(3, out lstMenu))
            {
                foreach (var menu in lstMenu)
                {
                    if (System.Array.IndexOf(tags, menu.nodeTag) >= 0)
                    {
                        InitClassifyMenu(menu, menuRect);
                    }
                }
            }
        }

        private static void InitClassifyMenu(MenuNode menuNode, Transform menuRect)
        {
            // Each listed tag is tied to one boolean of the player's setting model and is added
            // only when that boolean is true. Any other tag, such as 13 to 18, adds nothing.
            switch (menuNode.nodeTag)
            {
                case 5:
                    if (LabModelInstance.Instance.settingModelInstance.PlayerXianShiDaoXianDianLiu)
                        AddMenu(menuNode, menuRect);
                    break;
                case 6:
                    if (LabModelInstance.Instance.settingModelInstance.PlayerXianShiJiaoDu)
                        AddMenu(menuNode, menuRect);
                    break;
                case 7:
                    if (LabModelInstance.Instance.settingModelInstance.PlayerXianShiFanSheGuangXian)
                        AddMenu(menuNode, menuRect);
                    break;
                case 8:
                    if (LabModelInstance.Instance.settingModelInstance.PlayerXianShiGuangLuFangXiang)
                        AddMenu(menuNode, menuRect);
                    break;
                case 9:
                    if (LabModelInstance.Instance.settingModelInstance.PlayerXianShiDianChangXian)
                        AddMenu(menuNode, menuRect);
                    break;
                case 10:
                    if (LabModelInstance.Instance.settingModelInstance.PlayerXianShiDengShiXian)
                        AddMenu(menuNode, menuRect);
                    break;
                case 11:
                    if (LabModelInstance.Instance.settingModelInstance.PlayerXianShiCiGanXian)
                        AddMenu(menuNode, menuRect);
                    break;
                case 12:
                    if (LabModelInstance.Instance.settingModelInstance.PlayerKongQiZuLi)
                        AddMenu(menuNode, menuRect);
                    break;
                case 19:
                    if (LabModelInstance.Instance.settingModelInstance.PlayerZhongLiJiaSuDu)
                        AddMenu(menuNode, menuRect);
                    break;
                case 20:
                    if (LabModelInstance.Instance.settingModelInstance.PlayerXianShiHuaXueFangChengShi)
                        AddMenu(menuNode, menuRect);
                    break;
                case 21:
                    if (LabModelInstance.Instance.settingModelInstance.PlayerXianShiMoEr)
                        AddMenu(menuNode, menuRect);
                    break;
                case 22:
                    if (LabModelInstance.Instance.settingModelInstance.PlayerXianShiNongDu)
                        AddMenu(menuNode, menuRect);
                    break;
                case 23:
                    if (LabModelInstance.Instance.settingModelInstance.PlayerXianShiTiJi)
                        AddMenu(menuNode, menuRect);
                    break;
                case 24:
                    if (LabModelInstance.Instance.settingModelInstance.PlayerXianShiWenDu)
                        AddMenu(menuNode, menuRect);
                    break;
                case 25:
                    if (LabModelInstance.Instance.settingModelInstance.PlayerXianShiZhiLiang)
                        AddMenu(menuNode, menuRect);
                    break;
            }
        }

        private static void AddMenu(MenuNode menu, Transform menuRect)
        {
            // Rows are built only for types "toggle" and "toggleAndSwitch", which share the toggle
            // prefab, and "spinner". Unlike the instance rows, these change neither _height nor
            // items.
            if (menu.type == "toggle" || menu.type=="toggleAndSwitch")
            {
                var item = VLabUIComponent.Instance.LoadUIItem<SettingMenuBaseItem>("PlayerSettingToggleWithIconItem", menuRect);
                item.InitItem(menu.displayName, menu.resources);
                item.InitTag(menu.nodeTag);
            }
            else if (menu.type == "spinner")
            {
                var item = VLabUIComponent.Instance.LoadUIItem<SettingMenuBaseItem>("PlayerSettingSpinnerWithIconItem", menuRect);
                item.InitItem(menu.displayName, menu.resources);
                item.InitTag(menu.nodeTag);
            }
        }

        private void AddGeneralMenu(SettingHelper.Menu[] menus)
        {
            foreach (var menu in menus)
            {
                var item = VLabUIComponent.Instance.LoadUIItem<SettingMenuBaseItem>("PlayerSettingToggleWithIconItem", _menuRect);
                item.InitItem(menu.Name, menu.Resource);
                // Only toggle rows get a tag, parsed from the menu's Tag string; int.Parse throws
                // on a null or non-numeric Tag. Every row adds 44 to the height, whatever its
                // type.
                if (menu.MenuType == "toggle")
                {
                    item.InitTag(int.Parse(menu.Tag));
                }
                _height += 44;
                items.Add(item);
            }
        }

        private void AddLine()
        {
            var line = VLabUIComponent.Instance.LoadUIItem("PlayerSettingLineItem", _menuRect);
            // The divider is stretched to the menu width and adds 1 to the height.
            line.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _menuWidth);
            _height += 1;
        }

        public void ResetScale(float scale)
        {
            // Only X and Y are scaled; Z keeps its value.
            transform.SetLocalScaleX(scale);
            transform.SetLocalScaleY(scale);
        }

        protected override void OnClose()
        {
            // Lets the code that opened the window react to its closing, when a callback has been
            // set.
            if (wndClose != null)
            {
                wndClose();
            }
        }
        private void Update()
        {
            // Checked every frame: a left or right press outside the window closes it.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                Vector3 mousePos = Input.mousePosition;
                if (!IsPointerOn(mousePos))
                {
                    CloseSelf();
                }
            }
        }

        void CloseSelf()
        {
            // The shared blocker object is destroyed before the window is closed.
            VLabWndHelper.DestroyBlockerGameObject();
            VLabUIComponent.Instance.CloseWnd<PlayerSettingWnd>();
        }

        protected override bool IsPointerOn(Vector3 pos)
        {
            bool isOn = false;
            var cam = LabCameraMgr.Instance.GetCamera(LabFramework.LabCameraType.UI3Dto2D).CameraObject;
            // toggleTransform also counts as inside, so a press on it is not taken as an outside
            // click in Update. Both tests use the UI3Dto2D camera.
            if (U3DUtil.IsPointerOnUI(pos, toggleTransform as RectTransform, cam))
            {
                isOn = true;
            }
            else
            {
                isOn = U3DUtil.IsPointerOnUI(pos, transform as RectTransform, cam);
            }
            return isOn;
        }
    }
}
