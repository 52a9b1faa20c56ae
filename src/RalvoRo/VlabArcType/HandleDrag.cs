using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace RalvoRo.VlabArcType
{
    /// <summary>
    /// Passes the arc slider handle's drag and pointer events on to listeners.
    /// </summary>
    public class HandleDrag : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler,
        IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        public class PointerEvent : UnityEvent<PointerEventData>
        {
        }

        public PointerEvent onInitializePotentialDrag = new PointerEvent();
        public PointerEvent onBeginDrag = new PointerEvent();
        public PointerEvent onDrag = new PointerEvent();
        public PointerEvent onEndDrag = new PointerEvent();
        public PointerEvent onPointerEnter = new PointerEvent();
        public PointerEvent onPointerExit = new PointerEvent();
        public PointerEvent onPointerDown = new PointerEvent();
        public PointerEvent onPointerUp = new PointerEvent();

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            onInitializePotentialDrag.Invoke(eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            onBeginDrag.Invoke(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            onDrag.Invoke(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            onEndDrag.Invoke(eventData);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            onPointerEnter.Invoke(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            onPointerExit.Invoke(eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            onPointerDown.Invoke(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            onPointerUp.Invoke(eventData);
        }
    }
}
