using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace RalvoRo
{
    /// <summary>
    /// Passes a UI object's pointer events on to listeners.
    /// </summary>
    public class ChildPointEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public class PointerEvent : UnityEvent<PointerEventData>
        {
        }

        public PointerEvent onPointerDown = new PointerEvent();
        public PointerEvent onPointerUp = new PointerEvent();
        public PointerEvent onPointerEnter = new PointerEvent();
        public PointerEvent onPointerExit = new PointerEvent();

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
