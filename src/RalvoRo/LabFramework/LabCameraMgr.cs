/*
 * Maps each LabCameraType to one of three GameObject names, caches one LabCamera per name, and
 * fills in its Camera lazily, either by finding an existing one or by creating one with defaults.
 * Because several enum values share a name, they share the same LabCamera.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalvoRo.LabFramework
{
    /// <summary>
    /// Finds the player's cameras by type, making one when the scene has none. The UI camera sees
    /// the UI as the screen: one world unit a pixel, the origin at the screen's lower left.
    /// </summary>
    public class LabCameraMgr : Singleton<LabCameraMgr>
    {
        private readonly Dictionary<string, LabCamera> _cameras = new Dictionary<string, LabCamera>();

        public LabCamera GetCamera(LabCameraType type = LabCameraType.Main)
        {
            string name = CameraName(type);
            LabCamera labCamera;
            if (!_cameras.TryGetValue(name, out labCamera))
            {
                labCamera = new LabCamera();
                _cameras[name] = labCamera;
            }
            // Unity reports a destroyed Camera as null, so a cached entry whose camera was
            // destroyed is refilled here on the next call.
            if (labCamera.CameraObject == null)
            {
                labCamera.CameraObject = FindOrMake(name);
            }
            return labCamera;
        }

        private static string CameraName(LabCameraType type)
        {
            switch (type)
            {
                case LabCameraType.Main:
                case LabCameraType.MainCamera:
                case LabCameraType.FreeCamera:
                case LabCameraType.FREE_CAMERA:
                case LabCameraType.Camera:
                case LabCameraType.Normal:
                case LabCameraType.IDE_3D:
                    return "Main Camera";
                case LabCameraType.Model3D_ForAPP:
                    return "Model3DCamera";
                default:
                    // Every UI-type value, and any value not listed above, shares the UICamera.
                    return "UICamera";
            }
        }

        private static Camera FindOrMake(string name)
        {
            // Camera.main is preferred for the scene camera even when its object has a different
            // name.
            if (name == "Main Camera" && Camera.main != null)
            {
                return Camera.main;
            }
            GameObject go = GameObject.Find(name);
            // An object with this name but no Camera is skipped, and a new object with the same
            // name is created beside it.
            if (go != null && go.GetComponent<Camera>() != null)
            {
                return go.GetComponent<Camera>();
            }
            go = new GameObject(name);
            Camera camera = go.AddComponent<Camera>();
            if (name == "Main Camera")
            {
                // Tagging the new object lets later Camera.main lookups return it.
                go.tag = "MainCamera";
                go.transform.position = new Vector3(0, 1.5f, -2.5f);
                go.transform.eulerAngles = new Vector3(20, 0, 0);
                go.AddComponent<FreeCameraController>();
            }
            else if (name == "UICamera")
            {
                camera.orthographic = true;
                // orthographicSize is half the visible height, so with a 1920x1080 screen the size
                // is 540 and the camera sits at (960, 540); world point (0, 0) then falls at the
                // lower-left corner. Placing it at z -1000 keeps UI at z 0 in front of it.
                camera.orthographicSize = Screen.height / 2f;
                go.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -1000);
            }
            else
            {
                // The model camera is created disabled, so it does not render until something
                // enables it.
                camera.enabled = false;
            }
            return camera;
        }
    }
}
