// Stand-in for the input device's event system (SRDevice.VLEventSystems): the drag and drop handlers of the device,
// whose events go to a GameObject through Unity's ExecuteEvents.
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRDevice.VLEventSystems
{
    public interface ISRVLBeginDragHandler : IEventSystemHandler { void OnSRVLBeginDrag(PointerEventData eventData); }
    public interface ISRVLDragHandler : IEventSystemHandler { void OnSRVLDrag(PointerEventData eventData); }
    public interface ISRVLEndDragHandler : IEventSystemHandler { void OnSRVLEndDrag(PointerEventData eventData); }
    public interface ISRVLDropHandler : IEventSystemHandler { void OnSRVLDrop(PointerEventData eventData); }

    public static class SRVLExecuteEvents
    {
        public static readonly ExecuteEvents.EventFunction<ISRVLBeginDragHandler> beginDragHandler = (h, d) => h.OnSRVLBeginDrag((PointerEventData)d);
        public static readonly ExecuteEvents.EventFunction<ISRVLDragHandler> dragHandler = (h, d) => h.OnSRVLDrag((PointerEventData)d);
        public static readonly ExecuteEvents.EventFunction<ISRVLEndDragHandler> endDragHandler = (h, d) => h.OnSRVLEndDrag((PointerEventData)d);
        public static readonly ExecuteEvents.EventFunction<ISRVLDropHandler> dropHandler = (h, d) => h.OnSRVLDrop((PointerEventData)d);

        public static bool ExcuteEvent<T>(GameObject target, BaseEventData eventData, ExecuteEvents.EventFunction<T> functor) where T : IEventSystemHandler
        {
            return ExecuteEvents.Execute(target, eventData, functor);
        }
    }
}
