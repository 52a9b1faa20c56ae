/*
 * Remembers the last folder used for each dialog type in PlayerPrefs, keyed by the enum member's
 * name. When nothing is stored, it falls back to a default folder chosen by DefaultPathType.
 */
using RalvoRo;
using System;
using System.Text;
using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// 保存本地路径
    /// </summary>
    public class OpenDialog
    {
        /// <summary>
        /// 保存路径
        /// </summary>
        public static void SavePath(OpenDialogType type, string path)
        {
            PlayerPrefs.SetString(type.ToString(), path);
            // PlayerPrefs.Save writes the value to disk now instead of waiting for the application
            // to quit.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// 读取路径
        /// </summary>
        public static string LoadPath(OpenDialogType dialogType, DefaultPathType pathType = DefaultPathType.Desktop)
        {
            // Unity's GetString returns "" for a missing key, which leads into the fallback.
            var path = PlayerPrefs.GetString(dialogType.ToString());
            if (path == "" || path == string.Empty || path == null)
            {
                // Desktop and any unlisted type both give streamingAssets/UserData, and the other
                // three use system special folders. The fallback is not saved back, and a warning
                // is logged every time it is used.
                if (pathType == DefaultPathType.Desktop)
                {
                    path = Application.streamingAssetsPath + "/UserData";
                }
                else if (pathType == DefaultPathType.MyPictures)
                {
                    path = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                }
                else if (pathType == DefaultPathType.MyDocuments)
                {
                    path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                }
                else if (pathType == DefaultPathType.Recent)
                {
                    path = Environment.GetFolderPath(Environment.SpecialFolder.Recent);
                }
                else
                {
                    path = Application.streamingAssetsPath + "/UserData";
                }
                U3DUtil.LogAppWarn("Empty dialogType = " + dialogType.ToString());
            }

            return path;
        }
    }
}
