/*
 * Forwards the four pointer callbacks that Unity's EventSystem makes on this object to public
 * events, so other code can listen to a child's pointer without writing its own handler class.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace RalvoRo
{
    /// <summary>
    /// Passes a UI object's pointer events on to listeners.
    /// </summary>
    public class ChildPointEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Each event is created with the component, so listeners can be added at once, and an
        /// invoke with none added does nothing.
        /// </summary>
        public CommonEvent1<PointerEventData> onPointerDown = new CommonEvent1<PointerEventData>();
        public CommonEvent1<PointerEventData> onPointerUp = new CommonEvent1<PointerEventData>();
        public CommonEvent1<PointerEventData> onPointerEnter = new CommonEvent1<PointerEventData>();
        public CommonEvent1<PointerEventData> onPointerExit = new CommonEvent1<PointerEventData>();

        public void OnPointerDown(PointerEventData eventData)
        {
            onPointerDown.Invoke(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            onPointerUp.Invoke(eventData);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            onPointerEnter.Invoke(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            onPointerExit.Invoke(eventData);
        }
    }
}
