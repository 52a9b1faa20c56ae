using System.Collections.Generic;
using System.IO;
using RalvoRo;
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
        List<LabObjZip> objZips = new List<LabObjZip>();
        if (Directory.Exists(ConstantData.LabObjDownLoadPath))
        {
            foreach (string file in Directory.GetFiles(ConstantData.LabObjDownLoadPath, "*.ndlab", SearchOption.AllDirectories))
            {
                objZips.Add(LabObjDownLoad.GetObjZipFromDescribeFile(file));
            }
        }
        LabUnitCategoryDataHandle handler = new LabUnitCategoryDataHandle();
        string highVersion = "";
        handler.SaveUnitFile(handler.LabObjZipToLabObjUnit(objZips, ref highVersion));
    }
}
