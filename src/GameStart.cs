/*
 * Bootstraps the application in Awake. It sets up dependency injection, points the Lua agent at
 * the lab object store, and starts copy map loading at the streaming assets VLab folder with an
 * empty completion callback. It then starts analytics with a native plugin folder chosen by
 * platform and pointer size, and on the Windows player it sets up crash dump reporting and uploads
 * dumps.
 */
using UnityEngine;
using RalvoRo.Player.Logic;
using System;
using RalvoRo;
using Autofac;

public class GameStart : MonoBehaviour {
    private void Awake() {
        // Must run before the Resolve calls below, which read from the container it fills.
        DependencyUtil.DependencyInit();

        SRVLAdapterVLab.LuaAgentSystem.LabObjPackagePath = ((RalvoRo.LabFramework.IVLabCommon)Autofac.DependencyInjection.Container.Resolve<RalvoRo.LabFramework.IVLabCommon>()).LabObjStorePath;
        SRVLAdapterVLab.CCopyMapManager copymap = new SRVLAdapterVLab.CCopyMapManager();
        SRCopyMapPlayer.ISRCopyMapPlayer CopyMapPlayer = Autofac.DependencyInjection.Container.Resolve<SRCopyMapPlayer.ISRCopyMapPlayer>();
        // The manager is assigned before EnterCopyMap so that loading has it.
        CopyMapPlayer.CopyMapManager = copymap;
        //根据约定的目录文件构成，客户端只需要传递根目录
        CopyMapPlayer.EnterCopyMap(Application.streamingAssetsPath + "/VLab", OnLoadFinished);

        //应用启动统计数据
        try {
            string dll_dir = string.Empty;

            if (Application.platform == RuntimePlatform.WindowsEditor) {
                // In the editor, a 4-byte pointer means a 32-bit process and selects x86, while 8
                // bytes selects x86_64. Any other size logs an error and leaves dll_dir empty.
                if (IntPtr.Size == 4) {
                    dll_dir = Application.dataPath + "/Plugins/x86";
                }
                else if (IntPtr.Size == 8) {
                    dll_dir = Application.dataPath + "/Plugins/x86_64";
                }
                else {
                    Debug.LogErrorFormat("unknown system bits: {0}", IntPtr.Size);
                }
            }
            else {
                dll_dir = Application.dataPath + "/Plugins";
            }


            // Any environment value other than PRODUCT selects the prescript configuration.
            if (Singleton<PlayerConfig>.Instance.NDDataEnvType == (uint)NDDataHelper.ENV_TYPE.PRODUCT) {
                NDDataHelper.InitNDDataSDK("YOUR_PRODUCT_APP_ID", dll_dir, "1.0.8.5", "VLab",
                NDDataHelper.ENV_TYPE.PRODUCT);
            }
            else {
                NDDataHelper.InitNDDataSDK("YOUR_PRESCRIPT_APP_ID", dll_dir, "1.0.8.5", "VLab",
                NDDataHelper.ENV_TYPE.PRESRIPT);
            }
            NDDataHelper.RecordTime();
            NDDataHelper.SetDebug(true);

            NDDataHelper.AddChannel(AppConfig.Instance.Channel);

            if (Application.platform == RuntimePlatform.WindowsPlayer) {
                CSSDKHelper.InitCSSDK(AppConfig.Instance.GetVModuleVersion(), "vlab_play_dump", PlayerConfig.Instance.DumpConfig);
                CSSDKHelper.UploadDumpFile();
            }
        } catch (Exception e) {
            // Only the message is logged. Steps after the failing call are skipped, but the copy
            // map loading started above is outside this try.
            UnityEngine.Debug.LogErrorFormat("[CSSDKHelper] initialization failed! exception:{0}", e.Message);
        }
    }

    private void OnLoadFinished() {
    }
}
