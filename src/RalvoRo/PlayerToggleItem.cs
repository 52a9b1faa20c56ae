using System;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    /// <summary>
    /// A tab of the help window: a named toggle of the tabs' group, reporting its changes through
    /// ItemClick.
    /// </summary>
    public class PlayerToggleItem : MonoBehaviour
    {
        [SerializeField]
        private Toggle _toggle;
        [SerializeField]
        private Text _name;

        public Action<bool> ItemClick;

        public string ItemName
        {
            get { return _name.text; }
        }

        void Awake()
        {
            _toggle.onValueChanged.AddListener(isOn =>
            {
                if (ItemClick != null)
                {
                    ItemClick(isOn);
                }
            });
        }

        public void SetData(string name, ToggleGroup group)
        {
            _name.text = name;
            _toggle.group = group;
        }

        public void SetSelect(bool isSelect)
        {
            _toggle.isOn = isSelect;
        }
    }
}
