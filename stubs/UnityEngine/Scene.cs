// Stand-in for Unity's scene components (Camera, renderers, Light, joints, colliders), RectTransformUtility and
// SceneManager. There is no renderer: a camera only projects points; a renderer's bounds are its transform's box.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Depth = 3
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        DeferredLighting = 2
    }

    public sealed class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5;
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        Vector2 Pixels => targetTexture != null ? new Vector2(targetTexture.width, targetTexture.height) : new Vector2(Screen.width, Screen.height);

        // Half the view's extent at distance 1 (perspective) or in world units (orthographic).
        Vector2 HalfView(float depth)
        {
            Vector2 px = Pixels;
            float h = orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector2(h * px.x / px.y, h);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfView(v.z), px = Pixels;
            return new Vector3(px.x / 2 * (1 + v.x / half.x), px.y / 2 * (1 + v.y / half.y), v.z);
        }

        /// <summary>The screen point at the given distance (z) in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfView(position.z), px = Pixels;
            var v = new Vector3((position.x / (px.x / 2) - 1) * half.x, (position.y / (px.y / 2) - 1) * half.y, position.z);
            return transform.position + transform.rotation * v;
        }

        /// <summary>A viewport point (0..1 across the view) in pixels; z is kept.</summary>
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Vector2 px = Pixels;
            return new Vector3(position.x * px.x, position.y * px.y, position.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] m_Materials = new Material[0];

        public Material material
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new[] { value }; }
        }

        public Material[] materials
        {
            get { return m_Materials; }
            set { m_Materials = value ?? new Material[0]; }
        }

        /// <summary>The world box of a unit cube under the transform.</summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public float startWidth = 1;
        public float endWidth = 1;
        Vector3[] m_Positions = new Vector3[0];

        public int positionCount => m_Positions.Length;
        public void SetPositions(Vector3[] positions) => m_Positions = (Vector3[])positions.Clone();
        public Vector3 GetPosition(int index) => m_Positions[index];
    }

    public enum LightShadows
    {
        None,
        Hard,
        Soft
    }

    public sealed class Light : Behaviour
    {
        public LightShadows shadows;
    }

    public class HingeJoint : Component
    {
        public Vector3 connectedAnchor;
    }

    public class PolygonCollider2D : Behaviour
    {
        public Vector2[] points = new Vector2[0];

        /// <summary>Whether a world point lies inside the polygon (its points are in local space).</summary>
        public bool OverlapPoint(Vector2 point)
        {
            Vector3 p = transform.InverseTransformPoint(point);
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 a = points[i], b = points[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>With no camera the UI is an overlay: its world units are screen pixels.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            if (cam == null)
            {
                world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            }
            else
            {
                // Where the screen point's ray meets the rect's plane.
                Vector3 near = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cam.orthographic ? 0 : 1));
                Vector3 dir = cam.orthographic ? cam.transform.forward : (near - cam.transform.position).normalized;
                Vector3 n = rect.forward;
                float denom = Vector3.Dot(dir, n);
                if (Math.Abs(denom) < 1e-6f)
                {
                    localPoint = Vector2.zero;
                    return false;
                }
                world = near + dir * (Vector3.Dot(rect.position - near, n) / denom);
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 p) && rect.rect.Contains(p);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction
    {
        LessEqual = 4
    }

    public enum StencilOp
    {
        Zero = 1
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    /// <summary>
    /// Scenes are not files here: loading one destroys the objects not kept with DontDestroyOnLoad and
    /// raises sceneLoaded, where the start builds what the scene would hold.
    /// </summary>
    public static class SceneManager
    {
        static readonly List<(string, AsyncOperation)> s_Pending = new List<(string, AsyncOperation)>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            s_Pending.Add((sceneName, op));
            return op;
        }

        // Runs at the start of a frame, as Unity activates a loaded scene.
        internal static void Process()
        {
            foreach (var (name, op) in s_Pending.ToArray())
            {
                s_Pending.RemoveAt(0);
                foreach (var root in Engine.Roots())
                {
                    if (!root.m_Persistent) Engine.DestroyNow(root);
                }
                op.isDone = true;
                sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
            }
        }

        internal static void Reset()
        {
            s_Pending.Clear();
        }
    }
}
