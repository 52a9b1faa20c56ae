/*
 * Swaps the colour of numImg between a normal and a hover colour as the pointer enters and leaves.
 * Start picks the pair and applies the normal colour, and OnPointerEnter and OnPointerExit switch
 * between them. The down and up handlers change nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RalvoRo
{
    public class LabPointerLight : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler,IPointerDownHandler,IPointerUpHandler
    {
        public Image numImg;
        /// <summary>
        /// Both colours are set only in Start, so they keep their default value until Start has
        /// run.
        /// </summary>
        private Color _hightLightColor;
        private Color _normalColor;
        
        /// <summary>
        /// The player and the editor use different normal and hover colors. Without numImg there is
        /// nothing to colour.
        /// </summary>
        void Start()
        {
            if (numImg != null)
            {
                if (ConstantData.g_IsPlayer)
                {
                    _normalColor =  ResourcesManager.Instance.ColorValue("PlayerNormalColor");
                    _hightLightColor =  ResourcesManager.Instance.ColorValue("PlayerHoverColor");
                }
                else
                {
                    _normalColor = ResourcesManager.Instance.ColorValue("EditorNormalColor");
                    _hightLightColor =  ResourcesManager.Instance.ColorValue("EditorHoverColor");
                }
                numImg.color = _normalColor;
            }
        }

        /// <summary>
        /// Uses the hover colour while the pointer is over the object; OnPointerExit restores the
        /// normal colour.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (numImg != null)
            {
                numImg.color = _hightLightColor;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (numImg != null)
            {
                numImg.color = _normalColor;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
