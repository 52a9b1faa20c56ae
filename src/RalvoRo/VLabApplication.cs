namespace RalvoRo
{
    /// <summary>
    /// The running player: its temp folder, the host application and the lab's stage.
    /// </summary>
    public static class VLabApplication
    {
        public static string SystemTempPath;
        public static IApplicationImpl ApplicationImpl;
        public static readonly GameStage GameStage = new GameStage();
    }
}
