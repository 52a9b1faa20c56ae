/*
 * Runs the player's host-facing entry points on the test engine from UnityTest: the file picker
 * with its remembered folders, quality tiers, the Android message bridge, the state player's
 * start-up, element assembly loading and dump file names. Tests switch Application.platform as
 * they need and Dispose puts it back. The Android tests read AndroidJavaObject.Calls, the recorded
 * list of calls the player makes toward its host, and clear it before each start so their asserts
 * see only that run.
 */
using System.IO;
using System.Linq;
using net.krej.AutoQualityChooser;
using RalvoRo;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace VLab.Tests
{
    /// <summary>The player's host-side jobs: the file picker and its remembered folders.</summary>
    public class PlayerTests : UnityTest
    {
        /// <summary>
        /// Resets the platform before base cleanup so a test that switched to Windows cannot carry
        /// that into the next one; the fallback test relies on the non-Windows path.
        /// </summary>
        public override void Dispose()
        {
            Application.platform = RuntimePlatform.LinuxPlayer;
            base.Dispose();
        }

        [Fact]
        public void PickedImageIsCopiedBesideTheLabAndItsFolderRemembered()
        {
            // The picker only works on Windows; on any other platform it returns an empty name, as
            // the fallback test shows.
            Application.platform = RuntimePlatform.WindowsPlayer;
            string dir = TempDir();
            string picture = Path.Combine(dir, "photo.png");
            // The folder holds one file the image picker should take and one it should turn down,
            // so both outcomes come from the same remembered folder.
            File.WriteAllBytes(picture, Png(8, 8));
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "text");

            // Sets the path that the next open dialog returns.
            WindowDll.ChooseFile(picture);
            string name = OpenFileHelper.GetOpenImageFilePath();
            Assert.EndsWith(".png", name);
            // The returned value is a bare file name, joined to the save path by plain
            // concatenation, so together they must give the full path of the copy.
            Assert.True(File.Exists(RaldeDor.GetResourceSavePath() + name));
            // After a successful pick, the picked file's folder is stored under the dialog type's
            // entry.
            Assert.Equal(dir, OpenDialog.LoadPath(OpenDialogType.Image));

            WindowDll.ChooseFile(Path.Combine(dir, "notes.txt"));
            // A non-image pick gives an empty string.
            Assert.Equal("", OpenFileHelper.GetOpenImageFilePath());
        }

        [Fact]
        public void DialogFallsBackToUserDataAndOnlyWindowsCanPick()
        {
            // The PlayerPrefs key is the enum name; an empty value sends LoadPath to its default
            // under streaming assets.
            PlayerPrefs.SetString(OpenDialogType.LabFile.ToString(), "");
            Assert.Equal(Application.streamingAssetsPath + "/UserData", OpenDialog.LoadPath(OpenDialogType.LabFile));

            // The platform is the default Linux here, so the picker refuses, returns empty and
            // opens a tip window carrying the text checked next.
            Assert.Equal("", OpenFileHelper.GetOpenImageFilePath());
            var tip = VLabUIComponent.Instance.FindWnd<ShowTipWnd>();
            Assert.Equal("Only Window system can open image!", tip.transform.Find("Text").GetComponent<Text>().text);
        }
    

        [Fact]
        public void QualityTiersFollowTheQualityLevel()
        {
            // The started player watches the quality of its room's lights and ground.
            Host.StartPresentationPlayer(WriteLab("{}"));
            // 105 frames let the player load and react to the quality level before any light or
            // material is read.
            Engine.Frame(105);
            Light light = GameObject.Find("Laboratory/Directional Light").GetComponent<Light>();
            var ground = GameObject.Find("Laboratory/pingtai/pingtai01").GetComponent<MeshRenderer>();
            var chooser = Camera.main.GetComponent<AutoQualityChooser>();
            Assert.Equal(6, QualitySettings.GetQualityLevel());
            Assert.Equal(LightShadows.Soft, light.shadows);

            // Level 3 turns the chooser off, drops shadows to hard and sets the minimum acceptable
            // framerate to 31.
            QualitySettings.SetQualityLevel(3);
            Engine.Frame(105);
            Assert.False(chooser.enabled);
            Assert.Equal(LightShadows.Hard, light.shadows);
            Assert.Equal(31f, chooser.settings.minAcceptableFramerate);

            // At level 1 shadows go off, the framerate floor is 29, and only the ground's second
            // material moves to the unlit shader while the first stays Standard.
            QualitySettings.SetQualityLevel(1);
            Engine.Frame(105);
            Assert.Equal(LightShadows.None, light.shadows);
            Assert.Equal(29f, chooser.settings.minAcceptableFramerate);
            Assert.Equal("Unlit/UnlitTextShader", ground.materials[1].shader.name);
            Assert.Equal("Standard", ground.materials[0].shader.name);
        }
    

        /// <summary>
        /// One scene with one placed object, GUID A1 of type 101 and empty common data, so a
        /// successful load can be checked by finding A1.
        /// </summary>
        const string AndroidLab = """
        { "listSceneModel": [ { "listEquipObjectData": [ { "equipData": { "GUID": "A1", "itemData": { "labObjType": 101 }, "commonJsonData": "{}" } } ] } ] }
        """;

        /// <summary>
        /// Matches on the method name plus an opening bracket, so only calls to that exact method
        /// count; gives null when none was made.
        /// </summary>
        static string LastCall(string method) => AndroidJavaObject.Calls.LastOrDefault(c => c.StartsWith(method + "("));

        /// <summary>
        /// Starts the Android player with an empty lab argument, runs 30 frames so it reports
        /// itself loaded, and returns the LabPlayer it created.
        /// </summary>
        static LabPlayer StartAndroid()
        {
            AndroidJavaObject.Calls.Clear();
            Host.StartAndroidPlayer("");
            Engine.Frame(30);
            return Object.FindObjectOfType<LabPlayer>();
        }

        [Fact]
        public void AndroidHostPlaysLabDataAndHearsTheStateAndReplays()
        {
            var player = StartAndroid();
            Assert.Contains("onPlayerLoaded()", AndroidJavaObject.Calls);
            Assert.True(VLabEditor.Instance.loadCompleted);
            Host.SendToAndroidPlayer("checkPlayState");
            // With nothing played the state reported is 1; after stop it is 1 again.
            Assert.Equal("onPlayState(1)", LastCall("onPlayState"));

            // A malformed message, or one whose argument the method cannot take, is logged and the next one is played.
            Host.SendToAndroidPlayer("PlayTestData {");
            Host.SendToAndroidPlayer("NotifyPlayState abc");
            Host.SendToAndroidPlayer("PlayTestData " + AndroidLab.Trim());
            // The valid message after the two bad ones plays, which shows the bad ones did not
            // stop the queue.
            Assert.Equal("onResLoadResult(1, succ)", LastCall("onResLoadResult"));
            Assert.NotNull(LabObjectManager.Instance.GetLabObjGoByID("A1"));
            Host.SendToAndroidPlayer("checkPlayState");
            // After test data plays, the state reported is 0.
            Assert.Equal("onPlayState(0)", LastCall("onPlayState"));

            // Cleared so the replay's result cannot be confused with the one already recorded.
            AndroidJavaObject.Calls.Clear();
            Host.SendToAndroidPlayer("RePlay");
            // The replay's result only shows after frames run.
            Engine.Frame(2);
            Assert.Equal("onResLoadResult(1, succ)", LastCall("onResLoadResult"));
            Assert.NotNull(LabObjectManager.Instance.GetLabObjGoByID("A1"));

            Host.SendToAndroidPlayer("stop");
            Host.SendToAndroidPlayer("checkPlayState");
            Assert.Equal("onPlayState(1)", LastCall("onPlayState"));
            // Stop also removes the loaded object.
            Assert.Null(LabObjectManager.Instance.GetLabObjGoByID("A1"));
        }

        [Fact]
        public void AndroidExamAndLessonLoadTheirLabFiles()
        {
            string lab = WriteLab(AndroidLab);
            var player = StartAndroid();
            // An exam start nests the lab URL under value.data.files and carries the exam ID
            // beside it.
            player.Exam("{\"type\":\"start\",\"value\":{\"data\":{\"files\":[{\"url\":\"" + lab + "\"}],\"examId\":\"E7\"}}}");
            player.checkPlayState();
            // The state is 2 straight after Exam is called, before any frame runs; the callback
            // and the loaded object only appear after two frames.
            Assert.Equal("onPlayState(2)", LastCall("onPlayState"));
            Engine.Frame(2);
            Assert.Equal("onExamCallBack(start)", LastCall("onExamCallBack"));
            Assert.Equal("E7", LabPlayer.GetExamID());
            Assert.NotNull(LabObjectManager.Instance.GetLabObjGoByID("A1"));

            player.stop();
            // An exam message with none of the expected fields ends in onResLoadResult(-1, err).
            player.Exam("{}");
            Engine.Frame(2);
            Assert.Equal("onResLoadResult(-1, err)", LastCall("onResLoadResult"));

            // A lesson keeps its item name at the top and its exam ID and files directly under
            // value, one level shallower than an exam.
            player.Lesson("{\"item\":\"L1\",\"value\":{\"examId\":\"E8\",\"files\":[{\"url\":\"" + lab + "\"}]}}");
            Engine.Frame(2);
            Assert.Equal("onLessonCallBack(L1)", LastCall("onLessonCallBack"));
            Assert.Equal("E8", LabPlayer.GetExamID());
            Assert.NotNull(LabObjectManager.Instance.GetLabObjGoByID("A1"));

            // A lesson whose data holds the word answer but no answer key is read whole.
            player.stop();
            Host.SendToAndroidPlayer("Lesson {\"item\":\"answer\",\"value\":{\"examId\":\"E9\",\"files\":[{\"url\":\"" + lab + "\"}]}}");
            Engine.Frame(2);
            Assert.Equal("onLessonCallBack(answer)", LastCall("onLessonCallBack"));
            Assert.Equal("E9", LabPlayer.GetExamID());
            Assert.NotNull(LabObjectManager.Instance.GetLabObjGoByID("A1"));

            // An exam that fails after the lesson played is not reported as playing.
            Host.SendToAndroidPlayer("Exam {}");
            Engine.Frame(2);
            Host.SendToAndroidPlayer("checkPlayState");
            Assert.Equal("onPlayState(1)", LastCall("onPlayState"));
        }
    

        [Fact]
        public void StatePlayerOpensTheLabDocumentBesideTheProgramWithItsPackagesAndAPickedLab()
        {
            Application.platform = RuntimePlatform.WindowsPlayer;
            string server = TempDir();
            // A fresh GUID in the name keeps this run's package folder and downloaded copy apart
            // from any left by earlier runs.
            string name = "Lamp" + System.Guid.NewGuid().ToString("N");
            string package = Path.Combine(server, name + "_AndroidNoETCSimulator");
            Directory.CreateDirectory(package);
            // The package descriptor's ID 103 and Name match the entry the lab document lists,
            // which is how the player finds it to fetch.
            File.WriteAllText(Path.Combine(package, name + ".ndlab"), "{ \"ID\": 103, \"Name\": \"" + name + "\", \"LabObjName\": \"灯泡\" }");
            // Points the element request URL at the local folder, so the package is fetched from
            // there.
            RalvoRo.Player.Logic.PlayerConfig.Instance.EleRequestUrl = server;
            // The state player opens a lab document with this fixed name beside the program's data
            // folder at start-up.
            string document = Path.GetFullPath(Path.Combine(Application.dataPath, "..", "实验文档.lab"));
            File.Copy(WriteLab("{ \"listLabObjZip\": [ { \"Name\": \"" + name + "\", \"ID\": 103 } ], \"listSceneModel\": [ { \"stepsDataModel\": { \"listStepData\": [ { \"title\": \"第一步\" } ] } } ] }"), document, true);

            Host.StartStatePlayer();
            Engine.Frame();
            // One frame after start the update progress window is shown; after 40 more it is gone
            // and the package sits under the download path with its folder name kept.
            Assert.NotNull(VLabUIComponent.Instance.FindWnd<LabObjUpdateProgressWnd>());
            Engine.Frame(40);
            Assert.Null(VLabUIComponent.Instance.FindWnd<LabObjUpdateProgressWnd>());
            Assert.True(File.Exists(Path.Combine(ConstantData.LabObjDownLoadPath, Path.GetFileName(package), name + ".ndlab")));
            Assert.Equal("第一步", LabModelInstance.Instance.sceneModelInstance.stepsDataModelInstance.data.listStepData[0].title);
            Assert.True(VLabEditor.Instance.loadCompleted);

            string picked = WriteLab("{ \"listSceneModel\": [ { \"stepsDataModel\": { \"listStepData\": [ { \"title\": \"另一个\" } ] } } ] }");
            // The key sequence A, then B, on later frames opens the picker, which returns this
            // file, and loads it in place of the first document.
            WindowDll.ChooseFile(picked);
            Input.Press(KeyCode.A);
            Engine.Frame();
            Input.Press(KeyCode.B);
            Engine.Frame(40);
            Assert.Equal("另一个", LabModelInstance.Instance.sceneModelInstance.stepsDataModelInstance.data.listStepData[0].title);
            // The picked lab's folder is remembered for the lab file dialog.
            Assert.Equal(Path.GetDirectoryName(picked), OpenDialog.LoadPath(OpenDialogType.LabFile));
            // The document lies outside the temp folder, so it is removed here.
            File.Delete(document);
        }
    

        [Fact]
        public void AssemblyTestCopiesTheElementDllsIntoItsNewFolderAndLoadsThem()
        {
            string dlls = Path.Combine(Application.dataPath, "LabElementDll", "Lamp");
            string test = Path.GetFullPath(Path.Combine(Application.dataPath, "..", "TestPath"));
            // Removes any earlier TestPath so the asserts show the component itself made the
            // folder.
            if (Directory.Exists(test)) Directory.Delete(test, true);
            Directory.CreateDirectory(dlls);
            // The LitJson assembly is copied in under an element DLL name so a known type,
            // JsonMapper, can be looked for after loading.
            File.Copy(typeof(LitJson.JsonMapper).Assembly.Location, Path.Combine(dlls, "LampElement.dll"), true);

            // The asserts follow with no frame run, so copying and loading happen while the
            // component is added.
            new GameObject("SynRecourceFromServer").AddComponent<SynRecourceFromServer>();
            Assert.True(File.Exists(Path.Combine(test, "LabObjPackage", "LampElement.dll")));
            Assert.Contains(Singleton<VLabAssemblyMgr>.Instance.GetTypeList(), t => t.Name == "JsonMapper");
            // Removes the whole LabElementDll folder, not just Lamp.
            Directory.Delete(Path.GetDirectoryName(dlls), true);
        }

        [Fact]
        public void DumpsAreNamedByTimeInTheFolderBesideTheData()
        {
            string folder = Path.GetFullPath(Path.Combine(Application.dataPath, "..", "DumpFiles"));
            // Deletes the dump folder first so the assert shows GetDumpFileName creates it.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            string name = CSSDKHelper.GetDumpFileName();
            Assert.True(Directory.Exists(folder));
            Assert.Equal(folder, Path.GetFullPath(Path.GetDirectoryName(name)));
            // A four-digit field, five two-digit fields and a three-digit field,
            // underscore-separated, with the .dmp extension.
            Assert.Matches(@"^Vlab_Dump_File_\d{4}(_\d\d){5}_\d{3}\.dmp$", Path.GetFileName(name));
        }
    }
}
