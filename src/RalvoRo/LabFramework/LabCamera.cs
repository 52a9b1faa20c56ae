using UnityEngine;

namespace RalvoRo.LabFramework
{
    /// <summary>
    /// One of the player's cameras.
    /// </summary>
    public class LabCamera
    {
        public Camera CameraObject { get; internal set; }

        /// <summary>
        /// Where the ray through a screen point meets the plane of a transform (its up axis is the
        /// plane's normal); false when the ray runs along the plane or away from it.
        /// </summary>
        public bool ScreenPointToWorldPointInRectangle(Transform plane, Vector2 screenPoint, out Vector3 worldPoint)
        {
            Transform cam = CameraObject.transform;
            Vector3 origin = CameraObject.orthographic ? CameraObject.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0)) : cam.position;
            Vector3 dir = CameraObject.orthographic ? cam.forward : (CameraObject.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1)) - cam.position).normalized;
            Vector3 normal = plane.up;
            float denom = Vector3.Dot(dir, normal);
            float distance = Mathf.Abs(denom) < 1e-6f ? -1 : Vector3.Dot(plane.position - origin, normal) / denom;
            worldPoint = origin + dir * distance;
            return distance >= 0;
        }
    }
}
