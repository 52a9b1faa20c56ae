/*
 * Tests of the small UI widgets. Each test builds a view from lines of text through View, which
 * writes the text as a prefab and instantiates it, then drives the widget with Pointer events,
 * Input keys and Engine frames and checks sprites, colors, positions and callbacks. A view line
 * names a child path ("." for the root) and then either its components or one component field with
 * its value. A value "#path" points a field at a child of the view, and "@Tests/name" points it at
 * placeholder art the base class writes, whose pixel sizes some asserts compare against.
 */
using RalvoRo;
using UIWidgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace VLab.Tests
{
    /// <summary>The small UI widgets, driven by pointer events, keys and frames.</summary>
    public class WidgetTests : UnityTest
    {
        /// <summary>
        /// Builds a circle layout fed by a scroll rect whose scroll area and viewport are both 200
        /// by 200, with the given radius, up to 4 visible elements and a fixed spot of 10, 20 for a
        /// lone element.
        /// </summary>
        static GameObject ArcMenu(int items, float radius)
        {
            string text = @"
. : RectTransform CircleLayoutGroup
Scroll : RectTransform ScrollRect
Scroll/Viewport : RectTransform
Scroll/Viewport/Content : RectTransform
Scroll : RectTransform.sizeDelta = 200 200
Scroll/Viewport : RectTransform.sizeDelta = 200 200
Scroll : ScrollRect.viewport = #Scroll/Viewport
Scroll : ScrollRect.content = #Scroll/Viewport/Content
. : CircleLayoutGroup.scrollRect = #Scroll
. : CircleLayoutGroup.r = " + radius + @"
. : CircleLayoutGroup.angleOffset = 30
. : CircleLayoutGroup.visibleLayoutElementCount = 4
. : CircleLayoutGroup.oneLayoutElementPos = 10 20
";
            // Each item I0, I1 and so on is a 20 by 20 child of the content and is also appended
            // to the layout's element list, so the list order is the creation order.
            for (int i = 0; i < items; i++)
            {
                text += "Scroll/Viewport/Content/I" + i + " : RectTransform\n";
                text += "Scroll/Viewport/Content/I" + i + " : RectTransform.sizeDelta = 20 20\n";
                text += ". : CircleLayoutGroup.listLayoutElement = #Scroll/Viewport/Content/I" + i + "\n";
            }
            return View(text);
        }

        /// <summary>
        /// With radius 90 every item lies 90 from the centre and stays shown inside the 200 by 200
        /// view. With radius 150 every one of five items is hidden, but a single item ignores the
        /// radius, goes to the fixed spot and stays shown.
        /// </summary>
        [Fact]
        public void ArcLayoutPlacesItemsOnTheCircleAndHidesThoseOutsideTheView()
        {
            var inside = ArcMenu(5, 90).GetComponent<CircleLayoutGroup>();
            foreach (var item in inside.listLayoutElement)
            {
                Assert.True(item.gameObject.activeSelf);
                Assert.Equal(90, item.anchoredPosition.magnitude, 2);
            }

            var outside = ArcMenu(5, 150).GetComponent<CircleLayoutGroup>();
            Assert.All(outside.listLayoutElement, item => Assert.False(item.gameObject.activeSelf));

            var single = ArcMenu(1, 150).GetComponent<CircleLayoutGroup>();
            Assert.Equal(new Vector2(10, 20), single.listLayoutElement[0].anchoredPosition);
            Assert.True(single.listLayoutElement[0].gameObject.activeSelf);
        }

        /// <summary>
        /// A plain Button keeps its selected tint after a click, while ButtonFix and ScrollbarFix
        /// bring their targets back to the normal tint on pointer up.
        /// </summary>
        [Fact]
        public void ButtonAndScrollbarAreDeselectedOnPointerUp()
        {
            var plain = View(". : RectTransform Image Button").GetComponent<Button>();
            var fixedButton = View(". : RectTransform Image Button ButtonFix").GetComponent<Button>();
            var bar = View(". : RectTransform Image Scrollbar ScrollbarFix").GetComponent<Scrollbar>();
            Engine.Frame();

            Pointer.Click(plain.gameObject);
            Assert.Equal(plain.colors.selectedColor, plain.image.canvasRenderer.GetColor());
            Pointer.Click(fixedButton.gameObject);
            Assert.Equal(fixedButton.colors.normalColor, fixedButton.image.canvasRenderer.GetColor());
            Pointer.Click(bar.gameObject);
            Assert.Equal(bar.colors.normalColor, bar.image.canvasRenderer.GetColor());
        }

        /// <summary>
        /// The test comment gives the timing: 25 frames are 0.5 s and a repeat fires every 0.2 s,
        /// so holding the button yields 2 clicks.
        /// </summary>
        [Fact]
        public void LongTriggerButtonRepeatsWhileHeld()
        {
            var btn = View(". : RectTransform Image LongTriggerButton").GetComponent<LongTriggerButton>();
            int clicks = 0;
            btn.OnClickEvent.AddListener(() => clicks++);
            Engine.Frame();

            var press = Pointer.Down(btn.gameObject);
            Engine.Frame(25);      // 0.5 s at 0.2 s a repeat
            Assert.Equal(2, clicks);
            // The release adds the third click, and the 25 frames after it add none, because
            // repeats stop once the pointer is up.
            Pointer.Up(press);     // the release is also a click
            Engine.Frame(25);
            Assert.Equal(3, clicks);
        }

        /// <summary>
        /// Clicking the radio widget toggles it and reports its configured Index of 3 with the new
        /// state. A second click unchecks it.
        /// </summary>
        [Fact]
        public void RadioWidgetsKeepTheirCheckedStates()
        {
            var go = View(@"
. : RectTransform
A : RectTransform Image Button RadioWidget
A/Icon : RectTransform Image
A : RadioWidget.Widget = #A
A : RadioWidget.Icon = #A/Icon
A : RadioWidget.Index = 3
A : RadioWidget.RadioCheckedSprite = @Tests/checked
B : RectTransform RadioWidgetWithInput
B/Input : RectTransform InputField
B : RadioWidgetWithInput.InputContent = #B/Input
");
            var radio = go.transform.Find("A").GetComponent<RadioWidget>();
            int index = -1;
            bool state = false;
            radio.CheckedEvent.AddListener((i, on) => { index = i; state = on; });

            Pointer.Click(radio.gameObject);
            Assert.True(radio.IsChecked);
            Assert.Equal((3, true), (index, state));
            Pointer.Click(radio.gameObject);
            Assert.False(radio.IsChecked);

            // Typing into the input checks the widget and copies the text as the zoom value. When
            // IsOtherContentChange is set, SetCurrentZoomValue(2.6) shows "3" and leaves the
            // widget unchecked.
            var input = go.transform.Find("B").GetComponent<RadioWidgetWithInput>();
            input.InputContent.text = "150";
            Assert.True(input.IsChecked);
            Assert.Equal("150", input.RealZoomValueStr);
            input.IsChecked = false;
            input.IsOtherContentChange = true;
            input.SetCurrentZoomValue(2.6f);
            Assert.Equal("3", input.RealZoomValueStr);
            Assert.False(input.IsChecked);
        }

        /// <summary>
        /// The hover sprite also resizes the image to that sprite's pixel size of 30 by 10.
        /// </summary>
        [Fact]
        public void ImageButtonSwapsSpritesAndLocksWhileSelectedOrDisabled()
        {
            var go = View(@"
. : RectTransform Image ImageBtnItem
. : ImageBtnItem._img = #.
. : ImageBtnItem._normalSprite = @Tests/normal
. : ImageBtnItem._hoverSprite = @Tests/hover
. : ImageBtnItem._selectSprite = @Tests/checked
. : ImageBtnItem._disSprite = @Tests/disabled
");
            var img = go.GetComponent<Image>();
            var item = go.GetComponent<ImageBtnItem>();
            Pointer.Enter(go);
            Assert.Equal("hover", img.sprite.name);
            Assert.Equal(new Vector2(30, 10), img.rectTransform.sizeDelta);
            Pointer.Exit(go);
            Assert.Equal("normal", img.sprite.name);

            // While the item is selected, hovering shows the selected sprite instead of the hover
            // sprite. While it is disabled, leaving shows the disabled sprite.
            item.SetSelectColor(true);
            Pointer.Enter(go);
            Assert.Equal("checked", img.sprite.name);
            item.SetSelectColor(false);
            item.SetDisColor(true);
            Pointer.Exit(go);
            Assert.Equal("disabled", img.sprite.name);
        }

        /// <summary>
        /// A click reports true, shows the selected sprite and tints the name with _selectedColor 1
        /// 0 0, which is red. Leaving keeps the selected sprite, and SetSelect(false) reports false
        /// and restores the normal sprite.
        /// </summary>
        [Fact]
        public void BottomToolBarItemFollowsHoverAndToggle()
        {
            var go = View(@"
. : RectTransform Image ToggleAdvanced BottomToolBarItem
Name : RectTransform Text
. : BottomToolBarItem._toggle = #.
. : BottomToolBarItem._itemName = #Name
. : BottomToolBarItem._itemImg = #.
. : BottomToolBarItem._selectedColor = 1 0 0
. : BottomToolBarItem._normalSprite = @Tests/normal
. : BottomToolBarItem._hoverSprite = @Tests/hover
. : BottomToolBarItem._selectSprite = @Tests/checked
");
            var item = go.GetComponent<BottomToolBarItem>();
            var img = go.GetComponent<Image>();
            bool? clicked = null;
            item.itemClick = on => clicked = on;

            Pointer.Enter(go);
            Assert.Equal("hover", img.sprite.name);
            Pointer.Click(go);
            Assert.True(clicked);
            Assert.Equal("checked", img.sprite.name);
            Assert.Equal(Color.red, go.transform.Find("Name").GetComponent<Text>().color);
            Pointer.Exit(go);
            Assert.Equal("checked", img.sprite.name);
            item.SetSelect(false);
            Assert.False(clicked);
            Assert.Equal("normal", img.sprite.name);
        }

        /// <summary>
        /// After a click, the hover picture stays even after the pointer leaves. Only DeSelect
        /// brings back the normal sprite.
        /// </summary>
        [Fact]
        public void ToolBarAddItemKeepsItsHoverPictureAfterAClick()
        {
            var go = View(@"
. : RectTransform Image EditorToolBarAddItem
. : EditorToolBarAddItem._img = #.
. : EditorToolBarAddItem._normalSprite = @Tests/normal
. : EditorToolBarAddItem._hoverSprite = @Tests/hover
. : EditorToolBarAddItem._selectedSprite = @Tests/checked
");
            var item = go.GetComponent<EditorToolBarAddItem>();
            var img = go.GetComponent<Image>();
            int clicks = 0;
            item.onClick = () => clicks++;
            Pointer.Click(go);
            Pointer.Exit(go);
            Assert.Equal(1, clicks);
            Assert.Equal("hover", img.sprite.name);
            item.DeSelect();
            Assert.Equal("normal", img.sprite.name);
        }

        /// <summary>
        /// SetEnabled(true) is called twice, yet one click gives exactly one callback with tag 7,
        /// so enabling again does not add a second handler. Once disabled, clicks reach no
        /// callback.
        /// </summary>
        [Fact]
        public void InsertButtonReportsItsTagOnlyWhileEnabled()
        {
            var go = View(@"
. : RectTransform Image Button BtnInsert
Text : RectTransform Text
. : BtnInsert.btn = #.
. : BtnInsert.img = #.
. : BtnInsert.text = #Text
");
            var insert = go.GetComponent<BtnInsert>();
            insert.insertTag = 7;
            int tag = -1, clicks = 0;
            insert.BtnClick = t => { tag = t; clicks++; };
            insert.SetEnabled(true);
            insert.SetEnabled(true);
            Pointer.Click(go);
            Assert.Equal((7, 1), (tag, clicks));
            insert.SetEnabled(false);
            Pointer.Click(go);
            Assert.Equal(1, clicks);
        }

        /// <summary>
        /// C is inactive, so its 1000 by 1000 size is left out of the totals. Repeated calls return
        /// the same 84 and 16, so each call sums from zero instead of adding onto the last result.
        /// </summary>
        [Fact]
        public void InitWidthAddsActiveChildrenAnewOnEachCall()
        {
            var go = View(@"
. : RectTransform LabObjInitWidth
A : RectTransform
A : RectTransform.sizeDelta = 30 5
B : RectTransform
B : RectTransform.sizeDelta = 50 7
C : RectTransform
C : RectTransform.sizeDelta = 1000 1000
C : GameObject.active = false
");
            var w = go.GetComponent<LabObjInitWidth>();
            Assert.Equal(84, w.InitWidth());
            Assert.Equal(84, w.InitWidth());
            Assert.Equal(16, w.InitHeight());
            Assert.Equal(16, w.InitHeight());
        }

        [Fact]
        public void NameRowMeasuresItsTexts()
        {
            var go = View(@"
. : RectTransform LabElementSetNameItem
Name : RectTransform Text
Name : RectTransform.sizeDelta = 100 20
Para : RectTransform Text
Help : RectTransform Image Button
. : LabElementSetNameItem._paraName = #Name
. : LabElementSetNameItem._para = #Para
. : LabElementSetNameItem._helperBtn = #Help
");
            var row = go.GetComponent<LabElementSetNameItem>();
            Assert.False(go.transform.Find("Help").gameObject.activeSelf);
            row.SetName("名称：", "abcd");
            // The expected width is the name's set width of 100, plus the four characters of
            // "abcd" at 7 each, plus 38.
            Assert.Equal(100 + 4 * 7 + 38, row.InitWidth());
        }

        [Fact]
        public void NumberRowLocksTheSpinnerWhileLimited()
        {
            var go = View(@"
. : RectTransform LabElementSetNumItem
Spin : RectTransform Spinner
Minus : RectTransform Image Button
Plus : RectTransform Image Button
Limit : RectTransform Image Toggle
. : LabElementSetNumItem._spnnrValue = #Spin
. : LabElementSetNumItem._btnMinus = #Minus
. : LabElementSetNumItem._btnPlus = #Plus
. : LabElementSetNumItem._toggle = #Limit
");
            var row = go.GetComponent<LabElementSetNumItem>();
            int changed = -1;
            (bool, int) limited = (false, 0);
            row.numChanged = n => changed = n;
            row.isLimited = (on, n) => limited = (on, n);
            // SetData puts the value in without raising numChanged. Only a later change of the
            // spinner's Value reports the new number.
            row.SetData(5);
            Assert.Equal(-1, changed);
            var spinner = go.transform.Find("Spin").GetComponent<Spinner>();
            spinner.Value = 8;
            Assert.Equal(8, changed);

            // Turning the limit toggle on reports true with the current value of 8 and makes the
            // spinner and the plus button non-interactable.
            Pointer.Click(go.transform.Find("Limit").gameObject);
            Assert.Equal((true, 8), limited);
            Assert.False(spinner.interactable);
            Assert.False(go.transform.Find("Plus").GetComponent<Button>().interactable);
        }

        /// <summary>
        /// The light switches only with Ctrl and Alt held together with I (on) or O (off). Either
        /// side's Ctrl or Alt seems to count, since the test mixes LeftControl with RightAlt.
        /// </summary>
        [Fact]
        public void CtrlAltIAndOSwitchTheLight()
        {
            var go = View(@"
. : PhysicsLaboratoryControl
Light : Transform
Light : GameObject.active = false
. : PhysicsLaboratoryControl._directionalLight = #Light
");
            GameObject light = go.transform.Find("Light").gameObject;
            Input.Press(KeyCode.I);
            Engine.Frame();
            Assert.False(light.activeSelf);
            Input.Press(KeyCode.LeftControl);
            Input.Press(KeyCode.RightAlt);
            Engine.Frame();
            Assert.True(light.activeSelf);
            Input.Release(KeyCode.I);
            Input.Press(KeyCode.O);
            Engine.Frame();
            Assert.False(light.activeSelf);
        }

        [Fact]
        public void MirrorFlipsARectTransformAndBack()
        {
            var go = View(@"
. : RectTransform Mirror
. : RectTransform.anchorMin = 0 0
. : RectTransform.anchorMax = 0.2 1
. : RectTransform.pivot = 0.2 0.5
. : RectTransform.anchoredPosition = 50 10
. : Mirror.horizontalWidth = 20
");
            var rt = (RectTransform)go.transform;
            var mirror = go.GetComponent<Mirror>();
            // Mirroring reflects x about the parent's width. The x position 50 becomes -50 -
            // horizontalWidth 20 = -70, anchors 0 to 0.2 become 0.8 to 1, and pivot x 0.2 becomes
            // 1 - 0.2 = 0.8.
            mirror.DoMirror();
            Assert.True(rt.anchoredPosition == new Vector2(-70, 10));
            Assert.True(rt.anchorMin == new Vector2(0.8f, 0));
            Assert.True(rt.anchorMax == new Vector2(1, 1));
            Assert.True(rt.pivot == new Vector2(0.8f, 0.5f));
            // A second mirror restores the first position and pivot, so the flip is its own
            // inverse.
            mirror.DoMirror();
            Assert.True(rt.anchoredPosition == new Vector2(50, 10));
            Assert.True(rt.pivot == new Vector2(0.2f, 0.5f));
        }

        /// <summary>
        /// Init gives the label its index 2 and its text, and a click reports that index.
        /// </summary>
        [Fact]
        public void TabLabelReportsItsIndexAndHighlights()
        {
            var go = View(@"
. : RectTransform LabExpandLabelItem
Btn : RectTransform Image Button
Btn/Text : RectTransform Text
Line : RectTransform Image
Btn : Image.sprite = @Tests/normal
. : LabExpandLabelItem._btn = #Btn
. : LabExpandLabelItem._line = #Line
. : LabExpandLabelItem._selectedSprite = @Tests/checked
");
            var label = go.GetComponent<LabExpandLabelItem>();
            label.Init(2, "步骤");
            int clicked = -1;
            label.BtnClick = i => clicked = i;
            Pointer.Click(go.transform.Find("Btn").gameObject);
            Assert.Equal(2, clicked);
            Assert.Equal("步骤", go.transform.Find("Btn/Text").GetComponent<Text>().text);

            var img = go.transform.Find("Btn").GetComponent<Image>();
            label.SetBtnHighlight(true);
            Assert.Equal("checked", img.sprite.name);
            // Highlighting swaps in the selected sprite and moves the line under the button to 50,
            // -55. Clearing the highlight restores the sprite that was set on the button in the
            // view.
            Assert.Equal(new Vector2(50, -55), ((RectTransform)go.transform.Find("Line")).anchoredPosition);
            label.SetBtnHighlight(false);
            Assert.Equal("normal", img.sprite.name);
        }

        /// <summary>
        /// The frame lets the bar start before its value is set. The text then reads "Exp to next
        /// level: 30 / 100", the value over a maximum of 100.
        /// </summary>
        [Fact]
        public void ProgressbarShowsValueOverMax()
        {
            var go = View(@"
. : RectTransform Progressbar SampleProgressbar
Text : RectTransform Text
. : Progressbar.m_Text = #Text
");
            Engine.Frame();
            var bar = go.GetComponent<Progressbar>();
            bar.Value = 30;
            Assert.Equal("Exp to next level: 30 / 100", go.transform.Find("Text").GetComponent<Text>().text);
        }
    }
}
