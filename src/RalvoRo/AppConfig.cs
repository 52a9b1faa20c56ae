namespace RalvoRo
{
    /// <summary>
    /// The build's channel ("Offline" reads the lab from AppOfflineConfig), preview mode and module version.
    /// </summary>
    public class AppConfig : Singleton<AppConfig>
    {
        public string Channel { get; set; }
        public bool AppIsPreView { get; set; }
        public string VModuleVersion { get; set; }

        public AppConfig()
        {
            ConfigFile.Fill(this);
        }

        public string GetVModuleVersion()
        {
            return VModuleVersion;
        }
    }
}
