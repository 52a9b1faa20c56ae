using System.Collections.Generic;
using System.Linq;
using LitJson;
using RalvoRo;
using RalvoRo.LabFramework;
using RalvoRo.UI;
using RalvoRo.VLabDataManager;
using RalvoRo.VlabArcType;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VLabGeneralAbility;
using VLabObjectMgr;
using Xunit;

namespace VLab.Tests
{
    /// <summary>Lab objects' windows: parameter rows, pour slider, name tooltips, wire numbers, tile clicks.</summary>
    public class Issue8LabObjectTests : UnityTest
    {
        static int s_Objects;

        static VLabUIComponent UI => VLabUIComponent.Instance;

        public Issue8LabObjectTests()
        {
            U3DUtil.InitLitJson();
            VLabObjectMgrForLua.Instance.DestroyAllLabObject();
        }

        /// <summary>A lab object made by the Lua runtime from its JSON; gives its entity id.</summary>
        static string MakeObject(string json)
        {
            string guid = "I8_" + (++s_Objects);
            VLabObjectMgrForLua.Instance.CreateLabObject(guid, 101, guid, JsonMapper.ToObject(json), false);
            return MonoSingleton<LabObjectIdManager>.Instance.GetEntityId(guid);
        }

        static string Element(string valueParas)
        {
            return "{ \"ObjName\": \"电阻\", \"LabObjectParameter\": { \"LabObjectName\": \"电阻\", \"LabObjectType\": \"101\", \"ValueParas\": [" + valueParas + "] } }";
        }

        static GameObject Go(string name) => new GameObject(name).AddComponent<RectTransform>().gameObject;

        /// <summary>A row filled as the parameter panel fills it: its edits go to the store with the id in slot 0.</summary>
        static T Row<T>(string view, string id, ValuePara para, List<string[]> sent) where T : LabElementSetBaseItem
        {
            T row = UI.LoadUIItem<T>(view, Go("Content").transform);
            row.InitItem(para);
            row.ValueChange = p =>
            {
                sent.Add((string[])p.Clone());
                p[0] = id;
                ParaDataManager.Instance.SetParam(p);
            };
            Engine.Frame();
            return row;
        }

        static ValuePara Para(string id, int index) => ParaDataManager.Instance.GetParams(id).ValueParas[index];

        [Fact]
        public void IntegerRowStepsItsValueAndSendsEachChangeOnceAfterARefresh()
        {
            string id = MakeObject(Element("{ \"ParaType\": 1, \"ParaKey\": \"N\", \"ParaName\": \"匝数\", \"ParaUnit\": \"圈\", \"Editable\": true, \"DisplayValue\": 3, \"StepValue\": 1, \"MinValue\": 0, \"MaxValue\": 5 }"));
            var sent = new List<string[]>();
            var row = Row<LabElementSetIntegerItemV2>("LabObjSetIntegerItemV2", id, Para(id, 0), sent);
            Assert.Equal("匝数：", row.Name);
            GameObject plus = row.transform.Find("Spinner/BtnPlus").gameObject;

            Pointer.Click(plus);
            Assert.Equal(new[] { "", "N", "4" }, sent.Single());
            Assert.Equal(4, ((IntValuePara)Para(id, 0)).DisplayValue);

            // The panel fills the row again from the store on "ElementParamsUpdate": one change is still sent once.
            row.InitItem(Para(id, 0));
            Pointer.Click(plus);
            Assert.Equal(2, sent.Count);
            Assert.Equal(5, ((IntValuePara)Para(id, 0)).DisplayValue);
            Assert.False(plus.GetComponent<Button>().interactable);
            Assert.Equal("5", row.transform.Find("Spinner").GetComponent<UIWidgets.Spinner>().text);
        }

        [Fact]
        public void CompositeRowUsesTheSpinnerOfItsFirstPartWithinItsRange()
        {
            string unit = "{ \"ParaType\": 12, \"ParaKey\": \"unit\", \"TypeValue\": [\"Ω\", \"kΩ\"], \"DisplayValue\": \"Ω\" }";
            string id = MakeObject(Element(
                "{ \"ParaType\": 8, \"ParaKey\": \"R\", \"ParaName\": \"电阻\", \"Editable\": true, \"DisplayValue\": [ { \"ParaType\": 9, \"ParaKey\": \"v\", \"DisplayValue\": 150, \"StepValue\": 10, \"MinValue\": 0, \"MaxValue\": 200 }, " + unit + " ] }, "
                + "{ \"ParaType\": 8, \"ParaKey\": \"C\", \"ParaName\": \"电容\", \"Editable\": true, \"DisplayValue\": [ { \"ParaType\": 10, \"ParaKey\": \"v\", \"DisplayValue\": 2.5, \"StepValue\": 0.5, \"MaxValue\": 10, \"FormatValue\": \"0.0\" }, " + unit + " ] }"));
            var sent = new List<string[]>();
            var intRow = Row<LabElementSetCompositItemV2>("LabObjSetCompositItemV2", id, Para(id, 0), sent);
            var floatRow = Row<LabElementSetCompositItemV2>("LabObjSetCompositItemV2", id, Para(id, 1), sent);

            // The whole value takes the part's range before its value, so 150 is not clamped to the spinner's 100.
            Assert.Equal(150, intRow.transform.Find("SpinnerGroup/SpinnerInteger").GetComponent<UIWidgets.Spinner>().Value);
            Assert.False(intRow.transform.Find("SpinnerGroup/SpinnerFloat").gameObject.activeSelf);
            // The decimal part finds its spinner under SpinnerGroup too.
            Assert.True(floatRow.transform.Find("SpinnerGroup/SpinnerFloat").gameObject.activeSelf);
            Assert.False(floatRow.transform.Find("SpinnerGroup/SpinnerInteger").gameObject.activeSelf);

            Pointer.Click(floatRow.transform.Find("SpinnerGroup/SpinnerFloat/BtnPlus").gameObject);
            Toggle kilo = floatRow.transform.Find("Toggles").GetComponentsInChildren<Toggle>()[1];
            Pointer.Click(kilo.gameObject);

            Assert.Equal(new[] { "", "C", "v", "3.0" }, sent[0]);
            Assert.Equal(new[] { "", "C", "unit", "kΩ" }, sent.Last());
            var parts = ((CompositeValuePara)Para(id, 1)).DisplayValue;
            Assert.Equal((3f, "kΩ"), (((FloatValuePara)parts[0]).DisplayValue, ((RadioValuePara)parts[1]).DisplayValue));
        }

        [Fact]
        public void ChoiceRowsStoreTheChoiceAndAreFilledAgainWithoutStaleToggles()
        {
            string id = MakeObject(Element(
                "{ \"ParaType\": 6, \"ParaKey\": \"M\", \"ParaName\": \"模式\", \"TypeValue\": [\"a\", \"b\", \"c\"], \"DisplayValue\": [\"a\"] }, "
                + "{ \"ParaType\": 5, \"ParaKey\": \"T\", \"ParaName\": \"类型\", \"TypeValue\": [\"x\", \"y\"], \"DisplayValue\": \"x\" }"));
            var sent = new List<string[]>();
            var shown = (CheckValuePara)Para(id, 0);
            var check = Row<LabElementSetCheckboxItem>("LabObjSetCheckboxItemV2", id, shown, sent);
            var radio = Row<LabElementSetRadioItem>("LabObjSetRadioItemV2", id, Para(id, 1), sent);
            Toggle[] Options(Component row) => row.transform.Find("Toggles").GetComponentsInChildren<Toggle>();

            Pointer.Click(Options(check)[1].gameObject);
            Assert.Equal(new[] { "", "M", "a", "b" }, sent.Single());
            Assert.Equal(new[] { "a", "b" }, ((CheckValuePara)Para(id, 0)).DisplayValue);
            Assert.Equal(new[] { "a", "b" }, shown.DisplayValue);

            check.InitItem(Para(id, 0));
            radio.InitItem(Para(id, 1));
            Engine.Frame();
            Assert.Equal(new[] { true, true, false }, Options(check).Select(t => t.isOn));
            Assert.Equal(2, Options(radio).Length);

            Pointer.Click(Options(radio)[1].gameObject);
            Assert.Equal(new[] { "", "T", "y" }, sent.Last());
            Assert.Equal("y", ((RadioValuePara)Para(id, 1)).DisplayValue);
        }

        /// <summary>The pouring vessel in front of the scene camera, the receiving one beside it.</summary>
        static (GameObject pour, GameObject accept) Vessels()
        {
            Camera main = LabCameraMgr.Instance.GetCamera(LabCameraType.Main).CameraObject;
            var pour = new GameObject("Beaker");
            pour.transform.position = main.transform.position + main.transform.forward * 3;
            var accept = new GameObject("Flask");
            accept.transform.position = pour.transform.position + main.transform.right;
            return (pour, accept);
        }

        [Fact]
        public void ArcHandleSetsAnAmountAndTheReceiverShowsThePour()
        {
            var (pour, accept) = Vessels();
            var slider = UI.OpenWnd<ArcSliderWnd>();
            slider.ReSetPoint(pour, accept);
            var amounts = new List<float>();
            slider.valueChangeEnvent += amounts.Add;
            RectTransform back = (RectTransform)slider.transform.Find("Back");
            Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f);
            Assert.Equal((55f, 15f), ((float)System.Math.Round(back.anchoredPosition.x, 2), (float)System.Math.Round(back.anchoredPosition.y, 2)));

            // A click level with the arc's centre is halfway along it.
            Input.MoveMouse(centre + new Vector3(55, 15));
            Pointer.Click(back.Find("hover").gameObject);
            Assert.Equal(0.5f, amounts.Single(), 3);
            Assert.Equal(0.5f, back.Find("hover").GetComponent<Image>().fillAmount, 3);
            Assert.Equal(8f, ((RectTransform)back.Find("Handle")).anchoredPosition.x, 2);

            // Dragged up to the arc's top end: the whole amount.
            GameObject handle = back.Find("Handle").gameObject;
            Input.MoveMouse(handle.transform.position);
            Pointer.Drag(handle, new Vector2(0, 200), 4);
            Assert.Equal(1f, amounts.Last(), 3);
            Assert.Equal(1f, slider.SliderValue, 3);

            VlabArcType.Instance.ChangeArcSlider("Pour", new List<VlabArcData> { new VlabArcData { objType = ObjType.Liquid, count = 12.5f } });
            var count = UI.FindWnd<ArcSliderCountWnd>();
            Assert.Equal("12.5 ml", count.transform.Find("sigle/text").GetComponent<Text>().text);
            VlabArcType.Instance.ChangeArcSlider("Pour", new List<VlabArcData>
            {
                new VlabArcData { objType = ObjType.Solid, count = 3 },
                new VlabArcData { objType = ObjType.Liquid, count = 20 }
            });
            Assert.Equal(("20 ml", "3  g"), (count.transform.Find("mutil/text1").GetComponent<Text>().text, count.transform.Find("mutil/text2").GetComponent<Text>().text));
            Assert.False(count.transform.Find("sigle").gameObject.activeSelf);
        }

        [Fact]
        public void ReopenedArcSliderStartsEmptyAndStillHearsThePourAndTheCamera()
        {
            var (pour, accept) = Vessels();
            var slider = UI.OpenWnd<ArcSliderWnd>();
            slider.ReSetPoint(pour, accept);
            slider.SliderValue = 0.8f;
            slider.CloseWnd();
            Assert.Same(slider, UI.OpenWnd<ArcSliderWnd>());
            slider.ReSetPoint(pour, accept);
            Assert.Equal(0f, slider.transform.Find("Back/hover").GetComponent<Image>().fillAmount);

            VlabArcType.Instance.ChangeArcSlider("Pour", new List<VlabArcData> { new VlabArcData { objType = ObjType.Solid, count = 4 } });
            Assert.Equal("4  g", UI.FindWnd<ArcSliderCountWnd>().transform.Find("sigle/text").GetComponent<Text>().text);

            Camera main = LabCameraMgr.Instance.GetCamera(LabCameraType.Main).CameraObject;
            FreeCameraController.Instance.MoveToElement(accept.transform, 3);
            Vector3 screen = main.WorldToScreenPoint(pour.transform.position);
            Vector2 back = ((RectTransform)slider.transform.Find("Back")).anchoredPosition;
            Assert.Equal(screen.x - Screen.width / 2f + 55, back.x, 2);
        }

        [Fact]
        public void LongNamesAreCutAndShownWholeOnHover()
        {
            GameObject item = Object.Instantiate(Resources.Load<GameObject>("UI/LabObjClickItemSpecialRight"), Go("Special").transform);
            var special = item.GetComponent<LabObjClickItemSpecial>();
            special.UpdateData("电流表量程切换");
            Text caption = item.transform.Find("Button/Text").GetComponent<Text>();
            Assert.Equal("电流表量程...", caption.text);
            Engine.Frame(2);

            Pointer.Enter(caption.gameObject);
            var tip = UI.FindWnd<LabObjShowNameItem>();
            Assert.Equal("电流表量程切换", tip.GetComponentInChildren<Text>().text);
            Pointer.Exit(caption.gameObject);
            Assert.Null(UI.FindWnd<LabObjShowNameItem>());

            special.UpdateData("修复");
            Engine.Frame(2);
            Assert.Equal("修复", caption.text);
            Assert.Null(caption.GetComponent<LabObjShowNameControl>());

            var btn = UI.OpenWnd<LabObjFuncSpecBtn>();
            btn.SetName("断开全部连接");
            btn.SetItemInteractable(false);
            Text label = btn.transform.Find("Text").GetComponent<Text>();
            Assert.Equal(StringHelper.CutString("断开全部连接", 5), label.text);
            Assert.Equal(ResourcesManager.Instance.ColorValue("LabObjFuncSpecBtnDisColor"), label.color);
            Assert.False(btn.GetComponent<Button>().interactable);
        }

        [Fact]
        public void WireNumberSitsOverTheWiresMidpoint()
        {
            string wire = MakeObject("{ }");
            GameObject go = LabObjectManager.Instance.GetLabObjGoByID(MonoSingleton<LabObjectIdManager>.Instance.GetGuid(wire));
            go.AddComponent<LineDraw>().GetComponent<LineRenderer>().SetPositions(new[] { new Vector3(-1, 1, 0), new Vector3(1, 1, 0), new Vector3(1, 3, 0) });
            Transform menu = Go("LabObjClick").transform;

            LineID label = UI.OpenWnd<LineID>();
            label.SetID(2, wire, menu);

            Assert.Equal("2", label.text.text);
            Assert.Same(menu, label.transform.parent);
            Vector3 mid = LabCameraMgr.Instance.GetCamera(LabCameraType.Main).CameraObject.WorldToScreenPoint(new Vector3(1, 1, 0));
            Assert.Equal(mid.x, label.transform.position.x, 2);
            Assert.Equal(mid.y, label.transform.position.y, 2);
        }

        [Fact]
        public void TileTellsAClickAfterTheIntervalAndADoubleClickAtOnce()
        {
            GameObject image = Go("Image");
            image.transform.SetParent(UI.GetWndGroupRoot(WndGroupType.UI), false);
            var clicks = new List<string>();
            ClickEventListener listener = ClickEventListener.Get(image);
            listener.SetClickEventHandler(g => clicks.Add("click"));
            listener.SetDoubleClickEventHandler(g => clicks.Add("double"));
            Input.MoveMouse(new Vector3(Screen.width / 2f, Screen.height / 2f));
            void Click()
            {
                Input.Press(KeyCode.Mouse0);
                Engine.Frame();
                Input.Release(KeyCode.Mouse0);
                Engine.Frame();
            }

            Click();
            Engine.Frame(10);
            Assert.Empty(clicks);
            Engine.Frame(5);
            Assert.Equal(new[] { "click" }, clicks);

            Click();
            Click();
            Engine.Frame(20);
            Assert.Equal(new[] { "click", "double" }, clicks);

            // A press that ends off the tile is no click.
            Input.Press(KeyCode.Mouse0);
            Engine.Frame();
            Input.MoveMouse(Vector3.zero);
            Input.Release(KeyCode.Mouse0);
            Engine.Frame(20);
            Assert.Equal(2, clicks.Count);
        }
    }
}
