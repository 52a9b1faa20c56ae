/*
 * Keeps a set of fixed zoom options and one free-input option mutually exclusive, and reports the
 * chosen zoom as text. Awake subscribes to each option's CheckedEvent. Checking a fixed option
 * unchecks the others and the input option, and copies its zoom string into the input field. An
 * event from the input option unchecks every fixed option. GetCurrentZoomValue reads the result
 * back.
 */
using RalvoRo;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{

    /// <summary>
    /// 单选按钮组
    /// </summary>
    public class RadioGroupWidget : MonoBehaviour
    {
        /// <summary>
        /// 固定选项
        /// </summary>
        [SerializeField]
        private RadioWidget[] RadioWidgets;

        /// <summary>
        /// 其他选项
        /// </summary>
        [SerializeField]
        private RadioWidgetWithInput InputRadioWidget;

        /// <summary>
        /// Use this for initialization
        /// </summary>
        void Awake()
        {
            if (RadioWidgets != null)
            {
                foreach (RadioWidget widget in RadioWidgets)
                {
                    widget.CheckedEvent.AddListener(OnRadioWidgetCheckedChange);
                }
            }

            if (InputRadioWidget != null)
            {
                InputRadioWidget.CheckedEvent.AddListener(OnInputRadioWidgetCheckedChange);
            }
        }

        /// <summary>
        /// 获取缩放比
        /// </summary>
        /// <returns></returns>
        public string GetCurrentZoomValue()
        {
            // The literal string "null" stands for no value, both when an option reference is
            // missing and when nothing is checked.
            if (RadioWidgets == null)
            {
                return "null";
            }

            if (InputRadioWidget == null)
            {
                return "null";
            }

            // Fixed options are tested first, so a checked fixed option wins over the input
            // option.
            foreach (RadioWidget widget in RadioWidgets)
            {
                if (widget.IsChecked)
                {
                    return widget.RealZoomValueStr;
                }
            }

            if (InputRadioWidget.IsChecked)
            {
                return InputRadioWidget.RealZoomValueStr;
            }
            return "null";
        }

        public void SetCurrentZoomValue(float current)
        {
        }

        private void OnRadioWidgetCheckedChange(int index, bool check)
        {
            // Unchecking a fixed option by clicking it again changes nothing else, so the group
            // can end up with no option checked.
            if (check && RadioWidgets != null)
            {
                int count = RadioWidgets.Length;
                for (int i = 0; i < count; i++)
                {
                    // Setting IsChecked updates sprites without raising CheckedEvent, so this loop
                    // does not re-enter this handler.
                    RadioWidgets[i].IsChecked = index == RadioWidgets[i].Index;
                }

                // 取消其他选择
                if (InputRadioWidget != null && InputRadioWidget.IsChecked)
                {
                    InputRadioWidget.IsChecked = false;
                }

                // 其他选择框中的text是选择框对应的zoom值
                if (InputRadioWidget != null && InputRadioWidget.InputContent != null)
                {
                    // Indexes the array by the clicked Index, so Index must also equal the array
                    // position. The same text raises no change, so the flag is cleared here too.
                    InputRadioWidget.IsOtherContentChange = true;
                    InputRadioWidget.InputContent.text = RadioWidgets[index].RealZoomValueStr;
                    InputRadioWidget.IsOtherContentChange = false;
                }
            }
        }

        private void OnInputRadioWidgetCheckedChange(int index, bool check)
        {
            // The check argument is ignored: any event from the input option clears all fixed
            // options, including an uncheck from its own button.
            int count = RadioWidgets.Length;
            for (int i = 0; i < count; i++)
            {
                RadioWidgets[i].IsChecked = false;
            }

            U3DUtil.LogAppInfo(string.Format("On Input Radio Widget checked change index = {0}, check = {1}", index, check));
        }
    }
}
