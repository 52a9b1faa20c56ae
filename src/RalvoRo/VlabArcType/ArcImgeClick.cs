using UnityEngine;
using UnityEngine.EventSystems;

namespace RalvoRo.VlabArcType
{
    /// <summary>
    /// Passes a click on the arc image on to listeners.
    /// </summary>
    public class ArcImgeClick : MonoBehaviour, IPointerClickHandler
    {
        public HandleDrag.PointerEvent onPointerClick = new HandleDrag.PointerEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            onPointerClick.Invoke(eventData);
        }
    }
}
