/*
 * A radio-style parameter row that builds one toggle per option string of a RadioValuePara and
 * writes the chosen option back. InitValue destroys the toggles of any earlier fill, then clones
 * the hidden template toggle under the template's parent once per option. Each clone is labelled,
 * switched on only if it matches DisplayValue, and sized to its text, and the group is widened to
 * the sum of the widths. Any toggle change scans for the toggle that is on and sends its option
 * through the base SetValue, then stores it as DisplayValue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    class LabElementSetRadioItem : LabElementSetBaseItem
    {
        /// <summary>
        /// Keyed by option text, so a repeated option in TypeValue makes Dictionary.Add throw
        /// during InitValue.
        /// </summary>
        private Dictionary<string, Toggle> _togglesDic = new Dictionary<string, Toggle>();
        private string _selectItem;
        /// <summary>
        /// Running sum of the widths of all cloned toggles, used to size the group.
        /// </summary>
        private float _width;

        [SerializeField]
        GameObject _toggleGroup;
        [SerializeField]
        GameObject _toggleItem;

        [SerializeField]
        Text _postName;

        #region UI_初始化
        /// <summary>
        /// 赋值并实例化多选按钮
        /// </summary>
        protected override void InitValue()
        {
            var tmpData = (_Para as VLabDataManager.RadioValuePara);
            // A refresh clones the toggles anew, so the ones of the last fill go.
            foreach (var toggle in _togglesDic.Values)
            {
                Destroy(toggle.gameObject);
            }
            _togglesDic.Clear();
            _width = 0;
            var typeDatas = tmpData.TypeValue;
            int charLength = typeDatas.Length;
            _selectItem = tmpData.DisplayValue;
            for (int i = 0; i < charLength; i++)
            {
                var tmpToggleItem = GameObject.Instantiate(_toggleItem);
                tmpToggleItem.transform.SetParent(_toggleItem.transform.parent);
                tmpToggleItem.transform.localScale = Vector3.one;
                tmpToggleItem.SetActive(true);

                Toggle tmpToggle = tmpToggleItem.GetComponent<Toggle>();
                // The listener is added after isOn is set, so filling the row does not fire
                // OnValueChanged.
                tmpToggle.isOn = _selectItem == typeDatas[i] ? true : false;
                tmpToggle.onValueChanged.AddListener(OnValueChanged);
                _togglesDic.Add(typeDatas[i], tmpToggle);

                Text label = tmpToggleItem.transform.Find("Label").GetComponent<Text>();
                label.text = typeDatas[i];
                // Each toggle is as wide as its label text plus 30 units; labels 40 and 60 wide
                // give toggles of 70 and 90 and a group width of 160.
                tmpToggleItem.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, label.preferredWidth + 10.0f + 20.0f);
                _width += label.preferredWidth + 10.0f + 20.0f;
            }
            _toggleGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _width);
        }

        #endregion

        #region 事件处理

        /// <summary>
        /// 响应单选按钮的选择响应
        /// </summary>
        /// <param name="status"></param>
        private void OnValueChanged(bool status)
        {
            // Every toggle fires this, including the one turning off. The scan takes the first
            // toggle in the dictionary that is on, and if none is on, _selectItem keeps its
            // earlier value.
            foreach (var item in _togglesDic)
            {
                if (item.Value.isOn)
                {
                    _selectItem = item.Key;
                    break;
                }
            }
            SetValue(new string[] { string.Empty, _Para.ParaKey, _selectItem });
            var radioPara = _Para as VLabDataManager.RadioValuePara;
            if (radioPara != null)
            {
                // Keeping DisplayValue in step means the next InitValue switches on the same
                // option.
                radioPara.DisplayValue = _selectItem;
            }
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
        }

        protected void OnDestroy()
        {
        }

        #endregion
    }
}
