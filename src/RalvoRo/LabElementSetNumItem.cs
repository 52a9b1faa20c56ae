/*
 * A number row that wraps a spinner and a limit toggle and passes their changes on through two
 * public callbacks. Spinner changes go to numChanged with the new value. Turning the toggle on
 * locks the spinner and its minus and plus buttons, and turning it off unlocks them; either way
 * isLimited gets the toggle state and the current spinner value. Listeners exist only after
 * SetData has run at least once.
 */
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    public class LabElementSetNumItem : MonoBehaviour
    {
        [SerializeField]
        private Spinner _spnnrValue;
        [SerializeField]
        private Button _btnMinus;
        [SerializeField]
        private Button _btnPlus;
        [SerializeField]
        private Toggle _toggle;

        public UnityEngine.Events.UnityAction<int> numChanged;

        public UnityEngine.Events.UnityAction<bool, int> isLimited; 
        /// <summary>
        /// 公布数据
        /// </summary>
        /// <param name="num"></param>
        public void SetData(int num)
        {
            // Listeners come off first so that setting the value from code does not echo back
            // through numChanged; they are bound again right after.
            RemoveEvent();
            _spnnrValue.Value = num;
            BindEvent();
        }

        /// <summary>
        /// After SetData has bound the listeners, changing isOn here runs OnToggleValueChanged,
        /// which locks or unlocks the controls and fires isLimited; assigning the state the toggle
        /// already has fires nothing.
        /// </summary>
        public void SetLimit(bool isLimit)
        {
            _toggle.isOn = isLimit;
        }

        #region 事件处理

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            if (_spnnrValue != null)
            {
                _spnnrValue.onValueChangeInt.RemoveAllListeners();
            }

            if (_toggle != null)
            {
                _toggle.onValueChanged.RemoveAllListeners();
            }
        }

        /// <summary>
        /// 绑定事件
        /// </summary>
        private void BindEvent()
        {
            if (_spnnrValue != null)
            {
                _spnnrValue.onValueChangeInt.AddListener(OnValueChange);
            }

            if (_toggle != null)
            {
                _toggle.onValueChanged.AddListener(OnToggleValueChanged);
            }
        }

        /// <summary>
        /// spinner Value改变触发事件
        /// </summary>
        /// <param name="num"></param>
        private void OnValueChange(int num)
        {
            this.numChanged(num);
        }

        /// <summary>
        /// 是否设定底层试剂瓶值上限
        /// </summary>
        /// <param name="isOn"></param>
        private void OnToggleValueChanged(bool isOn)
        {
            // The controls are interactable only while the toggle is off: isOn true makes all
            // three false, so the number can't change while limited.
            _spnnrValue.interactable = !isOn;
            _btnMinus.interactable = !isOn;
            _btnPlus.interactable = !isOn;
            this.isLimited(isOn,_spnnrValue.Value);
        }

        #endregion
    }
}
