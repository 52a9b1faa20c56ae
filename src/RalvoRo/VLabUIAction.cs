using Autofac;
using RalvoRo.LabEvent;
using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// The scene camera's moves that the UI asks for on a lab object. The object's best angle looks
    /// at it from a distance that fits its size; the same action again returns to the view the
    /// camera had before. The best angle of an observed object is the observation mode, which the
    /// camera's controller tells on the Data channel as "CameraViewState".
    /// </summary>
    [Register(Singleton = true)]
    public class VLabUIAction
    {
        // The best angle's distance in sizes of the object, and the nearest the camera comes (as
        // near as it looks at an observed object).
        private const float BestAngleSizes = 1.5f;
        private const float MinDistance = 0.6f;

        private string _bestAngleId;
        private Vector3 _viewPosition;
        private Vector3 _viewEulerAngles;
        private float _viewDistance;
        private float _viewFieldOfView;

        public bool IsBestAgnleState(string entityId)
        {
            return !string.IsNullOrEmpty(entityId) && entityId == _bestAngleId;
        }

        /// <summary>
        /// As a double click on the object: to its best angle, or back from it.
        /// </summary>
        public void DoubleClickLabObj(string entityId)
        {
            if (IsBestAgnleState(entityId))
            {
                FreeCameraController controller = FreeCameraController.Instance;
                controller.SetCameraAngle(_viewPosition, _viewEulerAngles, _viewDistance, _viewFieldOfView);
                _bestAngleId = null;
                controller.SendMsgLabAction("CameraViewChanged", null);
            }
            else
            {
                MoveToBestAngle(entityId);
            }
        }

        /// <summary>
        /// The camera goes to look at an observed object: a best angle it was at is left, and the
        /// view before it forgotten.
        /// </summary>
        public void ObserveTarget(string entityId)
        {
            _bestAngleId = null;
        }

        /// <summary>
        /// The observation mode of the object: its best angle, the other windows hidden.
        /// </summary>
        public void SwitchBestViewTarget(string entityId)
        {
            if (MoveToBestAngle(entityId))
            {
                FreeCameraController.Instance.SendMsgByChannel(MsgChannel.Data, "CameraViewState", new LabObjectBoolData { id = entityId, isTrue = true });
            }
        }

        // From another object's best angle the view to return to stays the one before it.
        private bool MoveToBestAngle(string entityId)
        {
            GameObject go = LabObjectManager.Instance.GetLabObjGoByID(MonoSingleton<LabObjectIdManager>.Instance.GetGuid(entityId));
            if (go == null)
            {
                return false;
            }
            FreeCameraController controller = FreeCameraController.Instance;
            if (_bestAngleId == null)
            {
                Camera camera = controller.GetComponent<Camera>();
                _viewPosition = controller.transform.position;
                _viewEulerAngles = controller.transform.eulerAngles;
                _viewDistance = controller.Distance;
                _viewFieldOfView = camera.fieldOfView;
            }
            float size = BoundsHelper.GetRenderBounds(go.transform).size.magnitude;
            controller.MoveToElement(go.transform, Mathf.Max(size * BestAngleSizes, MinDistance));
            _bestAngleId = entityId;
            return true;
        }
    }
}
