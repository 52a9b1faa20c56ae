/*
 * Exercises the shared framework through its public calls: the message bus with its channels,
 * lab-action and UI kinds and the "*" wildcard, the registry driven by the Register attribute, the
 * free camera, language switching, settings reads and camera lookup by name. A few small UI
 * components are also built with View and driven through Pointer and Engine.Frame. The Receiver
 * helper records each delivery as "name:content", so the order and payload of the messages can be
 * compared as plain strings.
 */
using System.Collections.Generic;
using System.IO;
using Autofac;
using MultiLanguage;
using RalvoRo;
using RalvoRo.LabEvent;
using RalvoRo.LabFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace VLab.Tests
{
    /// <summary>
    /// With Singleton = true the registry hands back one shared instance, also under its IMsgSender
    /// interface. FreshService has no such flag and gets a new instance on each Resolve.
    /// </summary>
    [Register(Singleton = true)]
    public class SharedService : IMsgSender { }

    [Register]
    public class FreshService { }

    /// <summary>The framework the scripts lean on: message bus, registry, languages, configs, cameras.</summary>
    public class FrameworkTests : UnityTest
    {
        /// <summary>
        /// Collects whatever the bus delivers. Its On method matches the handler shape (name,
        /// content) that the Register calls take.
        /// </summary>
        class Receiver : IMsgReceiver
        {
            public readonly List<string> Heard = new List<string>();
            public void On(string name, object content) => Heard.Add(name + ":" + content);
        }

        [Fact]
        public void BusRoutesByChannelAndKindAndStarHearsAll()
        {
            var data = new Receiver();
            var all = new Receiver();
            var ui = new Receiver();
            var sender = new SharedService();
            // data hears only "Create" on the Data channel, all hears every lab action through
            // "*", and ui hears every UI message, registered here through the static call form.
            data.RegisterMsgByChannel(MsgChannel.Data, "Create", data.On);
            all.RegisterMsgLabAction("*", all.On);
            MsgReceiverExtent.RegisterMsgUI(ui, "*", ui.On);

            // Traced: Stage "Create" 1 reaches nobody, Data "Create" 2 reaches data, Data "Delete"
            // 3 reaches nobody, both lab actions reach all, and UI "New" 6 reaches ui only. A "*"
            // listener therefore hears every name of its own kind and nothing of another kind.
            sender.SendMsgByChannel(MsgChannel.Stage, "Create", 1);
            sender.SendMsgByChannel(MsgChannel.Data, "Create", 2);
            sender.SendMsgByChannel(MsgChannel.Data, "Delete", 3);
            sender.SendMsgLabAction("LeftClick", 4);
            sender.SendMsgLabAction("Dragging", 5);
            VLabMsgUtil.SendMsgUI("New", 6);

            Assert.Equal(new[] { "Create:2" }, data.Heard);
            Assert.Equal(new[] { "LeftClick:4", "Dragging:5" }, all.Heard);
            Assert.Equal(new[] { "New:6" }, ui.Heard);

            // Once unregistered, 7 and 8 are not delivered, so the counts stay at 1 and 2.
            data.UnRegisterMsgByChannel(MsgChannel.Data, "Create");
            all.UnRegisterMsgLabAction("*");
            sender.SendMsgByChannel(MsgChannel.Data, "Create", 7);
            sender.SendMsgLabAction("LeftClick", 8);
            Assert.Single(data.Heard);
            Assert.Equal(2, all.Heard.Count);
        }

        [Fact]
        public void BusDropsReceiversThatWereDestroyed()
        {
            var mono = new GameObject("r").AddComponent<MonoReceiver>();
            int calls = 0;
            mono.RegisterMsgLabAction("Ping", (n, c) => calls++);
            new SharedService().SendMsgLabAction("Ping", null);
            // DestroyImmediate removes the object before the second send. The bus then skips the
            // destroyed receiver without an error, and calls stays at 1.
            Object.DestroyImmediate(mono.gameObject);
            new SharedService().SendMsgLabAction("Ping", null);
            Assert.Equal(1, calls);
        }

        public class MonoReceiver : MonoBehaviour, IMsgReceiver { }

        [Fact]
        public void RegistryResolvesRegisteredClassesAsSingletonsOrFresh()
        {
            // The container is used only after DependencyInit has run.
            DependencyUtil.DependencyInit();
            var c = DependencyInjection.Container;
            // The same object comes back for the class and for its interface, while FreshService
            // yields two distinct objects.
            Assert.Same(c.Resolve<SharedService>(), c.Resolve<IMsgSender>());
            Assert.NotSame(c.Resolve<FreshService>(), c.Resolve<FreshService>());
            Assert.IsType<DefaultLabCommon>(c.Resolve<IVLabCommon>());
            // The equipment tests build their package folder names from this suffix.
            Assert.Equal("_AndroidNoETCSimulator", LabConstants.PublishStandalone);
            // The default IVLabCommon roots its content at the lab node's transform.
            Assert.Same(LabEnv.NodeLab.transform, c.Resolve<IVLabCommon>().RootTransform);
        }

        [Fact]
        public void SceneCameraTurnsResetsAndReportsViewChanges()
        {
            Camera cam = LabCameraMgr.Instance.GetCamera(LabCameraType.FreeCamera).CameraObject;
            var ctrl = FreeCameraController.Instance;
            Assert.Same(cam.GetComponent<FreeCameraController>(), ctrl);
            var heard = new Receiver();
            heard.RegisterMsgLabAction("CameraViewChanged", heard.On);
            Vector3 start = cam.transform.position;

            var target = new GameObject("obj");
            target.transform.position = new Vector3(1, 0, 0);
            // Puts the camera 0.6 units from the target and marks the view as changed.
            ctrl.MoveToElement(target.transform, 0.6f);
            Assert.Equal(0.6f, Vector3.Distance(cam.transform.position, target.transform.position), 3);
            Assert.True(ctrl.m_isCameraChange);

            // Holding the right button and moving 60 pixels over two frames turns the camera
            // around the target: the distance is still 0.6 afterwards, and two CameraViewChanged
            // messages have arrived by then.
            Input.MoveMouse(new Vector3(500, 500, 0));
            Input.Press(KeyCode.Mouse1);
            Engine.Frame();
            Input.MoveMouse(new Vector3(560, 500, 0));
            Engine.Frame();
            Assert.Equal(0.6f, Vector3.Distance(cam.transform.position, target.transform.position), 3);
            Assert.Equal(2, heard.Heard.Count);

            // The reset returns the camera to the position read before the move. Unity's Vector3
            // == compares approximately, so small float drift still passes.
            ctrl.ResetCameraAngle();
            Assert.True(cam.transform.position == start);
            Assert.False(ctrl.m_isCameraChange);
            // The last argument becomes the camera's field of view.
            ctrl.SetCameraAngle(new Vector3(0, 2, -1), new Vector3(30, 0, 0), 2, 45);
            Assert.Equal(45, cam.fieldOfView);
            heard.UnRegisterMsgLabAction("CameraViewChanged");
        }

        [Fact]
        public void LanguageSwitchChangesTextsAndRaisesTheEvent()
        {
            var lang = MultiLanguageManager.Instance;
            lang.Initialize(Path.Combine(Application.streamingAssetsPath, "Language"));
            int raised = 0;
            System.EventHandler h = (s, e) => raised++;
            lang.OnLanguageChanged += h;
            // An unknown language "xx" leaves the English text in place, and an unknown id comes
            // back as the id itself. Of the three switches only two raise the event.
            lang.SetLanguage("zh-CN");
            Assert.Equal("确定", lang.GetStringByID("Multi_QueDing"));
            lang.SetLanguage("en");
            Assert.Equal("OK", lang.GetStringByID("Multi_QueDing"));
            lang.SetLanguage("xx");
            Assert.Equal("OK", lang.GetStringByID("Multi_QueDing"));
            Assert.Equal("Multi_Unknown", lang.GetStringByID("Multi_Unknown"));
            lang.OnLanguageChanged -= h;
            Assert.Equal(2, raised);
            // This switch comes after the handler is removed, so it is not counted in raised.
            lang.SetLanguage("zh-CN");
        }

        [Fact]
        public void ConfigsAreReadFromTheSettingsFile()
        {
            // Both values come from the settings file the player reads at start.
            Assert.Equal("zh-CN", Singleton<RalvoRo.Player.Logic.PlayerConfig>.Instance.Language);
            Assert.Equal("1.0.0", AppConfig.Instance.GetVModuleVersion());
            Assert.True(Singleton<RalvoRo.Player.Logic.PlayerConfig>.Instance.AutoQualityEnable);
        }

        [Fact]
        public void CameraNamesReachOneCameraAndTheUICameraSeesTheScreen()
        {
            var cams = LabCameraMgr.Instance;
            // Several LabCameraType names reach the same camera: Main and FREE_CAMERA give one
            // camera, MainCamera gives Camera.main, and UICamera and windows give the UI camera,
            // which is a different one.
            Assert.Same(cams.GetCamera(LabCameraType.Main).CameraObject, cams.GetCamera(LabCameraType.FREE_CAMERA).CameraObject);
            Assert.Same(Camera.main, cams.GetCamera(LabCameraType.MainCamera).CameraObject);
            Camera ui = cams.GetCamera(LabCameraType.UICamera).CameraObject;
            Assert.Same(ui, cams.GetCamera(LabCameraType.windows).CameraObject);
            Assert.NotSame(ui, Camera.main);

            var rect = (RectTransform)View(". : RectTransform").transform;
            rect.position = new Vector3(300, 200, 0);
            rect.sizeDelta = new Vector2(100, 50);
            // With the centre pivot, a 100 × 50 rect at (300, 200) spans x 250 to 350 and y 175 to
            // 225. So x = 340 is inside it and x = 360 is outside.
            Assert.True(U3DUtil.IsPointerOnUI(new Vector3(340, 220, 0), rect, ui));
            Assert.False(U3DUtil.IsPointerOnUI(new Vector3(360, 220, 0), rect, ui));
        }

        [Fact]
        public void HoverColoursComeFromTheResourceFile()
        {
            var go = View(@"
. : RectTransform Image ImgItemControl LabPointerLight
. : LabPointerLight.numImg = #.
");
            var img = go.GetComponent<Image>();
            // The frame that follows lets the components start, which puts the image in the normal
            // colour before the pointer arrives.
            go.GetComponent<ImgItemControl>().SetImg(img);
            Engine.Frame();
            Color normal = ResourcesManager.Instance.ColorValue("PlayerNormalColor");
            Color hover = ResourcesManager.Instance.ColorValue("PlayerHoverColor");
            Assert.NotEqual(normal, hover);
            Assert.Equal(normal, img.color);
            Pointer.Enter(go);
            Assert.Equal(hover, img.color);
            Pointer.Exit(go);
            Assert.Equal(normal, img.color);

            // One without its image starts and takes the pointer without a fault.
            var logs = new List<string>();
            Application.LogCallback log = (m, st, t) => logs.Add(m);
            Application.logMessageReceived += log;
            var bare = View(". : RectTransform LabPointerLight");
            // The logs collected from here on must stay empty, so neither starting nor hovering
            // may log anything.
            Engine.Frame();
            Pointer.Enter(bare);
            Pointer.Exit(bare);
            Application.logMessageReceived -= log;
            Assert.Empty(logs);
        }

        [Fact]
        public void SerialNumberTagFollowsTheObjectItsViewNames()
        {
            var go = View(@"
. : RectTransform
Tag : RectTransform LabObjSerialNumItem
Target : RectTransform
Tag : LabObjSerialNumItem._alignGo = #Target
");
            Transform target = go.transform.Find("Target");
            Camera cam = LabCameraMgr.Instance.GetCamera(LabCameraType.Normal).CameraObject;
            // Placing the target 5 units ahead and 1 to the right gives an off-centre screen
            // point. After one frame the tag's x and y equal that point.
            target.position = cam.transform.position + cam.transform.forward * 5 + cam.transform.right;
            Engine.Frame();
            Vector3 screen = cam.WorldToScreenPoint(target.position);
            Assert.Equal((screen.x, screen.y), (go.transform.Find("Tag").position.x, go.transform.Find("Tag").position.y));
        }

        [Fact]
        public void ToggleEventPassesItsArgumentsOn()
        {
            var go = View(@"
. : RectTransform Image Toggle TogEvent
. : TogEvent.tog = #.
");
            var ev = go.GetComponent<TogEvent>();
            // The callback array comes back unchanged as args, and value is the toggle's new
            // state: on after the first click, off after the second.
            ev.callback = new object[] { "Red", 2 };
            object[] got = null;
            bool on = false;
            ev.onPointEvent += (args, value) => { got = args; on = value; };
            Engine.Frame();
            Pointer.Click(go);
            Assert.True(on);
            Assert.Equal("Red", got[0]);
            Pointer.Click(go);
            Assert.False(on);
        }
    }
}
