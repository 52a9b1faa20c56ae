/*
 * Turns the EventSystem's pointer and drag callbacks on the handle's object into public events.
 * Each interface method hands the same PointerEventData to its matching CommonEvent1 field, so
 * other components can follow the handle by subscribing instead of implementing the handler
 * interfaces.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace RalvoRo.VlabArcType
{
    /// <summary>
    /// Passes the arc slider handle's drag and pointer events on to listeners.
    /// </summary>
    public class HandleDrag : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler,
        IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Each event is created with the component, so subscribers can add to it directly without
        /// creating it first.
        /// </summary>
        public CommonEvent1<PointerEventData> onInitializePotentialDrag = new CommonEvent1<PointerEventData>();
        public CommonEvent1<PointerEventData> onBeginDrag = new CommonEvent1<PointerEventData>();
        public CommonEvent1<PointerEventData> onDrag = new CommonEvent1<PointerEventData>();
        public CommonEvent1<PointerEventData> onEndDrag = new CommonEvent1<PointerEventData>();
        public CommonEvent1<PointerEventData> onPointerEnter = new CommonEvent1<PointerEventData>();
        public CommonEvent1<PointerEventData> onPointerExit = new CommonEvent1<PointerEventData>();
        public CommonEvent1<PointerEventData> onPointerDown = new CommonEvent1<PointerEventData>();
        public CommonEvent1<PointerEventData> onPointerUp = new CommonEvent1<PointerEventData>();

        /// <summary>
        /// Raised when a pointer goes down on a drag target, before any movement, so listeners can
        /// prepare for a drag that may not follow.
        /// </summary>
        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            onInitializePotentialDrag.Invoke(eventData);
        }

        /// <summary>
        /// Raised only once the pointer has moved past the EventSystem's drag threshold, not on
        /// every press.
        /// </summary>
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
