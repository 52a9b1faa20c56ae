using System.IO;
using VLabObjDownLoad;

/// <summary>
/// The program's catalogue of equipment.
/// </summary>
public static class AppData
{
    public static LabObjUnitManager LabObjUnitManager = new LabObjUnitManager();

    /// <summary>
    /// Fills the catalogue from the describe files of the packages downloaded to
    /// ConstantData.LabObjDownLoadPath.
    /// </summary>
    public static void LoadLabObjData()
    {
        LabObjUnitManager.Clear();
        if (!Directory.Exists(ConstantData.LabObjDownLoadPath))
        {
            return;
        }
        foreach (string file in Directory.GetFiles(ConstantData.LabObjDownLoadPath, "*.ndlab", SearchOption.AllDirectories))
        {
            LabObjZip objZip = LabObjDownLoad.GetObjZipFromDescribeFile(file);
            if (objZip != null)
            {
                LabObjUnitManager.AddObjUnit(objZip.ToLabObjUnit());
            }
        }
    }
}
