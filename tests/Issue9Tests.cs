/*
 * Drives the settings rows, help window, trajectory panel, menu bar and small bottom-bar widgets
 * through simulated pointer clicks, key presses and frames. After each interaction it asserts on
 * the lab's setting model, on broadcast messages and on what the UI shows. The constructor loads
 * the zh-CN strings and empties VellaVel.Events before every test, so label texts and the
 * last-event checks start from a known state. Views are built from a line-based layout text passed
 * to View: "path : Components" creates a node and "path : Component.field = value" wires a field,
 * with # naming a node of the view by path and @ naming a sprite asset. LoadLab puts a lab holding
 * only settings in place for the tests that read those settings back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using LabModel_2_0_0;
using MultiLanguage;
using RalvoRo;
using RalvoRo.UI;
using SRInputInteractiveLib;
using UIWidgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace VLab.Tests
{
    /// <summary>Options rows, help, trajectory settings, the menu bar and the small widgets of the bottom bar's area.</summary>
    public class Issue9Tests : UnityTest
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this setup runs before each one; the
        /// expected label texts below are zh-CN strings, so the language is chosen before any view
        /// is built.
        /// </summary>
        public Issue9Tests()
        {
            // The language tables are read from the Language folder under streaming assets, and
            // this happens before SetLanguage picks one of them.
            MultiLanguageManager.Instance.Initialize(Path.Combine(Application.streamingAssetsPath, "Language"));
            MultiLanguageManager.Instance.SetLanguage("zh-CN");
            // Some tests assert on VellaVel.Events.Last(), so entries left by an earlier test have
            // to be cleared first.
            VellaVel.Events.Clear();
        }

        /// <summary>Loads a lab whose main data holds just these settings.</summary>
        static SettingModelInstance LoadLab(string settingModel)
        {
            // LitJson is prepared before the lab data is parsed out of the zip.
            U3DUtil.InitLitJson();
            // The argument is spliced in as raw JSON, so it must itself be a JSON object. For
            // example, { "trajactoryData": { "type": 1 } } becomes { "settingModel": {
            // "trajactoryData": { "type": 1 } } }.
            RaldeDor.LoadLabDataFromZip(WriteLab("{ \"settingModel\": " + settingModel + " }"));
            // Returns the live setting instance held by the lab model, so values written through
            // the UI show up on the returned object.
            return LabModelInstance.Instance.settingModelInstance;
        }

        [Fact]
        public void ObserveWindowRowAndSwitchRowsWriteTheirSettings()
        {
            // The player-side wire-current flag starts as true, so the editor switch further down
            // can be seen turning it off.
            var settings = LoadLab("{ \"circuitSetting\": { \"playerXianShiDaoXianDianLiu\": true } }");
            // Everything sent under GlobalSetting from here on is collected: the player row click,
            // the editor switch binding and the editor switch click. The count asserted at the end
            // covers all of them.
            var heard = Listen("GlobalSetting");
            var row = UI.LoadUIItem<SettingMenuBaseItem>("PlayerSettingToggleWithIconItem", UI.GetWndGroupRoot(WndGroupType.Normal));
            row.InitItem("观察窗口", "icon_observe");
            // Tag 13 selects the setting this row writes; the assert below shows it is
            // XuanZhongGuanChaChuangKou, the observe-window flag.
            row.InitTag(13);
            // The click lands on the toggle nested inside the row, not on the row itself, and
            // turns the observe-window setting on.
            Pointer.Click(Find(row, "SettingBtnToggleNodeItem/Toggle"));
            Assert.True(settings.XuanZhongGuanChaChuangKou);

            // An editor row switches whether the player offers a setting.
            var node = View(@"
. : RectTransform BtnToggleNode LabSwitch
. : BtnToggleNode._switch = #.
").GetComponent<BtnToggleNode>();
            // BindEvent(5) links the switch to setting tag 5. The switch first reads that
            // setting's current value (PlayerXianShiDaoXianDianLiu, true from LoadLab), and a
            // click then writes the flipped value, false, back.
            node.BindEvent(5);
            Assert.True(node.GetComponent<LabSwitch>().IsOn);
            Pointer.Click(node.gameObject);
            Assert.False(settings.PlayerXianShiDaoXianDianLiu);
            // Three GlobalSetting messages in total across the player row and the editor switch.
            Assert.Equal(3, heard.Msgs.Count);
        }

        [Fact]
        public void SettingConfigGivesTheMenusByLevel()
        {
            var helper = SettingHelper.Instance;
            // Menus of level 1, in config order: start sound, readings, numbers, damage and
            // observe window.
            Assert.Equal(new[] { "启动音效", "显示读数", "显示序号", "显示损坏", "观察窗口" }, helper.SettingConfigs.Settings[1].Menus.Select(m => m.Name));
            // LevelMenuNodes flattens a level into a sequence of typed nodes. In this sequence,
            // sections are split by line nodes, each section opens with a title, and buttons and
            // toggles are not mixed within one section.
            Assert.Equal(new[] { "title", "button", "button", "button", "button", "button", "line", "title", "toggle", "toggle", "toggle", "toggle", "toggle", "line", "title", "button", "button" },
                helper.LevelMenuNodes[1].Select(n => n.type));
            // The last node of level 1 is the placement-control entry.
            Assert.Equal("放置控制", helper.LevelMenuNodes[1].Last().displayName);
            // Single throws unless level 3 holds exactly one spinner. That spinner carries tag 19
            // and a default value of 9.8.
            MenuNode gravity = helper.LevelMenuNodes[3].Single(n => n.type == "spinner");
            Assert.Equal((19, 9.8f), (gravity.nodeTag, gravity.value));
            MenuNode mechanics = helper.LevelMenuNodes[1].Single(n => n.displayName == "力学");
            // MenuNodeWithChildren is keyed by a node's id and gives the nodes nested under it.
            // For the mechanics title these are a toggle title, a toggle with a switch, and a
            // spinner.
            Assert.Equal(new[] { "toggleTitle", "toggleAndSwitch", "spinner" }, helper.MenuNodeWithChildren[mechanics.id].Select(n => n.type));
        }

        [Fact]
        public void HelpWindowShowsOneTabASubject()
        {
            var help = UI.OpenWnd<PlayerHelpWnd>();
            // Settings[2].Subjects supplies the window's tabs, one PlayerToggleItem per subject:
            // view control and placement control.
            help.InitMenu(SettingHelper.Instance.SettingConfigs.Settings[2].Subjects);
            Transform tabs = help.transform.Find("Menu/Tabs"), content = help.transform.Find("Content");
            Assert.Equal(new[] { "视角控制", "放置控制" }, tabs.GetComponentsInChildren<PlayerToggleItem>().Select(t => t.ItemName));
            // At open, only the first subject's entries are built: the three camera texts for
            // distance, rotation and movement.
            Assert.Equal(new[] { "控制镜头远近", "控制镜头旋转", "控制镜头移动" }, content.GetComponentsInChildren<Text>().Select(t => t.text));
            // Each entry's icon is sized 120 by 80.
            Assert.Equal(new Vector2(120, 80), ((RectTransform)content.GetChild(0).Find("Icon")).sizeDelta);

            // SetPutHelp switches the content to the placement subject. The rebuilt content is
            // checked only after a frame has passed.
            help.SetPutHelp();
            Engine.Frame();
            Assert.Equal(new[] { "移动实验器材" }, content.GetComponentsInChildren<Text>().Select(t => t.text));
            // Clicking the first tab brings the three view-control entries back after a frame.
            Pointer.Click(tabs.GetChild(0).gameObject);
            Engine.Frame();
            Assert.Equal(3, content.childCount);
            // The close button removes the window, so FindWnd no longer finds it.
            Pointer.Click(Find(help, "BtnClose"));
            Assert.Null(UI.FindWnd<PlayerHelpWnd>());
        }

        [Fact]
        public void TrajectoryPanelWritesTypeColourAndInterval()
        {
            // Type 1 is the dot line, whose label is checked for the highlight colour. colorType 2
            // shows as the Blue toggle, and stepTime 0.3 is the start point for the interval
            // clicks below.
            var settings = LoadLab("{ \"trajactoryData\": { \"type\": 1, \"colorType\": 2, \"stepTime\": 0.3 } }");
            // Each change to the trail data is sent as ShowMotionTrail, with the data object as
            // the message's second item.
            var heard = Listen("ShowMotionTrail");
            var panel = UI.OpenWnd<TrajactorytypeControl>();
            // The panel reads the current settings on its first frame, so the asserts come after
            // Engine.Frame.
            Engine.Frame();
            Text dot = panel.transform.Find("Types/DotLine/Label").GetComponent<Text>();
            Text shadow = panel.transform.Find("Types/Shadow/Label").GetComponent<Text>();
            // The chosen type's label takes this highlight colour; the unchosen labels do not.
            Assert.Equal(new Color(1, 0.9137255f, 0, 1), dot.color);
            Assert.True(Find(panel, "ColorGroup/Blue").GetComponent<Toggle>().isOn);
            Assert.Equal("轨迹颜色", Find(panel, "ShowText").GetComponent<Text>().text);

            // Choosing Shadow writes the type, hides the colour group, shows the time group, and
            // changes the caption from trail colour to time interval.
            Pointer.Click(Find(panel, "Types/Shadow"));
            Assert.Equal(TrajactoryType.Shadow, settings.TrajactoryData.type);
            // Assert.Same: the message carries the setting model's own TrajactoryData instance.
            Assert.Same(settings.TrajactoryData, heard.Msgs.Last().Item2);
            Assert.True(Find(panel, "TimeGroup").activeSelf);
            Assert.False(Find(panel, "ColorGroup").activeSelf);
            Assert.Equal("时间间隔", Find(panel, "ShowText").GetComponent<Text>().text);
            Assert.NotEqual(dot.color, shadow.color);

            GameObject add = Find(panel, "TimeGroup/Add"), reduce = Find(panel, "TimeGroup/Reduce");
            // Add raises the interval by 0.1, from 0.3 to 0.4.
            Pointer.Click(add);
            Assert.Equal(0.4f, settings.TrajactoryData.stepTime, 4);
            // Five reductions from 0.4 would reach -0.1 if nothing stopped them. Instead the steps
            // go 0.3, 0.2, 0.1, 0.1, 0.1, so the value is held at 0.1.
            for (int i = 0; i < 5; i++)
            {
                Pointer.Click(reduce);
            }
            Assert.Equal(0.1f, settings.TrajactoryData.stepTime, 4);
            // The time label shows the held value, not a value below 0.1.
            Assert.Equal("0.1", Find(panel, "TimeGroup/Time").GetComponent<Text>().text);

            // Switching back to a line type brings the colour group back before Green is picked.
            Pointer.Click(Find(panel, "Types/FullLine"));
            Pointer.Click(Find(panel, "ColorGroup/Green"));
            Assert.Equal(MotionTrailColor.Green, settings.TrajactoryData.colorType);
            // Picking a colour also records an event made of the control's key and the colour's
            // name.
            Assert.Equal("playbackmode001003003002001=Green", VellaVel.Events.Last());
        }

        [Fact]
        public void SwitchingTheChosenTrailTypeOffResetsItsOwnLabel()
        {
            // Type 1 makes DotLine the chosen trail type at open.
            LoadLab("{ \"trajactoryData\": { \"type\": 1 } }");
            var panel = UI.OpenWnd<TrajactorytypeControl>();
            Engine.Frame();
            // Clicking the already chosen DotLine turns it off. Its label goes back to the
            // unselected colour instead of keeping the highlight.
            Pointer.Click(Find(panel, "Types/DotLine"));
            Assert.Equal(new Color(0.92156863f, 0.8862745f, 0.78039217f, 1f), panel.transform.Find("Types/DotLine/Label").GetComponent<Text>().color);
        }

        static GameObject MenuBar()
        {
            // Edit gets a hover sprite and an empty Sub container, which the four entry rows built
            // below are added to. Run gets a single Preview entry.
            string text = @"
. : RectTransform
Edit : RectTransform Image Button BtnMenuEdit
Edit/Text : RectTransform Text
Edit/Sub : RectTransform
Edit : BtnMenuEdit.Btn = #Edit
Edit : BtnMenuEdit.BtnText = #Edit/Text
Edit : BtnMenuEdit.Text = 编辑
Edit : BtnMenuEdit.SubMenuParent = #Edit/Sub
Edit : BtnMenuEdit.SprPointerEnter = @Tests/hover
Run : RectTransform Image Button BtnMenuExperiment
Run/Text : RectTransform Text
Run/Sub : RectTransform
Run/Sub/Preview : RectTransform Image Button BtnSubMenu
Run/Sub/Preview/Name : RectTransform Text
Run/Sub/Preview : BtnSubMenu.Btn = #Run/Sub/Preview
Run/Sub/Preview : BtnSubMenu.TextName = #Run/Sub/Preview/Name
Run : BtnMenuExperiment.Btn = #Run
Run : BtnMenuExperiment.BtnText = #Run/Text
Run : BtnMenuExperiment.Text = 实验
Run : BtnMenuExperiment.SubMenuParent = #Run/Sub
Run : BtnMenuExperiment.SubMenus = #Run/Sub/Preview
";
            // Each Edit entry gets Name and Key texts and HotKeyCtrl. Each is appended to
            // BtnMenuEdit.SubMenus in this order, so Undo comes first.
            foreach (var name in new[] { "Undo", "Redo", "All", "Delete" })
            {
                string p = "Edit/Sub/" + name;
                text += p + " : RectTransform Image Button BtnSubMenu\n" + p + "/Name : RectTransform Text\n" + p + "/Key : RectTransform Text\n"
                    + p + " : BtnSubMenu.Btn = #" + p + "\n" + p + " : BtnSubMenu.TextName = #" + p + "/Name\n"
                    + p + " : BtnSubMenu.TextHotKey = #" + p + "/Key\n" + p + " : BtnSubMenu.HotKeyCtrl = true\n"
                    + "Edit : BtnMenuEdit.SubMenus = #" + p + "\n";
            }
            // One frame lets the menu components set themselves up before a test clicks them.
            var go = View(text);
            Engine.Frame();
            return go;
        }

        [Fact]
        public void EditMenuDropsDownAndUndoesWithItsHotkeys()
        {
            var bar = MenuBar();
            int value = 0;
            // The undo history is shared between tests, so it is cleared first. Then one step is
            // recorded: its undo sets value to 0 and its redo sets it to 1.
            UndoRedoManager.Instance.Clear();
            UndoRedoManager.Instance.Record(() => value = 0, () => value = 1);
            // This is the state after the recorded action; an undo should bring value back to 0.
            value = 1;

            // Opening Edit shows its sub menu, with the undo entry's localised name and its Ctrl+Z
            // hotkey label.
            Pointer.Click(Find(bar.transform, "Edit"));
            Engine.Frame();
            Assert.True(Find(bar.transform, "Edit/Sub").activeSelf);
            Assert.Equal("撤销(Z)", Find(bar.transform, "Edit/Sub/Undo/Name").GetComponent<Text>().text);
            Assert.Equal("Ctrl+Z", Find(bar.transform, "Edit/Sub/Undo/Key").GetComponent<Text>().text);
            // Opening Run closes Edit's sub menu and opens Run's.
            Pointer.Click(Find(bar.transform, "Run"));
            Engine.Frame();
            Assert.False(Find(bar.transform, "Edit/Sub").activeSelf);
            Assert.True(Find(bar.transform, "Run/Sub").activeSelf);
            // Choosing an entry closes the drop-down it belongs to.
            Pointer.Click(Find(bar.transform, "Run/Sub/Preview"));
            Assert.False(Find(bar.transform, "Run/Sub").activeSelf);

            // Z alone does not undo, because the entries are set to need Ctrl; value stays 1.
            Input.Press(KeyCode.Z);
            Engine.Frame();
            Assert.Equal(1, value);
            Input.Release(KeyCode.Z);
            // With Ctrl held, Z undoes the step (value becomes 0). Y pressed while Ctrl is still
            // down redoes it (value becomes 1).
            Input.Press(KeyCode.LeftControl);
            Input.Press(KeyCode.Z);
            Engine.Frame();
            Assert.Equal(0, value);
            Input.Release(KeyCode.Z);
            Input.Press(KeyCode.Y);
            Engine.Frame();
            Assert.Equal(1, value);

            // A language switch relabels the existing entries at once, with no rebuild.
            MultiLanguageManager.Instance.SetLanguage("en");
            Assert.Equal("Undo(Z)", Find(bar.transform, "Edit/Sub/Undo/Name").GetComponent<Text>().text);
        }

        [Fact]
        public void MenusOfAFormerSceneAreLetGo()
        {
            // A first bar is built and its Edit menu opened. Engine.Reset then tears down that
            // scene, and the bar's objects go with it.
            Pointer.Click(Find(MenuBar().transform, "Edit"));
            Engine.Frame();
            Engine.Reset();
            var logs = new List<string>();
            // Every Unity log message is captured until the handler is removed below.
            Application.LogCallback log = (m, s, t) => logs.Add(m);
            Application.logMessageReceived += log;
            var bar = MenuBar();
            Pointer.Click(Find(bar.transform, "Edit"));
            Engine.Frame();
            Pointer.Click(Find(bar.transform, "Edit/Sub/Redo"));
            // The test passes only if nothing logged while the new bar handles a Redo click and a
            // language change contains NULL.
            MultiLanguageManager.Instance.SetLanguage("en");
            Application.logMessageReceived -= log;
            Assert.DoesNotContain(logs, m => m.Contains("NULL"));
        }

        [Fact]
        public void DropListShowsItsRowsAndHidesOnAClickOutside()
        {
            // The list is 160 wide. Scroll's offsetMax of -20 leaves 20 units at the top. Rows are
            // 160 by 30, and at most two of them count as visible.
            var list = View(@"
. : RectTransform DropList
. : RectTransform.sizeDelta = 160 100
Scroll : RectTransform
Scroll : RectTransform.offsetMax = 0 -20
Scroll/Content : RectTransform GridLayoutGroup
Scroll/Content : GridLayoutGroup.cellSize = 160 30
. : DropList.scrollRect = #Scroll
. : DropList.content = #Scroll/Content
. : DropList.maxVisibleItemCount = 2
").GetComponent<DropList>();
            CommonDropItem.DropItemInfo chosen = null;
            list.selectItemEvent.AddListener(i => chosen = i);
            // Three rows are given, but only two count toward the height.
            list.RefreshList(new[] { "25%", "50%", "100%" }.Select((n, i) => new CommonDropItem.DropItemInfo { index = i, displayName = n }).ToList());
            Transform content = list.content;
            Assert.Equal(3, content.childCount);
            // Height = 2 visible rows × 30 + 2 + the 20 units above Scroll = 82; the width stays
            // 160.
            Assert.Equal(new Vector2(160, 2 * 30 + 2 + 20), ((RectTransform)list.transform).sizeDelta);
            // Clicking the second row raises selectItemEvent with that row's info.
            Pointer.Click(content.GetChild(1).gameObject);
            Assert.Equal("50%", chosen.displayName);

            // A shorter list is given to the same DropList. After a frame, the first row shows the
            // new text and the content holds a single child.
            list.RefreshList(new List<CommonDropItem.DropItemInfo> { new CommonDropItem.DropItemInfo { index = 0, displayName = "10%" } });
            Engine.Frame();
            Assert.Equal("10%", content.GetChild(0).Find("Text").GetComponent<Text>().text);
            Assert.Equal(1, content.childCount);
            // A press far outside the list's rect hides the list.
            Input.MoveMouse(new Vector3(-500, -500));
            Input.Press(KeyCode.Mouse0);
            Engine.Frame();
            Assert.False(list.gameObject.activeSelf);
        }

        [Fact]
        public void RadioGroupKeepsOneOptionChecked()
        {
            // A and B are fixed options worth 50 and 100. Other is the option that holds a text
            // field.
            var go = View(@"
. : RectTransform RadioGroupWidget
A : RectTransform Image Button RadioWidget
A/Icon : RectTransform Image
B : RectTransform Image Button RadioWidget
B/Icon : RectTransform Image
Other : RectTransform Image Button RadioWidgetWithInput
Other/Icon : RectTransform Image
Other/Input : RectTransform InputField
A : RadioWidget.Widget = #A
A : RadioWidget.Icon = #A/Icon
A : RadioWidget.Index = 0
A : RadioWidget.RealZoomValue = 50
A : RadioWidget.RadioCheckedSprite = @Tests/checked
A : RadioWidget.RadioUncheckedSprite = @Tests/normal
B : RadioWidget.Widget = #B
B : RadioWidget.Icon = #B/Icon
B : RadioWidget.Index = 1
B : RadioWidget.RealZoomValue = 100
B : RadioWidget.RadioCheckedSprite = @Tests/checked
B : RadioWidget.RadioUncheckedSprite = @Tests/normal
Other : RadioWidgetWithInput.Widget = #Other
Other : RadioWidgetWithInput.Icon = #Other/Icon
Other : RadioWidgetWithInput.InputContent = #Other/Input
Other : RadioWidgetWithInput.RadioCheckedSprite = @Tests/checked
Other : RadioWidgetWithInput.RadioUncheckedSprite = @Tests/normal
. : RadioGroupWidget.RadioWidgets = #A
. : RadioGroupWidget.RadioWidgets = #B
. : RadioGroupWidget.InputRadioWidget = #Other
");
            var group = go.GetComponent<RadioGroupWidget>();
            Image iconA = Find(go.transform, "A/Icon").GetComponent<Image>();
            var other = go.transform.Find("Other").GetComponent<RadioWidgetWithInput>();
            // Clicking A then B puts A's icon back on the unchecked sprite. It also fills the free
            // input with B's value, without checking the input.
            Pointer.Click(Find(go.transform, "A"));
            Pointer.Click(Find(go.transform, "B"));
            Assert.Equal("normal", iconA.sprite.name);
            Assert.Equal("100", other.InputContent.text);
            Assert.False(other.IsChecked);
            // GetCurrentZoomValue reports the checked option's value as text.
            Assert.Equal("100", group.GetCurrentZoomValue());

            // Typed into, the free input takes over from the checked option, also from one checked again on the text it holds.
            Pointer.Click(Find(go.transform, "B"));
            // B is clicked twice, and the asserts below still expect typing into the input to
            // leave it unchecked.
            Pointer.Click(Find(go.transform, "B"));
            Pointer.Click(Find(go.transform, "Other/Input"));
            // Typing 75 unchecks B, and the group then reports the typed value.
            Type("75");
            Assert.False(go.transform.Find("B").GetComponent<RadioWidget>().IsChecked);
            Assert.Equal("75", group.GetCurrentZoomValue());

            // Typing checks the free input; a fixed option clicked after unchecks it and fills it in.
            other.InputContent.text = "80";
            // Setting the text from code checks the input just as typing does.
            Assert.True(other.IsChecked);
            Pointer.Click(Find(go.transform, "A"));
            Assert.False(other.IsChecked);
            // A's value, 50, is written into the input's field.
            Assert.Equal("50", other.InputContent.text);

            // Clicking the input option checks it and unchecks A. The reported value is the text
            // the field already holds, 50.
            Pointer.Click(other.gameObject);
            Assert.True(other.IsChecked);
            Assert.Equal("checked", Find(go.transform, "Other/Icon").GetComponent<Image>().sprite.name);
            Assert.Equal("normal", iconA.sprite.name);
            Assert.Equal("50", group.GetCurrentZoomValue());
        }

        [Fact]
        public void PointerStyleTextTintsItsLabelAndCursor()
        {
            var go = View(@"
. : RectTransform Image Button PointerStyleText
Text : RectTransform Text
Text : Text.color = 1 1 1
");
            Engine.Frame();
            var btn = go.GetComponent<Button>();
            Text text = go.transform.Find("Text").GetComponent<Text>();
            // Hovering copies the button's highlighted colour to the label and sets the BeginClick
            // cursor.
            Pointer.Enter(go);
            Assert.Equal(btn.colors.highlightedColor, text.color);
            Assert.Equal("BeginClick", CursorUtility.Instance.Current);
            // Pressing copies the pressed colour.
            Pointer.Down(go);
            Assert.Equal(btn.colors.pressedColor, text.color);
            // The button is disabled before the pointer leaves. On exit the label takes the
            // disabled colour and the cursor no longer shows BeginClick.
            btn.interactable = false;
            Pointer.Exit(go);
            Assert.Equal(btn.colors.disabledColor, text.color);
            Assert.NotEqual("BeginClick", CursorUtility.Instance.Current);
        }

        [Fact]
        public void ArrowSlidesItsPanelOutAndBack()
        {
            // Panel is 204 wide, and the arrow slides it on the left side.
            var go = View(@"
. : RectTransform
Panel : RectTransform
Panel : RectTransform.sizeDelta = 204 300
Btn : RectTransform Image Button BtnArrow
Btn/Arrow : RectTransform Image
Btn : BtnArrow.Btn = #Btn
Btn : BtnArrow.Side = Left
Btn : BtnArrow.ImageArrow = #Btn/Arrow
Btn : BtnArrow.AniTarget = #Panel
");
            var panel = (RectTransform)go.transform.Find("Panel");
            Transform arrow = go.transform.Find("Btn/Arrow");
            Engine.Frame();
            // After one frame the panel starts closed at x = -200, and the arrow image is mirrored
            // with x scale -1.
            Assert.Equal(-200, panel.anchoredPosition.x);
            Assert.Equal(-1, arrow.localScale.x);
            // A click opens the panel. The slide runs over frames, so twenty frames pass before x
            // is checked to be near 0 and the arrow is unflipped.
            Pointer.Click(Find(go.transform, "Btn"));
            Engine.Frame(20);
            Assert.Equal(0, panel.anchoredPosition.x, 3);
            Assert.Equal(1, arrow.localScale.x);
        }

        [Fact]
        public void NewHintIsNotClosedByTheOldFade()
        {
            // A guide hint with 0.5 in its data is followed, ten frames later, by a success hint
            // with 2. Assert.Same shows the same window takes the second hint, and the first
            // hint's fade must not close it thirty frames on.
            var hint = UI.OpenWnd<HintWnd>(new HintWndData(HitType.Guide, "旧的提示", 0.5f));
            Engine.Frame(10);
            UI.OpenWnd<HintWnd>(new HintWndData(HitType.Success, "新的提示", 2f));
            Engine.Frame(30);
            Assert.Same(hint, UI.FindWnd<HintWnd>());
            // Eighty more frames let the second hint's own time run out, after which no hint
            // window is left.
            Engine.Frame(80);
            Assert.Null(UI.FindWnd<HintWnd>());
        }

        [Fact]
        public void ButtonPicturesFollowThePressAndABarToggleNeedsNoHandler()
        {
            var go = View(@"
. : RectTransform Image ImageBtnItem
. : ImageBtnItem._img = #.
. : ImageBtnItem._pressSprite = @Tests/checked
");
            // Pressing swaps the image to _pressSprite.
            Pointer.Down(go);
            Assert.Equal("checked", go.GetComponent<Image>().sprite.name);

            var item = View(@"
. : RectTransform Image ToggleAdvanced BottomToolBarItem
Name : RectTransform Text
. : BottomToolBarItem._toggle = #.
. : BottomToolBarItem._itemName = #Name
. : BottomToolBarItem._itemImg = #.
. : BottomToolBarItem._selectSprite = @Tests/checked
");
            // A toggle with no handler of its own still switches its image to _selectSprite when
            // clicked.
            Pointer.Click(item);
            Assert.Equal("checked", item.GetComponent<Image>().sprite.name);
        }
    }
}
