/*
 * On Awake, copies every .dll under Assets/LabElementDll into LabObjPackage inside
 * Application.dataPath/../TestPath/. It then loads that folder through VLabAssemblyMgr and logs
 * each type it reports. DownLoadLabObjProgress logs a progress value and repeats the same load and
 * listing once progress reaches 0.9999, which allows for a float just below 1.
 */
using System.IO;
using UnityEngine;
namespace RalvoRo
{
    /// <summary>
    /// 程序集测试
    /// </summary>
    public class SynRecourceFromServer : MonoBehaviour
    {
        private string LocalResourcePath;
        void Awake()
        {
            LocalResourcePath = Application.dataPath + "/../TestPath/";
            CopyDllToTestPath();
            Singleton<VLabAssemblyMgr>.Instance.LoadAssembly(LocalResourcePath + "LabObjPackage");
            var TypeList = Singleton<VLabAssemblyMgr>.Instance.GetTypeList();
            Debug.Log("Load Types:");
            foreach (var item in TypeList)
            {
                Debug.Log(item);
            }
        }

        void CopyDllToTestPath()
        {
            string LocalDllpath = Application.dataPath + "/LabElementDll";
            string TestDllpath = LocalResourcePath + "LabObjPackage/";
            // The search covers subfolders, but copies land flat in one folder, so DLLs with the
            // same file name overwrite each other and the last one copied wins. If the
            // LabElementDll folder is missing, GetFiles throws and Awake stops.
            var files = Directory.GetFiles(LocalDllpath, "*.dll", SearchOption.AllDirectories);
            Directory.CreateDirectory(TestDllpath);
            if (files.Length != 0)
            {
                foreach (var item in files)
                {
                    if (!Directory.Exists(item))
                    {                                      
                        File.Copy(item, TestDllpath + Path.GetFileName(item), true); 
                    }
                }
            }
         }

        void DownLoadLabObjProgress(float progress)
        {
            Debug.Log("DownLoadProgress, " + progress);
            if (progress >= 0.9999f)
            {
                Singleton<VLabAssemblyMgr>.Instance.LoadAssembly(LocalResourcePath + "LabObjPackage");
                var TypeList = Singleton<VLabAssemblyMgr>.Instance.GetTypeList();
                Debug.Log("Load Types:");
                foreach (var item in TypeList)
                {
                    Debug.Log(item);
                }

            }
        }
    }
}
