/*
 * A bottom-menu button whose label and normal, hover and pressed sprites are set by Init according
 * to its menu type; the sprites come from a BottomMenuItemImage component on the same object. A
 * click is ignored while the item is being dragged. Otherwise the click clears the current
 * observed item and then opens or closes the settings window for its type. A new window is placed
 * above the button by SetWndPos, which turns the button's screen position into normalized anchors
 * and keeps the window within the right and bottom edges of the screen.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RalvoRo.LabFramework;

namespace RalvoRo.UI
{
    public class BottomMenuItem : MonoBehaviour, IWndMirror
    {
        [SerializeField] private Text itemName;
        [SerializeField] private Image itemImg;
        [SerializeField] private Button btn;

        /// <summary>
        /// Set by Init and read by OnClickBtn to pick which settings window to toggle.
        /// </summary>
        private BottomMenuItemType menuType;
        private RectTransform rectTrans;
        private bool isOpen = false;
        private BottomMenuItemImage BottomMenuItemImage;
        private BottomMenuItemDrag menuItemDrag;
        
        void Start()
        {
            // RemoveAllListeners drops only listeners added from script, so after this OnClickBtn
            // is the only scripted handler. menuItemDrag is also set here, and OnClickBtn relies
            // on Start having run.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(OnClickBtn);
            rectTrans = GetComponent<RectTransform>();
            menuItemDrag = GetComponent<BottomMenuItemDrag>();
        }

        public void Init(BottomMenuItemType type)
        {
            menuType = type;

            // The sprite source is fetched here rather than in Start, so Init works even if it is
            // called before Start.
            BottomMenuItemImage = GetComponent<BottomMenuItemImage>();
            SpriteState ss = new SpriteState();
            switch (menuType)
            {
                case BottomMenuItemType.Chemistry:
                    itemName.text = "化学设置";
                    itemImg.sprite = BottomMenuItemImage.chemistry_Normal;
                    ss.highlightedSprite = BottomMenuItemImage.chemistry_Hover;
                    ss.pressedSprite = BottomMenuItemImage.chemistry_Press;
                    break;
                case BottomMenuItemType.Electromagnetism:
                    itemName.text = "电磁设置";
                    itemImg.sprite = BottomMenuItemImage.electromagnetism_Normal;
                    ss.highlightedSprite = BottomMenuItemImage.electromagnetism_Hover;
                    ss.pressedSprite = BottomMenuItemImage.electromagnetism_Press;
                    break;
                case BottomMenuItemType.Lighting:
                    itemName.text = "光影设置";
                    itemImg.sprite = BottomMenuItemImage.lighting_Normal;
                    ss.highlightedSprite = BottomMenuItemImage.lighting_Hover;
                    ss.pressedSprite = BottomMenuItemImage.lighting_Press;
                    break;
                case BottomMenuItemType.Mechanics:
                    itemName.text = "力学设置";
                    itemImg.sprite = BottomMenuItemImage.mechanics_Normal;
                    ss.highlightedSprite = BottomMenuItemImage.mechanics_Hover;
                    ss.pressedSprite = BottomMenuItemImage.mechanics_Press;
                    break;
                // Time and Trajectory only get a label, so itemImg keeps its current sprite and
                // the button gets an empty SpriteState with no hover or pressed sprites.
                case BottomMenuItemType.Time:
                    itemName.text = "时间控制";
                    break;
                case BottomMenuItemType.Trajectory:
                    itemName.text = "运动轨迹";
                    break;
            }

            itemImg.SetNativeSize();
            btn.spriteState = ss;
            ((Transform)GetComponent<RectTransform>()).SetAsFirstSibling();
            name = itemName.text;
        }

        private void OnClickBtn()
        {
            // This stops the end of a drag from also counting as a click.
            if (menuItemDrag.IsDragging)
            {
                return;
            }

            MonoSingleton<VLabEditor>.Instance.RemoveCurrentObserveItemAndAutoClose();
            var cam = Singleton<LabCameraMgr>.Instance.GetCamera(LabCameraType.ObserveThingCamera);
            
            isOpen = !isOpen;
            switch (menuType)
            {
                case BottomMenuItemType.Chemistry:
                    LabSettingWnd wnd;
                    wnd = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<LabSettingWnd>();
                    // Chemistry and Electromagnetism share LabSettingWnd. The window closes only
                    // if it is already open for this same type; if none is open, or it is open for
                    // the other type, it is opened and initialized with this type.
                    if (wnd && wnd.WndType == BottomMenuItemType.Chemistry)
                    {
                        MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
                    }
                    else
                    {
                        wnd = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<LabSettingWnd>();
                        wnd.Init(BottomMenuItemType.Chemistry);
                        // The button's world position is converted to screen pixels with the
                        // observe-thing camera, and the window is placed 50 reference pixels above
                        // that point.
                        SetWndPos(wnd.gameObject, cam.CameraObject.WorldToScreenPoint(btn.transform.position), new Vector2(0, 50));
                        MonoSingleton<VLabEditor>.Instance.SetCurrentWnd(nameof(LabSettingWnd));
                    }
                    break;
                case BottomMenuItemType.Electromagnetism:
                    wnd = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<LabSettingWnd>();
                    if (wnd && wnd.WndType == BottomMenuItemType.Electromagnetism)
                    {
                        MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
                    }
                    else
                    {
                        wnd = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<LabSettingWnd>();
                        wnd.Init(BottomMenuItemType.Electromagnetism);
                        SetWndPos(wnd.gameObject, cam.CameraObject.WorldToScreenPoint(btn.transform.position), new Vector2(0, 50));
                        MonoSingleton<VLabEditor>.Instance.SetCurrentWnd(nameof(LabSettingWnd));
                    }
                    break;
                case BottomMenuItemType.Lighting:
                    LightUISetting lightwnd;
                    lightwnd = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<LightUISetting>();
                    if (lightwnd)
                    {
                        MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
                    }
                    else
                    {
                        lightwnd = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<LightUISetting>();
                        // A bottom-center pivot puts the lighting window's bottom edge, centered,
                        // on the anchor point that SetWndPos sets. The other windows keep their
                        // prefab pivot.
                        lightwnd.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0);
                        SetWndPos(lightwnd.gameObject, cam.CameraObject.WorldToScreenPoint(btn.transform.position),
                            new Vector2(0, 50));
                        MonoSingleton<VLabEditor>.Instance.SetCurrentWnd(nameof(LightUISetting));
                    }
                    break;
                case BottomMenuItemType.Mechanics:
                    LabMechanicsSettingWnd wnd2;
                    wnd2 = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<LabMechanicsSettingWnd>();
                    if (wnd2)
                    {
                        MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
                    }
                    else
                    {
                        wnd2 = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<LabMechanicsSettingWnd>();
                        wnd2.Init();
                        SetWndPos(wnd2.gameObject, cam.CameraObject.WorldToScreenPoint(btn.transform.position),
                            new Vector2(0, 50));
                        MonoSingleton<VLabEditor>.Instance.SetCurrentWnd(nameof(LabMechanicsSettingWnd));
                    }
                    break;
            }
        }

        /// <summary>
        /// The window width and the offset are scaled from a 1920x1080 reference to the camera's
        /// pixel size, and anchorMin and anchorMax are set to the resulting normalized point. With
        /// a 1920x1080 camera, a width of 400, an offset of (0, 50) and a position of (1700, 100),
        /// x would end at (1700 + 400) / 1920 = 1.09. The anchor x then becomes (1920 - 400) / 1920
        /// = 0.79, the return value is (2100 - 1920) / 1920 = 0.094, and y becomes 150 / 1080 =
        /// 0.14.
        /// </summary>
        internal static float SetWndPos(GameObject Go3D, Vector3 pos, Vector2 offset)
        {
            float addx = 0;
            var rt = Go3D.transform as RectTransform;
            Vector2 size = rt.sizeDelta;
            var cameraResolution = Singleton<LabCameraMgr>.Instance.GetCamera(LabCameraType.ObserveThingCamera)
                .CameraObject.ViewportToScreenPoint(Vector3.one);
            float offsetxpercent = size.x / 1920 * cameraResolution.x;
            Vector2 v = new Vector2(offset.x / 1920 * cameraResolution.x, offset.y / 1080 * cameraResolution.y);
            float xpercent = (pos.x + offsetxpercent + v.x) / cameraResolution.x;
            float ypercent = (pos.y + v.y) / cameraResolution.y;
            float pivotX;
            if (xpercent > 1)
            {
                pivotX = (cameraResolution.x - offsetxpercent) / cameraResolution.x;
                addx = (pos.x + offsetxpercent + v.x - cameraResolution.x) / cameraResolution.x;
            }
            else
            {
                // Without overflow the anchor x is the button's x plus the offset; the window
                // width only matters for the overflow test.
                pivotX = (pos.x + v.x) / cameraResolution.x;
            }

            float pivotY;
            // A point below the bottom edge is clamped to an anchor y of 0, since the expression
            // is always 0.
            if (ypercent < 0)
            {
                pivotY = 0 * cameraResolution.y / cameraResolution.y;
            }
            else
            {
                pivotY = (pos.y + v.y) / cameraResolution.y;
            }

            Vector2 piovt = new Vector2(pivotX, pivotY);
            rt.anchorMin = piovt;
            rt.anchorMax = piovt;
            rt.anchoredPosition = Vector3.zero;
            return addx;
        }

        /// <summary>
        /// Converts the button's world position to screen space, adds the button height scaled from
        /// a 1080 reference to Screen.height, and maps that point into the parent rect's local
        /// space. Half the screen height is then added; the value * 0.8f term is 0 and adds
        /// nothing.
        /// </summary>
        private void SetSettingWndPos(RectTransform rect)
        {
            var cam = Singleton<LabCameraMgr>.Instance.GetCamera(LabCameraType.ObserveThingCamera).CameraObject;
            var screenpos = RectTransformUtility.WorldToScreenPoint(cam, btn.transform.position);
            Vector2 offset = new Vector2(0, btn.GetComponent<RectTransform>().sizeDelta.y / 1080 * Screen.height);
            screenpos += offset;
            Vector2 localpos = Vector2.zero;
            if (
                RectTransformUtility.ScreenPointToLocalPointInRectangle(rect.parent as RectTransform, screenpos, cam,
                    out localpos))
            {
                var offsetPos = new Vector2(0, Screen.height * 0.5f);
                var value = 0f;
                rect.anchoredPosition = localpos + new Vector2(0, value * 0.8f) + offsetPos;
            }
        }

        public void SetMirror(bool mirror)
        {
        }

        private int siblingIndex = -1;
    }
}
