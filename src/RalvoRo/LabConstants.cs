using Autofac;
using RalvoRo.LabFramework;
using RalvoRo.StandaLone;

namespace RalvoRo
{
    /// <summary>
    /// Names of the lab files: the lab file's suffix, its main data file and the suffix of its
    /// data and describe files.
    /// </summary>
    public static class LabConstants
    {
        public const string LabFileSuffix = ".lab";
        public const string LabDataName = "LabData";
        public const string LabConfigSuffix = ".json";
        public const string LabDefaultTitle = "虚拟实验室";

        /// <summary>
        /// The suffix of the equipment package folders, for the platform the program runs on.
        /// </summary>
        public static string PublishStandalone
        {
            get { return DependencyInjection.Container.Resolve<IVLabCommon>().PublishStandalone; }
        }

        public static string GetStandaloneSuffix(StandaLoneType type)
        {
            return "_" + type.ToString().Replace("AssetBundle", "");
        }
    }
}
