// Stand-in for the UIWidgets asset package: ButtonAdvanced, ToggleAdvanced, Spinner, SpinnerFloat,
// Progressbar, Accordion and EasyLayout, with the members the project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UIWidgets
{
    public class ButtonAdvanced : Button
    {
    }

    public class ToggleAdvanced : Toggle
    {
    }

    /// <summary>A number field that keeps its value between Min and Max; its plus and minus buttons step it, and
    /// a typed number is taken when editing ends.</summary>
    public abstract class SpinnerBase<T> : InputField where T : IComparable<T>
    {
        [SerializeField] protected T _value;
        [SerializeField] protected T _min;
        [SerializeField] protected T _max;
        [SerializeField] protected T _step;
        [SerializeField] protected ButtonAdvanced _plusButton;
        [SerializeField] protected ButtonAdvanced _minusButton;

        protected override void Start()
        {
            base.Start();
            if (_plusButton != null) _plusButton.onClick.AddListener(Plus);
            if (_minusButton != null) _minusButton.onClick.AddListener(Minus);
        }

        public void Plus() => Value = Add(_value, _step, 1);
        public void Minus() => Value = Add(_value, _step, -1);

        // Editing ends when the field loses the selection: a typed number is taken within Min and Max,
        // other text gives way to the value again.
        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            Value = TryParse(text, out T typed) ? typed : _value;
        }

        public T Min { get { return _min; } set { _min = value; Value = _value; } }
        public T Max { get { return _max; } set { _max = value; Value = _value; } }
        public T Step { get { return _step; } set { _step = value; } }

        public T Value
        {
            get { return _value; }
            set
            {
                if (value.CompareTo(_min) < 0) value = _min;
                if (value.CompareTo(_max) > 0) value = _max;
                bool changed = !value.Equals(_value);
                _value = value;
                text = ToText(value);
                if (changed) Changed(value);
            }
        }

        protected abstract string ToText(T value);
        protected abstract void Changed(T value);
        protected abstract T Add(T value, T step, int sign);
        protected abstract bool TryParse(string text, out T value);
    }

    public class Spinner : SpinnerBase<int>
    {
        public class OnChangeEventInt : UnityEvent<int> { }

        [SerializeField] OnChangeEventInt m_OnValueChangeInt = new OnChangeEventInt();

        public Spinner()
        {
            _max = 100;
            _step = 1;
        }

        public OnChangeEventInt onValueChangeInt => m_OnValueChangeInt;

        protected override string ToText(int value) => value.ToString(CultureInfo.InvariantCulture);
        protected override void Changed(int value) => m_OnValueChangeInt.Invoke(value);
        protected override int Add(int value, int step, int sign) => value + sign * step;
        protected override bool TryParse(string text, out int value) => int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
    }

    public class SpinnerFloat : SpinnerBase<float>
    {
        public class OnChangeEventFloat : UnityEvent<float> { }

        [SerializeField] OnChangeEventFloat m_OnValueChangeFloat = new OnChangeEventFloat();
        [SerializeField] string m_Format = "0.00";

        public SpinnerFloat()
        {
            _max = 100;
            _step = 1;
        }

        public string Format { get { return m_Format; } set { m_Format = value; text = ToText(_value); } }
        public OnChangeEventFloat onValueChangeFloat => m_OnValueChangeFloat;

        protected override string ToText(float value) => value.ToString(m_Format, CultureInfo.InvariantCulture);
        protected override void Changed(float value) => m_OnValueChangeFloat.Invoke(value);
        protected override float Add(float value, float step, int sign) => value + sign * step;
        protected override bool TryParse(string text, out float value) => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    /// <summary>A bar that shows Value out of Max in its text through TextFunc.</summary>
    public class Progressbar : MonoBehaviour
    {
        [SerializeField] Text m_Text;
        [SerializeField] int m_Value;
        [SerializeField] int m_Max = 100;
        Func<Progressbar, string> m_TextFunc = bar => bar.Max == 0 ? "0%" : (bar.Value * 100 / bar.Max) + "%";

        public Func<Progressbar, string> TextFunc { get { return m_TextFunc; } set { m_TextFunc = value; Refresh(); } }
        public int Value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, 0, m_Max); Refresh(); } }
        public int Max { get { return m_Max; } set { m_Max = value; Refresh(); } }

        void Refresh()
        {
            if (m_Text != null) m_Text.text = m_TextFunc(this);
        }
    }

    [Serializable]
    public class AccordionItem
    {
        public GameObject ToggleObject;
        public GameObject ContentObject;
        public bool Open;
    }

    /// <summary>Items that open and close their content when toggled.</summary>
    public class Accordion : MonoBehaviour
    {
        public List<AccordionItem> Items = new List<AccordionItem>();

        /// <summary>
        /// Flips only this item and shows or hides its content at once in this stub; the UIWidgets
        /// Accordion animates the change when its Animate option is set and closes the other open
        /// items when OnlyOneOpen is set.
        /// </summary>
        public void ToggleItem(AccordionItem item)
        {
            item.Open = !item.Open;
            item.ContentObject.SetActive(item.Open);
        }
    }
}

namespace EasyLayout
{
    public enum GridConstraints
    {
        Flexible,
        FixedColumnCount,
        FixedRowCount
    }

    /// <summary>
    /// A compact grid: the children keep their sizes and go row by row, GridConstraintCount a row with
    /// FixedColumnCount, otherwise as many as fit the width; a row is as high as its highest child.
    /// </summary>
    public class EasyLayout : GridLayoutGroup
    {
        public GridConstraints GridConstraint
        {
            get { return (GridConstraints)constraint; }
            set { constraint = (Constraint)value; }
        }

        public int GridConstraintCount { get { return constraintCount; } set { constraintCount = value; } }

        public int CompactConstraintCount { get { return constraintCount; } set { constraintCount = value; } }

        public Vector2 Spacing { get { return spacing; } set { spacing = value; } }

        public float MarginLeft { get { return padding.left; } set { padding.left = (int)value; } }

        List<List<RectTransform>> Rows()
        {
            var rows = new List<List<RectTransform>>();
            float width = rectTransform.rect.width - padding.horizontal, x = 0;
            foreach (var c in Children)
            {
                List<RectTransform> row = rows.Count == 0 ? null : rows[rows.Count - 1];
                bool full = row == null || (constraint == Constraint.FixedColumnCount ? row.Count >= constraintCount : x + c.rect.width > width);
                if (full)
                {
                    row = new List<RectTransform>();
                    rows.Add(row);
                    x = 0;
                }
                row.Add(c);
                x += c.rect.width + spacing.x;
            }
            return rows;
        }

        static float RowHeight(List<RectTransform> row)
        {
            float h = 0;
            foreach (var c in row) h = Math.Max(h, c.rect.height);
            return h;
        }

        public override float preferredHeight
        {
            get
            {
                var rows = Rows();
                float h = 0;
                foreach (var row in rows) h += RowHeight(row);
                return padding.vertical + h + spacing.y * Math.Max(0, rows.Count - 1);
            }
        }

        internal override void Arrange()
        {
            float y = padding.top;
            foreach (var row in Rows())
            {
                float x = padding.left;
                foreach (var c in row)
                {
                    float w = c.rect.width, h = c.rect.height;
                    Place(c, x, y, w, h);
                    x += w + spacing.x;
                }
                y += RowHeight(row) + spacing.y;
            }
        }
    }
}
