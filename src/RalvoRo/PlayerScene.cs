/*
 * Drives the player's "NewPlayer" scene. Load starts the async scene load. BuildWorld picks the
 * lab file for the platform, unpacks it and starts CheckLabObjDownFinish, which waits for the lab
 * elements to download while progress goes to LabObjUpdateProgressWnd. DownLoadFinish then updates
 * element data, loads element assemblies and the lab data, hides the launch windows and starts
 * DelayLoadScene. On the next frame that clears the editor, sets the camera, makes sure the left,
 * top and bottom panels exist and asks the application to load the scene. Pressing A and B
 * together on a Windows player runs the same path for another lab file.
 */
using Autofac;
using RalvoRo.LabFramework;
using RalvoRo.Player.Logic;
using RalvoRo.UI;
using VLabObjDownLoad;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RalvoRo
{
    public class PlayerScene : IScene
    {
        public static string GetSceneName()
        {
            return "NewPlayer";
        }

        public bool IsPlayer;
        /// <summary>
        /// Exposes the inherited async operation that Load sets; it stays null until Load has run.
        /// </summary>
        public AsyncOperation AsyncLoading
        {
            get { return async; }
        }

        /// <summary>
        /// Holds the lab file in use. BuildWorld sets it, and OpenFileImpl replaces it only after
        /// the chosen file unpacks.
        /// </summary>
        private string m_labPath = "";
        private LabObjDownLoad m_down = null;
        public Action<string, string, string> LuaCreateLabObjInfoCallBack = null;
        public Action<string, GameObject> LuaCreateLabObjCallBack = null;

        public override IEnumerator Load()
        {
            // Only the operation is kept and null is returned, so no coroutine is produced;
            // completion is found by polling IsEnd.
            async = SceneManager.LoadSceneAsync(GetSceneName());
            return null;
        }

        public override void PrepareLoad()
        {
        }

        public override void Clear()
        {
        }

        public override Boolean IsEnd()
        {
            return async != null && async.isDone;
        }

        public override void BuildUI()
        {
            SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<LabObjUpdateProgressWnd>();
        }

        public override void BuildWorld()
        {
            VLabApplication.GameStage.IsUseAssetBundle = true;
            SoundManager.EnableSoundImmediate();
            string labPath = "";
            // On the Windows editor and player, the file is named 实验文档 plus the lab suffix and
            // sits one folder above Application.dataPath. On platforms other than Windows and
            // Android, labPath stays "".
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                labPath = Application.dataPath + "/../实验文档" + LabConstants.LabFileSuffix;
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                labPath = PptConnection.GetLoadLabPath();
                // In the Offline channel, both the lab file and the element folder come from
                // AppOfflineConfig. The folder is written to ConstantData.LabObjDownLoadPath,
                // which CheckLabObjDownFinish passes to the downloader, and to LabObjStorePath,
                // from which DownLoadFinish loads assemblies.
                if (Singleton<AppConfig>.Instance.Channel == "Offline")
                {
                    labPath = Singleton<AppOfflineConfig>.Instance.OffLabFilePath;
                    var common = DependencyInjection.Container.Resolve<IVLabCommon>();
                    var labObjFolder = Singleton<AppOfflineConfig>.Instance.OffLabObjPath;
                    ConstantData.LabObjDownLoadPath = labObjFolder;
                    common.LabObjStorePath = labObjFolder;
                }
            }
            m_labPath = labPath;
            // The download check starts whatever UnPackageLabZip returns. RaldeDor.FilePath is
            // read after this call to name the lab data file.
            RaldeDor.UnPackageLabZip(m_labPath);
            U3DUtil.LogAppInfo(m_labPath);

            string labObjDataFile = RaldeDor.FilePath + LabConstants.LabDataName + LabConstants.LabConfigSuffix;
            // Running the check as a coroutine on Scheduler lets BuildWorld return while elements
            // are still downloading.
            Scheduler.Instance.StartCoroutine(CheckLabObjDownFinish(labObjDataFile));
            U3DUtil.LogAppInfo(labObjDataFile);
        }

        /// <summary>
        /// 加载完成外部实验数据
        /// </summary>
        private void OnLoadFinished()
        {
        }

        #region LabPlayer使用
        /// <summary>
        /// Camera.main must be non-null here. If it carries a FreeCameraController, the saved
        /// camera model is applied when one exists and isValid is set; otherwise the controller
        /// resets its angle.
        /// </summary>
        public static void InitVisualAngle()
        {
            var ctrl = Camera.main.gameObject.GetComponent<FreeCameraController>();
            if (ctrl != null)
            {
                CameraModel camdata = null;
                if (Singleton<LabModelInstance>.Instance.sceneModelInstance != null)
                {
                  camdata = Singleton<LabModelInstance>.Instance.sceneModelInstance.cameraModelInstance.data;
                }
                if (camdata != null && camdata.isValid)
                {
                    var cameraController = Camera.main.gameObject.GetComponent<FreeCameraController>();
                    if (cameraController != null)
                    {
                        Vector3 position = new Vector3(camdata.posX, camdata.posY, camdata.posZ);
                        Vector3 euler = new Vector3(camdata.eulerAngleX, camdata.eulerAngleY, camdata.eulerAngleZ);
                        cameraController.SetCameraAngle(position, euler, camdata.distance, camdata.fieldOfView);

                    }
                }
                else
                {
                    ctrl.ResetCameraAngle();
                }
            }
        }

        #endregion
        public override void Start()
        {
        }

        /// <summary>
        /// 检查实验元件是否下载完成
        /// </summary>
        /// <param name="labObjDataFile"></param>
        /// <returns></returns>
        IEnumerator CheckLabObjDownFinish(string labObjDataFile)
        {
            // The downloader is built from the lab data file, the element download folder, and
            // EleStatus and EleRequestUrl from PlayerConfig. DownLoadProgress is attached before
            // the downloader is yielded.
            var down = new LabObjDownLoad(labObjDataFile, ConstantData.LabObjDownLoadPath, Singleton<PlayerConfig>.Instance.EleStatus,
                                           Singleton<PlayerConfig>.Instance.EleRequestUrl);
            down.ProgressAcion = DownLoadProgress;
            yield return down;
            // After the first yield, the coroutine polls once per frame until Progress reaches 1,
            // because yielding a plain value resumes on the next frame.
            while (down.Progress < 1f)
            {
                yield return 1;
            }
            // 元件下载完成
            DownLoadFinish(down);
        }

        /// <summary>
        /// 播放器专用
        /// </summary>
        /// <param name="progress"></param>
        private void DownLoadProgress(LabObjDownLoad download, float progress)
        {
            if (LabObjUpdateProgressWnd.Instance)
            {
                LabObjUpdateProgressWnd.Instance.SetProgress(progress);
            }
        }

        public void DownLoadFinish(LabObjDownLoad download)
        {
            // UpdateLabObjUnitFile fills msg through ref. When msg is not empty, it names the
            // elements listed in the final tip asking for a newer player.
            var unitCategoryDataHandle = new LabUnitCategoryDataHandle();
            string msg = "";
            unitCategoryDataHandle.UpdateLabObjUnitFile(download, ref msg);
            // An assembly load failure is logged, and loading continues with the lab data.
            try
            {
                Singleton<VLabAssemblyMgr>.Instance.LoadAssembly(DependencyInjection.Container.Resolve<IVLabCommon>().LabObjStorePath);
            }
            catch (Exception e)
            {
                U3DUtil.LogAppError("LoadAssembly exception:" + e.Message);
            }

            RaldeDor.LoadLabDataFormMainFile();
            // DelayLoadScene runs up to its first yield here and does the rest on a later frame.
            // So the launch window is hidden and the progress window destroyed before the editor
            // is set up.
            Scheduler.Instance.StartCoroutine(DelayLoadScene());
            if (FullScreenLauchWnd.Instance)
            {
                FullScreenLauchWnd.Instance.gameObject.SetActive(false);
            }
            if (LabObjUpdateProgressWnd.Instance)
            {
                GameObject.Destroy(LabObjUpdateProgressWnd.Instance.gameObject);
            }

            if (!string.IsNullOrEmpty(msg))
            {
                UI.ShowTipWnd.ShowTipInfo(string.Format("以下元器件:{0},需要新版本播放器支持，请更新播放器！", msg), 2f);
            }
        }

        public override void Update(float deltaTime)
        {
            DoMsg();

            // Both keys held, the second one just pressed.
            if (Input.GetKey(KeyCode.A) && Input.GetKey(KeyCode.B) && (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.B)))
            {
                //播放器专用
                OpenFileImpl();
            }
        }
        /// <summary>
        /// 播放器专用
        /// </summary>
        public void OpenFileImpl()
        {
            // Runs only in a Windows standalone player, not in the editor. The OpenFileName
            // structure is filled for WindowDll.GetOpenFileName.
            if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                OpenFileName openfilename = new OpenFileName();
                openfilename.dlgOwner = WindowDll.windowHandle;
                openfilename.structSize = Marshal.SizeOf(openfilename);
                // Filter entries are separated by \0 and the list ends with an extra \0, giving
                // one entry that shows only files with the lab suffix.
                openfilename.filter = "实验文档(*.lab)\0*" + LabConstants.LabFileSuffix + "\0" + "\0";
                // file and fileTitle are preallocated 256- and 64-character buffers that the
                // dialog writes into, and maxFile and maxFileTitle pass their lengths.
                openfilename.file = new string(new char[256]);
                openfilename.maxFile = openfilename.file.Length;
                openfilename.fileTitle = new string(new char[64]);
                openfilename.maxFileTitle = openfilename.fileTitle.Length;
                // The dialog starts in the folder stored for LabFile, or in the LoadPath fallback
                // when none is stored.
                string path = OpenDialog.LoadPath(OpenDialogType.LabFile);
                openfilename.initialDir = path;
                openfilename.title = @"请选择实验文档";
                openfilename.defExt = LabConstants.LabFileSuffix;
                openfilename.flags = (int)(0x00000008 | 0x00080000 | 0x00001000 | 0x00000800);
                if (WindowDll.GetOpenFileName(openfilename))
                {
                    string filepath = openfilename.file;
                    // filedir is the chosen file's folder with forward slashes and a trailing
                    // slash: D:\Labs\a.lab gives D:/Labs/. It becomes ZipFilePath only if
                    // unpacking succeeds.
                    string filedir = System.IO.Path.GetDirectoryName(filepath).Replace("\\", "/") + "/";
                    bool isSuccess = RaldeDor.UnPackageLabZip(filepath);
                    string path2 = System.IO.Path.GetDirectoryName(openfilename.file);
                    // The folder is saved for the next dialog even when unpacking fails.
                    OpenDialog.SavePath(OpenDialogType.LabFile, path2);
                    if (isSuccess)
                    {
                        RaldeDor.ZipFilePath = filedir;
                        m_labPath = filepath;
                        string labObjDataFile = RaldeDor.FilePath + LabConstants.LabDataName + LabConstants.LabConfigSuffix;
                        // A successful unpack repeats BuildWorld's download check, so
                        // DownLoadFinish and DelayLoadScene rebuild the editor for the new file.
                        Scheduler.Instance.StartCoroutine(CheckLabObjDownFinish(labObjDataFile));
                    }
                }
            }
        }

        public override void LateUpdate(float deltaTime)
        {
        }

        public override void FixedUpdate(float deltaTime)
        {
        }

        public override void OnMouseDown(SceneObj objScene)
        {
        }

        public override void OnMouseUp(SceneObj objScene)
        {
        }

        void DoMsg()
        {
        }

        #region  UI

        /// <summary>
        /// 延时加载
        /// </summary>
        IEnumerator DelayLoadScene()
        {
            // Waits one frame so DownLoadFinish can finish hiding and destroying its windows
            // before the editor is cleared.
            yield return 0;

            try
            {
                MonoSingleton<VLabEditor>.Instance.ClearAll(false);
                InitVisualAngle();
                // Each of the three panels is filled only if the editor has none. An already open
                // window is reused before a new one is opened, and a null result leaves the slot
                // empty.
                if (MonoSingleton<VLabEditor>.Instance.LeftWnd == null)
                {
                    LabDiagramWnd wnd = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<LabDiagramWnd>();
                    if (wnd == null)
                    {
                        wnd = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<LabDiagramWnd>() as LabDiagramWnd;
                    }
                    if (wnd != null)
                    {
                        MonoSingleton<VLabEditor>.Instance.LeftWnd = wnd;
                    }
                }
                if (MonoSingleton<VLabEditor>.Instance.TopWnd == null)
                {
                    LabTitleWnd wnd = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<LabTitleWnd>();
                    if (wnd == null)
                    {
                        wnd = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<LabTitleWnd>() as LabTitleWnd;
                    }
                    if (wnd != null)
                    {
                        MonoSingleton<VLabEditor>.Instance.TopWnd = wnd;
                    }
                }
                if (MonoSingleton<VLabEditor>.Instance.BottomWnd == null)
                {
                    BottomToolBarWnd wnd = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<BottomToolBarWnd>();
                    if (wnd == null)
                    {
                        wnd = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<BottomToolBarWnd>() as BottomToolBarWnd;
                    }
                    if (wnd != null)
                    {
                        MonoSingleton<VLabEditor>.Instance.BottomWnd = wnd;
                    }
                }

                // Runs last, after all three panels are assigned: the editor is set up and loaded as
                // the application loads a scene.
                VLabApplication.ApplicationImpl.LoadScene();
            }
            catch (Exception e)
            {
                // Any exception skips the remaining steps, logs its message and shows a 2-second
                // error tip.
                U3DUtil.LogAppError("DelayLoadScene:" + e.Message);
                SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<ShowTipWnd>().SetShowText("数据加载错误", 2f);
            }
        }
        #endregion
    }
}
