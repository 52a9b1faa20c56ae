namespace RalvoRo
{
    /// <summary>
    /// What the damage dialog opens for: the element's entity id, and whether a right click opened
    /// it (then without the reason).
    /// </summary>
    public class LabObjectFixWndData
    {
        public string id;
        public bool isRightClick;
    }
}
