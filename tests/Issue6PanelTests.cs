using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using RalvoRo;
using RalvoRo.UI;
using TestPoint;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace VLab.Tests
{
    /// <summary>
    /// The right toolbar with its steps, key-points and data panels, the diagram, the title layer, the mirrored layout,
    /// the older steps and key-points lists, and the title bar, related-content and lab-goal panels, on a started player.
    /// </summary>
    public class Issue6PanelTests : UnityTest
    {
        /// <summary>The steps and key points in the older form, which a lab in the newer form leaves out.</summary>
        const string OldForm = """
          "oldStepData": { "Title": "实验步骤", "ContentDataList": [
            [ { "type": 1, "ContentText": "img/wide.png", "transform2D": { "x": 10, "y": -20, "width": 200, "height": 100 } },
              { "type": 0, "ContentText": "第一步：连接电路", "transform2D": { "x": 10, "y": -130, "width": 100, "height": 60 } } ],
            [ { "type": 1, "ContentText": "img/missing.png", "transform2D": { "x": 0, "y": 0, "width": 50, "height": 50 } } ] ] },
          "oldTestPointData": [ { "Title": "实验器材" },
            { "Title": "实验目的", "ContentDataList": [ [ { "type": 0, "ContentText": "测电阻", "transform2D": { "width": 100, "height": 30 } } ] ] },
            { "Title": "注意事项", "ContentDataList": [ [ { "type": 0, "ContentText": "先断电", "transform2D": { "width": 100, "height": 30 } } ] ] },
            { "Title": "实验用品" } ],
        """;

        /// <summary>
        /// The lab file used by these tests; OldForm is spliced in or cut out to give the older or
        /// the newer form.
        /// </summary>
        const string Lab = $$"""
        {
          "settingModel": { "moKuai": "0" },
        {{OldForm}}
          "listSceneModel": [ {
            "stepsDataModel": { "listStepData": [
              { "title": "连接电路", "content": "把电池、开关和灯泡串联", "image": "img/wide.png" },
              { "title": "闭合开关", "content": "观察灯泡", "image": "img/tall.png" },
              { "title": "记录数据", "content": "记下电流" } ] },
            "teachInfoModel": { "diagramInfo": { "images": [ "img/wide.png", "img/tiny.png", "img/tall.png", "img/missing.png" ] },
              "listTeachInfoData": [ { "title": "欧姆定律", "contents": [ "U=IR" ], "images": [ "img/wide.png" ] },
                                     { "title": "空的考点" },
                                     { "title": "电阻的测量方法", "contents": [ "伏安法", "电桥法" ] } ] }
          } ]
        }
        """;

        /// <summary>Starts the presentation-host player on the lab, in the older form or the newer: wide 400x200, tall 150x300 and tiny 80x40 images.</summary>
        static RightToolBarWnd Start(string name = null, bool oldForm = true, string lab = Lab)
        {
            string path = WriteLab(oldForm ? lab : lab.Replace(OldForm, ""), ("img/wide.png", Png(400, 200)), ("img/tall.png", Png(150, 300)), ("img/tiny.png", Png(80, 40)));
            if (name != null)
            {
                // The lab's name comes from its file name, so renaming the file renames the lab.
                string renamed = Path.Combine(Path.GetDirectoryName(path), name + LabConstants.LabFileSuffix);
                File.Move(path, renamed);
                path = renamed;
            }
            // Events from earlier tests are cleared so the Contains checks see only this run.
            NDDataHelper.Events.Clear();
            Host.StartPresentationPlayer(path);
            // The player needs several frames to start and open its windows.
            Engine.Frame(30);
            return UI.FindWnd<RightToolBarWnd>();
        }

        /// <summary>
        /// Strips rich-text tags so that only the shown text is compared.
        /// </summary>
        static string Plain(Text text) => Regex.Replace(text.text, "<[^>]+>", "");

        [Fact]
        public void DiagramShowsTheLabNameAndPagesTheShownImagesToTheEnds()
        {
            Start();
            var diagram = UI.FindWnd<LabDiagramWnd>();
            Assert.Equal("测试实验  ", diagram.titleTxt.text);
            // The title is checked as the lab name followed by two spaces, in a font size of 28.
            Assert.Equal(28, diagram.titleTxt.fontSize);
            // The tiny and the missing image are left out; the wide one fills 340 wide at its ratio.
            Assert.Equal("1 / 2", Plain(diagram.pageNum));
            Assert.Equal(new Vector2(340, 170), diagram.imgRect.rect.size);
            Assert.Equal(diagram.imgRect.rect.size, diagram.DiagramImg.rectTransform.rect.size);
            // On the first page the back button is off, and at the last page the next button is
            // off.
            Assert.False(diagram.btnPrePage.interactable);

            Pointer.Click(diagram.btnNextPage.gameObject);
            Assert.Equal("2 / 2", Plain(diagram.pageNum));
            Assert.Equal(300, diagram.DiagramImg.sprite.rect.height);
            // The tall image shows at its own 300 height, while the frame around it is 310.
            Assert.Equal(310, diagram.imgRect.rect.height);
            Assert.False(diagram.btnNextPage.interactable);
            // A click on next at the last page leaves the page as it is.
            Pointer.Click(diagram.btnNextPage.gameObject);
            Assert.Equal("2 / 2", Plain(diagram.pageNum));

            Pointer.Click(diagram.btnPrePage.gameObject);
            Assert.Equal("1 / 2", Plain(diagram.pageNum));
            Pointer.Click(diagram.btnPrePage.gameObject);
            Assert.Equal("1 / 2", Plain(diagram.pageNum));
        }

        [Fact]
        public void DiagramTurnsOnePageASwipe()
        {
            Start();
            var diagram = UI.FindWnd<LabDiagramWnd>();
            var bg = (RectTransform)diagram.imgRect.parent;

            // The mouse is moved first and a frame is run, so the drag starts from the
            // background's centre.
            Input.MoveMouse(bg.position);
            Engine.Frame();
            Input.Press(KeyCode.Mouse0);
            Pointer.Down(bg.gameObject);
            // Dragging 30 to the left turns to the next page.
            Input.MoveMouse(bg.position + new Vector3(-30, 0, 0));
            Engine.Frame();
            Assert.Equal("2 / 2", Plain(diagram.pageNum));
            // Going back 30 within the same press does not turn the page again: one turn per
            // swipe.
            Input.MoveMouse(bg.position + new Vector3(30, 0, 0));
            Engine.Frame();
            Assert.Equal("2 / 2", Plain(diagram.pageNum));
            Input.Release(KeyCode.Mouse0);

            Input.Press(KeyCode.Mouse0);
            Pointer.Down(bg.gameObject);
            // A new press dragged 60 to the right turns back to the first page.
            Input.MoveMouse(bg.position + new Vector3(60, 0, 0));
            Engine.Frame();
            Assert.Equal("1 / 2", Plain(diagram.pageNum));
            Input.Release(KeyCode.Mouse0);
        }

        [Fact]
        public void ToolbarFoldsByItsButtonAndOnFullScreenFromTheBottomBar()
        {
            RightToolBarWnd bar = Start();
            GameObject toolBar = Find(bar, "ToolBar"), unfold = Find(bar, "BtnUnFold");
            var diagram = UI.FindWnd<LabDiagramWnd>();
            Click(bar, "ToolBar/TogStep");
            // Closing folds the toolbar, shows the unfold button and turns off the open toggle;
            // its panel is gone after a frame.
            Click(bar, "ToolBar/BtnClose");
            Assert.False(toolBar.activeSelf);
            Assert.True(unfold.activeSelf);
            Assert.False(Find(bar, "ToolBar/TogStep").GetComponent<Toggle>().isOn);
            Engine.Frame();
            Assert.Null(UI.FindWnd<LabInfoExpandWnd>());
            Pointer.Click(unfold);
            Assert.True(toolBar.activeSelf);
            Assert.False(unfold.activeSelf);

            GameObject fullScreen = Find(UI.FindWnd<BottomToolBarWnd>(), "PickFullSceen");
            // Full screen hides the diagram and folds the toolbar; a second click restores both.
            Pointer.Click(fullScreen);
            Assert.False(diagram.gameObject.activeSelf);
            Assert.False(toolBar.activeSelf);
            Assert.True(unfold.activeSelf);
            Assert.Contains("playbackmode001007", NDDataHelper.Events);
            Pointer.Click(fullScreen);
            Assert.True(diagram.gameObject.activeSelf);
            Assert.True(toolBar.activeSelf);
            Assert.False(unfold.activeSelf);
        }

        [Fact]
        public void ToolbarClosedBeforeItsEquipmentPanelFirstOpensFoldsAllTheSame()
        {
            // This starts without Start, so no toggle has opened the equipment panel before the
            // close.
            Host.StartPresentationPlayer(WriteLab(Lab));
            RightToolBarWnd bar = null;
            // Frames run until the toolbar appears, for at most 30.
            for (int i = 0; i < 30 && bar == null; i++)
            {
                Engine.Frame();
                bar = UI.FindWnd<RightToolBarWnd>();
            }
            // The equipment panel has never been made, and closing must still fold the toolbar.
            Assert.Null(bar.EquipmentWnd);
            Click(bar, "ToolBar/BtnClose");
            Assert.False(Find(bar, "ToolBar").activeSelf);
            Assert.True(Find(bar, "BtnUnFold").activeSelf);
        }

        [Fact]
        public void StepsToggleShowsTheStepPagesOfImagesAnd3DTextsBesideTheToolbar()
        {
            RightToolBarWnd bar = Start();
            Click(bar, "ToolBar/TogStep");
            Engine.Frame();
            var wnd = UI.FindWnd<LabInfoExpandWnd>();
            // Placed under the toolbar's steps root, as Equipment and Data are under theirs.
            Assert.Same(bar.transform.Find("ToolBar/StepsWndRoot"), wnd.transform.parent);
            Assert.Equal("实验步骤", Find(wnd, "Title").GetComponent<Text>().text);
            // The steps show no tab row.
            Assert.False(Find(wnd, "Labels").activeSelf);
            LabInfoExpandItem item = wnd.GetComponentsInChildren<LabInfoExpandItem>().Single();
            Transform content = item.transform.Find("Content");
            Text pageNum = Find(item, "PageNum").GetComponent<Text>();
            Button next = Find(item, "BtnNext").GetComponent<Button>(), pre = Find(item, "BtnPre").GetComponent<Button>();

            // The first page holds one image and one text, in the order of the lab data.
            Assert.Equal(2, content.childCount);
            var image = content.GetChild(0).GetComponent<LabImageContentItem>();
            Assert.Equal(400, image.ImageContent.sprite.rect.width);
            // The size comes from transform2D: 200x100, not the image's own 400x200.
            Assert.Equal(new Vector2(200, 100), ((RectTransform)image.transform).sizeDelta);
            Assert.Equal("UI/GeometryDefault", image.ImageContent.material.shader.name);
            MeshRenderer[] lines = content.GetChild(1).GetComponentsInChildren<MeshRenderer>();
            // The 3D text is broken into lines, one MeshRenderer each.
            Assert.Equal(new[] { "第一步：连", "接电路" }, lines.Select(l => l.name));
            // Stencil 1 keeps the 3D text inside the page's mask.
            Assert.All(lines, l => Assert.Equal(1, l.material.GetInt("_Stencil")));
            // The page's 400 high content area holds both; the scroll content takes it at the item's scale of 1.2.
            Assert.Equal(400, item.ContentHeight, 3);
            Assert.Equal(480, ((RectTransform)wnd.transform.Find("Scroll View/Viewport/Content")).sizeDelta.y, 3);
            Assert.Equal("1/2", Plain(pageNum));
            Assert.False(pre.interactable);

            Pointer.Click(next.gameObject);
            Engine.Frame();
            Assert.Equal("2/2", Plain(pageNum));
            // The second page hides the first page's content.
            Assert.False(content.GetChild(0).gameObject.activeSelf);
            Assert.False(next.interactable);
            Pointer.Click(pre.gameObject);
            Engine.Frame();
            // Going back to the first page shows the same two children again, not new copies.
            Assert.Equal(2, content.childCount);

            Click(wnd, "BtnClose");
            Assert.False(Find(bar, "ToolBar/TogStep").GetComponent<Toggle>().isOn);
            Engine.Frame();
            Assert.Null(UI.FindWnd<LabInfoExpandWnd>());
        }

        [Fact]
        public void PointsToggleShowsATabAKeyPointSectionLeavingOutEquipmentAndSupplies()
        {
            RightToolBarWnd bar = Start();
            Click(bar, "ToolBar/TogStep");
            // Turning on the key points after the steps swaps the panel under the toolbar.
            Click(bar, "ToolBar/TogPoint");
            Engine.Frame();
            var wnd = UI.FindWnd<LabInfoExpandWnd>();
            Assert.Same(bar.transform.Find("ToolBar/TestPointWndRoot"), wnd.transform.parent);
            Assert.Equal("考点数据", Find(wnd, "Title").GetComponent<Text>().text);
            LabExpandLabelItem[] tabs = wnd.GetComponentsInChildren<LabExpandLabelItem>();
            // Entries without content, here equipment and supplies, get no tab.
            Assert.Equal(new[] { "实验目的", "注意事项" }, tabs.Select(t => t.GetComponentInChildren<Text>().text));
            // The last shown tab has no line after it, though the supplies entry came last.
            Assert.True(Find(tabs[0], "Line").activeSelf);
            Assert.False(Find(tabs[1], "Line").activeSelf);
            // The first tab's content is shown on opening.
            Assert.Equal("测电阻", wnd.GetComponentsInChildren<LabInfoExpandItem>().Single().GetComponentInChildren<MeshRenderer>().name);

            Click(tabs[1], "Btn");
            Assert.Equal("先断电", wnd.GetComponentsInChildren<LabInfoExpandItem>().Single().GetComponentInChildren<MeshRenderer>().name);
            Assert.Contains("playbackmode001008003", NDDataHelper.Events);
        }

        [Fact]
        public void DataToggleShowsTheDataPanelWhoseCloseTurnsItOff()
        {
            RightToolBarWnd bar = Start();
            Toggle data = Find(bar, "ToolBar/TogData").GetComponent<Toggle>();
            GameObject panel = Find(bar, "ToolBar/ExperimentalDataRoot/DataPanel");
            Pointer.Click(data.gameObject);
            Engine.Frame();
            Assert.True(panel.activeInHierarchy);
            Assert.Equal("实验数据", Find(panel.GetComponent<ExperimentalData>(), "ExperimentalData/TopPanel/Text").GetComponent<Text>().text);
            // The label of a turned-on toggle turns yellow: (255, 244, 126).
            Assert.Equal(new Color(1, 244f / 255, 126f / 255, 1), Find(bar, "ToolBar/TogData/Label").GetComponent<Text>().color);

            Click(panel.GetComponent<ExperimentalData>(), "ExperimentalData/TopPanel/BtnClose");
            Assert.False(data.isOn);
            Assert.False(panel.activeInHierarchy);
            // Turning off also hides the label's backing.
            Assert.False(Find(bar, "ToolBar/TogData/LabelBack").activeSelf);
            Assert.Contains("playbackmode001008004001", NDDataHelper.Events);
        }

        [Fact]
        public void FlipButtonMirrorsThePanelsAndBack()
        {
            RightToolBarWnd bar = Start();
            var flip = UI.FindWnd<FlipWnd>();
            var diagram = UI.FindWnd<LabDiagramWnd>();
            var barRect = (RectTransform)bar.transform;
            Vector2 titlePos = ((RectTransform)diagram.titleTxt.transform.parent).anchoredPosition;
            Click(bar, "ToolBar/TogPoint");
            var points = UI.FindWnd<LabInfoExpandWnd>();
            // A bottom bar laid out across the left three quarters of the screen.
            var bottomRect = (RectTransform)UI.FindWnd<BottomToolBarWnd>().transform;
            bottomRect.anchorMax = new Vector2(0.75f, 0);
            bottomRect.anchorMin = Vector2.zero;

            Pointer.Click(flip.gameObject);
            Assert.True(VLabEditor.Instance.Mirror);
            Assert.Equal(new Vector2(0, 0.5f), barRect.anchorMin);
            // Mirroring moves the bottom bar from the left three quarters to the right: 0 to 0.75
            // becomes 0.25 to 1.
            Assert.Equal((new Vector2(0.25f, 0), new Vector2(1, 0)), (bottomRect.anchorMin, bottomRect.anchorMax));
            Assert.Equal(new Vector2(1, 0.5f), ((RectTransform)diagram.transform).anchorMin);
            Assert.Same(flip.sprNormalMirror, flip.GetComponent<Image>().sprite);
            // The background is flipped by a negative x scale, not by another image.
            Assert.Equal(new Vector3(-1, 1, 1), bar.transform.Find("ToolBar/BackGround").localScale);
            // The open key points follow the toolbar to its mirrored side.
            Assert.Same(bar.transform.Find("ToolBar/TestPointWndRootMirror"), points.transform.parent);
            Assert.False(Find(bar, "ToolBar/TestPointWndRoot").activeSelf);
            // The diagram title moves with the mirrored layout and returns to its place
            // afterwards.
            Assert.NotEqual(titlePos, ((RectTransform)diagram.titleTxt.transform.parent).anchoredPosition);
            Assert.Contains("playbackmode001008005", NDDataHelper.Events);

            // A panel opened while mirrored opens on the mirrored side.
            Click(bar, "ToolBar/TogStep");
            Assert.Same(bar.transform.Find("ToolBar/StepsWndRootMirror"), UI.FindWnd<LabInfoExpandWnd>().transform.parent);

            // A second click undoes every change, and the open steps panel goes back under the
            // unmirrored root.
            Pointer.Click(flip.gameObject);
            Assert.False(VLabEditor.Instance.Mirror);
            Assert.Equal(new Vector2(1, 0.5f), barRect.anchorMin);
            Assert.Equal((Vector2.zero, new Vector2(0.75f, 0)), (bottomRect.anchorMin, bottomRect.anchorMax));
            Assert.Same(flip.sprNormal, flip.GetComponent<Image>().sprite);
            Assert.Same(bar.transform.Find("ToolBar/StepsWndRoot"), UI.FindWnd<LabInfoExpandWnd>().transform.parent);
            Assert.Equal(titlePos, ((RectTransform)diagram.titleTxt.transform.parent).anchoredPosition);
        }

        [Fact]
        public void TitleLayerFillsTheScreenAndShowsThePauseBanner()
        {
            Start();
            var title = UI.FindWnd<LabTitleWnd>();
            // The title layer takes the whole screen size.
            Assert.Equal(new Vector2(Screen.width, Screen.height), ((RectTransform)title.transform).rect.size);
            Assert.False(title.PauseImg.gameObject.activeSelf);
            title.IsHidePauseImg(true);
            Assert.Equal("暂停中", title.PauseImg.GetComponentInChildren<Text>().text);
            Assert.True(title.PauseImg.gameObject.activeInHierarchy);
            title.IsHidePauseImg(false);
            Assert.False(title.PauseImg.gameObject.activeSelf);
        }

        /// <summary>The steps list that the toolbar's steps toggle shows for a lab in the newer form.</summary>
        static StepsWnd StepsList(RightToolBarWnd bar)
        {
            Click(bar, "ToolBar/TogStep");
            // The list is taken from under the toolbar, since it stays there after it has been
            // hidden.
            return bar.GetComponentInChildren<StepsWnd>();
        }

        [Fact]
        public void StepsToggleOfANewerLabListsItsStepsAndARowExpandsToTheLayoutOfItsImageShape()
        {
            RightToolBarWnd bar = Start(oldForm: false);
            StepsWnd list = StepsList(bar);
            Assert.Same(bar.transform.Find("ToolBar/StepsWndRoot"), list.transform.parent);
            // A lab in the newer form does not use the older expand window.
            Assert.Null(UI.FindWnd<LabInfoExpandWnd>());
            Assert.Equal(new[] { "连接电路", "闭合开关", "记录数据" }, list.listItem.Select(i => i.txtTitle.text));
            Assert.Equal("把电池、开关和灯泡串联", list.listItem[0].txtContent.text);
            // The last row has no separator line.
            Assert.False(list.listItem[2].line.gameObject.activeSelf);

            Pointer.Click(list.listItem[0].btnExpand.gameObject);
            var wnd = UI.FindWnd<StepsExpandWnd>();
            Engine.Frame();
            // A wide image gives style1, a tall one style2 and no image style3.
            Assert.True(wnd.style1.gameObject.activeSelf);
            Assert.False(wnd.style2.gameObject.activeSelf || wnd.style3.gameObject.activeSelf);
            Assert.Equal("步骤1 连接电路", wnd.style1.txtStepTitle.text);
            Assert.Equal("把电池、开关和灯泡串联", wnd.style1.txtStepContent.text);
            Assert.True(wnd.style1.img.enabled);
            Assert.Equal(400, wnd.style1.img.sprite.rect.width);
            Assert.Equal(3, wnd.style1.listItem.Count);
            StepsExpandWndItem first = wnd.style1.listItem[0];
            Assert.True(first.btnStepSelectSmall.gameObject.activeSelf);
            // The selected step's badge uses the number sprite at index 1 for step 1.
            Assert.Same(first.sprNumbers[1], first.imgNumberSelectSmall.sprite);
            Assert.Equal("闭合开关", wnd.style1.listItem[1].txtBtnStepSmall.text);
            Assert.False(wnd.style1.listItem[2].imgLine.gameObject.activeSelf);

            Pointer.Click(wnd.style1.listItem[1].btnStepSmall.gameObject);
            Assert.True(wnd.style2.gameObject.activeSelf);
            Assert.False(wnd.style1.gameObject.activeSelf);
            Assert.Equal("2", wnd.style2.txtStepNumber.text);
            Assert.Equal("闭合开关", wnd.style2.txtStepTitle1.text);
            Assert.True(wnd.style2.listItem[1].btnStepSelectSmall.gameObject.activeSelf);

            Pointer.Click(wnd.style2.listItem[2].btnStepSmall.gameObject);
            Assert.True(wnd.style3.gameObject.activeSelf);
            Assert.Equal("步骤3 记录数据", wnd.style3.txtStepTitle.text);

            Engine.Frame();
            // The frame before the close lets the window finish opening.
            Pointer.Click(wnd.style3.btnClose.gameObject);
            Assert.Null(UI.FindWnd<StepsExpandWnd>());

            // Its close button turns the toggle off, which hides the list; turning it on shows the list again.
            Click(list, "Title/BtnClose");
            Assert.False(Find(bar, "ToolBar/TogStep").GetComponent<Toggle>().isOn);
            Assert.False(list.gameObject.activeSelf);
            // Turning the toggle on again shows the same list, not a new one with more rows.
            Assert.Same(list, StepsList(bar));
            Assert.True(list.gameObject.activeSelf);
            Assert.Equal(3, list.listItem.Count);
        }

        [Fact]
        public void ExpandedStepOpenedAgainInTheMirroredLayoutStaysMirrored()
        {
            RightToolBarWnd bar = Start(oldForm: false);
            Pointer.Click(UI.FindWnd<FlipWnd>().gameObject);
            StepsWnd list = StepsList(bar);
            Assert.Same(bar.transform.Find("ToolBar/StepsWndRootMirror"), list.transform.parent);
            Pointer.Click(list.listItem[0].btnExpand.gameObject);
            var wnd = UI.FindWnd<StepsExpandWnd>();
            var tallList = (RectTransform)wnd.style2.transform.Find("List");
            // In the mirrored layout the list of the tall style anchors to the right.
            Assert.Equal(new Vector2(1, 0.5f), tallList.anchorMin);

            // Another row's expand button opens the same window again.
            Pointer.Click(list.listItem[1].btnExpand.gameObject);
            Assert.Same(wnd, UI.FindWnd<StepsExpandWnd>());
            Assert.True(wnd.style2.gameObject.activeSelf);
            Assert.Equal(new Vector2(1, 0.5f), tallList.anchorMin);
            // Mirrored, the list sits 20 in from the right; unmirrored, 20 in from the left.
            Assert.Equal(new Vector2(-20, 0), tallList.anchoredPosition);

            wnd.SetMirror(false);
            Assert.Equal(new Vector2(0, 0.5f), tallList.anchorMin);
            Assert.Equal(new Vector2(20, 0), tallList.anchoredPosition);
        }

        [Fact]
        public void PointsToggleOfANewerLabListsItsKeyPointsAndOneExpandsToTheLayoutOfItsImage()
        {
            RightToolBarWnd bar = Start(oldForm: false);
            Click(bar, "ToolBar/TogPoint");
            Engine.Frame();
            var list = UI.FindWnd<TestPointWnd>();
            Assert.Same(bar.transform.Find("ToolBar/TestPointWndRoot"), list.transform.parent);
            // The key point with neither text nor image is left out.
            TestPointItem[] rows = list.listItem.ToArray();
            // The key point with neither text nor image is left out.
            Assert.Equal(new[] { "欧姆定律", "电阻的测量方法" }, rows.Select(r => Find(r, "Title/Text").GetComponent<Text>().text));
            // Several contents are joined with line breaks.
            Assert.Equal("伏安法\n电桥法", Find(rows[1], "Content").GetComponent<Text>().text);
            Assert.False(Find(rows[1], "Line").activeSelf);

            Click(rows[0], "Title/BtnExpand");
            var wnd = UI.FindWnd<TestPointExpandWnd>();
            Engine.Frame();
            Assert.True(wnd.style1.gameObject.activeSelf);
            Assert.Equal("欧姆定律", wnd.style1.txtStepTitle.text);
            Assert.Equal(400, wnd.style1.img.sprite.rect.width);
            Assert.True(wnd.style1.listItem[0].btnStepSelectSmall.gameObject.activeSelf);

            // A key point without images (null in the data) takes the layout without an image.
            Pointer.Click(wnd.style1.listItem[1].btnStepSmall.gameObject);
            Assert.True(wnd.style3.gameObject.activeSelf);
            Assert.Equal("电阻的测量方法", wnd.style3.txtStepTitle.text);
            Assert.Equal("伏安法\n电桥法", wnd.style3.txtStepContent.text);
            // Expanding the same row from the list keeps the layout without an image.
            Click(rows[1], "Title/BtnExpand");
            Assert.True(wnd.style3.gameObject.activeSelf);

            Click(list, "Title/BtnClose");
            Assert.Null(UI.FindWnd<TestPointWnd>());
            Assert.False(Find(bar, "ToolBar/TogPoint").GetComponent<Toggle>().isOn);
            // Closing the list closes the window and turns its toggle off.
            Assert.Contains("playbackmode001008003001", NDDataHelper.Events);
        }

        [Fact]
        public void KeyPointWhoseImageIsMissingLeavesNoRoomOfTheImageBefore()
        {
            RightToolBarWnd bar = Start(oldForm: false, lab: Lab.Replace("{ \"title\": \"空的考点\" }",
                "{ \"title\": \"高图\", \"images\": [ \"img/tall.png\" ] }, { \"title\": \"缺图\", \"images\": [ \"img/missing.png\" ] }"));
            Click(bar, "ToolBar/TogPoint");
            Engine.Frame();
            Click(UI.FindWnd<TestPointWnd>().listItem[1], "Title/BtnExpand");
            var wnd = UI.FindWnd<TestPointExpandWnd>();
            var picture = (RectTransform)wnd.style2.img.transform.parent.parent;
            Assert.True(wnd.style2.gameObject.activeSelf);
            // The tall image's frame takes its 300 height.
            Assert.Equal(300, picture.sizeDelta.y);

            Pointer.Click(wnd.style2.listItem[2].btnStepSmall.gameObject);
            Assert.True(wnd.style2.gameObject.activeSelf);
            Assert.Equal("缺图", wnd.style2.txtStepTitle1.text);
            // A missing image leaves a zero height, not the 300 of the image before.
            Assert.Equal(0, picture.sizeDelta.y);
        }

        [Fact]
        public void TitleBarNamesTheLabAndDrivesTheWindow()
        {
            var bar = Object.Instantiate(Resources.Load<GameObject>("UI/UITitlebar")).GetComponent<UITitlebar>();
            Text title = bar.transform.Find("Title").GetComponent<Text>();
            // The title bar keeps its text until the UI message "Open" arrives.
            string before = title.text;
            Start("光学实验");
            Assert.Equal(before, title.text);
            VLabMsgUtil.SendMsgUI("Open", null);
            Assert.Equal("光学实验", title.text);

            Pointer.Click(bar._btnMaxSize.gameObject);
            Assert.Equal(WStyle.MAXSIZE, Win32Frame.Style);
            Assert.False(bar._btnMaxSize.gameObject.activeSelf);
            Pointer.Click(bar._btnNormal.gameObject);
            Assert.Equal(WStyle.NORMAL, Win32Frame.Style);
            Assert.True(bar._btnMaxSize.gameObject.activeSelf);
            Pointer.Click(bar._btnMiniSize.gameObject);
            Assert.Equal(WStyle.MINISIZE, Win32Frame.Style);

            Pointer.Click(bar._btnClose.gameObject);
            // The close button asks to quit only on the next frame; the screen resolution is saved
            // then.
            Assert.False(Engine.QuitRequested);
            Engine.Frame();
            Assert.True(Engine.QuitRequested);
            Assert.Equal(Screen.width + "x" + Screen.height, PlayerPrefs.GetString("ScreenResolution"));
        }

        [Fact]
        public void RelatedPanelsAskForTheirSwitchAndTheLabGoalFoldsToTheCornerAndBack()
        {
            var actions = new System.Collections.Generic.List<object>();
            // A null receiver still registers for the UI message.
            RalvoRo.LabEvent.MsgReceiverExtent.RegisterMsgUI(null, "LabWndAction", (name, data) => actions.Add(data));
            var related = UI.OpenWnd<LabRelatedWnd>();
            related.SetTitle("相关实验");
            Assert.Equal("相关实验", related.TitleTxt.text);
            Pointer.Click(related.BtnMinMax.gameObject);
            Pointer.Click(related.BtnClose.gameObject);
            Pointer.Click(UI.OpenWnd<LabRelateMinWnd>().BtnClose.gameObject);
            // Each button sends its action once, in the order clicked.
            Assert.Equal(new object[] { "LabRelatedWndToMin", "LabRelatedWndClose", "LabRelateMinWndToMax" }, actions);

            var goal = UI.OpenWnd<LabIntention>();
            Pointer.Click(goal.BtnClose.gameObject);
            // After 8 frames the goal panel is still moving toward the corner.
            Engine.Frame(8);
            Assert.InRange(goal.transform.localPosition.x, -785, -1);
            Engine.Frame(10);
            // After 18 frames it rests in the corner at (-785, -4), scaled to 0.3 by 0.4, with its
            // button turned half a turn.
            Assert.True(new Vector3(-785, -4, 0) == goal.transform.localPosition);
            Assert.True(new Vector3(0.3f, 0.4f, 1) == goal.transform.localScale);
            Assert.Equal(180, Mathf.Abs(goal.BtnClose.transform.localEulerAngles.z), 3);

            Pointer.Click(goal.BtnClose.gameObject);
            // The way back takes the same 18 frames and restores the position and scale.
            Engine.Frame(18);
            Assert.True(Vector3.zero == goal.transform.localPosition);
            Assert.True(Vector3.one == goal.transform.localScale);
        }

        [Fact]
        public void ImagesTintAndGrowWhileHovered()
        {
            GameObject go = View(". : RectTransform Image ImgItemControl LabImageSetSize");
            var tint = go.GetComponent<ImgItemControl>();
            Image image = go.GetComponent<Image>();
            tint.SetImg(image);
            Assert.Equal(ResourcesManager.Instance.ColorValue("PlayerNormalColor"), image.color);
            Pointer.Enter(go);
            Assert.Equal(ResourcesManager.Instance.ColorValue("PlayerHoverColor"), image.color);
            // Hovering grows the image to 1.1 times its size.
            Assert.True(new Vector3(1.1f, 1.1f, 1.1f) == go.transform.localScale);
            Pointer.Click(go);
            // A click restores the scale while the pointer is still over the image; leaving
            // restores the colour.
            Assert.True(Vector3.one == go.transform.localScale);
            Pointer.Exit(go);
            Assert.Equal(ResourcesManager.Instance.ColorValue("PlayerNormalColor"), image.color);
        }
    }
}
