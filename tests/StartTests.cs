/*
 * Starts the players through Host and checks what comes up: windows, placed objects, printed UI
 * text, log errors and messages raised by clicks, keys and resizes. Most tests use Lab, one scene
 * with a step, a diagram image, an equipment template and a placed object O1. Receiver and Listen
 * record message names heard on a channel, and Screen returns the printed UI so labels can be
 * searched. Dispose restores the preview flag, required core count and resolution that tests
 * change.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalvoRo;
using RalvoRo.LabEvent;
using RalvoRo.UI;
using SRCopyMapPlayer;
using UnityEngine;
using UnityEngine.UI;
using VLabObjectMgr;
using Xunit;

namespace VLab.Tests
{
    /// <summary>The start: the players come up as their scenes start them, and the stage turns input into messages.</summary>
    public class StartTests : UnityTest
    {
        /// <summary>
        /// O1's common data is JSON inside a JSON string, hence the escaped quotes; d1.png is the
        /// diagram image a test packs in beside the lab.
        /// </summary>
        const string Lab = """
        {
          "settingModel": { "moKuai": "0", "circuitSetting": { "playerXianShiDaoXianDianLiu": true } },
          "listSceneModel": [ {
            "stepsDataModel": { "listStepData": [ { "title": "连接电路", "content": "把电池和灯泡串联" } ] },
            "teachInfoModel": { "diagramInfo": { "images": [ "d1.png" ] }, "listTeachInfoData": [] },
            "listEquipTemplateData": [ { "numCount": 2, "equipData": { "GUID": "T1", "itemData": { "labObjType": 101, "objName": "电池", "resourceName": "Battery" } } } ],
            "listEquipObjectData": [ { "equipData": { "GUID": "O1", "itemData": { "labObjType": 101 }, "commonJsonData": "{\"ObjName\":\"电池\",\"LabObjectParameter\":{\"LabObjectName\":\"电池\",\"LabObjectType\":\"101\",\"CanDelete\":true}}" } } ]
          } ]
        }
        """;

        /// <summary>
        /// Holds only the list; registration comes through IMsgReceiver's RegisterMsgByChannel.
        /// </summary>
        class Receiver : IMsgReceiver
        {
            public readonly List<string> Heard = new List<string>();
        }

        /// <summary>
        /// Each message with the given name on the channel appends that name, so a test can count
        /// how many were sent.
        /// </summary>
        static Receiver Listen(MsgChannel channel, string name)
        {
            var r = new Receiver();
            r.RegisterMsgByChannel(channel, name, (n, c) => r.Heard.Add(n));
            return r;
        }

        /// <summary>
        /// Prints the UI tree as text so tests can search for labels the user would see.
        /// </summary>
        static string Screen()
        {
            var output = new StringWriter();
            Engine.PrintUI(output);
            return output.ToString();
        }

        public override void Dispose()
        {
            AppConfig.Instance.AppIsPreView = false;
            FrameMonitor.RequiredCores = 2;
            UnityEngine.Screen.SetResolution(1920, 1080, false);
            base.Dispose();
        }

        [Fact]
        public void PresentationPlayerComesUpWithTheLabsPanelsAndItsObjects()
        {
            AppConfig.Instance.AppIsPreView = true;
            // The extra d1.png entry supplies the image the lab's diagram refers to, so the
            // diagram window comes up active.
            Host.StartPresentationPlayer(WriteLab(Lab, ("d1.png", Png(400, 300))));
            Engine.Frame(30);
            Assert.True(VLabEditor.Instance.loadCompleted);
            var ui = VLabUIComponent.Instance;
            Assert.NotNull(ui.FindWnd<RightToolBarWnd>());
            Assert.NotNull(ui.FindWnd<BottomToolBarWnd>());
            Assert.NotNull(ui.FindWnd<LabTitleWnd>());
            Assert.NotNull(ui.FindWnd<FlipWnd>());
            Assert.NotNull(ui.FindWnd<PlayerBtnExit>());
            Assert.True(ui.FindWnd<LabDiagramWnd>().gameObject.activeSelf);
            Assert.NotNull(LabObjectManager.Instance.GetLabObjGoByID("O1"));
            string screen = Screen();
            Assert.Contains("测试实验", screen);
            // Both strings must appear in the printed UI once the lab has loaded.
            Assert.Contains("清空桌面", screen);
        }

        [Fact]
        public void PlayerComesUpInTheConfiguredLanguageAndSwitchingRelabelsItsWindows()
        {
            // Set before start so the player comes up in English.
            Singleton<RalvoRo.Player.Logic.PlayerConfig>.Instance.Language = "en";
            Host.StartPresentationPlayer(WriteLab(Lab));
            Engine.Frame(30);
            Assert.Contains("Equipment", Screen());
            Assert.Contains("Clear bench", Screen());
            // The asserts after the switch run with no frame in between, so relabelling happens
            // during SetLanguage.
            MultiLanguage.MultiLanguageManager.Instance.SetLanguage("zh-CN");
            Assert.Contains("器材", Screen());
            Assert.Contains("清空桌面", Screen());
        }

        [Fact]
        public void BrokenLabIsLoggedAndThePlayerComesUpEmpty()
        {
            string broken = Path.Combine(TempDir(), "坏的.lab");
            // Text in place of a zip makes unpacking fail.
            File.WriteAllText(broken, "not a zip");
            var errors = new List<string>();
            Application.LogCallback log = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
            Application.logMessageReceived += log;
            Host.StartPresentationPlayer(broken);
            Engine.Frame(30);
            // Unsubscribed before the asserts so a failing assert cannot leave the handler
            // attached for later tests.
            Application.logMessageReceived -= log;
            Assert.Contains(errors, e => e.Contains("unpackage lab file error"));
            Assert.NotNull(VLabUIComponent.Instance.FindWnd<RightToolBarWnd>());
            Assert.Null(VLabUIComponent.Instance.FindWnd<PlayerBtnExit>());
            // The toolbar still comes up, but the exit button and every lab object are missing.
            Assert.Empty(LabObjectManager.Instance.GetAllKeys());
        }

        [Fact]
        public void WeakMachineGetsAMessageAndNoLab()
        {
            // No machine has int.MaxValue cores, so the start always sees a weak machine; Dispose
            // sets it back to 2.
            FrameMonitor.RequiredCores = int.MaxValue;
            Host.StartPresentationPlayer(WriteLab(Lab));
            Engine.Frame(30);
            var box = VLabUIComponent.Instance.FindWnd<MessageBoxWnd>();
            Assert.Equal("当前系统配置太低,无法运行客户端", box.transform.Find("Message").GetComponent<Text>().text);
            Assert.Null(VLabUIComponent.Instance.FindWnd<RightToolBarWnd>());
        }

        [Fact]
        public void CopyMapPlayerEntersItsMapAndStartsAnalytics()
        {
            NDDataHelper.Events.Clear();
            Host.StartCopyMapPlayer();
            // The copy-map player is taken from the Autofac container that the start filled.
            var player = Autofac.ResolutionExtensions.Resolve<ISRCopyMapPlayer>(Autofac.DependencyInjection.Container);
            Assert.Equal(Application.streamingAssetsPath + "/VLab", player.CopyMapManager.Root);
            Assert.Equal(DefaultLabCommonStorePath(), SRVLAdapterVLab.LuaAgentSystem.LabObjPackagePath);
            Assert.Equal("YOUR_PRODUCT_APP_ID@PRODUCT", NDDataHelper.AppId);
            Assert.Equal(AppConfig.Instance.Channel, NDDataHelper.Channel);
        }

        /// <summary>
        /// The default store path is read from a freshly made DefaultLabCommon.
        /// </summary>
        static string DefaultLabCommonStorePath() => new DefaultLabCommon().LabObjStorePath;

        [Fact]
        public void StageTurnsClicksKeysAndResizesIntoMessages()
        {
            string lab = WriteLab(Lab);
            Host.StartPresentationPlayer(lab);
            Engine.Frame(60);
            // Listeners are registered only after 60 frames, so messages sent during start-up are
            // not counted.
            var clicks = Listen(MsgChannel.Stage, "SingleClick");
            var resizes = Listen(MsgChannel.UI, "ScreenSizeChange");

            ClickAt(new Vector3(100, 100));
            Assert.Single(clicks.Heard);

            // Holding Ctrl, Shift and O over three frames saves a screenshot beside the lab, same
            // name with .png.
            Input.Press(KeyCode.LeftControl);
            Input.Press(KeyCode.LeftShift);
            Input.Press(KeyCode.O);
            Engine.Frame(3);
            Input.Release(KeyCode.O);
            Assert.True(File.Exists(lab.Replace(".lab", ".png")));

            var edit = VLabUIComponent.Instance.OpenWnd<LabObjEdit>();
            // Halving the width from 1920 to 960 scales the open edit window by 0.5 and sends a
            // single resize message.
            UnityEngine.Screen.SetResolution(960, 540, false);
            Engine.Frame(10);
            Assert.Equal(0.5f, edit.transform.localScale.x, 3);
            Assert.Single(resizes.Heard);
        }

        [Fact]
        public void DeleteKeyDeletesTheClickedObjectAndClosesItsMenu()
        {
            Host.StartPresentationPlayer(WriteLab(Lab));
            Engine.Frame(30);
            // A right click on the object opens its menu.
            ClickObject("O1", KeyCode.Mouse1);
            Assert.NotNull(VLabUIComponent.Instance.FindWnd<LabObjClick>());
            Input.Press(KeyCode.Delete);
            Engine.Frame(2);
            Input.Release(KeyCode.Delete);
            Engine.Frame();
            Assert.Null(LabObjectManager.Instance.GetLabObjGoByID("O1"));
            Assert.Null(VLabUIComponent.Instance.FindWnd<LabObjClick>());
            // Delete removes the object, its menu and its entity ID alike.
            Assert.Null(MonoSingleton<LabObjectIdManager>.Instance.GetEntityId("O1"));
        }

        [Fact]
        public void ClickOnOtherUIClosesTheCurrentPopup()
        {
            Host.StartPresentationPlayer(WriteLab(Lab));
            Engine.Frame(30);
            ClickObject("O1");
            Assert.NotNull(VLabUIComponent.Instance.FindWnd<LabObjClick>());

            var corners = new Vector3[4];
            ((RectTransform)VLabUIComponent.Instance.FindWnd<FlipWnd>().transform).GetWorldCorners(corners);
            // Corners 0 and 2 are opposite corners of the rectangle, so their average is the
            // window's centre.
            ClickAt((corners[0] + corners[2]) / 2);
            Assert.Null(VLabUIComponent.Instance.FindWnd<LabObjClick>());
        }
    }
}
