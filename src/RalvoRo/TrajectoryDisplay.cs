using RalvoRo.LabFramework;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RalvoRo
{
    /// <summary>
    /// The bottom bar's motion trail part: a click opens the trail settings above it, the next closes them.
    /// </summary>
    public class TrajectoryDisplay : MirrorPanel, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            TrajactorytypeControl wnd = VLabUIComponent.Instance.FindWnd<TrajactorytypeControl>();
            // The panel's own close button only hides it; hidden, it counts as closed.
            if (wnd && wnd.gameObject.activeSelf)
            {
                VLabEditor.Instance.CloseCurrentWnd();
            }
            else
            {
                wnd = VLabUIComponent.Instance.OpenWnd<TrajactorytypeControl>();
                var cam = LabCameraMgr.Instance.GetCamera(LabCameraType.ObserveThingCamera).CameraObject;
                BottomMenuItem.SetWndPos(wnd.gameObject, cam.WorldToScreenPoint(transform.position), new Vector2(0, 50));
                VLabEditor.Instance.SetCurrentWnd(nameof(TrajactorytypeControl));
            }
        }
    }
}
