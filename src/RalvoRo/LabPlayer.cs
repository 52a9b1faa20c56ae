/*
 * Connects an Android host to the lab scene. The public load methods take lab data as a JSON
 * string, a file, a lesson or an exam message. Each one clears the current lab data, fills
 * RaldeDor and places the lab under LabEnv.NodeLab. On Android the results are reported back by
 * calling named methods on the current Unity activity. m_loading, m_loadSucc, m_LabData and
 * m_strExamID are shared by the load paths, RePlay, stop and checkPlayState. The static instant
 * lets GetExamID and onAndroidLog reach the first LabPlayer that started; before that they return
 * an empty id and drop logs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Net.Sockets;
using LitJson;
using RalvoRo;
namespace RalvoRo
{
    public class LabPlayer :  MonoBehaviour
    {
        string m_LabData = "";
        bool m_loading;
        bool m_loadSucc;
        /// <summary>
        /// Set only by the first LabPlayer to run Start. Later instances leave it pointing at the
        /// first one.
        /// </summary>
        public static LabPlayer instant;
        /// <summary>
        /// Comes from the last lesson, or from a start message that has an examId. A start message
        /// without examId leaves it unchanged.
        /// </summary>
        string m_strExamID = "";
        public bool IsPlayer = true;
        void Start()
        {
            if(null == instant)
            {
                instant = this;
            }
            //初始化litjson
            U3DUtil.InitLitJson();
            global::ConstantData.g_IsPlayer = IsPlayer;

            global::AppData.LoadLabObjData();
            // Only on Android is the host told that the player has loaded; on other platforms
            // nothing is sent.
            if (Application.platform == RuntimePlatform.Android)
            {
                NotifyInit();
            }
        }
        //通过Json字符串 实验数据
        public void PlayTestData(string labData)
        {
            onAndroidLog("PlayTestData:" + labData);
            VLabApplication.ApplicationImpl.ClearLabData();

            onAndroidLog("PlayTestData clear data");

            global::CircuitData CircuitData = RaldeDor.GetLabData();
            // The JSON is parsed into the circuit data that RaldeDor holds, passed by ref so the
            // call may replace it, before the scene is built from it.
            RaldeDor.LoadLabObjDatafromjson(labData,ref CircuitData);
            RaldeDor.LoadLab2Scene(LabEnv.NodeLab.transform);
            // Stored only after the scene has been built, so RePlay reuses the last string that
            // got this far.
            m_LabData = labData;

            onAndroidLog("PlayTestData finish load data"+labData);
            m_loadSucc = true;
            NotifyResLoadResult(1,"succ");
        }
        //通过文件 实验数据
        public void PlayTestDataByFile(string file)
        {
            onAndroidLog("PlayTestDataByFile:" + file);
            VLabApplication.ApplicationImpl.ClearLabData();

            onAndroidLog("PlayTestDataByFile clear data");
            // Unlike PlayTestData, this leaves m_LabData untouched, so RePlay still works on the
            // previously kept string.
            RaldeDor.LoadLabObjData(file);
           
            RaldeDor.LoadLab2Scene(LabEnv.NodeLab.transform);
            onAndroidLog("PlayTestDataByFile finish load data:"+file);
            m_loadSucc = true;
            NotifyResLoadResult(1, "succ");
        }

        public void Exam(string LabData)
        {
            VLabApplication.ApplicationImpl.ClearLabData();

            onAndroidLog("start Exam AnalyzeLabData data!:"+ LabData);
            // The data is cleared here before AnalyzeLabData starts, because the coroutine does
            // not clear it itself.
            StartCoroutine(AnalyzeLabData(LabData));
        }

        public void Lesson(string LessonData)
        {
            onAndroidLog("start Lesson Analyze LessonResume data!");
            LessonResume lesson = new LessonResume(LessonData);
            // The host receives the lesson item before the old lab data is cleared and loading
            // begins.
            onLessonCallBack(lesson.item);
            VLabApplication.ApplicationImpl.ClearLabData();
            onAndroidLog("start Lesson load  data!");
            StartCoroutine(LoadData(lesson));
            
        }

        public IEnumerator LoadData(LessonResume less)
        {
            // m_loading stays true for only one frame, because all the loading work below runs
            // before the first yield.
            m_loading = true;
            m_strExamID = less.examId;
            if (less.files.Count > 0)
            {
                RaldeDor.LoadLabDataFromZip(less.files[0]);
                RaldeDor.SetTempFilePath(less.files[0]);
            }
            // LoadLab2Scene is called but not waited on here, unlike in AnalyzeLabData.
            RaldeDor.LoadLab2Scene(LabEnv.NodeLab.transform);
            m_loadSucc = true;
            // Success is reported even when the lesson has no files and nothing was unpacked.
            NotifyResLoadResult(1, "succ");
            yield return null;
            m_loading = false;
        }

        public void RePlay()
        {
            // Replays the last accepted lab data: PlayTestData keeps the lab's own data, AnalyzeLabData
            // the host's message with a type.
            if (!string.IsNullOrEmpty(m_LabData) && !JsonMapper.ToObject(m_LabData).ContainsKey("type"))
            {
                PlayTestData(m_LabData);
                return;
            }
            VLabApplication.ApplicationImpl.ClearLabData();
            StartCoroutine(AnalyzeLabData(m_LabData));
        }

        public void stop()
        {
            VLabApplication.ApplicationImpl.ClearLabData();
            m_LabData = "";
            m_loadSucc = false;
        }

        public static string GetExamID()
        {
            if(instant != null)
            {
                return instant.m_strExamID;
            }else
            {
                return "";
            }
        }

        IEnumerator AnalyzeLabData(string LabData)
        {
            // Success is cleared up front, so checkPlayState reports 2 while this runs and 1 if
            // the message is rejected.
            m_loading = true;
            m_loadSucc = false;
            var jsonObj = JsonMapper.ToObject(LabData);
            // 获取类型
            string jsType = "";

            if(jsonObj != null)
            {
                if (jsonObj.ContainsKey("type"))
                {
                    jsType = (string)jsonObj["type"];
                }


                // Only a start message carries files and an exam id. Example:
                // {"type":"start","value":{"data":{"files":[{"url":"a.zip"}],"examId":"e7"}}}
                // unpacks a.zip, uses it as the temp file path and sets the exam id to e7.
                if (jsonObj.ContainsKey("value") && jsType.Equals("start"))
                {

                    var files = jsonObj["value"]["data"]["files"];
                    if (files.Count > 0)
                    {

                        string url = (string)files[0]["url"];
                        onAndroidLog("LoadCircuitData from file:" + url);

                        RaldeDor.LoadLabDataFromZip(url);

                        RaldeDor.SetTempFilePath(url);
                    }

                    var valueJson = jsonObj["value"]["data"];
                    if (valueJson.ContainsKey("examId"))
                    {
                        string _examId = (string)valueJson["examId"];
                        m_strExamID = _examId;
                    }

                }
            }
            

            // Any non-empty type is accepted, not only start. For other types no files are loaded,
            // but the message is still kept for RePlay and the host is told 1. A message with no
            // type, or one that parses to null, gets -1.
            if (jsType != string.Empty)
            {
                m_LabData = LabData;
                onExamCallBack(jsType);
                // The host hears success before the scene load is waited on, so a checkPlayState
                // call in between still returns 2.
                NotifyResLoadResult(1, "succ");
                yield return RaldeDor.LoadLab2Scene(LabEnv.NodeLab.transform);
                m_loadSucc = true;
            }
            else
            {
                NotifyResLoadResult(-1, "err");
            }


            yield return null;
            m_loading = false;
        }

        public void checkPlayState()
        {
            // Loading takes precedence over success. The result is 2 while a load coroutine runs,
            // 0 after a successful load, and 1 before any load, after stop, or after a rejected
            // message.
            if (m_loading)
            {
                NotifyPlayState(2);
            }
            else if (m_loadSucc)
            {
                NotifyPlayState(0);
            }
            else
            {
                NotifyPlayState(1);
            }
        }

        #region 安卓

        /// <summary>
        /// Each helper in this region looks up UnityPlayer.currentActivity and calls a Java method
        /// by name on it. On other platforms the helpers do nothing.
        /// </summary>
        void NotifyInit()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass uc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                if (null != uc)
                {
                    AndroidJavaObject jo = uc.GetStatic<AndroidJavaObject>("currentActivity");
                    if (null != jo)
                    {
                        jo.Call("onPlayerLoaded");
                        onAndroidLog("call android onPlayerLoaded ");
                    }
                }
            }
        }

        void NotifyResLoadResult(int resultcode, string ResulutMessage)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass uc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                if (null != uc)
                {
                    AndroidJavaObject jo = uc.GetStatic<AndroidJavaObject>("currentActivity");
                    if (null != jo)
                    {
                        jo.Call("onResLoadResult", resultcode, ResulutMessage);
                        onAndroidLog("call android onResLoadResult code" + resultcode + "message" + ResulutMessage);

                    }
                }
            }
        }

        void NotifyPlayState(int state)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass uc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                if (null != uc)
                {
                    AndroidJavaObject jo = uc.GetStatic<AndroidJavaObject>("currentActivity");
                    if (null != jo)
                    {
                        jo.Call("onPlayState", state);
                        onAndroidLog("call android onPlayState: " + state);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the activity's getTimeStamp result on Android and an empty string on every other
        /// platform.
        /// </summary>
        public static string GetAndroidimeStamp()
        {

            string strTimeStamp = "";
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass uc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                if (null != uc)
                {
                    AndroidJavaObject jo = uc.GetStatic<AndroidJavaObject>("currentActivity");
                    if (null != jo)
                    {
                        strTimeStamp = jo.Call<string>("getTimeStamp");
                    }
                }
            }

            return strTimeStamp;
        }

        /// <summary>
        /// Static, so callers need no LabPlayer. The data is passed unchanged to the activity's
        /// onSubmit.
        /// </summary>
        public static void SubmitLabAns(string data)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass uc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                if (null != uc)
                {
                    AndroidJavaObject jo = uc.GetStatic<AndroidJavaObject>("currentActivity");
                    if (null != jo)
                    {
                        jo.Call("onSubmit", data);
                        onAndroidLog("call android SubmitLabAns data:" + data);
                    }
                }
            }
        }

        public void onExamCallBack(string type)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass uc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                if (null != uc)
                {
                    AndroidJavaObject jo = uc.GetStatic<AndroidJavaObject>("currentActivity");
                    if (null != jo)
                    {
                        jo.Call("onExamCallBack", type);
                        onAndroidLog("call android onExamCallBack");
                    }
                }
            }
        }
        /// <summary>
        /// Logs are dropped until instant is set in Start, and on any platform other than Android.
        /// </summary>
        public static void onAndroidLog(string log)
        {
            if (null != instant)
            {
                instant.OnUnityLog(log);
            }
        }
        /// <summary>
        /// Sends only to the activity; nothing is written to the Unity log.
        /// </summary>
        public void OnUnityLog(string log)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass uc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                if (null != uc)
                {
                    AndroidJavaObject jo = uc.GetStatic<AndroidJavaObject>("currentActivity");
                    if (null != jo)
                    {
                        jo.Call("onUnityLog", log);

                    }
                }
            }
        }
        public void onLessonCallBack(string item)
        {
            
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass uc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                if (null != uc)
                {
                    AndroidJavaObject jo = uc.GetStatic<AndroidJavaObject>("currentActivity");
                    if (null != jo)
                    {
                        jo.Call("onLessonCallBack", item);
                        onAndroidLog("call android onLessonCallBack");
                    }
                }
            }
        }

        #endregion
    }
}
