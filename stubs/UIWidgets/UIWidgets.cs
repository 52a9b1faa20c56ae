// Stand-in for the UIWidgets asset package: ButtonAdvanced, ToggleAdvanced, Spinner, SpinnerFloat,
// Progressbar, Accordion and EasyLayout, with the members the project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UIWidgets
{
    public class ButtonAdvanced : Button
    {
    }

    public class ToggleAdvanced : Toggle
    {
    }

    /// <summary>A number field that keeps its value between Min and Max.</summary>
    public abstract class SpinnerBase<T> : InputField where T : IComparable<T>
    {
        [SerializeField] protected T _value;
        [SerializeField] protected T _min;
        [SerializeField] protected T _max;
        [SerializeField] protected T _step;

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

    /// <summary>A grid laid out row by row with a column limit.</summary>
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
    }
}
