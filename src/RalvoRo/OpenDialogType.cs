namespace RalvoRo
{
    /// <summary>
    /// The kinds of file the player asks for; each remembers its own last folder.
    /// </summary>
    public enum OpenDialogType
    {
        Image,
        LabFile
    }
}
