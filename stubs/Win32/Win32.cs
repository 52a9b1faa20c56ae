// Stand-in for the Windows host calls (user32 window functions, the borderless frame, the file dialog and the
// saved screen resolution). It keeps the windows' state in memory: handles, parents, styles; the only window it
// knows the place of is the player's own, which covers the screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public struct RECT
{
    public int left;
    public int top;
    public int right;
    public int bottom;
}

public enum WStyle
{
    NORMAL,
    MAXSIZE,
    MINISIZE
}

public static class Win32
{
    public const int GWL_STYLE = -16;
    public const int SW_SHOW = 5;

    static readonly Dictionary<IntPtr, IntPtr> s_Parents = new Dictionary<IntPtr, IntPtr>();
    static readonly Dictionary<IntPtr, uint> s_Styles = new Dictionary<IntPtr, uint>();
    static IntPtr s_Focus;

    /// <summary>The player's window: its handle is the process id.</summary>
    public static IntPtr GetCurrentWindowHandle() => new IntPtr(Process.GetCurrentProcess().Id);

    public static IntPtr GetParent(IntPtr hWnd) => s_Parents.TryGetValue(hWnd, out var p) ? p : IntPtr.Zero;

    public static IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent)
    {
        IntPtr old = GetParent(hWndChild);
        s_Parents[hWndChild] = hWndNewParent;
        return old;
    }

    public static uint SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong)
    {
        s_Styles.TryGetValue(hWnd, out uint old);
        if (nIndex == GWL_STYLE) s_Styles[hWnd] = dwNewLong;
        return old;
    }

    public static int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam) => 0;

    public static bool ShowWindow(IntPtr hWnd, int nCmdShow) => hWnd == GetCurrentWindowHandle();

    public static bool SetForegroundWindow(IntPtr hWnd) => hWnd == GetCurrentWindowHandle();

    public static IntPtr SetFocus(IntPtr hWnd)
    {
        IntPtr old = s_Focus;
        s_Focus = hWnd;
        return old;
    }

    public static bool GetWindowRect(IntPtr hWnd, ref RECT rect)
    {
        if (hWnd != GetCurrentWindowHandle()) return false;
        rect = new RECT { right = Screen.width, bottom = Screen.height };
        return true;
    }

    /// <summary>SM_CXSCREEN (0) and SM_CYSCREEN (1): the screen the player shows on.</summary>
    public static int GetSystemMetrics(int nIndex) => nIndex == 0 ? Screen.width : nIndex == 1 ? Screen.height : 0;
}

/// <summary>The borderless window frame: sizes the window, and tells of maximise, minimise and restore.</summary>
public class Win32Frame : MonoBehaviour
{
    public static Win32Frame Instance { get; private set; }
    public static event Action<WStyle> OnWindowModeChangeCallback;
    public static WStyle Style { get; private set; }

    void Awake() => Instance = this;

    public void OnInitActive(IntPtr hWnd, bool resizable, string companyName) { }

    /// <summary>The UI objects the window is dragged by.</summary>
    public static void AddNCHitTest(GameObject go) { }

    public static void ShowWindow(WStyle style, int x, int y, int width, int height, bool resize)
    {
        if (resize && width > 0 && height > 0) Screen.SetResolution(width, height, style == WStyle.MAXSIZE);
        Style = style;
        OnWindowModeChangeCallback?.Invoke(style);
    }
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class OpenFileName
{
    public int structSize;
    public IntPtr dlgOwner;
    public string filter;
    public string file;
    public int maxFile;
    public string fileTitle;
    public int maxFileTitle;
    public string initialDir;
    public string title;
    public int flags;
    public string defExt;
}

public static class WindowDll
{
    static readonly Queue<string> s_Choices = new Queue<string>();

    public static IntPtr windowHandle => Win32.GetCurrentWindowHandle();

    public static string GetSystemTemp() => Path.GetTempPath();

    public static void UnhookWindowProc() { }

    /// <summary>The file the user will pick in the next open-file dialog.</summary>
    public static void ChooseFile(string path) => s_Choices.Enqueue(path);

    /// <summary>
    /// The open-file dialog: takes the file the user picked, if it fits the dialog's filter
    /// ("name\0*.a;*.b\0..."); false when the user cancels.
    /// </summary>
    public static bool GetOpenFileName(OpenFileName ofn)
    {
        if (s_Choices.Count == 0) return false;
        string path = s_Choices.Dequeue();
        string[] parts = (ofn.filter ?? "").Split('\0');
        bool fits = parts.Length < 2;
        for (int i = 1; i < parts.Length; i += 2)
        {
            foreach (var pattern in parts[i].Split(';'))
            {
                if (pattern.Length > 1 && (pattern == "*.*" || path.EndsWith(pattern.TrimStart('*'), StringComparison.OrdinalIgnoreCase))) fits = true;
            }
        }
        if (!fits || !File.Exists(path)) return false;
        ofn.file = path;
        ofn.fileTitle = Path.GetFileName(path);
        return true;
    }
}

public static class ScreenResolution
{
    /// <summary>Keeps the window's size for the next start.</summary>
    public static void Save()
    {
        PlayerPrefs.SetString("ScreenResolution", Screen.width + "x" + Screen.height);
        PlayerPrefs.Save();
    }
}
