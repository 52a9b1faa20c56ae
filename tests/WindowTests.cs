/*
 * Tests the window framework through VLabUIComponent. RecordWnd logs every lifecycle hook called
 * on it, and its two subclasses differ only in their VLabWnd group and model type, so comparing
 * their logs shows how opening, closing and reuse change. The static constructor writes one prefab
 * per test window under Resources/UI, named as the window and holding its namespace-qualified
 * type, so the windows can be opened by type or by name. The remaining tests open the program's
 * own small windows and check their text, timing and closing.
 */
using System.Collections.Generic;
using System.IO;
using MultiLanguage;
using RalvoRo;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace VLab.Tests
{
    /// <summary>
    /// Calls keeps the hooks in the order the framework calls them, with the refresh data appended
    /// as text; a null payload appends nothing, which gives "OnRefresh ".
    /// </summary>
    public class RecordWnd : VLabWndBase
    {
        public readonly List<string> Calls = new List<string>();
        protected override void InitWnd() => Calls.Add("InitWnd");
        protected override void Setlanguage() => Calls.Add("Setlanguage");
        protected override void BindEvents() => Calls.Add("BindEvents");
        protected override void OnOpen() => Calls.Add("OnOpen");
        protected override void OnRefresh(object wndData) => Calls.Add("OnRefresh " + wndData);
        protected override void OnClose() => Calls.Add("OnClose");
        protected override void OnDestoryed() => Calls.Add("OnDestoryed");
    }

    [VLabWnd(WndGroupType.Remind, WndModelType.Hide)]
    public class KeptWnd : RecordWnd { }

    [VLabWnd(WndGroupType.UI3D, WndModelType.UI_Model_Auto)]
    public class ManyWnd : RecordWnd { }

    /// <summary>The window framework and the small windows, opened as the program opens them.</summary>
    public class WindowTests : UnityTest
    {
        static WindowTests()
        {
            string dir = Path.Combine(Application.dataPath, "Resources", "UI");
            Directory.CreateDirectory(dir);
            foreach (var name in new[] { "RecordWnd", "KeptWnd", "ManyWnd" })
            {
                File.WriteAllText(Path.Combine(dir, name + ".prefab"), ". : RectTransform " + typeof(WindowTests).Namespace + "." + name + "\n");
            }
            File.WriteAllText(Path.Combine(dir, "TestItem.prefab"), ". : RectTransform Text\n");
        }

        /// <summary>
        /// With no attribute, the window goes under the Normal group root. Reopening returns the
        /// same object and only refreshes it. Closing runs OnClose then OnDestoryed, the object is
        /// gone after the next frame, and a later open builds a new one.
        /// </summary>
        [Fact]
        public void WindowRunsItsLifecycleInOrderUnderItsGroupRoot()
        {
            var wnd = UI.OpenWnd<RecordWnd>("a");
            Assert.Equal(new[] { "InitWnd", "Setlanguage", "BindEvents", "OnOpen", "OnRefresh a" }, wnd.Calls);
            Assert.Same(UI.GetWndGroupRoot(WndGroupType.Normal), wnd.transform.parent);
            Assert.Equal("RecordWnd", wnd.name);
            Assert.Same(wnd, UI.FindWnd<RecordWnd>());
            Assert.Same(wnd, UI.FindWnd("RecordWnd"));

            Assert.Same(wnd, UI.OpenWnd<RecordWnd>("b"));
            Assert.Equal("OnRefresh b", wnd.Calls[5]);
            UI.CloseWnd<RecordWnd>();
            Assert.Equal(new[] { "OnClose", "OnDestoryed" }, wnd.Calls.GetRange(6, 2));
            Assert.Null(UI.FindWnd<RecordWnd>());
            Engine.Frame();
            Assert.True(wnd == null);
            Assert.NotSame(wnd, UI.OpenWnd<RecordWnd>());
        }

        /// <summary>
        /// A Hide window is only deactivated when closed, and on reopening it reruns OnOpen and
        /// OnRefresh without InitWnd. An Auto window yields a new instance on every open, and a
        /// single close by type leaves none to find.
        /// </summary>
        [Fact]
        public void ModelTypesKeepOrMultiplyWindowsAndGroupsAreOrdered()
        {
            var kept = UI.OpenWnd<KeptWnd>();
            kept.CloseWnd();
            Assert.False(kept.gameObject.activeSelf);
            Assert.Null(UI.FindWnd<KeptWnd>());
            Assert.Same(kept, UI.OpenWnd<KeptWnd>(1));
            Assert.True(kept.gameObject.activeSelf);
            Assert.Equal(new[] { "InitWnd", "Setlanguage", "BindEvents", "OnOpen", "OnRefresh ", "OnClose", "OnOpen", "OnRefresh 1" }, kept.Calls);

            var a = UI.OpenWnd<ManyWnd>();
            var b = UI.OpenWnd("ManyWnd", null);
            Assert.NotSame(a, b);
            UI.CloseWnd<ManyWnd>();
            Assert.Null(UI.FindWnd<ManyWnd>());

            // The UI3D root sits below the Remind root among its siblings. Only two group roots
            // exist at this point, the two groups these windows used.
            Assert.True(UI.GetWndGroupRoot(WndGroupType.UI3D).GetSiblingIndex() < UI.GetWndGroupRoot(WndGroupType.Remind).GetSiblingIndex());
            Assert.Equal(2, UI.GetAllWndGroupRoot().Count);

            // Hiding with ShowWnd keeps the window findable, unlike CloseWnd above.
            UI.ShowWnd<KeptWnd>(false);
            Assert.Same(kept, UI.FindWnd<KeptWnd>());
            Assert.False(kept.gameObject.activeSelf);
        }

        /// <summary>
        /// LoadUIItem names the instance after its view and parents it as asked. An unknown name
        /// gives null.
        /// </summary>
        [Fact]
        public void ItemLoadedByNameIsNamedAsItsView()
        {
            var parent = UI.GetWndGroupRoot(WndGroupType.Normal);
            Text item = UI.LoadUIItem<Text>("TestItem", parent);
            Assert.Equal("TestItem", item.name);
            Assert.Same(parent, item.transform.parent);
            Assert.Null(UI.LoadUIItem("NoSuchItem", parent));
        }

        /// <summary>
        /// Switching the language relabels the pause text of a window that is already open.
        /// </summary>
        [Fact]
        public void LanguageSwitchRelabelsOpenWindows()
        {
            var lang = MultiLanguageManager.Instance;
            lang.Initialize(Path.Combine(Application.streamingAssetsPath, "Language"));
            lang.SetLanguage("zh-CN");
            var title = UI.OpenWnd<LabTitleWnd>();
            Text text = title.PauseImg.Find("Image/Text").GetComponent<Text>();
            Assert.Equal("暂停中", text.text);
            lang.SetLanguage("en");
            Assert.Equal("Paused", text.text);
            lang.SetLanguage("zh-CN");
            title.IsHidePauseImg(true);
            Assert.True(title.PauseImg.gameObject.activeSelf);
        }

        [Fact]
        public void HintFadesOutAndClosesItself()
        {
            // The 22-character message is cut to 20. After 12 frames the background is partly
            // faded, and by 32 frames the 0.5 s has run out and the window has closed itself. A
            // Guide hint instead closes on its cancel button.
            var hint = UI.OpenWnd<HintWnd>(new HintWndData(HitType.Warning, "一二三四五六七八九十一二三四五六七八九十多余", 0.5f));
            Text text = hint.transform.Find("Text").GetComponent<Text>();
            Assert.Equal(20, text.text.Length);
            Image bg = hint.GetComponent<Image>();
            Engine.Frame(12);
            Assert.True(bg.color.a < 1 && bg.color.a > 0);
            Engine.Frame(20);
            Assert.Null(UI.FindWnd<HintWnd>());

            hint = UI.OpenWnd<HintWnd>(new HintWndData(HitType.Guide, "short"));
            Pointer.Click(hint.transform.Find("BtnCancel").gameObject);
            Assert.Null(UI.FindWnd<HintWnd>());
        }

        [Fact]
        public void TipShowsForItsTimeAndMessageBoxClosesOnOk()
        {
            // The tip lasts 1 s. At 0.02 s a frame it is still open after 40 frames (0.8 s) and
            // closed after 60 (1.2 s).
            ShowTipWnd.ShowTipInfo("数据加载错误", 1f);
            var tip = UI.FindWnd<ShowTipWnd>();
            Assert.Equal("数据加载错误", tip.transform.Find("Text").GetComponent<Text>().text);
            Engine.Frame(40);
            Assert.NotNull(UI.FindWnd<ShowTipWnd>());
            Engine.Frame(20);
            Assert.Null(UI.FindWnd<ShowTipWnd>());

            var box = UI.OpenWnd<MessageBoxWnd>(new MessageBoxData { title = "提示", message = "硬件不满足要求" });
            Assert.Equal("硬件不满足要求", box.transform.Find("Message").GetComponent<Text>().text);
            Pointer.Click(box.transform.Find("BtnOk").gameObject);
            Assert.Null(UI.FindWnd<MessageBoxWnd>());
        }

        /// <summary>
        /// The tooltip opens only when the name is longer than strLength. Here "电流表" has 3
        /// characters and does not open it, while an 8-character name does. Its width is 8
        /// characters at 14 each plus 28, and leaving the label closes it.
        /// </summary>
        [Fact]
        public void NameTooltipOpensOverALongNameOnly()
        {
            var label = View(". : RectTransform Text LabObjShowNameControl").GetComponent<LabObjShowNameControl>();
            label.strLength = 5;
            label.acturalName = "电流表";
            Pointer.Enter(label.gameObject);
            Assert.Null(UI.FindWnd<LabObjShowNameItem>());

            label.acturalName = "滑动变阻器五十欧";
            Pointer.Enter(label.gameObject);
            var tip = UI.FindWnd<LabObjShowNameItem>();
            Assert.Equal("滑动变阻器五十欧", tip.transform.Find("Text").GetComponent<Text>().text);
            Assert.Equal(8 * 14 + 28, ((RectTransform)tip.transform).rect.width);
            Pointer.Exit(label.gameObject);
            Assert.Null(UI.FindWnd<LabObjShowNameItem>());
        }

        /// <summary>
        /// Instance is set once the cover has run a frame, not when it opens.
        /// </summary>
        [Fact]
        public void LaunchCoverIsReachableOnceStarted()
        {
            var cover = UI.OpenWnd<FullScreenLauchWnd>();
            Engine.Frame();
            Assert.Same(cover, FullScreenLauchWnd.Instance);
        }
    }
}
