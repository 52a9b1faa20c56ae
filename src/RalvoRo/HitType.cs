namespace RalvoRo
{
    /// <summary>
    /// The kind of a hint: its picture.
    /// </summary>
    public enum HitType
    {
        Guide,
        Success,
        Warning
    }
}
