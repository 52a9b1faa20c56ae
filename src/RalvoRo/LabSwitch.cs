using UnityEngine;
using UnityEngine.EventSystems;

namespace RalvoRo
{
    /// <summary>
    /// An on/off switch: a click flips it; each change of IsOn is reported through OnValueChanged.
    /// </summary>
    public class LabSwitch : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private bool _isOn;

        public CommonEvent1<bool> OnValueChanged = new CommonEvent1<bool>();

        public bool IsOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                {
                    return;
                }
                _isOn = value;
                OnValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            IsOn = !IsOn;
        }
    }
}
