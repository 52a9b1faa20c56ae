namespace RalvoRo
{
    /// <summary>
    /// Where a file dialog opens when no folder has been remembered for it.
    /// </summary>
    public enum DefaultPathType
    {
        Desktop,
        MyPictures,
        MyDocuments,
        Recent
    }
}
