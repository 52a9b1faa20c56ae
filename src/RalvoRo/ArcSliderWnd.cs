/*
 * Runs a curved slider whose handle moves along an arc of a circle centred at (-372, 0) with
 * radius 380, over a fill image that tracks a value from 0 to 1. Awake measures the arc's end
 * angles from where the handle sits in the prefab. Dragging, clicking on the fill or setting
 * SliderValue then moves the handle along that arc. OnOpen resets the slider and subscribes to
 * VlabArcType data and camera changes, and ReSetPoint pins the slider to the pouring object.
 * Incoming data opens an ArcSliderCountWnd beside the receiving object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UIWidgets;
using RalvoRo.LabEvent;
using RalvoRo.LabFramework;
using RalvoRo.UI;
using RalvoRo.VlabArcType;
using Assets.Scripts.UI.Wnd;

namespace RalvoRo
{
    [VLabWnd(RalvoRo.UI.WndGroupType.World, RalvoRo.UI.WndModelType.Forever)]
    public class ArcSliderWnd : VLabWndBase, IMsgReceiver
    {
        ArcSliderCountWnd arcSliderCountWnd;
        /// <summary>
        /// Setting the value moves the handle and fill through ChangeAngle but does not raise
        /// valueChangeEnvent; only the pointer-driven path in ChangePoint does.
        /// </summary>
        public float SliderValue {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                ChangeAngle(value);
            }
        }
        private float _value;
        public delegate void valueChangeDelege(float va);
        /// <summary>
        /// OnOpen clears this, so listeners have to subscribe again after each opening.
        /// </summary>
        public event valueChangeDelege valueChangeEnvent;
        
        /// <summary>
        /// Gap between the handle and the pointer at press time, kept so the handle does not jump
        /// to the pointer when a drag starts.
        /// </summary>
        Vector2 offset;
        HandleDrag handleButton;
        Image HoverImg;
        Image HandleImg;
        ArcImgeClick HoverImgClick;
        Vector2 handleButtonLocation;

        /// <summary>
        /// Lower and upper arc limits in degrees, measured at the circle centre; Awake sets
        /// secondAngle to -firstAngle, so the arc is symmetric about the horizontal.
        /// </summary>
        [Tooltip("初始角度到终止角度")]
        float firstAngle;
        float secondAngle;

        Camera UICamera;
        RectTransform dragTargetParentRect;
        RectTransform DragTarget;
        Vector2 CenterOfCirclePoint = new Vector2(-372f, 0f);
        float circleRadius = 380f;
        bool isDraging;
        GameObject pourObj;
        GameObject acceptPourObj;
        public void Awake()
        {
            UICamera = LabCameraMgr.Instance.GetCamera(LabCameraType.UI).CameraObject;
            dragTargetParentRect = transform.Find("Back").GetComponent<RectTransform>();
            DragTarget = transform.Find("Back/Handle").GetComponent<RectTransform>();
            handleButton = DragTarget.GetComponent<HandleDrag>();
            HoverImg = transform.Find("Back/hover").GetComponent<Image>();
            HandleImg = transform.Find("Back/Handle").GetComponent<Image>();
            HoverImgClick = HoverImg.GetComponent<ArcImgeClick>();

            RectTransform targetRect = handleButton.GetComponent<RectTransform>();
            handleButtonLocation = targetRect.localPosition;
            
            // The handle's x distance from the centre gives the half-angle of the arc: for a
            // handle at x = 0, acos(372 / 380) is about 11.8 degrees, so the arc runs from -11.8
            // to 11.8.
            float angle = -Mathf.Abs(Mathf.Acos((handleButtonLocation.x - CenterOfCirclePoint.x) / circleRadius )) *Mathf.Rad2Deg;
            firstAngle = angle;
            secondAngle = -angle;

            // 45π is an odd multiple of π, so sin(-a + 45π) equals sin(a). This y is
            // sin(firstAngle) times the radius, the lower end of the arc (about -77.7 in the
            // example above).
            float y = Mathf.Sin(-angle / Mathf.Rad2Deg + 45 * Mathf.PI) * circleRadius;
            handleButtonLocation = new Vector2(handleButtonLocation.x, y);

            //init listener
            handleButton.onBeginDrag.AddListener(OnBeginDrag);
            handleButton.onDrag.AddListener(OnDrag);
            handleButton.onInitializePotentialDrag.AddListener(OnInitializePotentialDrag);
            handleButton.onEndDrag.AddListener(OnEndDrag);
            handleButton.onPointerEnter.AddListener(OnPointerEnter);
            handleButton.onPointerExit.AddListener(OnPointerExit);
            handleButton.onPointerDown.AddListener(OnPointerDown);
            handleButton.onPointerUp.AddListener(OnPointerUp);

            HoverImgClick.onPointerClick.AddListener(OnPointerClick);
        }
        /// <summary>
        /// Re-runs ReSetPoint with the stored objects when the camera view changes, so the slider
        /// and readout keep following them on screen.
        /// </summary>
        void ChangeUIpoint(string name, object obj)
        {
            ReSetPoint(pourObj, acceptPourObj);
        }
        protected override void OnOpen()
        {
            // Returning the handle to its rest point and zeroing the value and fill makes each
            // opening start at the low end of the arc.
            handleButton.GetComponent<RectTransform>().localPosition = handleButtonLocation;
            _value = 0;
            HoverImg.fillAmount = 0;
            valueChangeEnvent = null;
            // UI点击监听
            VlabArcType.VlabArcType.Instance.AddListenerOnChangeArcSlider(this, new UnityEngine.Events.UnityAction<string, object>(UITalkCallBack));
            this.RegisterMsgLabAction("CameraViewChanged", ChangeUIpoint);
        }
        protected override void OnClose()
        {
            // Unregistering here pairs with the registration in OnOpen; the count window is closed
            // with this one so it cannot outlive it.
            this.UnRegisterMsgLabAction("CameraViewChanged");
            VlabArcType.VlabArcType.Instance.RemoveOnChangeArcSlider(this);
            //清理数据
            if (arcSliderCountWnd!=null)
            {
                arcSliderCountWnd.CloseWnd();
                arcSliderCountWnd = null;
            }
        }
        public void ReSetPoint(GameObject _pourObj,GameObject _acceptPourObj)
        {
            // Both objects are stored for later camera-change updates. The pouring object is
            // projected to screen with the main camera and into this window's space with the UI
            // camera, and the slider is placed 55 right and 15 up from it.
            pourObj = _pourObj;
            acceptPourObj = _acceptPourObj;
            Vector3 conetatind = LabCameraMgr.Instance.GetCamera(LabCameraType.Main).CameraObject.WorldToScreenPoint(pourObj.transform.position);

            Vector2 point = new Vector2();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.GetComponent<RectTransform>(), conetatind, UICamera, out point);
            dragTargetParentRect.anchoredPosition = point + new Vector2(55, 15);

            if (arcSliderCountWnd!=null)
            {
                // The readout follows the receiving object only after incoming data has opened it.
                arcSliderCountWnd.ReSetPoint(acceptPourObj);
            }
        }
        public void ChangeAngle(float value)
        {
            HoverImg.fillAmount = value;
            // Maps the value linearly onto the arc: 0 gives firstAngle, 1 gives secondAngle and
            // 0.5 gives 0. Values outside 0..1 are clamped to the ends for the handle, while the
            // fill takes the raw value.
            float angle = Mathf.Clamp((secondAngle - firstAngle) * value + firstAngle, firstAngle, secondAngle);
            float y = Mathf.Sin(-angle / Mathf.Rad2Deg + 45 * Mathf.PI) * circleRadius + CenterOfCirclePoint.y;
            // As in Awake, the 45π term reduces to sin(angle) and -cos(angle), and the absolute
            // value keeps x on the right side of the centre, so angle 0 puts the handle at (8, 0).
            float x = Mathf.Abs(Mathf.Cos(-angle / Mathf.Rad2Deg + 45 * Mathf.PI) * circleRadius) + CenterOfCirclePoint.x;
            
            // Within the arc x falls below the rest point's x only through float rounding at the
            // ends; this clamp holds it there.
            if (x < handleButtonLocation.x)
                x = handleButtonLocation.x;
            handleButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        }
        /// <summary>
        /// 更改位置
        /// </summary>
        /// <returns>注意返回的是localPoint</returns>
        public Vector2 ChangePoint(Vector2 point)
        {
            Vector2 localPoint = handleButtonLocation;
            // The pointer's direction from the circle centre picks the angle, so any point on the
            // same ray gives the same result; directions beyond the arc are clamped to firstAngle
            // or secondAngle.
            float angle = Mathf.Clamp((Mathf.Atan2(point.y - CenterOfCirclePoint.y, point.x - CenterOfCirclePoint.x) * Mathf.Rad2Deg), firstAngle, secondAngle);
            float y = Mathf.Sin(-angle / Mathf.Rad2Deg + 45 * Mathf.PI) * circleRadius + CenterOfCirclePoint.y;
            float x = Mathf.Abs(Mathf.Cos(-angle / Mathf.Rad2Deg + 45 * Mathf.PI) * circleRadius) + CenterOfCirclePoint.x;

            if (x < handleButtonLocation.x)
                x = handleButtonLocation.x;
            localPoint = new Vector2(x, y);

            // Inverse of ChangeAngle's mapping: with an arc of -11.8 to 11.8 degrees, a pointer at
            // 0 degrees gives 0.5. _value is written directly so the setter's ChangeAngle does not
            // also run.
            float va = (angle - firstAngle) / (secondAngle - firstAngle);
            _value = va;
            HoverImg.fillAmount = va;

            if (valueChangeEnvent!=null)
            {
                valueChangeEnvent(va);
            }

            return localPoint;
        }
        void OnBeginDrag(PointerEventData eventData)
        {
            isDraging = true;
            Vector2 point = new Vector2();
            
            // When the screen point cannot be projected onto the rect's plane the call returns
            // false and the previous offset is kept.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(dragTargetParentRect,eventData.position,UICamera, out point))
            {
                offset = DragTarget.anchoredPosition - point;
            }
        }
        void OnDrag(PointerEventData eventData)
        {
            Vector2 point = new Vector2();
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(dragTargetParentRect, eventData.position, UICamera, out point))
            {
                // Adding the stored offset back makes the drag follow the spot that was grabbed,
                // and ChangePoint then snaps it onto the arc.
                Vector2 offset1 = offset + point;
                DragTarget.anchoredPosition = ChangePoint(offset1);
            }
        }
        void OnEndDrag(PointerEventData eventData)
        {
            isDraging = false;
            // The pointer-up came while dragging and left the pressed look.
            HandleImg.sprite = ArcSliderUI.ArcHandle_hover;
        }
        void OnInitializePotentialDrag(PointerEventData eventData)
        {
            Vector2 point = Vector2.zero;

            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(dragTargetParentRect, eventData.position, UICamera, out point))
            {
                offset = DragTarget.anchoredPosition - point;
            }
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            // During a drag the pointer handlers leave the sprite alone, so the handle keeps its
            // look until OnEndDrag.
            if (isDraging)
                return;
            HandleImg.sprite = ArcSliderUI.ArcHandle_pressed;
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            if (isDraging)
                return;
            HandleImg.sprite = ArcSliderUI.ArcHandle_hover;
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (isDraging)
                return;
            HandleImg.sprite = ArcSliderUI.ArcHandle_hover;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (isDraging)
                return;
            HandleImg.sprite = ArcSliderUI.ArcHandle_normal;
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            Vector2 vector2;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(dragTargetParentRect, eventData.position, UICamera, out vector2);
            // A click on the fill jumps the handle to the clicked direction on the arc, with no
            // drag offset applied.
            DragTarget.anchoredPosition = ChangePoint(vector2);
        }

        private void UITalkCallBack(string name, object obj)
        {
            List<VlabArcData> vlabArcDatas = obj as List<VlabArcData>;
            // An empty list is logged and ignored, so the readout is never opened for it.
            if (vlabArcDatas.Count==0)
            {
                Debug.LogError("传入的值为空");
                return;
            }
            //查询是否已经查询
            if (arcSliderCountWnd == null)
            {
                // The readout is opened once and reused for later updates until OnClose closes it
                // and clears the field.
                arcSliderCountWnd = VLabUIComponent.Instance.OpenWnd< ArcSliderCountWnd>();
                arcSliderCountWnd.ReSetPoint(acceptPourObj);
            }
            arcSliderCountWnd.ValueChange(vlabArcDatas);
        }
    }
}
