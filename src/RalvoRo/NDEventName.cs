namespace RalvoRo
{
    /// <summary>
    /// Names of UI messages.
    /// </summary>
    public static class NDEventName
    {
        public const string PickFullSceen = "PickFullSceen";
    }
}
