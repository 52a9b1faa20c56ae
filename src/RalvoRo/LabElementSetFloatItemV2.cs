/*
 * Builds a settings row for a float parameter edited with a spinner and plus and minus buttons.
 * InitOthers reads the parameter into _para and applies editability, step, format and bounds.
 * InitValue shows the value and unit label and needs _para, which only InitOthers assigns. Each
 * spinner change is written back to DisplayValue, updates which buttons can be pressed and is
 * reported through SetValue.
 */
using UnityEngine;
using UnityEngine.UI;
using UIWidgets;


namespace RalvoRo
{
    public class LabElementSetFloatItemV2 : LabElementSetBaseItem
    {
        /// <summary>
        /// 是否为浮点数
        /// <para>true-浮点数类型</para>
        /// <para>false-整数类型</para>
        /// </summary>
        private bool _IsFloat = true;

        /// <summary>
        /// 浮点数或者整数的Spinner对象
        /// </summary>
        [SerializeField]
        private SpinnerFloat _SpnnrValue;
        [SerializeField]
        private Button _BtnMinus;
        [SerializeField]
        private Button _BtnPlus;
        [SerializeField]
        private Text _postName;
        protected VLabDataManager.FloatValuePara _para;
        [SerializeField]
        private ChildPointEvent _btnMinusEvent;
        [SerializeField]
        private ChildPointEvent _btnPlusEvent;

        [SerializeField]
        private Text numText;

        #region Mono Methods

        private void Start()
        {
            // Both buttons send their hover events to the same pair of handlers.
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
            _SpnnrValue.Value =  _para.DisplayValue;
            // The check is on the base _PostName, but the text goes to the serialized _postName
            // label, which is resized to its preferred width plus 10.
            if (_PostName != null)
            {
                _postName.text = _PostName;
                float width = _postName.preferredWidth;
                _postName.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width+10);
            }
        }

        protected override void InitOthers()
        {
            _para = this._Para as VLabDataManager.FloatValuePara;
            bool editable = _para.Editable;
            this._SpnnrValue.enabled = editable;
            this._SpnnrValue.interactable = editable;
            this._BtnMinus.interactable = editable;
            this._BtnPlus.interactable = editable;
            this._SpnnrValue.Step = _para.StepValue;
            this._SpnnrValue.Format = _para.FormatValue;
            // Bounds are applied only when Max exceeds Min; otherwise the spinner keeps its
            // current limits. The button states are then set from DisplayValue, replacing the
            // editable-only setting above.
            if (_para.MaxValue > _para.MinValue)
            {
                this._SpnnrValue.Max = _para.MaxValue;
                this._SpnnrValue.Min = _para.MinValue;
            }
           this.UpdateBtnStatus(_para.DisplayValue);
        }

        /// <summary>
        /// Disables plus at or above the spinner's Max and minus at or below its Min. Otherwise each
        /// button follows Editable. The clamped return value is not used by any caller.
        /// </summary>
        private float UpdateBtnStatus(float value)
        {
            float result = value;
            // With Min 0 and Max 10, a value of 10 disables plus and leaves minus following
            // Editable; a value of 4 leaves both following Editable.
            if (result >= this._SpnnrValue.Max)
            {
                result = this._SpnnrValue.Max;
                this._BtnPlus.interactable = false;
            }
            else
            {
                this._BtnPlus.interactable = this._Para.Editable;
            }
            if (result <= this._SpnnrValue.Min)
            {
                result = this._SpnnrValue.Min;
                this._BtnMinus.interactable = false;
            }
            else
            {
                this._BtnMinus.interactable = this._Para.Editable;
            }
            return result;
        }

        protected override void BindEvent()
        {
            if (this._SpnnrValue != null)
            {
                // Removing first keeps a single listener if BindEvent runs more than once.
                this._SpnnrValue.onValueChangeFloat.RemoveListener(this.OnValueChange);
                this._SpnnrValue.onValueChangeFloat.AddListener(this.OnValueChange);
            }
        }

        private void OnValueChange(float value)
        {
            // The value is stored before the message is sent, and it is formatted with the
            // spinner's Format so the text matches what the spinner shows.
            this._para.DisplayValue = value;
            this.UpdateBtnStatus(value);
            this.SetValue(new string[] { string.Empty, this._para.ParaKey, value.ToString(this._SpnnrValue.Format) });
        }
        #endregion
    }
}
