namespace RalvoRo
{
    /// <summary>
    /// Where the offline build finds its lab file and its equipment packages.
    /// </summary>
    public class AppOfflineConfig : Singleton<AppOfflineConfig>
    {
        public string OffLabFilePath { get; set; }
        public string OffLabObjPath { get; set; }

        public AppOfflineConfig()
        {
            ConfigFile.Fill(this);
        }
    }
}
