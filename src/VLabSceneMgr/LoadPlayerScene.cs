/*
 * Starts the lab player scene. Awake loads dependencies. The first instance alone sets the player
 * flag, adds a Win32Frame unless in full screen, and schedules window focusing. Every instance
 * hooks the gamepad cursor setup and starts the input system. Start either shows a low-hardware
 * message box or runs BuildWorld, which unpacks the lab zip, loads its data, waits for the
 * reaction engine and loads the scene. Start then records analytics events and sets the camera and
 * SSR options. A thread can exit the process through a named mutex. Quitting stops the chemistry
 * engine and releases the analytics SDK.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using RalvoRo.LabFramework;
using RalvoRo.UI;
using RalvoRo.Player.Logic;
using RalvoRo.ChemistryEngine.Interface;
using System.Runtime.InteropServices;
using System.Threading;
using RalvoRo;
namespace VLabSceneMgr
{
    public class LoadPlayerScene : MonoBehaviour
    {
        private const int WM_ACTIVATE = 0x0006;
        /// <summary>
        /// The first LoadPlayerScene to wake. Later instances skip the one-time setup in Awake.
        /// </summary>
        public static LoadPlayerScene Instance;
        public bool IsPlayer = true;
        
        /// <summary>
        /// Lab file path chosen in BuildWorld. It is kept for the error log if unpacking fails.
        /// </summary>
        private string m_labPath = "";
        /// <summary>
        /// Holds the exact delegate added in Awake, because -= only removes a handler that matches
        /// the same delegate instance.
        /// </summary>
        private Action<int> m_onGamePadCreated;

        void Awake()
        {

            //实例化引导依赖包
            DependencyUtil.DependencyInit();

            ///加载场景表
            var labDict = Singleton<LabObjTypeDict>.Instance;

            if (null == Instance)
            {
                Instance = this;
                ConstantData.g_IsPlayer = IsPlayer;
                SoundManager.EnableSoundImmediate();       
                if (!PptConnection.CheckFullScreen())
                {
                    //如果是在ppt全屏下直接创建不需要修改分辨率
                    gameObject.AddComponent<Win32Frame>();
                }
                VLabApplication.ApplicationImpl.InitLoadScene(true);
                this.StartCoroutine(DelayLoadScene());
            }

            //回调初始化环节    
            SRInputDeviceLib.SRDeviceInputListener.OnAfterCreateGamePadFinish += m_onGamePadCreated = (int _) =>
            {
                 
                // Removed from the static event again at destroy, so a reloaded scene's instance
                // does not add a second handler.
                SRInputInteractiveLib.CursorUtility.Instance.InitData("/SRInputDeviceLib/Config/Common/CursorConfig.json");
                SRInputInteractiveLib.CursorUtility.Instance.SetActiveCursor("None", 0);
            };
            // Started by every instance, including one that skipped the block above.
            SRInputEventSystemLib.SREventFacade.inputEventSystemManager.StartSystem("SRUnityInput", Application.streamingAssetsPath);

        }

        void OnDestroy()
        {
            SRInputDeviceLib.SRDeviceInputListener.OnAfterCreateGamePadFinish -= m_onGamePadCreated;
        }

        /// <summary>
        /// Nothing runs until the next frame. The thread starts only in a Windows player build of
        /// the "DRAVIVAN" channel whose command line contains "-Detect" anywhere, including as part
        /// of a longer argument.
        /// </summary>
        IEnumerator CoCreateDetectThread()
        {
            yield return null;
            if (Application.platform == RuntimePlatform.WindowsPlayer &&
                Singleton<AppConfig>.Instance.Channel == "DRAVIVAN")
            {
                var command_line = Environment.CommandLine;
                if(!string.IsNullOrEmpty(command_line) && command_line.Contains("-Detect"))
                {
                    var _detectThread = new Thread(DetectQuitSignal);
                    _detectThread.Start();
                }
            }
        }

        // Use this for initialization
        void Start()
        {
            BuildUI();
            // When the hardware check fails, only the message box opens and the world is never
            // built.
            bool VersionFlag = SingletonMono<FrameMonitor>.getInstance().CheckHardware();
            if (!VersionFlag)
            {
                var mesboxData = new MessageBoxData();
                mesboxData.title = "系统配置检测";
                mesboxData.message = "当前系统配置太低,无法运行客户端";
                SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<MessageBoxWnd>(mesboxData);
            }
            else
            {
                StartCoroutine(BuildWorld());
            }

            // The analytics event gets the name of the folder that holds the lab file. For a
            // directory path ending in /labs/chem01, the last '/' gives chem01. With only
            // backslashes, the backslash search is used instead. With neither, Cpindex stays -1
            // and Substring(0) keeps the whole path.
            if (!Application.isEditor)
            {
                string CirPath = PptConnection.GetLoadLabPath();
                
                if (!string.IsNullOrEmpty(CirPath))
                {
                    var folderPath = Path.GetDirectoryName(CirPath);
                    int Cpindex = folderPath.LastIndexOf('/');
                    if(-1==Cpindex)
                    {
                        Cpindex = folderPath.LastIndexOf('\\');
                    }
                    string folder = folderPath.Substring(Cpindex + 1);
                    ZalvaNexHelper.AddEvent("playbackmode001", folder);
                    ZalvaNexHelper.AddEvent("playbackmodedevicename", SystemInfo.deviceName);
                    ZalvaNexHelper.AddEvent("playbackmodedevicemodel", SystemInfo.deviceModel);
                }
            }
            
            //自动化配置质量功能，引擎会自动调整
            if(Singleton<PlayerConfig>.Instance.AutoQualityEnable)
            {
                SingletonMono<QualityManager>.getInstance().Init();
            }
            var mainCamera = Singleton<RalvoRo.LabFramework.LabCameraMgr>.Instance.GetCamera(RalvoRo.LabFramework.LabCameraType.MainCamera).CameraObject;
            // These are the same camera and SSR steps as SetSRREffect, except the shadow distance:
            // deferred lighting, the camera's SSREffect off, and the SSR_Settings object
            // configured and then deactivated.
            mainCamera.renderingPath = RenderingPath.DeferredLighting;
            var ssrEffect = mainCamera.GetComponent<SSREffect>();
            if(null!= ssrEffect)
            {
                ssrEffect.enabled = false;
            }
            var ssrset = GameObjectExt.GetObjectInScene("SSR_Settings", true);
            if (null != ssrset)
            {
                var ssset = ssrset.GetComponent<SSRSettings>();
                if (null != ssset)
                {
                    ssset.enabled = true;
                    ssset.downscale = 1;
                    ssset.iterations = 2;
                    ssset.blurSpread = 1f;
                    ssset.cutOffStart = -0.1f;
                    ssset.cutOffEnd = 0.2f;
                    ssset.fresnelFactorStart = 0.467f;
                    ssset.faceViewerFactor = 0.2f;
                    ssset.linearCoefficient = 5.5f;
                    ssset.zBias = 0.001f;
                    ssset.maxRaymarchIterations = 18;
                }
                ssrset.SetActive(false);
            }
        }
        public void BuildUI()
        {

        }
        /// <summary>
        /// All the work happens before the single yield, so the frame that starts this coroutine
        /// also unpacks and loads the lab.
        /// </summary>
        public IEnumerator BuildWorld()
        {
            VLabApplication.GameStage.IsUseAssetBundle = true;
            if (Application.platform == RuntimePlatform.WindowsEditor|| Application.platform == RuntimePlatform.OSXEditor)
            {
                m_labPath = LuaCallBack.Instance.GetLabFilePath();
            }
            else
            {
                m_labPath = PptConnection.GetLoadLabPath();
                // Outside the editor, the Offline channel takes its path from AppOfflineConfig and
                // every other channel takes it from PptConnection.
                if (Singleton<AppConfig>.Instance.Channel == "Offline")
                {
                    m_labPath = Singleton<AppOfflineConfig>.Instance.OffLabFilePath;
                }
                else
                {
                    m_labPath = PptConnection.GetLoadLabPath();
                }
            }

            // The ele units are saved and the main file loaded only after a successful unpack. In
            // either case the reaction engine is awaited and the scene is loaded afterwards.
            if (RaldeDor.UnPackageLabZip(m_labPath) == true)
            {
                //解析精简数据解开的ele
                VLabApplication.ApplicationImpl.SaveLocalLabObjUnitFromEleFile();
                //加载实验数据
                RaldeDor.LoadLabDataFormMainFile();
            }
            else
            {
                Debug.LogErrorFormat("[LoadPlayerScene] unpackage lab file error!, path:{0}", m_labPath);
            }
            //进行反应引擎初始化
            ReactionEngineUtil.WaitInitialiseComplete();
            VLabApplication.ApplicationImpl.LoadScene();
            yield return null;
        }

        private IEnumerator DelayLoadScene()
        {
            // Two seconds after the first instance's Awake, the window is reparented and focused.
            yield return new WaitForSeconds(2);
            FocusWindow(true);
            yield return null;
        }

        private void FocusWindow(bool isFocus)
        {
            // With a parent handle of 0 there is no reparenting or resizing, but the Unity window
            // is still brought to the foreground.
            long wnd = PptConnection.GetParentHWND();
            if (wnd != 0)
            {
                Win32Helper.SetParentWnd(wnd);
                if (PptConnection.CheckFullScreen())
                {
                    Win32Helper.AdjustSizeToParent(wnd); //ppt全屏模式下也会抽搐一下
                }
            }
            IntPtr unity = Win32.GetCurrentWindowHandle();
            if (IntPtr.Zero != unity)
            {
                Win32.SetForegroundWindow(unity);
                // SetForegroundWindow runs whenever the handle is non-zero; SetFocus runs only
                // when isFocus is true.
                if (isFocus)
                {
                    Win32.SetFocus(unity);
                }
            }
        }

        /// <summary>
        /// Repeats the camera and SSR setup from the end of Start and also sets the shadow distance
        /// to 10.
        /// </summary>
        void SetSRREffect()
        {
            //摄像机配置
            var mainCamera = Singleton<LabCameraMgr>.Instance.GetCamera(LabCameraType.MainCamera).CameraObject;
            mainCamera.renderingPath = RenderingPath.DeferredLighting;
            var ssrEffect = mainCamera.GetComponent<SSREffect>();
            if (null != ssrEffect)
            {
                ssrEffect.enabled = false;
            }
            var ssrset = GameObjectExt.GetObjectInScene("SSR_Settings", true);
            if (null != ssrset)
            {
                var ssset = ssrset.GetComponent<SSRSettings>();
                if (null != ssset)
                {
                    ssset.enabled = true;
                    ssset.downscale = 1;
                    ssset.iterations = 2;
                    ssset.blurSpread = 1f;
                    ssset.cutOffStart = -0.1f;
                    ssset.cutOffEnd = 0.2f;
                    ssset.fresnelFactorStart = 0.467f;
                    ssset.faceViewerFactor = 0.2f;
                    ssset.linearCoefficient = 5.5f;
                    ssset.zBias = 0.001f;
                    ssset.maxRaymarchIterations = 18;
                }
                ssrset.SetActive(false);
            }
            QualitySettings.shadowDistance = 10;
        }

        /// <summary>
        /// Each path under Laboratory is looked up on its own, so a missing child is simply
        /// skipped. With no Laboratory object nothing changes. Unity requires each assigned tag to
        /// exist in the project's tag list.
        /// </summary>
        void SetIgnoreTag()
        {
            GameObject root = GameObject.Find("Laboratory");
            if (null == root)
                return;
            Transform trs = root.transform.Find("pingtai/pingtai01");
            if (null != trs)
            {
                trs.tag = "IgnordSelect";
            }
            Transform mvTrs = root.transform.Find("table03/LabMovePlane");
            if (null != mvTrs)
            {
                mvTrs.tag = "IgnordSelect";
            }
            Transform lefttrs = root.transform.Find("table03/LabMovePlane/LeftTrans");
            if (null != lefttrs)
            {
                lefttrs.tag = "IgnordSelect";
            }
            Transform rightTrs = root.transform.Find("table03/LabMovePlane/RightTrans");
            if (null != rightTrs)
            {
                rightTrs.tag = "IgnordSelect";
            }
            Transform cover = root.transform.Find("table03/MechanicCollider");
            if (null != cover)
            {
                cover.tag = "Mechanics";
            }
        }
        /// <summary>
        /// 初始化自由摄像机
        /// </summary>
        void InitCameraController()
        {
            // Only the FreeCamera's FreeCameraController is changed, and only if present: input
            // bounds become the unit rectangle at (0,0) and rotation smoothing becomes 0.5.
            var cameraObject = Singleton<LabCameraMgr>.Instance.GetCamera(LabCameraType.FreeCamera).CameraObject;
            var contorller = cameraObject.GetComponent<FreeCameraController>();
            if (null != contorller)
            {
                contorller.paramInputBounds = new Rect(0, 0, 1, 1);
                contorller.rotateSmoothing = 0.5f;
            }
        }

        void Quit()
        {
            // Outside a Windows player this does nothing, so the calling thread just returns
            // without ending the process.
            if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                Environment.Exit(0);
            }
        }
        /// <summary>
        /// Opens the named global mutex and waits on it from its own thread. Once WaitOne returns
        /// with this thread owning the mutex, the process exits. If the mutex does not exist, its
        /// owner ended without releasing it, or any other error occurs, the stack trace is logged
        /// and the process exits as well.
        /// </summary>
        void DetectQuitSignal()
        {
            try
            {
                var detectMutex = Mutex.OpenExisting("Global\\25BE53D6-B7C0-4E27-89F4-C7A591EF95D4");
                if (null != detectMutex)
                {
                    detectMutex.WaitOne();
                    Quit();
                }
            }
            catch (WaitHandleCannotBeOpenedException exception)
            {
                Debug.LogErrorFormat("Detect Quit Signal Thread WaitHandleCannotBeOpenedException: {0}", exception.StackTrace);
                Quit();
            }
            catch (AbandonedMutexException exception)
            {
                Debug.LogErrorFormat("Detect Quit Signal Thread AbandonedMutexException: {0}", exception.StackTrace);
                Quit();
            }
            catch (Exception exception)
            {
                Debug.LogErrorFormat("Detect Quit Signal Thread Exception: {0}", exception.StackTrace);
                Quit();
            }
        }
        private void OnApplicationQuit()
        {
            // Components are removed before the reaction stops. The quit-time event is added
            // before the SDK is released.
            ChemistryEngineMgr.Instance.RemoveAllComponents();
            ChemistryEngineMgr.Instance.StopReaction();
            string strTime = ZalvaNexHelper.GetTime();
            ZalvaNexHelper.AddEvent("playbackmode001001", strTime);
            ZalvaNexHelper.ReleaseZalvaNexSDK();
        }
    }
}
