namespace RalvoRo
{
    /// <summary>
    /// The screen side a panel of a BtnArrow slides out to.
    /// </summary>
    public enum BtnSide
    {
        Left,
        Right
    }
}
