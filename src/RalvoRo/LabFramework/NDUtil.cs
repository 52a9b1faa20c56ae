namespace RalvoRo.LabFramework
{
    public static class NDUtil
    {
        /// <summary>
        /// A title on one line: line breaks and tabs become spaces.
        /// </summary>
        public static string TitleReplaceSpecialCharacters(string title)
        {
            if (title == null)
            {
                return null;
            }
            return title.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ').Trim();
        }
    }
}
