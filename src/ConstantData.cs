using UnityEngine;

/// <summary>
/// Values the player shares: whether it runs as the player, where equipment packages are
/// downloaded to, and the image file filter of the file picker.
/// </summary>
public static class ConstantData
{
    public static bool g_IsPlayer = true;

    public static string LabObjDownLoadPath = Application.persistentDataPath + "/LabObjPackage";

    public const string ImageFormat = "\0*.png;*.jpg;*.jpeg";
}
