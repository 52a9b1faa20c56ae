using System;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    /// <summary>
    /// A filter toggle of the equipment window: its label, the type it filters by, and a selected mark shown while
    /// it is on. Turning it on tells ToggleChangeEvent its type.
    /// </summary>
    public class ToggleExtendWithSelected : MonoBehaviour
    {
        public Action<string> ToggleChangeEvent;

        public string _type;

        [SerializeField]
        private Toggle _toggle;

        [SerializeField]
        private Text _label;

        [SerializeField]
        private GameObject _selected;

        void Awake()
        {
            _toggle.onValueChanged.AddListener(OnValueChanged);
        }

        public void SetName(string name)
        {
            _label.text = name;
        }

        public void SetToggleOn(bool isOn)
        {
            _toggle.isOn = isOn;
        }

        void OnValueChanged(bool isOn)
        {
            _selected.SetActive(isOn);
            if (isOn && ToggleChangeEvent != null)
            {
                ToggleChangeEvent(_type);
            }
        }
    }
}
