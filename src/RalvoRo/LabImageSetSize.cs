/*
 * Scales the object up by ten percent while the pointer is over it, and back to normal size on
 * exit or click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RalvoRo
{
    public class LabImageSetSize : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public Image elmImg;

        public void OnPointerEnter(PointerEventData eventData)
        {
            this.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            this.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A click also returns the scale to 1, even while the pointer is still over the
            // object.
            this.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

}
