/*
 * Bootstraps the player in Awake in a fixed order: it sets the temp path and the application
 * implementation, initialises LitJson and the reaction engine, hooks crash logging, caps the frame
 * rate at 35, and then loads the language files.
 */
using UnityEngine;
using RalvoRo;
namespace RalvoRo
{
    public class InitLoad101PPTPlayer : MonoBehaviour
    {

        void Awake()
        {
            VLabApplication.SystemTempPath = global::WindowDll.GetSystemTemp();
            VLabApplication.ApplicationImpl = new DefaultApplicationImpl();
            //初始化litjson
            U3DUtil.InitLitJson();
            //进行初始化反应引擎
            ReactionEngineUtil.Initialise();
            //异常捕获
            System.AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            // Unity may raise this event from any thread. The error that DumpHandler logs comes
            // back with type Error, not Assert, so it does not trigger the dump again.
            Application.logMessageReceivedThreaded += DumpHandler;
            Application.targetFrameRate = 35;

            InitMultiLanguage();
        }

        void OnDestroy()
        {
            Application.logMessageReceivedThreaded -= DumpHandler;
        }

        private void OnUnhandledException(object sender, System.UnhandledExceptionEventArgs args)
        {
            Debug.LogErrorFormat("[OnUnhandledException] type: {0}, description: {1}, object: {2}", args.GetType(), args.ToString(), args.ExceptionObject);
        }


        private void DumpHandler(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Assert)
            {
                Debug.LogErrorFormat("[DumpHandler] asset happend.");
                MiniDump.TryDump(CSSDKHelper.GetDumpFileName(), MiniDump.MiniDumpType.Normal);
            }
        }
        void InitMultiLanguage()
        {
            string MultiLanguageFolder = Application.streamingAssetsPath + "/Language";
            // Initialize must run before SetLanguage. The language to switch to comes from
            // PlayerConfig.
            MultiLanguage.MultiLanguageManager.Instance.Initialize(MultiLanguageFolder);
            MultiLanguage.MultiLanguageManager.Instance.SetLanguage(global::Singleton<RalvoRo.Player.Logic.PlayerConfig>.Instance.Language);
        }
    }
}
