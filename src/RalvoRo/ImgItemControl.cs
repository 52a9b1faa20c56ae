/*
 * Tints a UI Image with a normal color and switches it to a hover color while the pointer is over
 * this object. Both colors are read from ResourcesManager, and which pair is used depends on
 * whether it runs in player or editor mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace RalvoRo
{
    public class ImgItemControl : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
    {
        private Image _img;
        private Color _hightLightColor;
        private Color _normalColor;

        /// <summary>
        /// The colors are picked once here, so changing ConstantData.g_IsPlayer afterwards has no
        /// effect on this component.
        /// </summary>
        void Awake()
        {
            if (ConstantData.g_IsPlayer)
            {
                _normalColor = ResourcesManager.Instance.ColorValue("PlayerNormalColor");
                _hightLightColor = ResourcesManager.Instance.ColorValue("PlayerHoverColor");
            }
            else
            {
                _normalColor = ResourcesManager.Instance.ColorValue("EditorNormalColor");
                _hightLightColor = ResourcesManager.Instance.ColorValue("EditorHoverColor");
            }
        }

        /// <summary>
        /// SetImg applies whatever _normalColor holds at the time of the call, so it gets the
        /// resource color only once Awake has run. Until an image is given, hover events change
        /// nothing.
        /// </summary>
        public void SetImg(Image img)
        {
            _img = img;
            if (_img != null)
            {
                _img.color = _normalColor;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (_img != null)
            {
                _img.color = _hightLightColor;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (_img != null)
            {
                _img.color = _normalColor;
            }
        }
    }
}
