using RalvoRo;

namespace VLabObjDownLoad
{
    public enum LabDownState
    {
        ServerDown,
        Update,
        Normal,
        Loading
    }

    /// <summary>
    /// An equipment package as its describe file and the server describe it. DescribeFilePath is
    /// the package's describe file in the unpacked lab, without its suffix.
    /// </summary>
    public class LabObjZip
    {
        public int ID;
        public string Name;
        public string LabObjName;
        public string LabObjVersion;
        public string classsificate;
        public string SubClassify;
        public string Category;
        public string Slaves;
        public string objIntroduct;
        public string LuaAgent;
        public string NumberName;
        public bool IsDrug;
        public DrugData DrugInfo;
        public string DescribeFilePath;

        public LabObjUnit ToLabObjUnit()
        {
            return new LabUnitCategoryDataHandle().LabObjZipToLabObjUnit(this);
        }
    }

    /// <summary>
    /// A package as the equipment window lists it: the package and its download state.
    /// </summary>
    public class LocalLabObjZip
    {
        public LabObjZip linkObjZip;
        public LabDownState currentState;
        public bool isDrug;
        public DrugData drugData;
    }
}
