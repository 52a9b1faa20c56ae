using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using LabModel_2_0_0;
using RalvoRo;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace VLab.Tests
{
    /// <summary>The diagram, expanded-step, step-content, lab-goal, title and title-bar panels with a lab loaded.</summary>
    public class Issue6PanelTests : UnityTest
    {
        const string Lab = """
        {
          "oldStepData": { "Title": "实验步骤", "ContentDataList": [
            [ { "type": 1, "ContentText": "img/wide.png", "transform2D": { "x": 10, "y": -20, "width": 200, "height": 100 } },
              { "type": 0, "ContentText": "第一步：连接电路", "transform2D": { "x": 10, "y": -130, "width": 100, "height": 60 } } ],
            [ { "type": 1, "ContentText": "img/missing.png", "transform2D": { "x": 0, "y": 0, "width": 50, "height": 50 } } ] ] },
          "listSceneModel": [ {
            "stepsDataModel": { "listStepData": [
              { "title": "连接电路", "content": "把电池、开关和灯泡串联", "image": "img/wide.png" },
              { "title": "闭合开关", "content": "观察灯泡", "image": "img/tall.png" },
              { "title": "记录数据", "content": "记下电流" } ] },
            "teachInfoModel": { "diagramInfo": { "images": [ "img/wide.png", "img/tiny.png", "img/tall.png", "img/missing.png" ] } }
          } ]
        }
        """;

        static VLabUIComponent UI => VLabUIComponent.Instance;

        public Issue6PanelTests()
        {
            U3DUtil.InitLitJson();
        }

        /// <summary>Writes and opens a lab file of the main data and three images: wide 400x200, tall 150x300, tiny 80x40.</summary>
        static void LoadLab(string name)
        {
            string path = Path.Combine(TempDir(), name + LabConstants.LabFileSuffix);
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                Entry(zip, LabConstants.LabDataName + LabConstants.LabConfigSuffix, System.Text.Encoding.UTF8.GetBytes(Lab));
                Entry(zip, "img/wide.png", Png(400, 200));
                Entry(zip, "img/tall.png", Png(150, 300));
                Entry(zip, "img/tiny.png", Png(80, 40));
            }
            Assert.True(RaldeDor.UnPackageLabZip(path));
            RaldeDor.LoadLabDataFormMainFile();
        }

        static void Entry(ZipArchive zip, string name, byte[] bytes)
        {
            using (Stream s = zip.CreateEntry(name).Open())
            {
                s.Write(bytes, 0, bytes.Length);
            }
        }

        static string Plain(Text text) => Regex.Replace(text.text, "<[^>]+>", "");

        [Fact]
        public void DiagramShowsTheLabNameAndPagesTheShownImagesToTheEnds()
        {
            LoadLab("电路实验");
            var diagram = UI.OpenWnd<LabDiagramWnd>();
            Assert.False(diagram.gameObject.activeSelf);
            diagram.Load();

            Assert.True(diagram.gameObject.activeSelf);
            Assert.Equal("电路实验  ", diagram.titleTxt.text);
            Assert.Equal(28, diagram.titleTxt.fontSize);
            // The tiny and the missing image are left out; the wide one fills 340 wide at its ratio.
            Assert.Equal("1 / 2", Plain(diagram.pageNum));
            Assert.Equal(new Vector2(340, 170), diagram.imgRect.rect.size);
            Assert.Equal(diagram.imgRect.rect.size, diagram.DiagramImg.rectTransform.rect.size);
            Assert.False(diagram.btnPrePage.interactable);

            Pointer.Click(diagram.btnNextPage.gameObject);
            Assert.Equal("2 / 2", Plain(diagram.pageNum));
            Assert.Equal(300, diagram.DiagramImg.sprite.rect.height);
            Assert.Equal(310, diagram.imgRect.rect.height);
            Assert.False(diagram.btnNextPage.interactable);
            Pointer.Click(diagram.btnNextPage.gameObject);
            Assert.Equal("2 / 2", Plain(diagram.pageNum));

            Pointer.Click(diagram.btnPrePage.gameObject);
            Assert.Equal("1 / 2", Plain(diagram.pageNum));
            Pointer.Click(diagram.btnPrePage.gameObject);
            Assert.Equal("1 / 2", Plain(diagram.pageNum));
        }

        [Fact]
        public void DiagramTurnsOnePageASwipeAndHidesOnFullScreen()
        {
            LoadLab("电路实验");
            var diagram = UI.OpenWnd<LabDiagramWnd>();
            diagram.Load();
            Engine.Frame();
            var bg = (RectTransform)diagram.imgRect.parent;

            Input.MoveMouse(bg.position);
            Engine.Frame();
            Input.Press(KeyCode.Mouse0);
            Pointer.Down(bg.gameObject);
            Input.MoveMouse(bg.position + new Vector3(-30, 0, 0));
            Engine.Frame();
            Assert.Equal("2 / 2", Plain(diagram.pageNum));
            Input.MoveMouse(bg.position + new Vector3(30, 0, 0));
            Engine.Frame();
            Assert.Equal("2 / 2", Plain(diagram.pageNum));
            Input.Release(KeyCode.Mouse0);

            Input.Press(KeyCode.Mouse0);
            Pointer.Down(bg.gameObject);
            Input.MoveMouse(bg.position + new Vector3(60, 0, 0));
            Engine.Frame();
            Assert.Equal("1 / 2", Plain(diagram.pageNum));
            Input.Release(KeyCode.Mouse0);

            VLabMsgUtil.SendMsgUI("PickFullSceen", false);
            Assert.False(diagram.gameObject.activeSelf);
            VLabMsgUtil.SendMsgUI("PickFullSceen", true);
            Assert.True(diagram.gameObject.activeSelf);
        }

        [Fact]
        public void ExpandedStepPicksItsLayoutByImageShapeAndRowsSwitchTheStep()
        {
            LoadLab("电路实验");
            List<StepData> steps = LabModelInstance.Instance.sceneModelInstance.stepsDataModelInstance.data.listStepData;
            var wnd = UI.OpenWnd<StepsExpandWnd>(null);
            wnd.UpdateData(steps, 0);
            Engine.Frame();

            Assert.True(wnd.style1.gameObject.activeSelf);
            Assert.False(wnd.style2.gameObject.activeSelf || wnd.style3.gameObject.activeSelf);
            Assert.Equal("步骤1 连接电路", wnd.style1.txtStepTitle.text);
            Assert.Equal("把电池、开关和灯泡串联", wnd.style1.txtStepContent.text);
            Assert.True(wnd.style1.img.enabled);
            Assert.Equal(400, wnd.style1.img.sprite.rect.width);
            Assert.Equal(3, wnd.style1.listItem.Count);
            StepsExpandWndItem first = wnd.style1.listItem[0];
            Assert.True(first.btnStepSelectSmall.gameObject.activeSelf);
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
            Pointer.Click(wnd.style3.btnClose.gameObject);
            Assert.Null(UI.FindWnd<StepsExpandWnd>());
        }

        [Fact]
        public void ExpandedStepStaysMirroredWhenReopenedAndMirrorsItsHiddenLayouts()
        {
            LoadLab("电路实验");
            List<StepData> steps = LabModelInstance.Instance.sceneModelInstance.stepsDataModelInstance.data.listStepData;
            var wnd = UI.OpenWnd<StepsExpandWnd>(null);
            wnd.UpdateData(steps, 0);
            wnd.SetMirror(true);
            var tallList = (RectTransform)wnd.style2.transform.Find("List");

            // A row's expand button opens the window again and mirrors it again.
            Assert.Same(wnd, UI.OpenWnd<StepsExpandWnd>(null));
            wnd.UpdateData(steps, 1);
            wnd.SetMirror(true);
            Assert.Equal(new Vector2(1, 0.5f), tallList.anchorMin);
            Assert.Equal(new Vector2(-20, 0), tallList.anchoredPosition);

            wnd.SetMirror(false);
            Assert.Equal(new Vector2(0, 0.5f), tallList.anchorMin);
            Assert.Equal(new Vector2(20, 0), tallList.anchoredPosition);
        }

        const string ContentItemView = """
        . : RectTransform LabInfoExpandItem
        Content : RectTransform
        BtnPre : RectTransform Image Button
        BtnNext : RectTransform Image Button
        PageNum : RectTransform Text
        . : LabInfoExpandItem._btnPre = #BtnPre
        . : LabInfoExpandItem._btnNext = #BtnNext
        . : LabInfoExpandItem.pageNum = #PageNum
        . : LabInfoExpandItem.contentTrans = #Content
        """;

        [Fact]
        public void StepContentPagesItsImagesAnd3DTextsFromTheOldData()
        {
            LoadLab("电路实验");
            var item = View(ContentItemView).GetComponent<LabInfoExpandItem>();
            item.Init(OldLabDataAccessor.GetOldStepData());
            Transform content = item.transform.Find("Content");
            Button next = item.transform.Find("BtnNext").GetComponent<Button>();
            Button pre = item.transform.Find("BtnPre").GetComponent<Button>();

            Assert.Equal(2, content.childCount);
            var image = content.GetChild(0).GetComponent<LabImageContentItem>();
            Assert.Equal(400, image.ImageContent.sprite.rect.width);
            Assert.Equal(new Vector2(200, 100), ((RectTransform)image.transform).sizeDelta);
            Assert.Equal("UI/GeometryDefault", image.ImageContent.material.shader.name);
            MeshRenderer[] lines = content.GetChild(1).GetComponent<LabTxt3DContentItem>().GetComponentsInChildren<MeshRenderer>();
            Assert.Equal(new[] { "第一步：连", "接电路" }, lines.Select(l => l.name));
            Assert.All(lines, l => Assert.Equal(1, l.material.GetInt("_Stencil")));
            // From the content's top down to the text's bottom.
            Assert.Equal(190, item.ContentHeight, 3);
            Assert.Equal("1/2", Plain(item.transform.Find("PageNum").GetComponent<Text>()));
            Assert.False(pre.interactable);

            Pointer.Click(next.gameObject);
            Engine.Frame();
            Assert.Equal("2/2", Plain(item.transform.Find("PageNum").GetComponent<Text>()));
            Assert.Equal(1, content.childCount);
            Assert.False(content.GetChild(0).gameObject.activeSelf);
            Assert.False(next.interactable);
            Pointer.Click(pre.gameObject);
            Engine.Frame();
            Assert.Equal(2, content.childCount);
        }

        [Fact]
        public void LabGoalFoldsToTheCornerAndBack()
        {
            var goal = UI.OpenWnd<LabIntention>();
            Pointer.Click(goal.BtnClose.gameObject);
            Engine.Frame(8);
            Assert.InRange(goal.transform.localPosition.x, -785, -1);
            Engine.Frame(10);
            Assert.True(new Vector3(-785, -4, 0) == goal.transform.localPosition);
            Assert.True(new Vector3(0.3f, 0.4f, 1) == goal.transform.localScale);
            Assert.Equal(180, Mathf.Abs(goal.BtnClose.transform.localEulerAngles.z), 3);

            Pointer.Click(goal.BtnClose.gameObject);
            Engine.Frame(18);
            Assert.True(Vector3.zero == goal.transform.localPosition);
            Assert.True(Vector3.one == goal.transform.localScale);
        }

        [Fact]
        public void TitleBarNamesTheLabAndDrivesTheWindow()
        {
            LoadLab("电路实验");
            var bar = Object.Instantiate(Resources.Load<GameObject>("UI/UITitlebar")).GetComponent<UITitlebar>();
            Text title = bar.transform.Find("Title").GetComponent<Text>();
            Assert.Equal("电路实验", title.text);
            LoadLab("光学实验");
            Assert.Equal("电路实验", title.text);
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
            Assert.False(Engine.QuitRequested);
            Engine.Frame();
            Assert.True(Engine.QuitRequested);
            Assert.Equal(Screen.width + "x" + Screen.height, PlayerPrefs.GetString("ScreenResolution"));
        }

        [Fact]
        public void ImageGrowsWhileHovered()
        {
            var image = View(". : RectTransform Image LabImageSetSize").GetComponent<LabImageSetSize>();
            Pointer.Enter(image.gameObject);
            Assert.True(new Vector3(1.1f, 1.1f, 1.1f) == image.transform.localScale);
            Pointer.Click(image.gameObject);
            Assert.True(Vector3.one == image.transform.localScale);
            Pointer.Enter(image.gameObject);
            Pointer.Exit(image.gameObject);
            Assert.True(Vector3.one == image.transform.localScale);
        }

        [Fact]
        public void TitleLayerFillsTheScreen()
        {
            var title = UI.OpenWnd<LabTitleWnd>();
            Assert.Equal(new Vector2(Screen.width, Screen.height), ((RectTransform)title.transform).rect.size);
        }
    }
}
