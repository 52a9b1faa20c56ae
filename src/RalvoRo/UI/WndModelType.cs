namespace RalvoRo.UI
{
    /// <summary>
    /// What closing does to a window. Hide, Hold, Forever and Type_DontDestory keep the one window
    /// hidden for the next open; UI_Model_Auto makes a new window at every open; the others keep
    /// one window while open and destroy it on close.
    /// </summary>
    public enum WndModelType
    {
        Normal,
        Default,
        None,
        Second,
        VLabUI,
        Hide,
        Hold,
        Forever,
        Type_DontDestory,
        UI_Model_Auto
    }
}
