// Stand-in for the equipment package download service behind DownLoadManager and LabObjDownLoad: the server is a
// local folder named by a setting (PlayerConfig.EleRequestUrl, else AppOfflineConfig.OffLabObjPath) holding a package
// a folder, <Name><standalone suffix>/ with its <Name>.ndlab describe file; a download copies that folder into the
// download folder, a file a frame, the describe file last, and reports its progress at each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using RalvoRo;
using RalvoRo.Player.Logic;
using UnityEngine;

namespace VLabObjDownLoad
{
    public partial class LabObjDownLoad : IEnumerator
    {
        private readonly string m_DownLoadPath;
        private readonly string m_ServerPath;
        private readonly Queue<KeyValuePair<LocalLabObjZip, Action<LabObjDownLoad, float>>> m_Queue =
            new Queue<KeyValuePair<LocalLabObjZip, Action<LabObjDownLoad, float>>>();
        private bool m_Loading;

        /// <summary>The package being copied.</summary>
        public LabObjZip currentlabObj;

        /// <summary>The lab's download: 0 to 1, 1 when every package it needs is in the download folder.</summary>
        public float Progress;

        public Action<LabObjDownLoad, float> ProgressAcion;

        /// <summary>
        /// Becomes the manager's download. With a lab data file, fetches the lab's packages that are missing or
        /// older than the server's, and answers them in ServerResponseList.
        /// </summary>
        public LabObjDownLoad(string labDataFile, string downLoadPath, string eleStatus, string requestUrl)
        {
            m_DownLoadPath = downLoadPath;
            m_ServerPath = string.IsNullOrEmpty(requestUrl) ? Singleton<AppOfflineConfig>.Instance.OffLabObjPath : requestUrl;
            DownLoadManager.Instance.downLoadLab = this;
            if (string.IsNullOrEmpty(labDataFile))
            {
                return;
            }
            string text = LoadLabDataFromMainFile(labDataFile);
            ServerResponseList = GetLabFileContainObj(string.IsNullOrEmpty(text) ? null : JsonMapper.ToObject(text));
            Scheduler.Instance.StartCoroutine(LoadLab());
        }

        /// <summary>Queues the package; the callback hears the progress of its copy, 1 at the end.</summary>
        public void LoadLabObj(LocalLabObjZip labObjZip, Action<LabObjDownLoad, float> onProgress)
        {
            m_Queue.Enqueue(new KeyValuePair<LocalLabObjZip, Action<LabObjDownLoad, float>>(labObjZip, onProgress));
            if (!m_Loading)
            {
                Scheduler.Instance.StartCoroutine(LoadQueue());
            }
        }

        /// <summary>The server's packages, told on the next frame.</summary>
        public void GetLabObjDownLoad(Action<List<LabObjZip>> onLoaded)
        {
            Scheduler.Instance.StartCoroutine(ListServer(onLoaded));
        }

        private IEnumerator ListServer(Action<List<LabObjZip>> onLoaded)
        {
            yield return null;
            List<LabObjZip> list = new List<LabObjZip>();
            if (Directory.Exists(m_ServerPath))
            {
                foreach (string dir in Directory.GetDirectories(m_ServerPath))
                {
                    foreach (string file in Directory.GetFiles(dir, "*.ndlab"))
                    {
                        LabObjZip objZip = GetObjZipFromDescribeFile(file);
                        if (objZip != null)
                        {
                            list.Add(objZip);
                        }
                    }
                }
            }
            onLoaded(list);
        }

        private IEnumerator LoadQueue()
        {
            m_Loading = true;
            while (m_Queue.Count > 0)
            {
                var next = m_Queue.Dequeue();
                currentlabObj = next.Key.linkObjZip;
                yield return Copy(currentlabObj.Name, progress => next.Value(this, progress));
            }
            m_Loading = false;
        }

        private IEnumerator LoadLab()
        {
            int done = 0;
            foreach (LabObjZip objZip in ServerResponseList)
            {
                LabObjZip local = GetObjZipFromDescribeFile(DescribeFile(m_DownLoadPath, objZip.Name));
                LabObjZip online = GetObjZipFromDescribeFile(DescribeFile(m_ServerPath, objZip.Name));
                if (online != null && (local == null || CheckNewVersion(local.LabObjVersion, online.LabObjVersion)))
                {
                    currentlabObj = objZip;
                    yield return Copy(objZip.Name, null);
                }
                Progress = (float)++done / ServerResponseList.Count;
                if (ProgressAcion != null)
                {
                    ProgressAcion(this, Progress);
                }
            }
            Progress = 1;
        }

        /// <summary>Copies a package's folder from the server, a file a frame; a package the server lacks is logged.</summary>
        private IEnumerator Copy(string name, Action<float> onProgress)
        {
            string folder = name + LabConstants.PublishStandalone;
            string from = Path.Combine(m_ServerPath ?? "", folder);
            if (!File.Exists(DescribeFile(m_ServerPath, name)))
            {
                U3DUtil.LogAppError("[DownLoad] no package on the server: " + name);
                yield break;
            }
            List<string> files = new List<string>(Directory.GetFiles(from, "*", SearchOption.AllDirectories));
            files.Remove(DescribeFile(m_ServerPath, name));
            files.Add(DescribeFile(m_ServerPath, name));
            for (int i = 0; i < files.Count; i++)
            {
                yield return null;
                string to = Path.Combine(m_DownLoadPath, folder, Path.GetRelativePath(from, files[i]));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(files[i], to, true);
                if (onProgress != null)
                {
                    onProgress((float)(i + 1) / files.Count);
                }
            }
        }

        private static string DescribeFile(string root, string name)
        {
            return Path.Combine(root ?? "", name + LabConstants.PublishStandalone, name + ".ndlab");
        }

        // The lab's download is waited on by yielding it: it keeps the coroutine waiting until Progress is 1.
        object IEnumerator.Current
        {
            get { return null; }
        }

        bool IEnumerator.MoveNext()
        {
            return Progress < 1;
        }

        void IEnumerator.Reset()
        {
        }
    }

    public class DownLoadManager : Singleton<DownLoadManager>
    {
        private LabObjDownLoad m_DownLoadLab;

        /// <summary>The download made last; one for the settings when none was made.</summary>
        public LabObjDownLoad downLoadLab
        {
            get
            {
                if (m_DownLoadLab == null)
                {
                    new LabObjDownLoad(null, ConstantData.LabObjDownLoadPath, Singleton<PlayerConfig>.Instance.EleStatus,
                        Singleton<PlayerConfig>.Instance.EleRequestUrl);
                }
                return m_DownLoadLab;
            }
            set { m_DownLoadLab = value; }
        }
    }
}
