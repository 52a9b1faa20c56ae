/*
 * Drives one toggle-style item in a bottom toolbar: the toggle's on/off state sets the label
 * colour and the icon sprite, and is reported to whoever set itemClick. Pointer enter and exit
 * swap in a hover sprite only while the item is off, so a selected item keeps its selected look.
 * Awake must run before use, because it resets the toggle and attaches the only value-changed
 * handler this class adds.
 */
using UIWidgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RalvoRo
{
    public class BottomToolBarItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private ToggleAdvanced _toggle;

        [SerializeField]
        private Text _itemName;

        [SerializeField]
        private Color _normalColor;
        [SerializeField]
        private Color _selectedColor;

        [SerializeField]
        private Image _itemImg;
        [SerializeField]
        private Sprite _normalSprite;
        [SerializeField]
        private Sprite _hoverSprite;
        [SerializeField]
        private Sprite _pressSprite;
        [SerializeField]
        private Sprite _selectSprite;

        public UnityEngine.Events.UnityAction<bool> itemClick;

        void Awake()
        {
            // The toggle is switched off before the handler is attached, so this reset never
            // reaches itemClick.
            _toggle.isOn = false;
            // Drops earlier handlers, so toggling never runs OnToggleValueChanged twice.
            _toggle.onValueChanged.RemoveAllListeners();
            _toggle.onValueChanged.AddListener(OnToggleValueChanged);
            _itemImg.sprite = _normalSprite;
        }

        public string itemName
        {
            get { return _itemName.text; }
        }

        /// <summary>
        /// Called on every toggle change, whether from a click or from SetSelect. It keeps the text
        /// colour and the sprite in step with isOn, then reports the new state.
        /// </summary>
        void OnToggleValueChanged(bool isOn)
        {
            if (isOn)
            {
                _itemName.color = _selectedColor;
            }
            else
            {
                _itemName.color = _normalColor;
            }

            SetState (isOn);
            // A toggle of the bar with nothing to open has no itemClick.
            itemClick?.Invoke(isOn);
        }

        /// <summary>
        /// Works only through the toggle, so colour, sprite and itemClick all follow from the
        /// toggle's value-changed event.
        /// </summary>
        public void SetSelect(bool isSelect)
        {
            _toggle.isOn = isSelect;
        }

        /// <summary>
        /// Sets only the sprite, resizing the image to it, and leaves the toggle and the text
        /// colour as they are.
        /// </summary>
        public void SetState(bool isOn){
            if (isOn) {
                _itemImg.sprite = _selectSprite;
                _itemImg.SetNativeSize ();
            } else {
                _itemImg.sprite = _normalSprite;
                _itemImg.SetNativeSize ();
            }
        }


        /// <summary>
        /// The hover sprite is skipped while the toggle is on, so the selected sprite is not
        /// replaced.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!_toggle.isOn)
            {
                _itemImg.sprite = _hoverSprite;
                _itemImg.SetNativeSize();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!_toggle.isOn)
            {
                _itemImg.sprite = _normalSprite;
                _itemImg.SetNativeSize();
            }
        }
    }
}
