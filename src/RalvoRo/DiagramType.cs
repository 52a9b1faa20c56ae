namespace RalvoRo
{
    /// <summary>
    /// The shape of a diagram image, by its width to height ratio; failed when it cannot be shown.
    /// </summary>
    public enum DiagramType
    {
        failed,
        normal,
        wide,
        veryWide
    }
}
