using LitJson;
using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// Unity helpers shared by the player: logging, child lookups, pointer tests on UI rects.
    /// </summary>
    public static class U3DUtil
    {
        public static void LogAppDebug(string msg)
        {
            Debug.Log(msg);
        }

        public static void LogAppInfo(string msg)
        {
            Debug.Log(msg);
        }

        public static void LogAppWarn(string msg)
        {
            Debug.LogWarning(msg);
        }

        public static void LogAppError(string msg)
        {
            Debug.LogError(msg);
        }

        public static void LogEngineError(string msg)
        {
            Debug.LogError(msg);
        }

        /// <summary>
        /// Logs a debug line; the colour names how the console shows it.
        /// </summary>
        public static void PrintDebugData(string msg, string color = "yellow")
        {
            Debug.Log("<color=" + color + ">" + msg + "</color>");
        }

        /// <summary>
        /// Lets LitJson read and write the float fields of the lab data.
        /// </summary>
        public static void InitLitJson()
        {
            JsonMapper.RegisterExporter<float>((value, writer) => writer.Write(value));
            JsonMapper.RegisterImporter<double, float>(value => (float)value);
            JsonMapper.RegisterImporter<int, float>(value => value);
        }

        /// <summary>
        /// Whether a screen point lies on a UI rect seen through the camera.
        /// </summary>
        public static bool IsPointerOnUI(Vector2 pos, RectTransform rect, Camera camera)
        {
            return rect != null && RectTransformUtility.RectangleContainsScreenPoint(rect, pos, camera);
        }

        /// <summary>
        /// Destroys the children of a GameObject, at once when immediate, else at the end of the frame.
        /// </summary>
        public static void DestroyAllChild(GameObject go, bool immediate = false)
        {
            foreach (Transform child in go.transform)
            {
                if (immediate)
                {
                    Object.DestroyImmediate(child.gameObject);
                }
                else
                {
                    Object.Destroy(child.gameObject);
                }
            }
        }

        public static GameObject FindChild(GameObject go, string path)
        {
            Transform t = go.transform.Find(path);
            return t == null ? null : t.gameObject;
        }

        /// <summary>
        /// The first descendant with the name, searched depth first.
        /// </summary>
        public static GameObject FindChildDeep(GameObject go, string name)
        {
            foreach (Transform child in go.transform)
            {
                if (child.name == name)
                {
                    return child.gameObject;
                }
                GameObject found = FindChildDeep(child.gameObject, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static void SetLayer(GameObject go, int layer)
        {
            go.layer = layer;
            foreach (Transform child in go.transform)
            {
                SetLayer(child.gameObject, layer);
            }
        }

        /// <summary>
        /// Mirrors a GameObject by the signs of x, y and z, keeping its scale's size.
        /// </summary>
        public static void SetMirror(GameObject go, float x, float y, float z)
        {
            Vector3 s = go.transform.localScale;
            go.transform.localScale = new Vector3(x * Mathf.Abs(s.x), y * Mathf.Abs(s.y), z * Mathf.Abs(s.z));
        }
    }
}
