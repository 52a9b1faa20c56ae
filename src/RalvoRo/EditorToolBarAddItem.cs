/*
 * Swaps a toolbar button's sprite on pointer events: pressing shows the selected sprite, while
 * clicking shows the hover sprite and marks the item selected. While the item is selected, leaving
 * it keeps the hover sprite. It returns to the normal sprite only when DeSelect is called. onClick
 * is called directly on every click, so it has to be assigned first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RalvoRo
{
    public class EditorToolBarAddItem : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler
    {
        [SerializeField]
        private Sprite _normalSprite;

        [SerializeField]
        private Sprite _hoverSprite;

        [SerializeField]
        private Sprite _selectedSprite;

        [SerializeField]
        private Image _img;

        public UnityAction onClick;

        /// <summary>
        /// Set by a click and cleared only by DeSelect. It decides whether OnPointerExit restores
        /// the normal sprite.
        /// </summary>
        private bool _isSelected;

        public void OnPointerClick(PointerEventData eventData)
        {
            _img.sprite = _hoverSprite;

            _isSelected = true;

            onClick();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _img.sprite = _selectedSprite;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _img.sprite = _hoverSprite;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!_isSelected)
            {
                _img.sprite = _normalSprite;
            }
        }

        public void DeSelect()
        {
            _isSelected = false;
            _img.sprite = _normalSprite;
        }
    }
}
