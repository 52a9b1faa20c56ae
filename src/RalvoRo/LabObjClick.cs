/*
 * Runs the context menu that opens beside a clicked lab object. SetData loads the object's
 * parameters. SetClickWndPos places the window and picks the Left or Right layout. InitMenu then
 * fills a Special list (repair, the object's operations, or wire disconnect) and a Normal list
 * (edit, big or small, delete). Both layouts share one child hierarchy, so each lazy widget lookup
 * resolves under the side isLeft names and stays cached until Clear drops it. SetCircuitLeap
 * instead opens separate junction windows that are tracked in _speciaList.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins.Options;
using RalvoRo.LabFramework;
using UnityEngine;
using UnityEngine.UI;
using RalvoRo.VLabDataManager;
using RalvoRo.VLabElement;
using RalvoRo.LabEvent;
using Autofac;
using RalvoRo.UI;
using UnityEngine.Events;

namespace RalvoRo
{
    /// <summary>
    /// As an IMsgReceiver, the window takes the Stage and UIEHS messages that InitWnd registers and
    /// OnDestoryed unregisters.
    /// </summary>
    [VLabWnd(WndGroupType.LabOp, WndModelType.Normal)]
    public class LabObjClick : VLabWndBase, IMsgReceiver
    {
        /// <summary>
        /// Prefabs for the Special items, one per layout side; itemSpecialPrefab chooses between
        /// them by isLeft each time addSpecialItem instantiates one.
        /// </summary>
        public GameObject leftItemSpecialPrefab;
        public GameObject rightItemSpecialPrefab;

        // Item.
        private List<VLabWndBase> _speciaList = new List<VLabWndBase>();

        // id
        public string id;

        // 元件参数
        public LabObjectParameter paras;

        // 偏移量
        public Vector3 pos;
        /// <summary>
        /// Offset handed to SetClickWndPos by updateMenu; there it is scaled by canvasNode.x/1920
        /// and canvasNode.y/1080 before use.
        /// </summary>
        public Vector3 posOffset;
        /// <summary>
        /// Only x is read: the horizontal offset of the LabObjEdit window from the edit button's
        /// screen point.
        /// </summary>
        public Vector3 labObjRightClickWndOffset;

        // 主相机
        private Camera _camera;

        /// <summary>
        /// Set by SetClickWndPos: true when the menu would pass the right screen edge and so opens
        /// to the left of the click. The cached lookups read it on first access, so Clear must run
        /// after it changes, as updateMenu does.
        /// </summary>
        public bool isLeft;
        /// <summary>
        /// Working copy of posOffset; updateMenu mirrors its x when the left layout is used.
        /// </summary>
        private Vector3 _posOffset;

        /// <summary>
        /// Read on every call, so a change of isLeft takes effect for the next item created.
        /// </summary>
        public UnityEngine.GameObject itemSpecialPrefab
        {
            get
            {
                if (isLeft)
                {
                    return leftItemSpecialPrefab;
                }
                else
                {
                    return rightItemSpecialPrefab;
                }
            }
        }

        #region Item特殊操作.
        private ScrollRect _scrollRectSpecial = null;
        /// <summary>
        /// Found under Left/ or Right/ by isLeft on first access, then cached; Clear nulls the
        /// cache so the next access follows the current side. The other lazy properties work the
        /// same way.
        /// </summary>
        public ScrollRect scrollRectSpecial
        {
            get
            {
                if (_scrollRectSpecial == null)
                {
                    // The path is shared by both layouts; only the leading side name differs.
                    string hierarchy = "/Special/Scroll View";

                    if (isLeft)
                    {
                        _scrollRectSpecial = base.transform.Find("Left" + hierarchy).GetComponent<ScrollRect>();
                    }
                    else
                    {
                        _scrollRectSpecial = base.transform.Find("Right" + hierarchy).GetComponent<ScrollRect>();
                    }
                }
                return _scrollRectSpecial;
            }
        }

        private CircleLayoutGroup _itemParentSpecial = null;
        /// <summary>
        /// Lays out the Special items. Its listLayoutElement list, not the transform's children, is
        /// what CalculateContentSize and the arrow check count.
        /// </summary>
        public CircleLayoutGroup itemParentSpecial
        {
            get
            {
                if (_itemParentSpecial == null)
                {
                    string hierarchy = "/Special/Scroll View/Viewport/Content (1)";

                    if (isLeft)
                    {
                        _itemParentSpecial = base.transform.Find("Left" + hierarchy).GetComponent<CircleLayoutGroup>();
                    }
                    else
                    {
                        _itemParentSpecial = base.transform.Find("Right" + hierarchy).GetComponent<CircleLayoutGroup>();
                    }
                }
                return _itemParentSpecial;
            }
        }
        #endregion

        #region 元件基础操作.
        private ScrollRect _scrollRectNormal = null;
        public ScrollRect scrollRectNormal
        {
            get
            {
                if (_scrollRectNormal == null)
                {
                    string hierarchy = "/Normal/Scroll View";

                    if (isLeft)
                    {
                        _scrollRectNormal = base.transform.Find("Left" + hierarchy).GetComponent<ScrollRect>();
                    }
                    else
                    {
                        _scrollRectNormal = base.transform.Find("Right" + hierarchy).GetComponent<ScrollRect>();
                    }
                }
                return _scrollRectNormal;
            }
        }

        private CircleLayoutGroup _itemParentNormal = null;
        public CircleLayoutGroup itemParentNormal
        {
            get
            {
                if (_itemParentNormal == null)
                {
                    string hierarchy = "/Normal/Scroll View/Viewport/Content (1)";

                    if (isLeft)
                    {
                        _itemParentNormal = base.transform.Find("Left" + hierarchy).GetComponent<CircleLayoutGroup>();
                    }
                    else
                    {
                        _itemParentNormal = base.transform.Find("Right" + hierarchy).GetComponent<CircleLayoutGroup>();
                    }
                }
                return _itemParentNormal;
            }
        }

        private Button _btnEdit = null;
        public Button btnEdit
        {
            get
            {
                if (_btnEdit == null)
                {
                    // Each Normal button sits under a fixed item object in the Normal content.
                    // updateNormalItems shows, hides and lists that parent item, not the Button
                    // itself.
                    string hierarchy = "/Normal/Scroll View/Viewport/Content (1)/LabObjClickItemNormalEdit/Button";

                    if (isLeft)
                    {
                        _btnEdit = base.transform.Find("Left" + hierarchy).GetComponent<Button>();
                    }
                    else
                    {
                        _btnEdit = base.transform.Find("Right" + hierarchy).GetComponent<Button>();
                    }
                }
                return _btnEdit;
            }
        }

        private Button _btnBig = null;
        public Button btnBig
        {
            get
            {
                if (_btnBig == null)
                {
                    string hierarchy = "/Normal/Scroll View/Viewport/Content (1)/LabObjClickItemNormalBig/Button";

                    if (isLeft)
                    {
                        _btnBig = base.transform.Find("Left" + hierarchy).GetComponent<Button>();
                    }
                    else
                    {
                        _btnBig = base.transform.Find("Right" + hierarchy).GetComponent<Button>();
                    }
                }
                return _btnBig;
            }
        }

        private Button _btnSmall = null;
        public Button btnSmall
        {
            get
            {
                if (_btnSmall == null)
                {
                    string hierarchy = "/Normal/Scroll View/Viewport/Content (1)/LabObjClickItemNormalSmall/Button";

                    if (isLeft)
                    {
                        _btnSmall = base.transform.Find("Left" + hierarchy).GetComponent<Button>();
                    }
                    else
                    {
                        _btnSmall = base.transform.Find("Right" + hierarchy).GetComponent<Button>();
                    }
                }
                return _btnSmall;
            }
        }

        private Button _btnDelete = null;
        public Button btnDelete
        {
            get
            {
                if (_btnDelete == null)
                {
                    string hierarchy = "/Normal/Scroll View/Viewport/Content (1)/LabObjClickItemNormalDelete/Button";

                    if (isLeft)
                    {
                        _btnDelete = base.transform.Find("Left" + hierarchy).GetComponent<Button>();
                    }
                    else
                    {
                        _btnDelete = base.transform.Find("Right" + hierarchy).GetComponent<Button>();
                    }
                }
                return _btnDelete;
            }
        }
        #endregion

        #region 编辑按钮选中.
        private Image _editSeletedIcon = null;
        /// <summary>
        /// Found beside the edit button, so it follows whichever side btnEdit resolved to.
        /// </summary>
        private Image editSeletedIcon
        {
            get
            {
                if (_editSeletedIcon == null)
                {
                    _editSeletedIcon = btnEdit.transform.parent.Find("SelectedIcon").GetComponent<Image>();
                }
                return _editSeletedIcon;
            }
        }

        private Image _imgEditSelect = null;
        public Image imgEditSelect
        {
            get
            {
                if (_imgEditSelect == null)
                {
                    _imgEditSelect = btnEdit.transform.parent.Find("Select").GetComponent<Image>();
                }
                return _imgEditSelect;
            }
        }
        #endregion

        #region 选项上下箭头.
        private Image _imgUpSpecial = null;
        /// <summary>
        /// Arrow images that updateSpecialItemsUpDown toggles to hint that more items lie above or
        /// below.
        /// </summary>
        public Image imgUpSpecial
        {
            get
            {
                if (_imgUpSpecial == null)
                {
                    string hierarchy = "/Special/ImageUp";

                    if (isLeft)
                    {
                        _imgUpSpecial = base.transform.Find("Left" + hierarchy).GetComponent<Image>();
                    }
                    else
                    {
                        _imgUpSpecial = base.transform.Find("Right" + hierarchy).GetComponent<Image>();
                    }
                }
                return _imgUpSpecial;
            }
        }
        private Image _imgDownSpecial = null;
        public Image imgDownSpecial
        {
            get
            {
                if (_imgDownSpecial == null)
                {
                    string hierarchy = "/Special/ImageDown";

                    if (isLeft)
                    {
                        _imgDownSpecial = base.transform.Find("Left" + hierarchy).GetComponent<Image>();
                    }
                    else
                    {
                        _imgDownSpecial = base.transform.Find("Right" + hierarchy).GetComponent<Image>();
                    }
                }
                return _imgDownSpecial;
            }
        }
        #endregion

        private RectTransform _leftRectTransform = null;
        /// <summary>
        /// Fixed path independent of isLeft, so Clear has no need to reset it.
        /// </summary>
        private RectTransform leftRectTransform
        {
            get
            {
                if (_leftRectTransform == null)
                {
                    _leftRectTransform = base.transform.Find("Left") as RectTransform;
                }
                return _leftRectTransform;
            }
        }
        private RectTransform _rightRectTransform = null;
        private RectTransform rightRectTransform
        {
            get
            {
                if (_rightRectTransform == null)
                {
                    _rightRectTransform = base.transform.Find("Right") as RectTransform;
                }
                return _rightRectTransform;
            }
        }

        /// <summary>
        /// Wires listeners on both layouts once, by explicit path, because the cached properties
        /// resolve only the side isLeft points at. Both sides share the same handlers, so a click
        /// on either side runs the same code.
        /// </summary>
        void Start()
        {
            base.transform.Find("Left/Normal/Scroll View/Viewport/Content (1)/LabObjClickItemNormalEdit/Button").GetComponent<Button>().onClick.AddListener(OnClickBtnEdit);
            base.transform.Find("Left/Normal/Scroll View/Viewport/Content (1)/LabObjClickItemNormalBig/Button").GetComponent<Button>().onClick.AddListener(onClickBtnBig);
            base.transform.Find("Left/Normal/Scroll View/Viewport/Content (1)/LabObjClickItemNormalSmall/Button").GetComponent<Button>().onClick.AddListener(onClickBtnSmall);
            base.transform.Find("Left/Normal/Scroll View/Viewport/Content (1)/LabObjClickItemNormalDelete/Button").GetComponent<Button>().onClick.AddListener(onClickBtnDelete);
            base.transform.Find("Left/Special/Scroll View").GetComponent<ScrollRect>().onValueChanged.AddListener(onValueChangedScrollRectSpecial);

            base.transform.Find("Right/Normal/Scroll View/Viewport/Content (1)/LabObjClickItemNormalEdit/Button").GetComponent<Button>().onClick.AddListener(OnClickBtnEdit);
            base.transform.Find("Right/Normal/Scroll View/Viewport/Content (1)/LabObjClickItemNormalBig/Button").GetComponent<Button>().onClick.AddListener(onClickBtnBig);
            base.transform.Find("Right/Normal/Scroll View/Viewport/Content (1)/LabObjClickItemNormalSmall/Button").GetComponent<Button>().onClick.AddListener(onClickBtnSmall);
            base.transform.Find("Right/Normal/Scroll View/Viewport/Content (1)/LabObjClickItemNormalDelete/Button").GetComponent<Button>().onClick.AddListener(onClickBtnDelete);
            base.transform.Find("Right/Special/Scroll View").GetComponent<ScrollRect>().onValueChanged.AddListener(onValueChangedScrollRectSpecial);
        }

        /// <summary>
        /// Opens LabObjEdit for this object, anchors it beside the edit button, and marks the edit
        /// button selected. It then shifts this menu left by however much the edit window had to be
        /// pulled in from the right screen edge.
        /// </summary>
        public void OnClickBtnEdit()
        {
            LabObjEdit edit = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<LabObjEdit>();
            edit.SetData(this.id, this.paras);

            // Negative window height plus 40 lowers the anchor that many scaled units below the
            // button's screen y; for example, a window 300 high gives -260.
            float editHeight = -edit.GetComponent<RectTransform>().sizeDelta.y + 40f;
            // dxw is the overflow as a fraction of screen width; it is 0 when the edit window
            // fits.
            float dxw = SetEditWndPos(edit.gameObject, _camera.WorldToScreenPoint(btnEdit.gameObject.transform.position),
                new Vector2(labObjRightClickWndOffset.x, editHeight));
            edit.transform.localScale = Vector3.one;
            this.editSeletedIcon.gameObject.SetActive(true);
            imgEditSelect.gameObject.SetActive(true);

            RectTransform rTransForm = this.transform as RectTransform;
            // Moving both anchors by dxw keeps the menu next to the clamped edit window; for
            // example, dxw 0.05 moves it 5% of the screen width to the left.
            rTransForm.anchorMin = new Vector2(rTransForm.anchorMin.x - dxw, rTransForm.anchorMin.y);
            rTransForm.anchorMax = new Vector2(rTransForm.anchorMax.x - dxw, rTransForm.anchorMax.y);
        }

        /// <summary>
        /// Big and small do the same thing: both rerun angle selection through doDoubleClick, which
        /// closes this window. updateNormalItems decides which of the two buttons is visible.
        /// </summary>
        private void onClickBtnBig()
        {
            doDoubleClick();
            MonoSingleton<VLabDataManager.ParaDataManager>.Instance.OnClickUI();
        }

        private void onClickBtnSmall()
        {
            doDoubleClick();
            MonoSingleton<VLabDataManager.ParaDataManager>.Instance.OnClickUI();
        }

        private void onClickBtnDelete()
        {
            // Without a bound id there is nothing to delete. Otherwise the id is mapped to a Guid
            // by LabObjectIdManager before deletion, and the menu then closes.
            if (String.IsNullOrEmpty(id))
            {
                return;
            }
            SceneObjectHelper.DeleteLabObject(MonoSingleton<LabObjectIdManager>.Instance.GetGuid(id), true);
            MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
        }

        /// <summary>
        /// Only refreshes the up and down arrows; updateSpecialItemsUpDown reads the ScrollRect's
        /// position itself.
        /// </summary>
        private void onValueChangedScrollRectSpecial(Vector2 pos)
        {
            float v = this.scrollRectSpecial.verticalNormalizedPosition;
            updateSpecialItemsUpDown();
        }

        /// <summary>
        /// Caches the UI camera used for screen conversions and hit tests. It also subscribes to
        /// the two messages that OnDestoryed unsubscribes by the same channel and name.
        /// </summary>
        protected override void InitWnd()
        {
            base.InitWnd();
            // 动态获取当前使用摄像机
            _camera = Singleton<LabCameraMgr>.Instance.GetCamera(LabCameraType.UI).CameraObject;

            // 删除按键按下事件
            MsgReceiverExtent.RegisterMsgByChannel(this, MsgChannel.Stage, "LuaProactiveDeleteLabObj", DeleteKeyDown);
            // 元件参数更新
            MsgReceiverExtent.RegisterMsgByChannel(this, MsgChannel.UIEHS, "ElementParamsUpdate", OnElementParamsUpdate);
        }

        protected override void OnDestoryed()
        {
            base.OnDestoryed();
            MsgReceiverExtent.UnRegisterMsgByChannel(this, MsgChannel.Stage, "LuaProactiveDeleteLabObj");
            MsgReceiverExtent.UnRegisterMsgByChannel(this, MsgChannel.UIEHS, "ElementParamsUpdate");
        }

        protected override void OnOpen()
        {
            // Hides the other lab object UI while this menu is open. It also registers the menu as
            // the editor's current window, which is what CloseCurrentWnd in the click handlers
            // closes.
            base.OnOpen();
            MonoSingleton<VLabEditor>.Instance.ShowLabObjectUI(false);
            MonoSingleton<VLabEditor>.Instance.SetCurrentWnd("LabObjClick");

            // 设置缩放
            SetScale();
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Clear closes the child windows and the edit window before the object UI is shown
            // again.
            Clear();
            MonoSingleton<VLabEditor>.Instance.ShowLabObjectUI(true);
        }

        /// <summary>
        /// 删除按键按下事件
        /// </summary>
        private void DeleteKeyDown(string name, object content)
        {
            // The message only closes the menu, and only while an object is bound; this handler
            // deletes nothing.
            if (String.IsNullOrEmpty(id))
            {
                return;
            }
            MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
        }
        #region 对外接口.
        /// <summary>
        /// Entry point after the window opens: binds the id and the click's screen position, loads
        /// the parameters, then builds the menu. A missing parameter set shows a two-second tip and
        /// closes the window before any item is built.
        /// </summary>
        public void SetData(string id, Vector3 pos)
        {
            this.id = id;
            this.paras = MonoSingleton<VLabDataManager.ParaDataManager>.Instance.GetParams(id);
            this.pos = pos;
            if (this.paras == null)
            {
                SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<ShowTipWnd>().SetShowText("元件参数错误", 2f);
                MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
                return;
            }

            updateMenu();
        }
        #endregion

        private void updateMenu()
        {
            // Position comes first because SetClickWndPos sets isLeft. Only then can the right
            // side be shown and Clear drop lookups cached under the old side, so InitMenu finds
            // the widgets of the side now active.
            _posOffset = posOffset;
            SetClickWndPos(pos, _posOffset);

            if (isLeft)
            {
                leftRectTransform.gameObject.SetActive(true);
                rightRectTransform.gameObject.SetActive(false);

                // Mirrors the x offset for the left side; for example, offset 20 and a window
                // width of 400 give -420.
                _posOffset.x = -_posOffset.x - (transform as RectTransform).sizeDelta.x;
            }
            else
            {
                leftRectTransform.gameObject.SetActive(false);
                rightRectTransform.gameObject.SetActive(true);
            }

            Clear();
            InitMenu();
        }

        /// <summary>
        /// Predicts how many items InitMenu will add, so SetClickWndPos can size the window before
        /// the items exist. A wire counts 1 when it has any leap data. Other objects count 1 for
        /// repair when LabObjectState is false, plus one per operation parameter.
        /// </summary>
        private int GetSpecialItemCount()
        {
            int count = 0;
            if (paras.LabObjectType == Singleton<LabObjTypeDict>.Instance.Get("EleLine").ToString())
            {
                LineNodeData[] leaps = MonoSingleton<VLabDataManager.ParaDataManager>.Instance.GetLineLeaps(id);
                if (leaps != null && leaps.Length > 0)
                {
                    count++;
                }
            }
            else
            {
                if (!paras.LabObjectState)
                {
                    // 修复.
                    count++;
                }
                if (paras != null && paras.OperateParas != null)
                {
                    count += paras.OperateParas.Length;
                }
            }
            return count;
        }

        // 初始化元菜单.
        private void InitMenu()
        {
            updateSpecialItems();
            updateNormalItems();
        }

        /// <summary>
        /// Turns the click's screen position into a normalized anchor. It flips to the left of the
        /// click when the window would pass the right edge and clamps vertically to the screen.
        /// </summary>
        private void SetClickWndPos(Vector3 pos, Vector2 offset)
        {
            RectTransform rt = transform as RectTransform;
            Vector2 wndSize = rt.sizeDelta;

            // With no Special items only the Normal row shows, so only 20% of the height is used
            // for fitting; for example, 500 becomes 100.
            if (GetSpecialItemCount() == 0)
            {
                wndSize = new Vector2(wndSize.x, wndSize.y * 0.2f);
            }

            // The pixel position of the UI camera viewport's top-right corner, i.e. the screen
            // size used to convert between pixels and 0..1 anchors.
            Vector3 canvasNode = Singleton<LabCameraMgr>.Instance.GetCamera(LabCameraType.UI).CameraObject.ViewportToScreenPoint(Vector3.one);
            // Example: a width of 400 on a screen 1280 wide scales to 400/1920*1280 ≈ 266.7 px.
            float setWndOffsetX = (float)(wndSize.x / 1920.0 * canvasNode.x);
            float setWndOffsetY = (float)(wndSize.y / 1080.0 * canvasNode.y);
            Vector2 a = new Vector2(offset.x / 1920.0f * canvasNode.x, offset.y / 1080.0f * canvasNode.y);

            // neh is where the window's right edge would land, as a screen fraction; a value above
            // 1 means it would pass the right edge.
            float neh = (pos.x + setWndOffsetX + a.x) / canvasNode.x;
            float setWndNewPosY = (pos.y + setWndOffsetY - a.y) / canvasNode.y;

            bool flag = false;
            // Set when the offset pushes the position below the bottom of the screen.
            if ((pos.y - a.y) < 0)
            {
                flag = true;
            }

            float setWndNewPosX;
            // Left case: the anchor sits one window width plus the offset left of the click.
            // Example on a 1920 screen: pos.x 1800, width 266.7, a.x 20 gives neh ≈ 1.08, so x =
            // (1800-266.7-20)/1920 ≈ 0.788 and isLeft becomes true.
            if (neh > 1)
            {
                setWndNewPosX = ((pos.x - setWndOffsetX - a.x) / canvasNode.x);
                isLeft = true;
            }
            else
            {
                setWndNewPosX = ((pos.x + a.x) / canvasNode.x);
                isLeft = false;
            }

            float setWndNewPosY2;
            // If the top would pass the screen top, the window is pinned so it ends at the top. If
            // it would fall below the bottom, it is pinned to 0. Otherwise the anchor is the click
            // y minus the offset.
            if (setWndNewPosY > 1)
            {
                setWndNewPosY2 = (canvasNode.y - setWndOffsetY) / canvasNode.y;
            }
            else if (flag)
            {
                setWndNewPosY2 = 0;
            }
            else
            {
                setWndNewPosY2 = (pos.y - a.y) / canvasNode.y;
            }

            Vector2 neww = new Vector2(setWndNewPosX, setWndNewPosY2);
            rt.anchorMin = neww;
            rt.anchorMax = neww;
            // A zero anchoredPosition puts the pivot on the anchor point, so the anchors alone
            // decide placement.
            rt.anchoredPosition = Vector3.zero;
        }

        /// <summary>
        /// Places the given window by anchors like SetClickWndPos, but never flips side. It clamps
        /// to the right edge and returns the overflow as a screen fraction so the caller can move
        /// the menu by the same amount. Vertically it clamps only at the bottom.
        /// </summary>
        private float SetEditWndPos(GameObject Go3D, Vector3 pos, Vector2 offset)
        {
            float dx = 0;
            RectTransform rt = Go3D.transform as RectTransform;
            Vector2 wndSize = rt.sizeDelta;
            Vector3 canvasNode = Singleton<LabCameraMgr>.Instance.GetCamera(LabCameraType.UI).CameraObject.ViewportToScreenPoint(Vector3.one);
            float setWndOffsetX = (float)(wndSize.x / 1920.0 * canvasNode.x);
            Vector2 a = new Vector2(offset.x / 1920.0f * canvasNode.x, offset.y / 1080.0f * canvasNode.y);

            float neh = (pos.x + setWndOffsetX + a.x) / canvasNode.x;
            float setWndNewPosY = (pos.y + a.y) / canvasNode.y;

            float setWndNewPosX;
            if (neh > 1)
            {
                setWndNewPosX = ((canvasNode.x - setWndOffsetX) / canvasNode.x);
                // Example on a 1920 screen: pos.x 1700, width 300, a.x 20 gives neh ≈ 1.05. x
                // clamps to (1920-300)/1920 ≈ 0.844, and dx = (2020-1920)/1920 ≈ 0.052.
                dx = (pos.x + setWndOffsetX + a.x - canvasNode.x) / canvasNode.x;
            }
            else
            {
                setWndNewPosX = ((pos.x + a.x) / canvasNode.x);
            }

            float setWndNewPosY2;
            if (setWndNewPosY < 0)
            {
                // A position below the bottom edge is pinned to 0, the bottom of the screen.
                setWndNewPosY2 = 0 * canvasNode.y / canvasNode.y;
            }
            else
            {
                setWndNewPosY2 = (pos.y + a.y) / canvasNode.y;
            }

            Vector2 neww = new Vector2(setWndNewPosX, setWndNewPosY2);
            rt.anchorMin = neww;
            rt.anchorMax = neww;

            rt.anchoredPosition = Vector3.zero;

            return dx;
        }

        #region 元件参数更新
        private void OnElementParamsUpdate(string msgName, object content)
        {
            // The message content carries an object id. Updates for other objects are ignored.
            string id = content.ToString();
            if (id != this.id)
            {
                return;
            }

            // Only the Special list is rebuilt, and only when the manager returns a parameter
            // object that differs from the held one under !=.
            var paras = MonoSingleton<VLabDataManager.ParaDataManager>.Instance.GetParams(id);
            if (paras != this.paras)
            {
                this.paras = paras;
                updateSpecialItems();
            }
        }
        #endregion

        #region Item特殊操作.
        private void clearAllSpecialItems()
        {
            // DestroyImmediate removes the child at once, so childCount falls inside this loop; a
            // deferred Destroy would leave the count unchanged and the loop would never end. The
            // layout list is cleared too, because it holds references to those children.
            while (itemParentSpecial.transform.childCount > 0)
            {
                GameObject.DestroyImmediate(itemParentSpecial.transform.GetChild(0).gameObject);
            }
            itemParentSpecial.listLayoutElement.Clear();
        }
        // 更新特殊操作菜单.
        private void updateSpecialItems()
        {
            // Rebuilds the Special list from scratch. Old items and wire-end windows are removed
            // and the current paras' items are added. The section is then hidden if empty and
            // scrolled to the top.
            clearAllSpecialItems();
            // The wire ends' buttons of an earlier build go too; InitEleLineMenu opens them anew.
            foreach (var special in _speciaList)
            {
                special.CloseWnd();
            }
            _speciaList.Clear();
            // Shown while the items are added, so that their name tooltips can start.
            scrollRectSpecial.transform.parent.gameObject.SetActive(true);

            // A wire gets only a disconnect item plus its wire-end windows. Other objects get
            // repair, when broken, and one item per operation parameter.
            if (paras.LabObjectType == Singleton<LabObjTypeDict>.Instance.Get("EleLine").ToString())
            {
                InitEleLineMenu();
            }
            else
            {
                AddFixMenu();
                InitLabBaseObjectMenu();
            }

            // Content size must be known before the scroll position is set and the arrows are
            // checked.
            itemParentSpecial.CalculateContentSize();
            if (itemParentSpecial.listLayoutElement.Count > 0)
            {
                scrollRectSpecial.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                scrollRectSpecial.transform.parent.gameObject.SetActive(false);
            }

            // 1 is the top in a ScrollRect's vertical normalized position, so a rebuilt list
            // starts at the top.
            scrollRectSpecial.verticalNormalizedPosition = 1;
            updateSpecialItemsUpDown();
        }
        private void updateSpecialItemsUpDown()
        {
            // Arrows appear only when there are more items than the layout shows at once. Near 0
            // (scrolled to the bottom) only the up arrow shows, near 1 (the top) only the down
            // arrow, and both in between; the 0.01 margins absorb float drift.
            if (itemParentSpecial.listLayoutElement.Count > itemParentSpecial.visibleLayoutElementCount)
            {
                float v = this.scrollRectSpecial.verticalNormalizedPosition;

                if (v <= 0.01f)
                {
                    imgUpSpecial.gameObject.SetActive(true);
                    imgDownSpecial.gameObject.SetActive(false);
                }
                else if (v >= 0.99f)
                {
                    imgUpSpecial.gameObject.SetActive(false);
                    imgDownSpecial.gameObject.SetActive(true);
                }
                else
                {
                    imgUpSpecial.gameObject.SetActive(true);
                    imgDownSpecial.gameObject.SetActive(true);
                }
            }
            else
            {
                imgUpSpecial.gameObject.SetActive(false);
                imgDownSpecial.gameObject.SetActive(false);
            }
        }
        #endregion

        #region 元件基础操作.
        /// <summary>
        /// The item order is edit, then big or small, then delete.
        /// </summary>
        private void updateNormalItems()
        {
            // The Normal buttons are fixed children that are shown or hidden; only those added to
            // listLayoutElement are laid out, in order of addition.
            itemParentNormal.listLayoutElement.Clear();
            if (paras.LabObjectType == Singleton<LabObjTypeDict>.Instance.Get("EleLine").ToString())
            {
                // A wire gets edit only; big and small are both hidden.
                btnEdit.transform.parent.gameObject.SetActive(true);
                itemParentNormal.listLayoutElement.Add(btnEdit.transform.parent as RectTransform);

                btnBig.transform.parent.gameObject.SetActive(false);
                btnSmall.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                btnEdit.transform.parent.gameObject.SetActive(true);
                itemParentNormal.listLayoutElement.Add(btnEdit.transform.parent as RectTransform);

                // IsBestAgnleState decides whether big or small appears, so a non-wire object
                // lists exactly one of them.
                if (!Autofac.DependencyInjection.Container.Resolve<VLabUIAction>().IsBestAgnleState(this.id))
                {
                    btnBig.transform.parent.gameObject.SetActive(true);
                    btnSmall.transform.parent.gameObject.SetActive(false);
                    itemParentNormal.listLayoutElement.Add(btnBig.transform.parent as RectTransform);
                }
                else
                {
                    btnBig.transform.parent.gameObject.SetActive(false);
                    btnSmall.transform.parent.gameObject.SetActive(true);
                    itemParentNormal.listLayoutElement.Add(btnSmall.transform.parent as RectTransform);
                }
            }

            // Delete is listed only when the parameters allow it; otherwise its item is hidden.
            if (paras.CanDelete && btnDelete != null)
            {
                btnDelete.interactable = paras.CanDelete;
                btnDelete.transform.parent.gameObject.SetActive(true);
                itemParentNormal.listLayoutElement.Add(btnDelete.transform.parent as RectTransform);
            }
            else
            {
                btnDelete.transform.parent.gameObject.SetActive(false);
            }

            itemParentNormal.CalculateContentSize();
            if (itemParentNormal.listLayoutElement.Count > 0)
            {
                scrollRectNormal.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                scrollRectNormal.transform.parent.gameObject.SetActive(false);
            }
        }
        #endregion

        #region 菜单AddMenu.
        // 添加对应Item到特殊操作列表.
        private LabObjClickItemSpecial addSpecialItem(string name, bool interactable, UnityEngine.Events.UnityAction unityAction)
        {
            // Instantiates the side's prefab under the Special layout and registers it in
            // listLayoutElement before setup. So it is counted even without a
            // LabObjClickItemSpecial component; in that case null is returned and no listener is
            // attached.
            GameObject go = GameObject.Instantiate(itemSpecialPrefab);
            go.transform.SetParent(itemParentSpecial.transform);
            // SetParent keeps the world transform by default; resetting the local values
            // afterwards puts the item at the layout's origin, rotation and scale.
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            itemParentSpecial.listLayoutElement.Add(go.transform as RectTransform);

            LabObjClickItemSpecial item = go.GetComponent<LabObjClickItemSpecial>();
            if (item != null)
            {
                item.UpdateData(name);
                item.btn.interactable = interactable;
                // Disabled items grey both the label and its Outline so they read as inactive.
                if (interactable == false)
                {
                    Text txt = item.btn.gameObject.GetComponentInChildren<Text>();
                    txt.color = Color.grey;
                    txt.gameObject.GetComponent<Outline>().effectColor = Color.grey;
                }
                item.btn.onClick.AddListener(unityAction);
            }

            return item;
        }

        // 修复.
        private void AddFixMenu()
        {
            // Repair is offered only while LabObjectState is false.
            if (paras.LabObjectState)
            {
                // 健康状态 没有修复接口.
            }
            else
            {
                // 修复.
                addSpecialItem("修复", true,
                    () =>
                    {
                        // The manager call comes first, then the menu closes, then OnClickUI runs;
                        // the other item actions keep the same order.
                        MonoSingleton<VLabDataManager.ParaDataManager>.Instance.FixElement(id);

                        // 关闭.
                        MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
                        MonoSingleton<VLabDataManager.ParaDataManager>.Instance.OnClickUI();
                        return;
                    });
            }
        }
        #endregion

        /// <summary>
        /// 解析元件基础操作
        /// </summary>
        private void InitLabBaseObjectMenu()
        {
            // Builds one Special item per operation parameter; with no parameters nothing is
            // added.
            if (paras == null || paras.OperateParas == null)
            {
                return;
            }

            OperatePara[] operates = paras.OperateParas;

            for (int i = 0; i < operates.Length; i++)
            {
                OperatePara para = operates[i];
                string menuName = string.Empty;
                // Buttons show DisplayName; toggles show TrueName or FalseName according to the
                // current ParaState. Any other type keeps an empty label.
                switch (para.ParaType)
                {
                    case OperateParaType.Button:
                        var buttonPara = (para as ButtonOperatePara);
                        menuName = buttonPara.DisplayName;

                        break;
                    case OperateParaType.Toggle:
                        var togglePara = (para as ToggleOperatePara);
                        menuName = togglePara.ParaState ? togglePara.TrueName : togglePara.FalseName;

                        break;
                }

                // para is declared inside the loop body, so each lambda captures its own copy and
                // sends that parameter's ParaKey with this id to SetParam.
                addSpecialItem(menuName, para.CanOperate,
                    () =>
                    {
                        MonoSingleton<VLabDataManager.ParaDataManager>.Instance.SetParam(new string[] { this.id, para.ParaKey });

                        // 关闭.
                        MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
                        MonoSingleton<VLabDataManager.ParaDataManager>.Instance.OnClickUI();
                        return;
                    });
            }
        }

        #region IVLabUIElement

        /// <summary>
        /// 设置缩放。
        /// </summary>
        public void SetScale()
        {
            // Applies UIUtil.SetScale to each child window opened for wire ends or junctions;
            // items inside this window's own layouts are not touched.
            int count = _speciaList.Count;
            for (int i = 0; i < count; i++)
            {
                UIUtil.SetScale(_speciaList[i].transform);
            }
        }

        /// <summary>
        /// A point counts as on this window if it hits any child window or the polygon collider of
        /// the Special or Normal section.
        /// </summary>
        protected override bool IsPointerOn(Vector3 pos)
        {

            foreach (var special in _speciaList)
            {
                if (U3DUtil.IsPointerOnUI(pos, special.transform as RectTransform, _camera))
                {
                    return true;
                }
            }

            // A hidden section has no collider to hit.
            //特殊
            if (scrollRectSpecial.transform.parent.GetComponentInChildren<PolygonCollider2D>()?.OverlapPoint(pos) == true)
            {
                return true;
            }

            //normal
            if (scrollRectNormal.transform.parent.GetComponentInChildren<PolygonCollider2D>()?.OverlapPoint(pos) == true)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region 电路线连接点相关
        /// <summary>
        /// 设置连接点线选择界面
        /// </summary>
        /// <param name="leapId">连接点Id</param>
        /// <param name="lineIds">能和connectid互动的线的id集合</param>
        /// <param name="mousePos">当前鼠标所在处的世界坐标系</param>
        public void SetCircuitLeap(string leapId, string[] lineIds, Vector3 mousePos)
        {
            // Clear closes earlier child windows and drops cached lookups before the junction
            // windows open. If none open, SetLabObjUIActive closes the whole menu.
            Clear();
            clearAllSpecialItems();

            InitLeapMenu(leapId, lineIds, mousePos);
            SetLabObjUIActive();

            //禁用能够正常操作等Left
            Transform leftTransForm = base.transform.Find("Left");
            leftTransForm.gameObject.SetActive(false);
            // And Right, which the menu of an object clicked before may show.
            base.transform.Find("Right").gameObject.SetActive(false);
        }

        private void InitLeapMenu(string leapId, string[] lineIds, Vector3 mousePos)
        {
            // Only the first six lines, indices 0 to 5, get a number label and a break item; later
            // ids are skipped.
            int lineCount = lineIds.Length;
            List<LinkBreakItem> linkBreakItems = new List<LinkBreakItem>();
            for (var i = 0; i < lineCount; i++)
            {
                if (i <= 5)
                {
                    var lineId = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<LineID>();
                    if (lineId != null)
                    {
                        lineId.SetID(i + 1, lineIds[i], base.transform);
                        //存储wnd
                        _speciaList.Add(lineId);
                    }

                    var item = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<LinkBreakItem>();
                    if (item != null)
                    {
                        item.SetLineNum(i + 1, leapId, lineIds[i], mousePos, base.transform);
                        //存储wnd
                        _speciaList.Add(item);
                        linkBreakItems.Add(item);
                    }
                }
            }

            // Second pass, after all break items exist, so each item receives the full list of its
            // siblings.
            for (var i = 0; i < lineCount; i++)
            {
                if (i <= 5)
                {
                    linkBreakItems[i].SetLinks(linkBreakItems);
                }
            }
        }

        /// <summary>
        /// 设置labobjui窗口的显示状态。如果没有其他存在的labobj窗口，则会关掉。
        /// </summary>
        private void SetLabObjUIActive()
        {
            if (_speciaList.Count > 0)
            {
                // Other lab object UI stays hidden while junction windows are open.
                MonoSingleton<VLabEditor>.Instance.ShowLabObjectUI(false);
            }
            else
            {
                CloseWnd();
            }
        }
        #endregion

        #region 属性置各
        /// <summary>
        /// Drops every cached lookup so the next access resolves under the current isLeft, and
        /// closes the child and edit windows. The edit selection marks are then hidden on both
        /// sides by explicit path, since the cached images cover only one side.
        /// </summary>
        public void Clear()
        {
            //基础
            this._scrollRectSpecial = null;
            this._itemParentSpecial = null;
            this._scrollRectNormal = null;
            this._itemParentNormal = null;
            this._btnEdit = null;
            this._btnBig = null;
            this._btnSmall = null;
            this._btnDelete = null;
            this._editSeletedIcon = null;
            this._imgEditSelect = null;
            this._imgUpSpecial = null;
            this._imgDownSpecial = null;

            //节点自身的视图
            for (int i = 0; i < _speciaList.Count; i++)
            {
                // Unity's == treats a destroyed window as null, so windows already gone are
                // skipped.
                if (_speciaList[i] != null)
                    _speciaList[i].CloseWnd();
            }

            _speciaList.Clear();

            SingletonBehaviour<VLabUIComponent>.Instance.CloseWnd<LabObjEdit>();
            base.transform.Find("Left/Normal/Scroll View/Viewport/Content (1)/LabObjClickItemNormalEdit/Select").GetComponent<Image>().gameObject.SetActive(false);
            base.transform.Find("Left/Normal/Scroll View/Viewport/Content (1)/LabObjClickItemNormalEdit/SelectedIcon").GetComponent<Image>().gameObject.SetActive(false);
            base.transform.Find("Right/Normal/Scroll View/Viewport/Content (1)/LabObjClickItemNormalEdit/Select").GetComponent<Image>().gameObject.SetActive(false);
            base.transform.Find("Right/Normal/Scroll View/Viewport/Content (1)/LabObjClickItemNormalEdit/SelectedIcon").GetComponent<Image>().gameObject.SetActive(false);
        }
        #endregion

        #region 元件菜单相关
        /// <summary>
        /// 电线菜单，只有一个断开连接操作
        /// </summary>
        private void InitEleLineMenu()
        {
            // Without leap data no item is added, which matches the count of 0 in
            // GetSpecialItemCount.
            var leaps = MonoSingleton<VLabDataManager.ParaDataManager>.Instance.GetLineLeaps(id);
            if (leaps != null && leaps.Length > 0)
            {
                //断开连接操作
                addSpecialItem("断开连接", true,
                () =>
                {
                    MonoSingleton<VLabDataManager.ParaDataManager>.Instance.BreakLineLinks(id);
                    //关闭
                    MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
                    MonoSingleton<VLabDataManager.ParaDataManager>.Instance.OnClickUI();
                    return;
                });

                //2者界面
                var containsLineIds = new List<string>();
                // Walks the leaps from the last to the first and opens one LineBreakBtnItem per
                // distinct leap id. A window joins _speciaList when SetLink returns true.
                for (var i = leaps.Length - 1; i >= 0; i--)
                {
                    if (!containsLineIds.Contains(leaps[i].id))
                    {
                        containsLineIds.Add(leaps[i].id);
                        var lineWnd = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<LineBreakBtnItem>();
                        if (lineWnd != null)
                        {
                            if (lineWnd.SetLink(id, leaps[i], this.transform))
                            {
                                //存储
                                _speciaList.Add(lineWnd);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 使用双击的方法做一个重新选择角度的操作
        /// </summary>
        private void doDoubleClick()
        {
            // Resolves VLabUIAction from the container on each call and replays a double click on
            // this object, then closes the menu.
            var uiAction = Autofac.DependencyInjection.Container.Resolve<VLabUIAction>();
            uiAction.DoubleClickLabObj(this.id);

            MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
        }

        /// <summary>
        /// LabObjEdit窗口关闭后需要回调到这里
        /// </summary>
        public void OnLabObjEditWndClose()
        {
            // Hides the marks only on the side the cached lookups currently point to.
            editSeletedIcon.gameObject.SetActive(false);
            imgEditSelect.gameObject.SetActive(false);
        }
    }
}
