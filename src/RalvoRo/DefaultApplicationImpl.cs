/*
 * Supplies the plain-Unity side of IApplicationImpl. Its properties map to AppData, LabEnv and a
 * fixed standalone type. The two clear methods reset the editor, the ID factory, undo history and
 * the chemistry engine in the same order. The creation and load methods look up the object's
 * GameObject by id and forward to whichever LuaCallBack delegates are set. Startup runs
 * InitLoadScene first: it sizes and parents the window, starts the Text3D setup coroutine and
 * initialises HandlerCenter. LoadScene then schedules the editor's init and load on Scheduler, and
 * LoadAllElementFinish fires the load callback and turns on highlighting for the free camera.
 */
using LitJson;
using RalvoRo.LabFramework;
using RalvoRo.StandaLone;
using RalvoRo.VLabDataManager;
using VLabObjDownLoad;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using RalvoRo.UI;
using RalvoRo.ChemistryEngine.Interface;
using PriviZo.FlyingText3D;

namespace RalvoRo
{
    /// <summary>
    /// 默认的 Unity 实现，用于纯 Unity 的访问，并且不直接依赖于 LabEditor 。
    /// </summary>
    public class DefaultApplicationImpl : IApplicationImpl {
	    /// <summary>
	    /// The getter always returns AppData's manager, so whatever a caller assigns has no effect.
	    /// </summary>
	    public virtual LabObjUnitManager LabObjUnitManager {
		    get {
			    return AppData.LabObjUnitManager;
		    }
		    
		    set {
                // 不做任何处理，只是为了和 Editor 保持一致。
            }
	    }
	    
	    public ILabNode LabNode {
		    get {
			    return LabEnv.NodeLab;
		    }
	    }
	    
	    /// <summary>
	    /// The type is fixed and does not depend on the platform the player runs on.
	    /// </summary>
	    public StandaLoneType UnityStandaloneType {
		    get {
			    return StandaLoneType.AssetBundleAndroidNoETCSimulator;
		    }
	    }
	    
        /*释放当前实验元素的数据*/        
        public void ClearLabData()
        {
            MonoSingleton<VLabEditor>.Instance.ClearAll();
            RaldeDorFactory.ResetID();
            UndoRedoManager.Instance.Clear();           
            ChemistryEngineMgr.Instance.RemoveAllComponents();
        }

        /*释放当前实验元素的数据(但不会删除LabStep上的数据和配置)*/
        public void ClearWithOutLabStep()
        {
            // The steps are the same as in ClearLabData; only the flag passed to ClearAll differs.
            MonoSingleton<VLabEditor>.Instance.ClearAll(true);
            RaldeDorFactory.ResetID();
            UndoRedoManager.Instance.Clear();           
            ChemistryEngineMgr.Instance.RemoveAllComponents();
        }

        /*通过Lua回调创建LabObjUnit*/
        public void LabObjectCreateByLua(string id, string type, string JsonValue)
        {
            // The GameObject is looked up before the JSON is processed and is handed to the
            // callback unchanged.
            GameObject ObjGO = Singleton<LabObjectManager>.Instance.GetLabObjGoByID(id);
            //设置Json：备注：保持id不变
            //动态添加：数值和刻度
            JsonData HasData = JsonMapper.ToObject(JsonValue);

            //如果有刻度，并且值为空：则需要计算数值
            if (HasData.ContainsKey("NumberName"))
            {
                // NumberText is filled only when NumberName is non-empty and a NumberText key
                // exists with an empty value. For example, {"NumberName":"R","NumberText":""} gets
                // NumberText computed from "R". A JSON object with no NumberText key is left
                // without one.
                if (!string.IsNullOrEmpty(HasData["NumberName"].ToString()))
                {
                    if (HasData.ContainsKey("NumberText"))
                    {
                        if (string.IsNullOrEmpty(HasData["NumberText"].ToString()))
                        {
                            HasData["NumberText"] = LabObjectNumberManager.CalcualteNumber(HasData["NumberName"].ToString());
                        }
                    }
                }
            }
          

            // The JSON is re-serialised so that the info callback receives the computed
            // NumberText; without this step it would get the original text.
            JsonValue = HasData.ToJson();

            //PostEvent
            if (MonoSingleton<LuaCallBack>.Instance != null)
            {
                if (MonoSingleton<LuaCallBack>.Instance.LuaCreateLabObjCallBack != null)
                {
                    // The object callback always runs before the info callback, so Lua has the
                    // GameObject before it reads the JSON.
                    MonoSingleton<LuaCallBack>.Instance.LuaCreateLabObjCallBack(id, ObjGO);
                }
            }

            if (MonoSingleton<LuaCallBack>.Instance != null)
            {
                if (MonoSingleton<LuaCallBack>.Instance.LuaCreateLabObjInfoCallBack != null)
                {
                    MonoSingleton<LuaCallBack>.Instance.LuaCreateLabObjInfoCallBack(id, type, JsonValue);
                }
            }
        }

        /*通过Lua回调创建LabObjUnit和副设备实例对象,slaveObjInst副表回调id*/
        public void LabObjectCreateByLua(string id, string type, string JsonValue, Action<string> slaveObjCreateCallBack)
        {
            //通过id找到对应的GameObject
            GameObject ObjGO = Singleton<LabObjectManager>.Instance.GetLabObjGoByID(id);

            //PostEvent
            if (MonoSingleton<LuaCallBack>.Instance.LuaCreateLabObjCallBack != null)
            {
                MonoSingleton<LuaCallBack>.Instance.LuaCreateLabObjCallBack(id, ObjGO);
            }

            // Unlike the three-argument overload, this one passes the JSON through without filling
            // NumberText, and it forwards the slave-object callback to Lua.
            if (MonoSingleton<LuaCallBack>.Instance.LuaCreateLabObjAndSlaveObjCallBack != null)
            {
                MonoSingleton<LuaCallBack>.Instance.LuaCreateLabObjAndSlaveObjCallBack(id, type, JsonValue, slaveObjCreateCallBack);
            }
        }

        /*通过Lua回调创建LabObjUnit和副设备实例对象,slaveObjInst副表回调id*/
        public void LabObjectAndSlaveObjCreateByLua(string id, string type, string JsonValue, Action<string> slaveObjCreateCallBack)
        {
            //通过id找到对应的GameObject
            GameObject ObjGO = Singleton<LabObjectManager>.Instance.GetLabObjGoByID(id);

            //PostEvent
            if (MonoSingleton<LuaCallBack>.Instance != null)
            {
                if (MonoSingleton<LuaCallBack>.Instance.LuaCreateLabObjCallBack != null)
                {
                    MonoSingleton<LuaCallBack>.Instance.LuaCreateLabObjCallBack(id, ObjGO);
                }
            }

            if (MonoSingleton<LuaCallBack>.Instance != null)
            {
                if (MonoSingleton<LuaCallBack>.Instance.LuaCreateLabObjAndSlaveObjCallBack != null)
                {
                    MonoSingleton<LuaCallBack>.Instance.LuaCreateLabObjAndSlaveObjCallBack(id, type, JsonValue, slaveObjCreateCallBack);
                }
            }
        }

        /*删除实验元素通过Lua调用LabObject*/
        public void LabObjectDelByLua(string id)
        {
        }

        /*删除实验元素*/
        public void LabObjectDelByLua(string[] ids)
        {
        }

        /*通过Lua回调实现：加载实验元素之后设置Json*/
        public void LabObjectLoadElementByLua()
        {
            // The load callback fires only when both the LuaCallBack singleton and its delegate
            // exist.
            if (MonoSingleton<LuaCallBack>.Instance != null)
            {
                if (MonoSingleton<LuaCallBack>.Instance.LuaLoadElementCallBack != null)
                {
                    MonoSingleton<LuaCallBack>.Instance.LuaLoadElementCallBack();
                }
            }
        }

        /*通过Lua回调更新LabObjUnit信息*/
        public void LabObjectUpdateByLua(string id, string type, string JsonValue)
        {
        }

        /*初始化场景*/
        public void InitLoadScene(bool IsPlayer)
        {
            //标记播放端，从研发端启动播放器时会用到。这里启动找一下有没有播放新播放端窗口句柄，准备跟我当前窗口合并
            IntPtr hWnd = Win32.GetCurrentWindowHandle();
            // A parent handle of 0 means there is no host window, so the Unity window stays
            // top-level.
            long pptParentHWnd = PptConnection.GetParentHWND();
            if (pptParentHWnd != 0)
            {
                Win32Helper.SetParentWnd(pptParentHWnd);
            }

            // The window is brought to the front whether or not it was re-parented.
            Win32.SetForegroundWindow(hWnd);
            if (PptConnection.CheckFullScreen())
            {
                // In full-screen mode the window is fitted to the host window's size.
                Win32Helper.AdjustSizeToParent(pptParentHWnd);
            }
            else
            {
                // In Win32 GetSystemMetrics, indices 0 and 1 give the primary screen's width and
                // height in pixels.
                int width = Win32.GetSystemMetrics(0);
                int height = Win32.GetSystemMetrics(1);
               
                // When the custom Win32 frame exists, Unity full-screen is switched off and the
                // frame is shown maximised at (0,0) with the screen's size. Otherwise Unity's own
                // windowed resolution is set to that size.
                if (null != Win32Frame.Instance)
                {
                    Screen.fullScreen = false;
                    Win32Frame.Instance.OnInitActive(hWnd, false, "DefaultCompany");
                    Win32Frame.ShowWindow(WStyle.MAXSIZE, 0, 0, width, height, true);
                }
                else
                {
                    Screen.SetResolution(width, height, false);
                }
            }

            // Text3D setup runs as a coroutine and is not awaited, so the message handlers are
            // registered before the 3D text is ready.
            Scheduler.Instance.StartCoroutine(InitText3D());
            MonoSingleton<HandlerCenter>.Instance.InitHandlerCenter();
        }

/// <summary>
/// Waits one second, then initialises FlyingText, loads the Text3D asset bundle from
/// StreamingAssets and applies the default settings. A frame is yielded between these steps. The
/// highlight Z offset is -0.01 and the background offset is -0.02, so the two layers sit at
/// different depths.
/// </summary>
public IEnumerator InitText3D()
{
    //初始化FlyingText3D
    yield return new WaitForSeconds(1);

    //启动时运行一次，初始化FlyingText
    FlyingText.Initialize();
    yield return null;

    Text3DSetting.Init(Application.streamingAssetsPath + "/Text3D/text3d.ab");
    yield return null;

    Text3DSetting.HightlightZOffset = -0.01f;
    Text3DSetting.BackgroundColorZOffset = -0.02f;
    Text3DSetting.Depth = 0.01f;
    Text3DSetting.WordArtDepth = 0.1f;
    Text3DSetting.WordArtTextureScale = 0.025f;
    Text3DSetting.WordArtModelPaddingScale = 0.16f;
    Text3DSetting.TextAnchor = TextAnchor.UpperLeft;
    Text3DSetting.Resolution = 5;
    Text3DSetting.FontColor = Color.white;
    Text3DSetting.FontSize = 1.2f;
    yield return null;
}

        //更新本地Eleunit数据
        public void SaveLocalLabObjUnitFromEleFile()
        {
            // The main config path is FilePath followed by LabDataName and LabConfigSuffix.
            JsonData labConfig = JsonMapper.ToObject(LabObjDownLoad.LoadLabDataFromMainFile(RaldeDor.FilePath + LabConstants.LabDataName + LabConstants.LabConfigSuffix));         
            
            if (labConfig != null)
            {
                List<LabObjZip> LabObjZips = LabObjDownLoad.GetLabFileContainObj(labConfig);
                // When the config lists no packages, nothing is read or saved.
                if (LabObjZips == null || LabObjZips.Count < 1)
                    return;
                List<LabObjZip> LabObjZipsFromEle = new List<LabObjZip>();
                foreach (var objZip in LabObjZips)
                {
                    // Each package's describe file is read on its own. Null results are skipped,
                    // so the list built here can be shorter than LabObjZips.
                    LabObjZip FromEleZip = LabObjDownLoad.GetObjZipFromDescribeFile(objZip.DescribeFilePath + LabConstants.LabConfigSuffix);
                    if (FromEleZip != null)
                    {
                        LabObjZipsFromEle.Add(FromEleZip);
                    }
                }

                LabUnitCategoryDataHandle handler = new LabUnitCategoryDataHandle();
                // The converter fills this through ref with the components that need a newer
                // player; an empty value means there are none.
                string needHigherVersion = "";
                List<LabObjUnit> labObjUnitsFromEle = handler.LabObjZipToLabObjUnit(LabObjZipsFromEle, ref needHigherVersion);

                // Units are saved before the tip appears, so the save happens even when some
                // components need a newer player.
                handler.SaveUnitFile(labObjUnitsFromEle);

                //提示
                if (!string.IsNullOrEmpty(needHigherVersion))
                {
                    // The tip lists the collected component names and is shown with a duration
                    // argument of 2.0.
                    ShowTipWnd.ShowTipInfo(string.Format("如下元器件需要新版本播放器支持{0}，请更新播放器！", needHigherVersion), 2.0f);
                }

            }
        }

        //加载场景
        public void LoadScene() {
            Scheduler.Instance.StartCoroutine(DelayLoadScene());
        }

        /// <summary>
        /// Waits one frame, sets the view angle, then waits for InitVLabEditor to finish before
        /// Load runs, so loading always starts on an initialised editor. The exit button is added
        /// only in preview mode, after the load completes.
        /// </summary>
        private IEnumerator DelayLoadScene()
        {
            yield return null;
            PlayerScene.InitVisualAngle();
            yield return MonoSingleton<VLabEditor>.Instance.InitVLabEditor();
            yield return MonoSingleton<VLabEditor>.Instance.Load();
            if (AppConfig.Instance.AppIsPreView)
            {
                SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<PlayerBtnExit>();
            }
        }

        /*通过Lua获取实验元素Json*/
        public string LabObjectGetElementJsonByLua(string id)
        {
            // Returns null for every id.
            return null;
        }

        /*更新标识栏*/
        public void LabObjectUpdatelByLua(string id)
        {
        }

        public void ClearGameStageData()
        {
        }

        public void LoadAllElementFinish() {
            // Fires the Lua load callback when it is set, then enables the free camera's
            // highlighting renderer once all elements are loaded.
            if (MonoSingleton<LuaCallBack>.Instance.LuaLoadElementCallBack != null)
            {
                MonoSingleton<LuaCallBack>.Instance.LuaLoadElementCallBack();
            }

            // If the free camera has no HighlightingRenderer component, the highlighting step is
            // skipped.
            Camera main = Singleton<LabFramework.LabCameraMgr>.Instance.GetCamera(LabCameraType.FREE_CAMERA).CameraObject;
            if (null != main)
            {
                HighlightingSystem.HighlightingRenderer highlight = main.GetComponent<HighlightingSystem.HighlightingRenderer>();
                if (null != highlight)
                {
                    highlight.enabled = true;
                }
            }
        }
    }
}
