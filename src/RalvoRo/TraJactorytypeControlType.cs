namespace RalvoRo
{
    /// <summary>
    /// A step of the motion trail's mark interval: down or up.
    /// </summary>
    public enum TraJactorytypeControlType
    {
        redue,
        add
    }
}
