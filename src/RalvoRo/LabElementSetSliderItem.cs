/*
 * A slider row for a float parameter described by a FloatValuePara. InitValue copies the range and
 * current value to the slider and writes the minimum, midpoint and maximum into three scale
 * labels. It then calls UpdateValue, which rounds the value through FormatValue and shows it in a
 * label that slides along the track. BindEvent hooks the slider so that each move sends the
 * formatted value through SetValue and redraws the label. UpdateValue also stores the value back
 * into DisplayValue.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace RalvoRo
{
    public class LabElementSetSliderItem : LabElementSetBaseItem
    {
        #region UI组件

        [SerializeField]
        private Slider _slider;

        [SerializeField]
        GameObject _labelObj;

        [SerializeField]
        private Text _label;

        [SerializeField]
        GameObject _scaleObj;

        [SerializeField]
        private Text _content;

        [SerializeField]
        Text _postName;

        #endregion

        /// <summary>
        /// Set by InitValue; UpdateValue and OnValueChanged read it, so they rely on InitValue
        /// having run first.
        /// </summary>
        protected VLabDataManager.FloatValuePara para;

        #region UI_初始化

        /// <summary>
        /// 赋值
        /// </summary>
        protected override void InitValue()
        {
            para = (_Para as VLabDataManager.FloatValuePara);
            _slider.maxValue = para.MaxValue;
            _slider.minValue = para.MinValue;
            _slider.value = para.DisplayValue;

            var minNum = _scaleObj.transform.Find("Text0").GetComponent<Text>();
            if (minNum != null)
            {
                minNum.text = string.Format("{0}", para.MinValue);
            }
            var midNum = _scaleObj.transform.Find("Text0.5").GetComponent<Text>();
            if (midNum != null)
            {
                // The midpoint label shows the average of the bounds, e.g. MinValue 0 and MaxValue
                // 10 give "5".
                midNum.text = string.Format("{0}", (para.MinValue + para.MaxValue) / 2);
            }
            var maxNum = _scaleObj.transform.Find("Text1").GetComponent<Text>();
            if (maxNum != null)
            {
                maxNum.text = string.Format("{0}", para.MaxValue);
            }
            UpdateValue(para.DisplayValue);
        }

        private void UpdateValue(float value)
        {
            // Equal bounds would divide by zero in the position below; returning leaves the labels
            // and DisplayValue as they were.
            if (para.MaxValue == para.MinValue)
                return;

            // Rounds by formatting and parsing back: with FormatValue "F1", 3.14159 becomes "3.1"
            // and then 3.1f; the parse uses the current culture.
            var floatValue = Convert.ToSingle(value.ToString(para.FormatValue));
            _label.text = string.Format("{0}{1}", floatValue, _PostName);
            RectTransform labelPosition = _labelObj.GetComponent<RectTransform>();
            _content.text = string.Format("{0}{1}{2}", para.ParaName, floatValue, _PostName);

            // Maps the value linearly onto x from -108 to 108: with bounds 0 and 10, a value of
            // 2.5 gives -108 + 0.25 * 216 = -54.
            labelPosition.SetLocalPositionX(-108f + ((value - para.MinValue) / (para.MaxValue - para.MinValue))
                * 216);
            para.DisplayValue = value;
        }

        #endregion

        #region 事件处理

        /// <summary>
        /// 处理滑块值改变的时候的通知
        /// </summary>
        /// <param name="value"></param>
        private void OnValueChanged(float value)
        {
            // The sent string uses the same FormatValue rounding as the shown label.
            SetValue(new string[] { string.Empty, _Para.ParaKey, value.ToString(para.FormatValue) });
            UpdateValue(value);
        }

        #endregion

        #region 其它

        /// <summary>
        /// 其它数据初始化
        /// </summary>
        protected override void InitOthers()
        {
        }

        /// <summary>
        /// 绑定事件
        /// </summary>
        protected override void BindEvent()
        {
            if (_slider != null)
            {
                // Removing before adding keeps one listener even when BindEvent runs more than
                // once.
                _slider.onValueChanged.RemoveListener(OnValueChanged);
                _slider.onValueChanged.AddListener(OnValueChanged);
            }
        }

        #endregion
    }
}
