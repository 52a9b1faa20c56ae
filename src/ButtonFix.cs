/*
 * Clears the Button's selected state when the pointer is released over this object. If btn is not
 * assigned, Start takes the Button on this GameObject.
 */
using RalvoRo;
using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI;


    public class ButtonFix : MonoBehaviour, IPointerUpHandler
    {
        public Button btn;
        void Start()
        {
            if (btn == null)
            {
                btn = gameObject.GetComponent<Button>();
            }
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            if (btn != null)
            {
                btn.OnDeselect(eventData);
            }
        }
    }
