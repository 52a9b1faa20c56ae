using RalvoRo.LabEvent;
using RalvoRo.LabFramework;
using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// The scene camera's controller: the right mouse button turns the view around its target inside
    /// the input bounds (a viewport rect); the view can be set, reset to where it started, or moved
    /// to look at an object. Each change is sent as the lab action "CameraViewChanged".
    /// </summary>
    public class FreeCameraController : MonoBehaviour, ICameraControl, IMsgSender
    {
        public static FreeCameraController Instance { get; private set; }

        public Rect paramInputBounds = new Rect(0, 0, 1, 1);
        public float rotateSmoothing = 1f;
        public bool m_isCameraChange;

        private Camera _camera;
        private Vector3 _target;
        private float _distance = 3f;
        private Vector3 _startPosition;
        private Quaternion _startRotation;
        private float _startFieldOfView;
        private float _startDistance;
        private Vector3 _lastMouse;

        /// <summary>
        /// How far ahead of the camera the point it turns around lies.
        /// </summary>
        public float Distance
        {
            get { return _distance; }
        }

        void Awake()
        {
            Instance = this;
            _camera = GetComponent<Camera>();
            _startPosition = transform.position;
            _startRotation = transform.rotation;
            _startFieldOfView = _camera.fieldOfView;
            _startDistance = _distance;
            _target = transform.position + transform.forward * _distance;
        }

        void Update()
        {
            Vector3 mouse = Input.mousePosition;
            Vector2 viewport = new Vector2(mouse.x / Screen.width, mouse.y / Screen.height);
            if (Input.GetMouseButton(1) && !Input.GetMouseButtonDown(1) && paramInputBounds.Contains(viewport) && mouse != _lastMouse)
            {
                Vector3 delta = (mouse - _lastMouse) * rotateSmoothing;
                Vector3 euler = transform.eulerAngles;
                Quaternion rotation = Quaternion.Euler(euler.x - delta.y * 0.2f, euler.y + delta.x * 0.2f, 0);
                transform.rotation = rotation;
                transform.position = _target - rotation * Vector3.forward * _distance;
                ViewChanged();
            }
            _lastMouse = mouse;
        }

        /// <summary>
        /// Puts the camera at a position and rotation, looking at the point the distance ahead.
        /// </summary>
        public void SetCameraAngle(Vector3 position, Vector3 eulerAngles, float distance, float fieldOfView)
        {
            transform.position = position;
            transform.eulerAngles = eulerAngles;
            _distance = distance;
            _camera.fieldOfView = fieldOfView;
            _target = position + transform.forward * distance;
            m_isCameraChange = false;
        }

        /// <summary>
        /// Back to the view the camera started with.
        /// </summary>
        public void ResetCameraAngle()
        {
            transform.position = _startPosition;
            transform.rotation = _startRotation;
            _camera.fieldOfView = _startFieldOfView;
            _distance = _startDistance;
            _target = _startPosition + transform.forward * _distance;
            m_isCameraChange = false;
        }

        /// <summary>
        /// Looks at an object from the distance, keeping the view's direction.
        /// </summary>
        public void MoveToElement(Transform element, float distance)
        {
            _target = element.position;
            _distance = distance;
            transform.position = _target - transform.forward * distance;
            ViewChanged();
        }

        private void ViewChanged()
        {
            m_isCameraChange = true;
            this.SendMsgLabAction("CameraViewChanged", null);
        }
    }
}
