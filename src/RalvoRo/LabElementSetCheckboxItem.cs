/*
 * Builds a row of toggles cloned from a template, one for each TypeValue entry; the entries found
 * in DisplayValue start switched on. Any change writes the selected values back to DisplayValue
 * and sends them through SetValue. The container is resized to the sum of the toggle widths.
 */
using System.Collections.Generic;
using System.Linq;
using RalvoRo.VLabDataManager;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    class LabElementSetCheckboxItem : LabElementSetBaseItem
    {
        [SerializeField] private GameObject _checkBox;
        [SerializeField] private GameObject _toggleItem;
        [SerializeField] private Text _postName;
        private float _width;
        /// <summary>
        /// Keyed by value text, so a repeated TypeValue entry makes Add throw.
        /// </summary>
        private Dictionary<string, Toggle> _togglesDic = new Dictionary<string, Toggle>();
        private List<string> _selectList = new List<string>();

        protected override void InitValue()
        {
            var valueSelectsPara = _Para as CheckValuePara;
            var dispalyValues = valueSelectsPara.DisplayValue;
            var arryValue =  valueSelectsPara.TypeValue;
            // A refresh clones the toggles anew, so the ones of the last fill go.
            foreach (var toggle in _togglesDic.Values)
            {
                Destroy(toggle.gameObject);
            }
            _togglesDic.Clear();
            _selectList.Clear();
            _width = 0;

            // Each toggle is its label width plus 30. For example, labels of 40 and 60 give
            // toggles of 70 and 90 and a container of 160.
            for (int i = 0; i < arryValue.Length; i++)
            {
                GameObject go = Instantiate(_toggleItem);
                go.transform.SetParent(_toggleItem.transform.parent);
                go.transform.localScale = Vector3.one;
                go.SetActive(true);

                Toggle toggle = go.GetComponent<Toggle>();
                if (dispalyValues.Contains(arryValue[i]))
                {
                    // The state is set before the listener is added, so filling the row sends no
                    // value.
                    toggle.isOn = true;
                    _selectList.Add(arryValue[i]);
                }
                else
                {
                    toggle.isOn = false;
                }
                toggle.onValueChanged.AddListener(OnValueChanged);

                _togglesDic.Add(arryValue[i], toggle);

                Text label = go.transform.Find("Label").GetComponent<Text>(); 
                label.text = arryValue[i];

                go.GetComponent<RectTransform>()
                    .SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, label.preferredWidth + 30);

                _width += (label.preferredWidth + 30);
            }

            _checkBox.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _width);
        }

        //选中状态发变化时
        private void OnValueChanged(bool status)
        {
            // The selection is rebuilt by scanning every toggle; the status argument is ignored.
            _selectList.Clear();

            var iterator = _togglesDic.GetEnumerator();
            while (iterator.MoveNext())
            {
                if (iterator.Current.Value.isOn)
                {
                    _selectList.Add(iterator.Current.Key);
                }
            }

            var para = _Para as CheckValuePara;

            if (null != para)
            {
                para.DisplayValue = _selectList.ToArray();
            }

            // The sent array is empty string, key, then the selected values; none when the last
            // one is switched off.
            _selectList.Insert(0, _Para.ParaKey);
            _selectList.Insert(0,string.Empty);
            SetValue(_selectList.ToArray());

        }

        protected override void InitOthers()
        {
        }

        protected override void BindEvent()
        {
        }

        protected void OnDestroy()
        {
        }
    }
}
