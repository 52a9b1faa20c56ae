namespace RalvoRo
{
    public static class StringHelper
    {
        /// <summary>
        /// The first characters of a text, with "..." when it was longer.
        /// </summary>
        public static string CutString(string text, int length)
        {
            if (string.IsNullOrEmpty(text) || text.Length <= length)
            {
                return text;
            }
            return text.Substring(0, length) + "...";
        }
    }
}
