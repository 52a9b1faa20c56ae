namespace RalvoRo
{
    /// <summary>
    /// The window a toolbar entry stands for on the taskbar. No entry names one yet.
    /// </summary>
    public enum WndType
    {
    }
}
