// Stand-in for Unity's runtime services: Time, Input (a device the start and tests set), Debug, Application,
// Screen, PlayerPrefs (a file under persistentDataPath), SystemInfo and QualitySettings.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime => Engine.FrameTime * timeScale;
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
        public static float timeScale { get; set; } = 1;
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            time += dt * timeScale;
            // realtimeSinceStartup grows only by the dt passed to Advance. In Unity it follows
            // wall-clock time, so a slow frame shows in it there but not here.
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            time = 0;
            realtimeSinceStartup = 0;
            frameCount = 0;
            timeScale = 1;
            fixedDeltaTime = Engine.FrameTime;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        A = 97,
        B = 98,
        F = 102,
        I = 105,
        O = 111,
        Y = 121,
        Z = 122,
        Delete = 127,
        KeypadEnter = 271,
        F5 = 286,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Reads the device state. The start and the tests set it with Press/Release/MoveMouse/SetTouches/Type;
    /// "down", "up" and the typed text hold for the frame that follows the call.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static Vector3 s_MousePosition;
        static Vector3 s_MouseDelta;
        static Touch[] s_Touches = new Touch[0];
        static string s_InputString = "";

        public static Vector3 mousePosition => s_MousePosition;
        public static bool anyKey => s_Held.Count > 0;
        public static bool anyKeyDown => s_Down.Count > 0;
        public static int touchCount => s_Touches.Length;
        public static string inputString => s_InputString;

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetMouseButton(int button) => s_Held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => s_Down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => s_Up.Contains(KeyCode.Mouse0 + button);
        public static Touch GetTouch(int index) => s_Touches[index];

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return s_MouseDelta.x * 0.1f;
                case "Mouse Y": return s_MouseDelta.y * 0.1f;
                // Any other axis name, Horizontal included, gives 0 here. Unity reads the axes set
                // up in its Input Manager and throws ArgumentException for a name that is not set
                // up.
                default: return 0;
            }
        }

        public static void Press(KeyCode key)
        {
            if (!s_Held.Add(key)) return;
            s_Down.Add(key);
            // A mouse press is the input module's pointer-down where the mouse is.
            if (key >= KeyCode.Mouse0) EventSystems.Pointer.PressAt(s_MousePosition);
        }

        public static void Release(KeyCode key)
        {
            if (s_Held.Remove(key)) s_Up.Add(key);
        }

        public static void MoveMouse(Vector3 position)
        {
            s_MouseDelta += position - s_MousePosition;
            s_MousePosition = position;
        }

        public static void SetTouches(params Touch[] touches) => s_Touches = touches;

        /// <summary>Characters typed on the keyboard.</summary>
        public static void Type(string text) => s_InputString += text;

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            s_MouseDelta = Vector3.zero;
            s_InputString = "";
        }

        internal static void Reset()
        {
            s_Held.Clear();
            EndFrame();
            s_MousePosition = Vector3.zero;
            s_Touches = new Touch[0];
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message, Environment.StackTrace);
        public static void LogWarning(object message) => Write(LogType.Warning, message, Environment.StackTrace);
        public static void LogError(object message) => Write(LogType.Error, message, Environment.StackTrace);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) => Write(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, e.StackTrace ?? "");

        static void Write(LogType type, object message, string stack)
        {
            string text = message?.ToString() ?? "Null";
            (type == LogType.Log ? Console.Out : Console.Error).WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Raise(text, stack, type);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        /// <summary>The platform the player reports; the start sets it for the host it stands in for.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor;
        public static int targetFrameRate { get; set; } = -1;

        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets").Replace('\\', '/');
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";

        public static string persistentDataPath
        {
            get
            {
                string p = Path.Combine(AppContext.BaseDirectory, "PersistentData").Replace('\\', '/');
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static void Quit() => Engine.QuitRequested = true;

        internal static void Raise(string text, string stack, LogType type)
        {
            logMessageReceived?.Invoke(text, stack, type);
            logMessageReceivedThreaded?.Invoke(text, stack, type);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; }

        public static void SetResolution(int w, int h, bool full)
        {
            // The new size shows at once in width and height. Unity applies a resolution switch
            // only when the current frame has finished.
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) s_Values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                    }
                }
                return s_Values;
            }
        }

        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : "";

        public static void SetString(string key, string value) => Values[key] = value;

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in Values) lines.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value));
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class SystemInfo
    {
        public static string deviceName => Environment.MachineName;
        /// <summary>
        /// deviceModel gives the OS version string here, not the hardware model that Unity reports.
        /// </summary>
        public static string deviceModel => Environment.OSVersion.ToString();
    }

    public static class QualitySettings
    {
        public static float shadowDistance { get; set; } = 150;
        public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic", "Ultra" };
        static int s_Level = 3;

        public static int GetQualityLevel() => s_Level;

        /// <summary>
        /// Only the level index changes, and shadowDistance keeps its value. When Unity switches
        /// quality level, it also applies that level's shadow distance.
        /// </summary>
        public static void SetQualityLevel(int index) => s_Level = Mathf.Clamp(index, 0, names.Length - 1);

        internal static void Reset() => s_Level = 3;
    }
}
