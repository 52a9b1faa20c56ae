/*
 * Swaps the sprite of one image on hover, exit and press, and resizes the image to the sprite's
 * native size each time. The selected or disabled state, set only through SetSelectColor and
 * SetDisColor, freezes those pointer swaps. No pointer-up handler exists, so the press sprite
 * stays until the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RalvoRo
{
    public class ImageBtnItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        [SerializeField]
        private Image _img;
        [SerializeField]
        private Sprite _normalSprite;
        [SerializeField]
        private Sprite _hoverSprite;
        [SerializeField]
        private Sprite _pressSprite;
        [SerializeField]
        private Sprite _selectSprite;
        [SerializeField]
        private Sprite _disSprite;

        /// <summary>
        /// While true, pointer events leave the sprite alone.
        /// </summary>
        private bool _isSelect = false;

        private bool _isDis = false;

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (_img != null && !_isSelect && !_isDis)
            {
                _img.sprite = _hoverSprite;
                _img.SetNativeSize();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (_img != null && !_isSelect && !_isDis)
            {
                _img.sprite = _normalSprite;
                _img.SetNativeSize();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (_img != null && !_isSelect && !_isDis)
            {
                _img.sprite = _pressSprite;
                _img.SetNativeSize();
            }
        }

        /// <summary>
        /// Clearing the selection shows the normal sprite even when the item is disabled.
        /// </summary>
        public void SetSelectColor(bool isSelect)
        {
            if (_img != null)
            {
                if (isSelect)
                {
                    _img.sprite = _selectSprite;
                    _img.SetNativeSize();
                }
                else
                {
                    _img.sprite = _normalSprite;
                    _img.SetNativeSize();
                }

                _isSelect = isSelect;
            }
        }

        /// <summary>
        /// Clearing the disabled state shows the normal sprite even when the item is selected.
        /// </summary>
        public void SetDisColor(bool isDis)
        {
            if (_img != null)
            {
                if (isDis)
                {
                    _img.sprite = _disSprite;
                    _img.SetNativeSize();
                }
                else
                {
                    _img.sprite = _normalSprite;
                    _img.SetNativeSize();
                }
                _isDis = isDis;
            }
        }
    }
}
