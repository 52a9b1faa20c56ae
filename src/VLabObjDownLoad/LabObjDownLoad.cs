using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using RalvoRo;

namespace VLabObjDownLoad
{
    /// <summary>
    /// Reads what a lab needs: its main data file, the packages it contains and their describe
    /// files, and compares package versions. ServerResponseList holds the packages the download
    /// answered for the lab.
    /// </summary>
    public partial class LabObjDownLoad
    {
        public List<LabObjZip> ServerResponseList;

        /// <summary>
        /// The text of the lab's main data file; empty when there is none.
        /// </summary>
        public static string LoadLabDataFromMainFile(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        /// <summary>
        /// The packages listed under "listLabObjZip" in the main data, each with its describe file
        /// in the unpacked lab.
        /// </summary>
        public static List<LabObjZip> GetLabFileContainObj(JsonData labConfig)
        {
            List<LabObjZip> list = new List<LabObjZip>();
            if (labConfig == null || !labConfig.IsObject || !labConfig.ContainsKey("listLabObjZip"))
            {
                return list;
            }
            JsonData items = labConfig["listLabObjZip"];
            for (int i = 0; i < items.Count; i++)
            {
                LabObjZip objZip = new LabObjZip();
                JsonDataConveter.ToObjFromJson(items[i], objZip);
                objZip.DescribeFilePath = RaldeDor.FilePath + objZip.Name;
                list.Add(objZip);
            }
            return list;
        }

        /// <summary>
        /// The package a describe file tells of; null when the file is missing or not JSON.
        /// </summary>
        public static LabObjZip GetObjZipFromDescribeFile(string path)
        {
            JsonData data = GetObjDescribeData(path);
            if (data == null)
            {
                return null;
            }
            LabObjZip objZip = new LabObjZip();
            JsonDataConveter.ToObjFromJson(data, objZip);
            return objZip;
        }

        /// <summary>
        /// The JSON of a describe file; null when the file is missing or not JSON.
        /// </summary>
        public static JsonData GetObjDescribeData(string path)
        {
            JsonData data = Common.ReadFromFile(path);
            return data.GetJsonType() == JsonType.None ? null : data;
        }

        /// <summary>
        /// Whether the online version is newer than the local one, comparing the dot-separated
        /// numbers in turn; a missing or unreadable number counts as 0.
        /// </summary>
        public static bool CheckNewVersion(string localVersion, string onlineVersion)
        {
            string[] local = (localVersion ?? "").Split('.');
            string[] online = (onlineVersion ?? "").Split('.');
            for (int i = 0; i < Math.Max(local.Length, online.Length); i++)
            {
                int l = 0;
                int o = 0;
                if (i < local.Length)
                {
                    int.TryParse(local[i], out l);
                }
                if (i < online.Length)
                {
                    int.TryParse(online[i], out o);
                }
                if (l != o)
                {
                    return o > l;
                }
            }
            return false;
        }
    }
}
