using System;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    /// <summary>
    /// A tab: a named toggle of a group; itemClick hears its state and its index whenever it changes.
    /// </summary>
    public class ToggleItem : MonoBehaviour
    {
        public Toggle toggle;

        public Action<bool, int> itemClick;

        [SerializeField]
        private Text _label;

        private int _index;

        void Awake()
        {
            toggle.onValueChanged.AddListener(isOn =>
            {
                if (itemClick != null)
                {
                    itemClick(isOn, _index);
                }
            });
        }

        public void SetData(string name, ToggleGroup group, int index, object data = null)
        {
            _label.text = name;
            _index = index;
            toggle.group = group;
        }

        public void SetSelect(bool isSelect)
        {
            toggle.isOn = isSelect;
        }
    }
}
