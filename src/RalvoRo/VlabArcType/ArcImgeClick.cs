using UnityEngine;
using UnityEngine.EventSystems;

namespace RalvoRo.VlabArcType
{
    /// <summary>
    /// Passes a click on the arc image on to listeners.
    /// </summary>
    public class ArcImgeClick : MonoBehaviour, IPointerClickHandler
    {
        public CommonEvent1<PointerEventData> onPointerClick = new CommonEvent1<PointerEventData>();

        public void OnPointerClick(PointerEventData eventData)
        {
            onPointerClick.Invoke(eventData);
        }
    }
}
