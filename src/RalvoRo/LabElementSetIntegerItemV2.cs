/*
 * Builds a settings row for an integer parameter edited with a spinner and plus and minus buttons.
 * InitOthers reads the parameter into _para and sets editability, step and bounds. InitValue shows
 * the value and sizes the unit label, using the _para set by InitOthers. Each spinner change
 * updates DisplayValue and the button states and is reported through SetValue with the value as
 * plain text.
 */
using UnityEngine;
using UnityEngine.UI;
using UIWidgets;


namespace RalvoRo
{
    public class LabElementSetIntegerItemV2 : LabElementSetBaseItem
    {
        /// <summary>
        /// 整数的Spinner对象
        /// </summary>
        [SerializeField]
        private Spinner _spnnrValue;
        [SerializeField]
        private Button _btnMinus;
        [SerializeField]
        private Button _btnPlus;
        [SerializeField]
        private Text _postName;
        [SerializeField]
        private ChildPointEvent _btnMinusEvent;
        [SerializeField]
        private ChildPointEvent _btnPlusEvent;
        [SerializeField]
        private Text numText;
        protected VLabDataManager.IntValuePara _para;
        #region Mono Methods

        private void Start()
        {
            _btnMinusEvent.onPointerEnter.AddListener(OnPointerEnter);
            _btnMinusEvent.onPointerExit.AddListener(OnPointerExit);

            _btnPlusEvent.onPointerEnter.AddListener(OnPointerEnter);
            _btnPlusEvent.onPointerExit.AddListener(OnPointerExit);

        }


        private void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
        {
        }
        private void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
        }

        #endregion

        #region Override Methods

        protected override void InitValue()
        {
            _spnnrValue.Value = this._para.DisplayValue;
            // The label is set and resized to its preferred width plus 10 whether or not _PostName
            // is null.
            this._postName.text = this._PostName;
            float width = _postName.preferredWidth;
            _postName.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width + 10);
        }


        protected override void InitOthers()
        {
            _para = this._Para as VLabDataManager.IntValuePara;
            bool editable = _para.Editable;
            this._spnnrValue.enabled = editable;
            this._spnnrValue.interactable = editable;
            this._btnMinus.interactable = editable;
            this._btnPlus.interactable = editable;
            this._spnnrValue.Step = _para.StepValue;
            // Equal or inverted bounds, such as Min 3 and Max 3, leave the spinner's current
            // limits. The button states are then set from DisplayValue, replacing the
            // editable-only values above.
            if (_para.MaxValue > _para.MinValue)
            {
                this._spnnrValue.Max = _para.MaxValue;
                this._spnnrValue.Min = _para.MinValue;
            }
            this.UpdateBtnStatus(_para.DisplayValue);
        }

        /// <summary>
        /// Compares the value to the spinner's bounds as floats. Plus is disabled at Max, minus at
        /// Min, and otherwise each button follows Editable.
        /// </summary>
        private float UpdateBtnStatus(float value)
        {
            float result = value;
            // With Min 0 and Max 5, a value of 0 disables minus, while plus follows Editable.
            if (result >= this._spnnrValue.Max)
            {
                result = this._spnnrValue.Max;
                this._btnPlus.interactable = false;
            }
            else
            {
                this._btnPlus.interactable = this._Para.Editable;
            }
            if (result <= this._spnnrValue.Min)
            {
                result = this._spnnrValue.Min;
                this._btnMinus.interactable = false;
            }
            else
            {
                this._btnMinus.interactable = this._Para.Editable;
            }
            return result;
        }

        protected override void BindEvent()
        {
            if (this._spnnrValue != null)
            {
                // Removing first keeps a single listener when BindEvent runs again.
                this._spnnrValue.onValueChangeInt.RemoveListener(this.OnValueChange);
                this._spnnrValue.onValueChangeInt.AddListener(this.OnValueChange);
            }
        }

        private void OnValueChange(int value)
        {
            // _para is read again from _Para here rather than taken from InitOthers. The message
            // has three entries, empty, the parameter key and the value from ToString with no
            // format, so 42 becomes "42".
            _para = this._Para as VLabDataManager.IntValuePara;
            if (_para != null)
            {
                _para.DisplayValue = value;
            }
            this.UpdateBtnStatus(value);
            this.SetValue(new string[] { string.Empty, this._para.ParaKey, value.ToString() });
        }
        #endregion
    }
}
