using UnityEngine;
using UnityEngine.EventSystems;

namespace RalvoRo
{
    /// <summary>
    /// Tells while a bottom menu button is being dragged; the release that ends a drag reaches the
    /// button's click before the drag's end.
    /// </summary>
    public class BottomMenuItemDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public bool IsDragging { get; private set; }

        public void OnBeginDrag(PointerEventData eventData)
        {
            IsDragging = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            IsDragging = false;
        }
    }
}
