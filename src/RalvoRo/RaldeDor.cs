using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using LitJson;
using UnityEngine;
using VLabObjDownLoad;
using VLabObjectMgr;

namespace RalvoRo
{
    /// <summary>
    /// Opens lab files: unpacks the lab zip, reads its main data file into LabModelInstance and
    /// puts the lab's objects into the scene.
    /// </summary>
    public static class RaldeDor
    {
        /// <summary>The folder of the open lab's file, set from the file's path.</summary>
        public static string ZipFilePath;

        /// <summary>The open lab's name: its file name without the suffix.</summary>
        public static string LabName;

        /// <summary>The folder the open lab is unpacked to; ends with '/'.</summary>
        public static string FilePath
        {
            get { return Application.persistentDataPath + "/LabTemp/"; }
        }

        public static string GetResourceSavePath()
        {
            return FilePath;
        }

        /// <summary>
        /// Unpacks the lab file into FilePath, in place of the lab unpacked before. False, with no
        /// main data file left to load, when the file is missing, is not a zip or holds none.
        /// </summary>
        public static bool UnPackageLabZip(string path)
        {
            if (Directory.Exists(FilePath))
            {
                Directory.Delete(FilePath, true);
            }
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return false;
            }
            try
            {
                ZipFile.ExtractToDirectory(path, FilePath);
            }
            catch (Exception e) when (e is InvalidDataException || e is IOException)
            {
                if (Directory.Exists(FilePath))
                {
                    Directory.Delete(FilePath, true);
                }
                return false;
            }
            if (!File.Exists(FilePath + LabConstants.LabDataName + LabConstants.LabConfigSuffix))
            {
                return false;
            }
            LabName = Path.GetFileNameWithoutExtension(path);
            return true;
        }

        public static void LoadLabDataFormMainFile()
        {
            LoadLabObjData(FilePath + LabConstants.LabDataName + LabConstants.LabConfigSuffix);
        }

        /// <summary>
        /// Reads a lab's main data file into the model; a missing file leaves the model as it is.
        /// </summary>
        public static void LoadLabObjData(string file)
        {
            string json = LabObjDownLoad.LoadLabDataFromMainFile(file);
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            CircuitData data = GetLabData();
            LoadLabObjDatafromjson(json, ref data);
        }

        public static void LoadLabDataFromZip(string path)
        {
            if (UnPackageLabZip(path))
            {
                LoadLabDataFormMainFile();
            }
        }

        public static void SetTempFilePath(string path)
        {
            ZipFilePath = Path.GetDirectoryName(path).Replace("\\", "/") + "/";
        }

        public static CircuitData GetLabData()
        {
            return LabModelInstance.Instance.data;
        }

        /// <summary>
        /// Makes the lab data of json the model's data, with its first scene current.
        /// </summary>
        public static void LoadLabObjDatafromjson(string json, ref CircuitData data)
        {
            data = JsonMapper.ToObject<CircuitData>(json);
            LabModelInstance.Instance.data = data;
            LabModelInstance.Instance.SwitchFirstScene();
        }

        /// <summary>
        /// Makes the current scene's objects through the Lua object runtime and puts them under
        /// parent. The work is done at the call, so it may also be yielded or not.
        /// </summary>
        public static IEnumerator LoadLab2Scene(Transform parent)
        {
            SceneModelInstance scene = LabModelInstance.Instance.sceneModelInstance;
            VLabObjectMgrForLua runtime = VLabObjectMgrForLua.Instance;
            if (scene != null)
            {
                foreach (EquipObjectInstance equip in scene.equipObjectModelInstance.GetAllEquipObjectInstance().Values.ToList())
                {
                    string guid = runtime.CreateLabObject(equip.GUID, equip.data.equipData.itemData.labObjType,
                        string.Empty, equip.equipInstance.commonJsonDataInstance.JsonData, false);
                    GameObject go = LabObjectManager.Instance.GetLabObjGoByID(guid);
                    if (go != null)
                    {
                        go.transform.SetParent(parent, false);
                    }
                }
            }
            return Array.Empty<object>().GetEnumerator();
        }
    }
}
