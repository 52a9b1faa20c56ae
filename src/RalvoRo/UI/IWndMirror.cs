namespace RalvoRo.UI
{
    /// <summary>
    /// A panel that lays itself out mirrored for the left-handed layout.
    /// </summary>
    public interface IWndMirror
    {
        void SetMirror(bool isMirror);
    }
}
