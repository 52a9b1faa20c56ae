namespace RalvoRo.Player.Logic
{
    /// <summary>
    /// The player's settings: analytics environment, dump upload, frame counter, quality tiers,
    /// language and the equipment package source.
    /// </summary>
    public class PlayerConfig : Singleton<PlayerConfig>
    {
        public uint NDDataEnvType { get; set; }
        public string DumpConfig { get; set; }
        public bool ShowFpsEnable { get; set; }
        public bool AutoQualityEnable { get; set; }
        public string Language { get; set; }
        public string EleStatus { get; set; }
        public string EleRequestUrl { get; set; }

        public PlayerConfig()
        {
            ConfigFile.Fill(this);
        }
    }
}
