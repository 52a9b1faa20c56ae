/*
 * Lab objects are built through the Lua-facing object manager from JSON, and their parameter rows
 * and the arc slider window are loaded and driven with simulated clicks and drags. Each test
 * checks both what a row sends and what ParaDataManager holds afterwards. A static counter gives
 * every object a unique guid, and the constructor destroys all lab objects before each test, so
 * stored parameters do not carry over. The arc slider tests place two vessels relative to the main
 * lab camera, then check the handle, fill, reported amounts and the count window.
 */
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
using VLabObjectMgr;
using Xunit;

namespace VLab.Tests
{
    /// <summary>Lab objects' windows: parameter rows, pour slider.</summary>
    public class Issue8LabObjectTests : UnityTest
    {
        /// <summary>
        /// Shared by every test in the class and only ever incremented, so guids stay unique even
        /// though objects are destroyed between tests: the first call to MakeObject yields "I8_1".
        /// </summary>
        static int s_Objects;

        /// <summary>
        /// xUnit builds a new instance for each fact, so this runs before every test: LitJson is
        /// set up before MakeObject parses JSON, and objects left by earlier tests are removed.
        /// </summary>
        public Issue8LabObjectTests()
        {
            U3DUtil.InitLitJson();
            VLabObjectMgrForLua.Instance.DestroyAllLabObject();
        }

        /// <summary>A lab object made by the Lua runtime from its JSON; gives its entity id.</summary>
        static string MakeObject(string json)
        {
            // The pre-increment means the counter's new value is used; the same guid is passed as
            // the object's guid and as its third argument.
            string guid = "I8_" + (++s_Objects);
            // 101 is the same type that Element writes into LabObjectType.
            VLabObjectMgrForLua.Instance.CreateLabObject(guid, 101, guid, JsonMapper.ToObject(json), false);
            // Parameters are stored under this entity id, not the guid, so Para and the rows'
            // edits must use the returned value.
            return MonoSingleton<LabObjectIdManager>.Instance.GetEntityId(guid);
        }

        /// <summary>
        /// valueParas is spliced between the brackets as raw JSON, so it must be a comma-separated
        /// list of objects; an empty string gives an empty ValueParas array.
        /// </summary>
        static string Element(string valueParas)
        {
            return "{ \"ObjName\": \"电阻\", \"LabObjectParameter\": { \"LabObjectName\": \"电阻\", \"LabObjectType\": \"101\", \"ValueParas\": [" + valueParas + "] } }";
        }

        /// <summary>
        /// The RectTransform makes the object usable as a UI parent; it is not placed under any
        /// canvas.
        /// </summary>
        static GameObject Go(string name) => new GameObject(name).AddComponent<RectTransform>().gameObject;

        /// <summary>A row filled as the parameter panel fills it: its edits go to the store with the id in slot 0.</summary>
        static T Row<T>(string view, string id, ValuePara para, List<string[]> sent) where T : LabElementSetBaseItem
        {
            // Each row gets a fresh "Content" parent, so rows from different calls do not share a
            // container.
            T row = UI.LoadUIItem<T>(view, Go("Content").transform);
            row.InitItem(para);
            // The row's array is copied before slot 0 is overwritten, because the same array is
            // then handed to the store. The recorded copies therefore keep the row's own empty
            // slot 0, which is why the tests expect "" there.
            row.ValueChange = p =>
            {
                sent.Add((string[])p.Clone());
                p[0] = id;
                ParaDataManager.Instance.SetParam(p);
            };
            // One frame runs before the row is returned, so its toggles and spinners are in place
            // before a test clicks them.
            Engine.Frame();
            return row;
        }

        /// <summary>
        /// Returns the stored object itself, so a later read sees whatever the store holds at that
        /// moment.
        /// </summary>
        static ValuePara Para(string id, int index) => ParaDataManager.Instance.GetParams(id).ValueParas[index];

        [Fact]
        public void CompositeRowUsesTheDecimalSpinnerOfItsFirstPart()
        {
            string unit = "{ \"ParaType\": 12, \"ParaKey\": \"unit\", \"TypeValue\": [\"Ω\", \"kΩ\"], \"DisplayValue\": \"Ω\" }";
            // A composite (ParaType 8) whose first part is a decimal (ParaType 10) at 2.5 with
            // step 0.5, max 10 and format "0.0", and whose second part is the two-option unit.
            string id = MakeObject(Element(
                "{ \"ParaType\": 8, \"ParaKey\": \"C\", \"ParaName\": \"电容\", \"Editable\": true, \"DisplayValue\": [ { \"ParaType\": 10, \"ParaKey\": \"v\", \"DisplayValue\": 2.5, \"StepValue\": 0.5, \"MaxValue\": 10, \"FormatValue\": \"0.0\" }, " + unit + " ] }"));
            var sent = new List<string[]>();
            var floatRow = Row<LabElementSetCompositItemV2>("LabObjSetCompositItemV2", id, Para(id, 0), sent);

            // The decimal part finds its spinner under SpinnerGroup too.
            Assert.True(floatRow.transform.Find("SpinnerGroup/SpinnerFloat").gameObject.activeSelf);
            Assert.False(floatRow.transform.Find("SpinnerGroup/SpinnerInteger").gameObject.activeSelf);

            // One press of plus adds one step: 2.5 + 0.5 = 3.0, formatted with "0.0" as "3.0".
            Pointer.Click(floatRow.transform.Find("SpinnerGroup/SpinnerFloat/BtnPlus").gameObject);
            Toggle kilo = floatRow.transform.Find("Toggles").GetComponentsInChildren<Toggle>()[1];
            Pointer.Click(kilo.gameObject);

            // Each entry is slot 0, the composite key, the part key, then the value as text.
            Assert.Equal(new[] { "", "C", "v", "3.0" }, sent[0]);
            Assert.Equal(new[] { "", "C", "unit", "kΩ" }, sent.Last());
            var parts = ((CompositeValuePara)Para(id, 0)).DisplayValue;
            Assert.Equal((3f, "kΩ"), (((FloatValuePara)parts[0]).DisplayValue, ((RadioValuePara)parts[1]).DisplayValue));
        }

        [Fact]
        public void ChoiceRowsStoreTheChoiceAndAreFilledAgainWithoutStaleToggles()
        {
            // A check parameter (ParaType 6) with three options and "a" picked, and a radio
            // parameter (ParaType 5) with two options and "x" picked.
            string id = MakeObject(Element(
                "{ \"ParaType\": 6, \"ParaKey\": \"M\", \"ParaName\": \"模式\", \"TypeValue\": [\"a\", \"b\", \"c\"], \"DisplayValue\": [\"a\"] }, "
                + "{ \"ParaType\": 5, \"ParaKey\": \"T\", \"ParaName\": \"类型\", \"TypeValue\": [\"x\", \"y\"], \"DisplayValue\": \"x\" }"));
            var sent = new List<string[]>();
            // This reference is kept so the test can check later that the store changes this same
            // object rather than replacing it.
            var shown = (CheckValuePara)Para(id, 0);
            var check = Row<LabElementSetCheckboxItem>("LabObjSetCheckboxItemV2", id, shown, sent);
            var radio = Row<LabElementSetRadioItem>("LabObjSetRadioItemV2", id, Para(id, 1), sent);
            Toggle[] Options(Component row) => row.transform.Find("Toggles").GetComponentsInChildren<Toggle>();

            // Picking the second option sends the key followed by the whole selection, not only
            // the added item.
            Pointer.Click(Options(check)[1].gameObject);
            Assert.Equal(new[] { "", "M", "a", "b" }, sent.Single());
            Assert.Equal(new[] { "a", "b" }, ((CheckValuePara)Para(id, 0)).DisplayValue);
            Assert.Equal(new[] { "a", "b" }, shown.DisplayValue);

            // Both rows are filled a second time from the store. The toggle counts and states
            // below show that the first fill's toggles are not left behind: three check toggles
            // with "a" and "b" on, and two radio toggles.
            check.InitItem(Para(id, 0));
            radio.InitItem(Para(id, 1));
            Engine.Frame();
            Assert.Equal(new[] { true, true, false }, Options(check).Select(t => t.isOn));
            Assert.Equal(2, Options(radio).Length);

            // A radio row sends a single value after its key.
            Pointer.Click(Options(radio)[1].gameObject);
            Assert.Equal(new[] { "", "T", "y" }, sent.Last());
            Assert.Equal("y", ((RadioValuePara)Para(id, 1)).DisplayValue);
        }

        /// <summary>The pouring vessel in front of the scene camera, the receiving one beside it.</summary>
        static (GameObject pour, GameObject accept) Vessels()
        {
            Camera main = LabCameraMgr.Instance.GetCamera(LabCameraType.Main).CameraObject;
            var pour = new GameObject("Beaker");
            // The pouring vessel is three units straight ahead of the main camera; the receiving
            // one is one unit to the camera's right of it.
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
            // Every amount the slider reports is recorded, so the tests can check both how many
            // there were and the last one.
            slider.valueChangeEnvent += amounts.Add;
            RectTransform back = (RectTransform)slider.transform.Find("Back");
            Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f);
            // The pouring vessel is straight ahead of the camera, so it projects to the screen
            // centre, and Back's anchored position is just the fixed offset (55, 15).
            Assert.Equal((55f, 15f), ((float)System.Math.Round(back.anchoredPosition.x, 2), (float)System.Math.Round(back.anchoredPosition.y, 2)));

            // A click level with the arc's centre is halfway along it.
            Input.MoveMouse(centre + new Vector3(55, 15));
            Pointer.Click(back.Find("hover").gameObject);
            // Exactly one amount, 0.5, is reported for the click; the hover fill matches it, and
            // the handle sits at x 8.
            Assert.Equal(0.5f, amounts.Single(), 3);
            Assert.Equal(0.5f, back.Find("hover").GetComponent<Image>().fillAmount, 3);
            Assert.Equal(8f, ((RectTransform)back.Find("Handle")).anchoredPosition.x, 2);

            // Dragged up to the arc's top end: the whole amount.
            GameObject handle = back.Find("Handle").gameObject;
            Input.MoveMouse(handle.transform.position);
            // A drag of 200 pixels upward in 4 steps ends at the arc's top end, so both the last
            // reported amount and SliderValue are 1.
            Pointer.Drag(handle, new Vector2(0, 200), 4);
            Assert.Equal(1f, amounts.Last(), 3);
            Assert.Equal(1f, slider.SliderValue, 3);

            // With a single liquid entry, the count window shows it in the "sigle" text with an
            // "ml" suffix.
            VlabArcType.Instance.ChangeArcSlider("Pour", new List<VlabArcData> { new VlabArcData { objType = ObjType.Liquid, count = 12.5f } });
            var count = UI.FindWnd<ArcSliderCountWnd>();
            Assert.Equal("12.5 ml", count.transform.Find("sigle/text").GetComponent<Text>().text);
            VlabArcType.Instance.ChangeArcSlider("Pour", new List<VlabArcData>
            {
                new VlabArcData { objType = ObjType.Solid, count = 3 },
                new VlabArcData { objType = ObjType.Liquid, count = 20 }
            });
            // With two entries, the "mutil" texts are used: the liquid goes to text1 and the solid
            // to text2, although the solid is listed first, and the solid is shown with two spaces
            // before "g".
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
            // Reopening gives back the same instance. The hover fill then starts at 0, although
            // SliderValue was set to 0.8 before the close.
            Assert.Same(slider, UI.OpenWnd<ArcSliderWnd>());
            slider.ReSetPoint(pour, accept);
            Assert.Equal(0f, slider.transform.Find("Back/hover").GetComponent<Image>().fillAmount);

            VlabArcType.Instance.ChangeArcSlider("Pour", new List<VlabArcData> { new VlabArcData { objType = ObjType.Solid, count = 4 } });
            Assert.Equal("4  g", UI.FindWnd<ArcSliderCountWnd>().transform.Find("sigle/text").GetComponent<Text>().text);

            Camera main = LabCameraMgr.Instance.GetCamera(LabCameraType.Main).CameraObject;
            // Moving the camera changes where the pouring vessel projects, and Back follows it:
            // its x is the vessel's screen x relative to the centre, plus 55.
            FreeCameraController.Instance.MoveToElement(accept.transform, 3);
            Vector3 screen = main.WorldToScreenPoint(pour.transform.position);
            Vector2 back = ((RectTransform)slider.transform.Find("Back")).anchoredPosition;
            Assert.Equal(screen.x - Screen.width / 2f + 55, back.x, 2);
        }
    }
}
