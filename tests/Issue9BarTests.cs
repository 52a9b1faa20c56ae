/*
 * The presentation player is started on a JSON lab, and the tests click through its bottom toolbar
 * and what it opens. They check which windows appear and where, the settings-model values,
 * broadcast messages, and the event codes collected in VellaVel.Events and NDDataHelper.Events.
 * Lab is the base; variants are made with string Replace on exact substrings of it. A Replace
 * whose search text no longer matches leaves the lab unchanged. The constructor clears objects and
 * both event lists before each test, so whole-list event assertions see only that test's events.
 * WorldRect turns UI elements into world-space rectangles for the layout checks.
 */
using System.Linq;
using RalvoRo;
using RalvoRo.LabEvent;
using RalvoRo.UI;
using UIWidgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VLabObjectMgr;
using Xunit;

namespace VLab.Tests
{
    /// <summary>The playback bottom bar and what it opens, on a lab brought up as the player's scene starts it.</summary>
    public class Issue9BarTests : UnityTest
    {
        // A lab offering the circuit and the mechanics settings in the player, with a saved camera
        // view and one battery on the bench.
        const string Lab = """
        {
          "settingModel": { "moKuai": "0", "xuanZhongGuanChaChuangKou": true,
                            "circuitSetting": { "playerXianShiDaoXianDianLiu": true },
                            "dynamicsSetting": { "playerZhongLiJiaSuDu": true, "zhongLiJiaSuDu": 9.8 } },
          "listSceneModel": [ {
            "stepsDataModel": { "listStepData": [ { "title": "连接电路" } ] },
            "teachInfoModel": { "diagramInfo": { "images": [ "d1.png" ] }, "listTeachInfoData": [] },
            "cameraModel": { "isValid": true, "posX": 1.5, "posY": 2, "posZ": -3, "eulerAngleX": 30, "distance": 5, "fieldOfView": 50 },
            "listEquipTemplateData": [ { "numCount": 2, "equipData": { "GUID": "T1", "itemData": { "labObjType": 101, "objName": "电池", "resourceName": "Battery" } } } ],
            "listEquipObjectData": [ { "equipData": { "GUID": "O1", "itemData": { "labObjType": 101, "objName": "电池", "resourceName": "Battery" }, "commonJsonData": "{}" } } ]
          } ]
        }
        """;

        /// <summary>
        /// Runs before every test; clearing the event lists is what lets later assertions compare
        /// whole sequences exactly.
        /// </summary>
        public Issue9BarTests()
        {
            VLabObjectMgrForLua.Instance.DestroyAllLabObject();
            VellaVel.Events.Clear();
            NDDataHelper.Events.Clear();
        }

        /// <summary>Brings the player up on the lab; gives its bottom bar.</summary>
        static BottomToolBarWnd Start(string lab = Lab)
        {
            // The written image is named d1.png, the name the lab's diagramInfo lists, and is 400
            // by 300 pixels.
            Host.StartPresentationPlayer(WriteLab(lab, ("d1.png", Png(400, 300))));
            // The bar is looked up only after 30 frames have run, and FindWnd returns whatever is
            // open at that point.
            Engine.Frame(30);
            return UI.FindWnd<BottomToolBarWnd>();
        }

        static Rect WorldRect(Transform t)
        {
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right in that order.
            // c[0] and c[2] are therefore opposite corners: corners (0, 0) and (100, 40) give
            // Rect(0, 0, 100, 40), with yMax 40.
            var c = new Vector3[4];
            ((RectTransform)t).GetWorldCorners(c);
            return new Rect(c[0].x, c[0].y, c[2].x - c[0].x, c[2].y - c[0].y);
        }

        [Fact]
        public void BarOffersTheLabsDisciplinesAndTheirPanelsOpenAboveTheirButton()
        {
            var bar = Start();
            BottomMenuItem[] menus = bar.GetComponentsInChildren<BottomMenuItem>();
            // The lab turns on player flags for dynamics and circuit settings, and exactly these
            // two menus appear, in this order.
            Assert.Equal(new[] { "力学设置", "电磁设置" }, menus.Select(m => m.name));

            // Zip pairs each menu with its panel by position, so the panel names must follow the
            // menus' order.
            foreach (var (menu, panel) in menus.Zip(new[] { "LabMechanicsSettingWnd", "LabSettingWnd" }))
            {
                Pointer.Click(menu.gameObject);
                VLabWndBase wnd = UI.FindWnd(panel);
                Rect button = WorldRect(menu.transform), rect = WorldRect(wnd.transform);
                // Above means the panel's bottom edge is at or over the button's top edge; the
                // next check requires the button's centre to fall within the panel's width.
                Assert.True(rect.yMin >= button.yMax, panel + " sits above its button");
                Assert.InRange(button.center.x, rect.xMin, rect.xMax);
                Assert.Same(wnd.transform, VLabEditor.Instance.GetCurrentWnd());
                // A second click on the same menu closes its panel.
                Pointer.Click(menu.gameObject);
                Assert.Null(UI.FindWnd(panel));
            }

            // Opening one panel closes the other; each shows its discipline's settings.
            Pointer.Click(menus[1].gameObject);
            var electromagnetism = UI.FindWnd<LabSettingWnd>();
            Assert.Equal(BottomMenuItemType.Electromagnetism, electromagnetism.WndType);
            // The electromagnetism panel keeps its ChemistryPage hidden.
            Assert.False(Find(electromagnetism, "ChemistryPage").activeSelf);
            Pointer.Click(menus[0].gameObject);
            Assert.Null(UI.FindWnd<LabSettingWnd>());
            var mechanics = UI.FindWnd<LabMechanicsSettingWnd>();
            Assert.False(Find(mechanics, "AirResistance").activeSelf);
            Assert.Equal("重力加速度", Find(mechanics, "Gravity/Name").GetComponent<Text>().text);
            Engine.Frame();
            // After one frame, the spinner shows the lab's 9.8 with two decimals.
            Assert.Equal("9.80", Find(mechanics, "Gravity/Spinner/Text").GetComponent<Text>().text);
            Click(mechanics, "Gravity/Spinner/Plus");
            // One press of plus moves the value by 0.1, from 9.8 to 9.9, and writes it straight to
            // the settings model.
            Assert.Equal(9.9f, LabModelInstance.Instance.settingModelInstance.ZhongLiJiaSuDu, 3);
        }

        [Fact]
        public void GravityFieldShowsZeroAndTakesATypedValueOnEnterOrOnAPressElsewhere()
        {
            // The lab is started with gravity 0, and the first menu (mechanics, as ordered above)
            // is opened.
            Pointer.Click(Start(Lab.Replace("\"zhongLiJiaSuDu\": 9.8", "\"zhongLiJiaSuDu\": 0")).GetComponentInChildren<BottomMenuItem>().gameObject);
            var mechanics = UI.FindWnd<LabMechanicsSettingWnd>();
            GameObject field = Find(mechanics, "Gravity/Spinner");
            var settings = LabModelInstance.Instance.settingModelInstance;
            // Zero is shown as "0.00", not as an empty field.
            Assert.Equal("0.00", Find(mechanics, "Gravity/Spinner/Text").GetComponent<Text>().text);

            Pointer.Click(field);
            // Typing alone writes nothing. The later "5" is appended to "1.6", and Enter commits
            // 1.65.
            Type("1.6");
            Assert.Equal(0f, settings.ZhongLiJiaSuDu, 3);
            Type("5", enter: true);
            Assert.Equal(1.65f, settings.ZhongLiJiaSuDu, 3);
            Assert.Equal("1.65", Find(mechanics, "Gravity/Spinner/Text").GetComponent<Text>().text);

            // What is typed replaces the value the field held; a press on the panel ends the edit.
            Pointer.Click(field);
            Type("2.5");
            // A press on the panel itself ends the edit and commits the typed 2.5.
            Pointer.Click(mechanics.gameObject);
            Assert.Equal(2.5f, settings.ZhongLiJiaSuDu, 3);
        }

        [Fact]
        public void DisciplinePanelsListTheDisplaysTheLabOffersAndARowWritesItsSetting()
        {
            // The search text includes the trailing comma after circuitSetting, so the inserted
            // settings keep the JSON valid. Each added discipline gets its player flags.
            var bar = Start(Lab.Replace("\"circuitSetting\": { \"playerXianShiDaoXianDianLiu\": true },", "\"circuitSetting\": { \"playerXianShiDaoXianDianLiu\": true }, "
                + "\"electromagnetismSetting\": { \"playerXianShiCiGanXian\": true, \"xianShiCiGanXian\": true }, \"opticsSetting\": { \"playerXianShiJiaoDu\": true, "
                + "\"playerXianShiGuangLuFangXiang\": true }, \"chemistrySettingData\": { \"PlayerXianShiMoEr\": true, \"PlayerXianShiWenDu\": true },"));
            var heard = Listen("GlobalSetting");
            // Opens the named menu and returns its rows. These come from LabSettingWnd, or from
            // LightUISetting when no LabSettingWnd is open; the cast gives both sides of ?? a
            // common type.
            SettingMenuBaseItem[] Open(string menu)
            {
                Pointer.Click(bar.GetComponentsInChildren<BottomMenuItem>().Single(m => m.name == menu).gameObject);
                return ((Component)UI.FindWnd<LabSettingWnd>() ?? UI.FindWnd<LightUISetting>()).GetComponentsInChildren<SettingMenuBaseItem>();
            }
            string[] Names(SettingMenuBaseItem[] rows) => rows.Select(r => Find(r, "SettingBtnToggleNodeItem/Name").GetComponent<Text>().text).ToArray();

            SettingMenuBaseItem[] rows = Open("电磁设置");
            Assert.Equal(new[] { "显示导线电流", "显示磁感线" }, Names(rows));
            // The second row's toggle starts on because the lab sets xianShiCiGanXian.
            Assert.True(Find(rows[1], "SettingBtnToggleNodeItem/Toggle").GetComponent<ToggleAdvanced>().isOn);
            Assert.Equal(new[] { "显示角度", "光路方向" }, Names(Open("光影设置")));
            rows = Open("化学设置");
            Assert.Equal(new[] { "显示摩尔数", "显示温度" }, Names(rows));

            var settings = LabModelInstance.Instance.settingModelInstance;
            // The messages from opening the panels are cleared, so the single message counted next
            // comes from the toggle.
            heard.Msgs.Clear();
            Pointer.Click(Find(rows[1], "SettingBtnToggleNodeItem/Toggle"));
            // Toggling the second chemistry row sets XianShiWenDu and sends one GlobalSetting
            // message.
            Assert.True(settings.XianShiWenDu);
            Assert.Single(heard.Msgs);
        }

        [Fact]
        public void TrajectoryPartOpensItsPanelAboveItAndTheNextClickClosesIt()
        {
            var bar = Start();
            GameObject part = Find(bar, "Bar/Trajectory/Icon");
            Pointer.Click(part);
            var panel = UI.FindWnd<TrajactorytypeControl>();
            // The panel's bottom edge is at or above the icon's top edge.
            Assert.True(WorldRect(panel.transform).yMin >= WorldRect(part.transform).yMax);
            Assert.Same(panel.transform, VLabEditor.Instance.GetCurrentWnd());
            // Clicking the part again hides the panel instead of destroying it, and a third click
            // shows the same instance.
            Pointer.Click(part);
            Assert.False(panel.gameObject.activeSelf);
            Pointer.Click(part);
            Assert.True(panel.gameObject.activeSelf);

            // Closed by its own button, it opens again on the next click.
            Engine.Frame();
            // The panel's own CloseBtn hides it; a later click on the part still shows it again.
            Click(panel, "CloseBtn");
            Assert.False(panel.gameObject.activeSelf);
            Pointer.Click(part);
            Assert.True(panel.gameObject.activeSelf);
        }

        [Fact]
        public void ClearBenchAsksFirstAndYesClearsTheObjects()
        {
            var bar = Start();
            var btnClear = Find(bar, "Bar/RightGroup/BtnClear").GetComponent<ButtonAdvanced>();
            // The clear button is enabled while the bench holds the lab's one object.
            Assert.True(btnClear.interactable);
            Assert.Single(LabObjectManager.Instance.GetAllKeys());

            Pointer.Click(btnClear.gameObject);
            var tip = UI.FindWnd<ClearTipWnd>();
            Assert.Equal("确定清空所有器材吗？", Find(tip, "Conent/Message").GetComponent<Text>().text);
            // Cancel closes the prompt and leaves the object in place.
            Pointer.Click(Find(tip, "BtnCancel"));
            Assert.Null(UI.FindWnd<ClearTipWnd>());
            Assert.Single(LabObjectManager.Instance.GetAllKeys());

            Pointer.Click(btnClear.gameObject);
            // Yes clears the bench; the objects are gone once a frame has run.
            Pointer.Click(Find(UI.FindWnd<ClearTipWnd>(), "BtnYes"));
            Engine.Frame();
            Assert.Empty(LabObjectManager.Instance.GetAllKeys());
            // With nothing left, the button is disabled and its label takes this colour.
            Assert.False(btnClear.interactable);
            Assert.Equal(new Color(0.521f, 0.521f, 0.521f), Find(bar, "Bar/RightGroup/BtnClear/Label").GetComponent<Text>().color);
            // The recorded list is compared whole and in order, so an extra or missing event fails
            // the test.
            Assert.Equal(new[] { "playbackmode001004", "playbackmode001004002", "playbackmode001004", "playbackmode001004001" }, VellaVel.Events);
        }

        [Fact]
        public void BestViewGoesBackToTheScenesSavedViewOnceTheCameraMoved()
        {
            var bar = Start();
            var btnReset = Find(bar, "Bar/RightGroup/BtnReset").GetComponent<ButtonAdvanced>();
            Transform cam = Camera.main.transform;
            // The camera starts at the saved cameraModel position, and reset stays disabled while
            // the view is the saved one.
            Assert.Equal(new Vector3(1.5f, 2, -3), cam.position);
            Assert.False(btnReset.interactable);

            // A right-button drag turns the view.
            Input.MoveMouse(new Vector3(900, 600));
            Input.Press(KeyCode.Mouse1);
            // Frames run between press, move and release, so the move is seen while the right
            // button is held.
            Engine.Frame();
            Input.MoveMouse(new Vector3(960, 620));
            Engine.Frame();
            Input.Release(KeyCode.Mouse1);
            Assert.NotEqual(new Vector3(1.5f, 2, -3), cam.position);
            // Once the camera has moved, reset is enabled.
            Assert.True(btnReset.interactable);

            Pointer.Click(btnReset.gameObject);
            // Reset restores the saved position and the saved field of view (50) and disables the
            // button again.
            Assert.Equal(new Vector3(1.5f, 2, -3), cam.position);
            Assert.Equal(50, Camera.main.fieldOfView);
            Assert.False(btnReset.interactable);
            Assert.Equal("playbackmode001005", VellaVel.Events.Last());
        }

        [Fact]
        public void FullScreenPickerCollapsesThePanelsAndMirroredIconsFollowTheFlip()
        {
            var bar = Start();
            var heard = Listen("PickFullSceen");
            GameObject picker = Find(bar, "PickFullSceen");
            Image icon = picker.GetComponent<Image>();
            var diagram = UI.FindWnd<LabDiagramWnd>();
            // The diagram window is open from the start; the lab lists a diagram image.
            Assert.True(diagram.gameObject.activeSelf);

            Pointer.Enter(picker);
            // The sprite name combines the state (packup while the panels show, unfold once they
            // are collapsed) with the pointer state (hover, pressed, normal).
            Assert.Equal("icon_packup_hover", icon.sprite.name);
            Pointer.Click(picker);
            Assert.False(diagram.gameObject.activeSelf);
            // The broadcast's second item carries the new shown state, false after collapsing.
            Assert.Equal(false, heard.Msgs.Last().Item2);
            Assert.Equal("icon_unfold_hover", icon.sprite.name);

            // The flip button mirrors the layout: the right group moves to the screen's left, the icons mirror.
            Pointer.Click(UI.FindWnd<FlipWnd>().gameObject);
            Engine.Frame();
            // After the flip, the right group's left edge sits at world x 0.
            Assert.Equal(0, WorldRect(bar.transform.Find("Bar/RightGroup")).xMin);
            Pointer.Enter(picker);
            // While flipped, each sprite name gains "mirror" before the pointer state, and the
            // packup/unfold part still follows each click.
            Assert.Equal("icon_unfold_mirror_hover", icon.sprite.name);
            Pointer.Down(picker);
            Assert.Equal("icon_unfold_mirror_pressed", icon.sprite.name);
            Pointer.Click(picker);
            Assert.True(diagram.gameObject.activeSelf);
            Assert.Equal("icon_packup_mirror_hover", icon.sprite.name);
            Pointer.Click(picker);
            Assert.Equal("icon_unfold_mirror_hover", icon.sprite.name);
            Pointer.Exit(picker);
            Assert.Equal("icon_unfold_mirror_normal", icon.sprite.name);
        }

        [Fact]
        public void OptionsPopupRowsWriteTheSettingsAndAnOutsideClickTurnsTheToggleOff()
        {
            var bar = Start();
            var heard = Listen("GlobalSetting");
            GameObject toggle = Find(bar, "Bar/RightGroup/ToggleLibSet");
            Pointer.Click(toggle);
            var popup = UI.FindWnd<PlayerSettingWnd>();
            SettingMenuBaseItem[] rows = popup.GetComponentsInChildren<SettingMenuBaseItem>();
            // Six rows appear in this order; each row's label is taken as the first Text found
            // under it.
            Assert.Equal(new[] { "启动音效", "显示读数", "显示序号", "显示损坏", "观察窗口", "使用帮助" },
                rows.Select(r => r.GetComponentsInChildren<Text>()[0].text));
            Assert.Equal("playbackmode001006", VellaVel.Events.Last());

            var settings = LabModelInstance.Instance.settingModelInstance;
            // XianShiXuHao starts off; the lab does not set it.
            Assert.False(settings.XianShiXuHao);
            heard.Msgs.Clear();
            // The third row's toggle node holds its icon and toggle.
            GameObject node = Find(rows[2], "SettingBtnToggleNodeItem");
            Assert.Equal("icon_number", Find(node.transform, "Icon").GetComponent<Image>().sprite.name);
            Pointer.Click(Find(node.transform, "Toggle"));
            Assert.True(settings.XianShiXuHao);
            Assert.Single(heard.Msgs);
            // The event code carries the new value after "=".
            Assert.Equal("playbackmode001006012=True", VellaVel.Events.Last());
            Pointer.Enter(node);
            // The row's background sprite follows the pointer entering and leaving it.
            Assert.Equal("row_hover", node.GetComponent<Image>().sprite.name);
            Pointer.Exit(node);
            Assert.Equal("row_normal", node.GetComponent<Image>().sprite.name);

            // A click on the bench closes the popup and the toolbar's toggle follows; the next click opens it.
            ClickAt(new Vector3(960, 700));
            Assert.Null(UI.FindWnd<PlayerSettingWnd>());
            Assert.False(toggle.GetComponent<ToggleAdvanced>().isOn);
            Pointer.Click(toggle);
            Assert.NotNull(UI.FindWnd<PlayerSettingWnd>());
            Assert.True(toggle.GetComponent<ToggleAdvanced>().isOn);
            // A click on the toggle while the popup is open closes it.
            Pointer.Click(toggle);
            Assert.Null(UI.FindWnd<PlayerSettingWnd>());
        }

        [Fact]
        public void HelpRowOpensTheTwoPageHelpAndADragTurnsToPlacement()
        {
            var bar = Start();
            Pointer.Click(Find(bar, "Bar/RightGroup/ToggleLibSet"));
            // GetComponentInChildren gives the first SettingBtnMenu in the popup, the help row.
            var helpRow = UI.FindWnd<PlayerSettingWnd>().GetComponentInChildren<SettingBtnMenu>();
            // Cleared here, so only the events raised by the help are checked.
            NDDataHelper.Events.Clear();
            Pointer.Click(helpRow.gameObject);
            Engine.Frame();
            var help = UI.FindWnd<PlayHelpWnd>();
            // Opening the help closes the options popup and shows the view page first.
            Assert.Null(UI.FindWnd<PlayerSettingWnd>());
            Assert.Equal("控制镜头远近", Find(help, "ViewContent/PlayerHelperBtnItem/Label").GetComponent<Text>().text);
            Assert.True(Find(help, "ViewContent").activeSelf);
            Assert.Equal("playbackmode001006022", VellaVel.Events.Last());
            Assert.Equal(new[] { "playbackmode001006022001" }, NDDataHelper.Events);

            // Dragging an object while the help shows turns to the placement page.
            PressObjectAndMove("O1", new Vector3(1000, 200));
            Input.Release(KeyCode.Mouse0);
            Assert.True(Find(help, "PutContent").activeSelf);
            Assert.False(Find(help, "ViewContent").activeSelf);
            Pointer.Click(Find(help, "Tabs/View"));
            Assert.True(Find(help, "ViewContent").activeSelf);
            // One event per page shown: view, placement, then view again after the tab click.
            Assert.Equal(new[] { "playbackmode001006022001", "playbackmode001006022002", "playbackmode001006022001" }, NDDataHelper.Events);

            Pointer.Click(Find(help, "BtnClose"));
            Assert.Null(UI.FindWnd<PlayHelpWnd>());
        }

        [Fact]
        public void ObserveWindowsFirstCloseShowsAHintAndThePreviewsExitQuits()
        {
            // A preview player, the battery fixed and observable: the observe window shows from the start.
            AppConfig.Instance.AppIsPreView = true;
            // A new session: its first show and first close have not been made yet.
            foreach (string first in new[] { "isFirstShow", "isFirstClickClose" })
            {
                // These are private static fields, so they keep their values between tests; they
                // are reset through reflection with a null target.
                typeof(ObserveWnd).GetField(first, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
            }
            // The preview flag is restored in finally, so later tests do not start as a preview
            // even if Start throws.
            try
            {
                // O1 is made fixed and given an ObserveCamera block. The quotes are escaped twice,
                // because that JSON sits inside a JSON string inside a C# string.
                Start(Lab.Replace("{ \"equipData\": { \"GUID\": \"O1\"", "{ \"isFixed\": true, \"equipData\": { \"GUID\": \"O1\"")
                    .Replace("\"commonJsonData\": \"{}\"", "\"commonJsonData\": \"{\\\"ObserveCamera\\\": { \\\"Path\\\": \\\"Cam\\\", \\\"IsCanObserve\\\": true } }\""));
            }
            finally
            {
                AppConfig.Instance.AppIsPreView = false;
            }
            // The first close of the observe window shows the hint.
            Pointer.Click(Find(UI.FindWnd<ObserveWnd>(), "BackGround/BtnClose"));
            var hint = UI.FindWnd<HintWnd>();
            Assert.Equal("在选项中可设置是否显示观察窗口", Find(hint, "Text").GetComponent<Text>().text);
            Assert.Equal("bg_guide", hint.GetComponent<Image>().sprite.name);
            // After 120 frames, the hint has closed by itself.
            Engine.Frame(120);
            Assert.Null(UI.FindWnd<HintWnd>());

            // In the preview, the exit button asks the engine to quit.
            Pointer.Click(UI.FindWnd<PlayerBtnExit>().gameObject);
            Assert.True(Engine.QuitRequested);
        }
    }
}
