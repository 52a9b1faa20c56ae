// Stand-in for UnityEngine.UI's controls: Selectable with its colour transition, Button, Toggle,
// ToggleGroup, Scrollbar, Slider, InputField (typed into while selected), Dropdown and ScrollRect, driven
// by pointer events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color selectedColor;
        public Color disabledColor;
        public float colorMultiplier;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.96f, 0.96f, 0.96f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f),
            selectedColor = new Color(0.96f, 0.96f, 0.96f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
            colorMultiplier = 1
        };
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] SpriteState m_SpriteState;
        [SerializeField] Graphic m_TargetGraphic;
        bool m_PointerInside;
        bool m_PointerDown;
        bool m_HasSelection;

        public bool interactable
        {
            get { return m_Interactable; }
            // Unity's setter also clears the EventSystem selection when it turns a selected
            // control off; this one only refreshes the tint.
            set { m_Interactable = value; Refresh(); }
        }

        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; Refresh(); } }
        /// <summary>
        /// Kept but never applied: this stub only tints, with no sprite swap or animation
        /// transition.
        /// </summary>
        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }
        public Image image => m_TargetGraphic as Image;

        public virtual bool IsInteractable() => m_Interactable;

        protected override void Awake()
        {
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }

        protected override void OnEnable() => Refresh();

        protected override void OnDisable()
        {
            m_PointerInside = m_PointerDown = m_HasSelection = false;
            Refresh();
        }

        public virtual void Select()
        {
            if (EventSystem.current.currentSelectedGameObject != gameObject) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable()) Select();
            m_PointerDown = true;
            Refresh();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_PointerDown = false;
            Refresh();
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            m_PointerInside = true;
            Refresh();
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            m_PointerInside = false;
            Refresh();
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            m_HasSelection = true;
            Refresh();
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            m_HasSelection = false;
            Refresh();
        }

        // Tints the graphic for the state: disabled, pressed, selected, highlighted or normal, as Unity ranks them.
        void Refresh()
        {
            if (m_TargetGraphic == null) return;
            int state = !IsInteractable() ? 4 : m_PointerDown ? 2 : m_HasSelection ? 3 : m_PointerInside ? 1 : 0;
            Color c = new[] { m_Colors.normalColor, m_Colors.highlightedColor, m_Colors.pressedColor, m_Colors.selectedColor, m_Colors.disabledColor }[state];
            // The tint is set at once, where Unity's ColorTint transition fades to it over the
            // block's fadeDuration, a field this stub's ColorBlock lacks.
            m_TargetGraphic.canvasRenderer.SetColor(c * m_Colors.colorMultiplier);
        }
    }

    /// <summary>
    /// Unlike Unity's Button, this one has no Submit handler, so it clicks only by pointer.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value); }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                SetGroup(value);
                if (m_IsOn && m_Group != null && IsActive()) m_Group.NotifyToggleOn(this);
            }
        }

        void SetGroup(ToggleGroup g)
        {
            m_Group?.UnregisterToggle(this);
            m_Group = g;
            if (g != null && IsActive()) g.RegisterToggle(this);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetGroup(m_Group);
            ShowCheck();
        }

        protected override void OnDisable()
        {
            m_Group?.UnregisterToggle(this);
            base.OnDisable();
        }

        void Set(bool value)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            ShowCheck();
            onValueChanged.Invoke(m_IsOn);
        }

        void ShowCheck()
        {
            if (graphic == null) return;
            Color c = graphic.canvasRenderer.GetColor();
            c.a = m_IsOn ? 1 : 0;
            // The checkmark shows or hides at once, where Unity's Toggle, under its default Fade
            // transition, fades the alpha briefly.
            graphic.canvasRenderer.SetColor(c);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        protected override void Start() => EnsureValidState();

        protected override void OnEnable() => EnsureValidState();

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);

        public void NotifyToggleOn(Toggle toggle)
        {
            // Unity throws ArgumentException for a toggle not in the group; this stub skips that
            // check.
            foreach (var t in m_Toggles.ToArray())
            {
                if (t != toggle) t.isOn = false;
            }
        }

        public bool AnyTogglesOn() => m_Toggles.Exists(t => t.isOn);

        void EnsureValidState()
        {
            if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0) m_Toggles[0].isOn = true;
        }
    }

    /// <summary>
    /// No handle, drag or steps, unlike Unity's Scrollbar: the value changes only by code.
    /// </summary>
    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        public float value
        {
            get { return m_Value; }
            set
            {
                value = Mathf.Clamp01(value);
                if (m_Value == value) return;
                m_Value = value;
                m_OnValueChanged.Invoke(value);
            }
        }

        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
    }

    /// <summary>
    /// Unity's Slider also moves a fill and handle, takes drags and can round to whole numbers;
    /// here the value is only clamped and reported.
    /// </summary>
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; this.value = m_Value; } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; this.value = m_Value; } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float value
        {
            get { return m_Value; }
            set
            {
                value = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_Value == value) return;
                m_Value = value;
                m_OnValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] Text m_TextComponent;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        bool m_SelectAll;

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        // As in Unity, the field selects all its text when it gets the focus: what is typed first replaces it.
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            m_SelectAll = true;
        }

        // While selected, the typed characters go into the text; Enter ends the edit.
        void Update()
        {
            if (EventSystem.current.currentSelectedGameObject != gameObject) return;
            if (Input.inputString.Length > 0)
            {
                // Each character of Input.inputString is appended as it is, Backspace's '\b'
                // included, where Unity's InputField deletes one.
                text = (m_SelectAll ? "" : m_Text) + Input.inputString;
                m_SelectAll = false;
            }
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) EventSystem.current.SetSelectedGameObject(null);
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                // The text shows in the text component; the placeholder only while there is none.
                if (m_TextComponent != null) m_TextComponent.text = value;
                if (m_Placeholder != null) m_Placeholder.enabled = value.Length == 0;
                m_OnValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>
    /// Empty here: unlike Unity's Dropdown, it has no options, value or onValueChanged.
    /// </summary>
    public class Dropdown : Selectable
    {
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Unity's enum starts with Unrestricted, so these names carry other numbers than Unity's.
        /// </summary>
        public enum MovementType
        {
            Elastic,
            Clamped
        }

        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_Prev;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        RectTransform View => m_Viewport != null ? m_Viewport : (RectTransform)transform;

        // The content's extent in the view's space, along one axis.
        void Extent(int axis, out float contentMin, out float contentSize, out float viewMin, out float viewSize)
        {
            Rect v = View.rect;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            Vector3 a = View.InverseTransformPoint(corners[0]), b = View.InverseTransformPoint(corners[2]);
            contentMin = Math.Min(a[axis], b[axis]);
            contentSize = Math.Abs(b[axis] - a[axis]);
            viewMin = axis == 0 ? v.xMin : v.yMin;
            viewSize = axis == 0 ? v.width : v.height;
        }

        float GetNormalized(int axis)
        {
            if (m_Content == null) return 0;
            Extent(axis, out float cMin, out float cSize, out float vMin, out float vSize);
            if (cSize <= vSize) return vMin > cMin ? 1 : 0;
            return (vMin - cMin) / (cSize - vSize);
        }

        void SetNormalized(int axis, float value)
        {
            if (m_Content == null) return;
            Extent(axis, out float cMin, out float cSize, out float vMin, out float vSize);
            float wantedMin = vMin - value * (cSize - vSize);
            Vector2 p = m_Content.anchoredPosition;
            p[axis] += wantedMin - cMin;
            m_Content.anchoredPosition = p;
        }

        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(1, value); } }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(GetNormalized(0), GetNormalized(1)); }
            set
            {
                SetNormalized(0, value.x);
                SetNormalized(1, value.y);
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (m_Content == null) return;
            // The screen delta goes straight onto the content, where Unity maps the pointer into
            // the view's local space; the two differ under a scaled canvas.
            Vector2 d = eventData.delta;
            if (!m_Horizontal) d.x = 0;
            if (!m_Vertical) d.y = 0;
            m_Content.anchoredPosition += d;
            // Kept inside the view when released; clamped here at once.
            for (int axis = 0; axis < 2; axis++)
            {
                float n = GetNormalized(axis);
                if (n < 0 || n > 1) SetNormalized(axis, Mathf.Clamp01(n));
            }
        }

        /// <summary>
        /// With inertia on by default, Unity's ScrollRect keeps moving after release; here the
        /// content stops where the drag left it.
        /// </summary>
        public virtual void OnEndDrag(PointerEventData eventData) { }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            Vector2 p = m_Content.anchoredPosition;
            if (p == m_Prev) return;
            m_Prev = p;
            m_OnValueChanged.Invoke(normalizedPosition);
        }
    }
}
