/*
 * Drives the lab player end to end. Each test builds a lab from the JSON builders below, starts
 * the player on it, and then acts through simulated clicks, drags, key presses and engine
 * messages. It asserts on the windows it finds, on the parameters held by ParaDataManager, on the
 * live object JSON and on the calls recorded by VLabObjectMgrForLua. The builders share the static
 * s_Placed counter, which sets each object's table position, and Start must run before Eid, Json
 * or any window lookup can see the lab. Because the class is an IMsgSender, it can post Data and
 * UIEHS messages through this.SendMsgByChannel as if the engine had sent them.
 */
using System.Linq;
using LitJson;
using RalvoRo;
using RalvoRo.LabEvent;
using RalvoRo.UI;
using RalvoRo.VLabDataManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VLabObjectMgr;
using Xunit;

namespace VLab.Tests
{
    /// <summary>
    /// Lab objects' windows as the player opens them: the user's clicks on objects, wires and junctions of the
    /// bench, the engine's data messages, and the clicks in the menu, the parameter panel, the observe window and
    /// the dialogs.
    /// </summary>
    public class Issue8JobsTests : UnityTest, IMsgSender
    {
        /// <summary>The objects of a lab stand side by side on the table, in the order they are written.</summary>
        static int s_Placed;

        /// <summary>
        /// xUnit builds a fresh instance for every test, so resetting the static counter here gives
        /// each test the same layout: the first object written always starts at x = -1.2.
        /// </summary>
        public Issue8JobsTests()
        {
            s_Placed = 0;
        }

        /// <summary>
        /// Template element of type 101 that starts damaged (LabObjectState false) with a
        /// BrokenReason and is deletable. It has one integer parameter N at 3 with step 1 and range
        /// 0 to 5, a plain button Reset, and a switch Sw whose caption shows FalseName while
        /// ParaState is false. Its ObserveCamera path "Cam" is the child that gets the observe
        /// camera. Other tests derive variants by string Replace, so the replaced fragments must
        /// match this text exactly.
        /// </summary>
        const string Resistor = """
        { "ObjName": "电阻", "NeedReadingItem": true, "BrokenReason": "电流过大", "NumberText": "1",
          "LabObjectParameter": { "LabObjectName": "电阻", "LabObjectType": "101", "LabObjectState": false, "CanDelete": true,
            "ValueParas": [ { "ParaType": 1, "ParaKey": "N", "ParaName": "匝数", "ParaUnit": "圈", "Editable": true, "DisplayValue": 3, "StepValue": 1, "MinValue": 0, "MaxValue": 5 } ],
            "OperateParas": [ { "ParaType": 0, "ParaKey": "Reset", "CanOperate": true, "DisplayName": "复位" },
                              { "ParaType": 1, "ParaKey": "Sw", "CanOperate": true, "ParaState": false, "TrueName": "断开", "FalseName": "闭合" } ] },
          "ObserveCamera": { "Path": "Cam", "Size": 1, "Near": 0.1, "Far": 10, "IsCanObserve": true } }
        """;

        /// <summary>
        /// Wraps one object's own JSON in the equipment record the lab file expects, and places
        /// objects in the order they are built.
        /// </summary>
        static string Obj(string guid, int type, string json, bool isFixed = true)
        {
            // Trim().Substring(1) drops the object's opening brace so that Position becomes its
            // first member, so json must begin with '{' and hold at least one member. The x value
            // is 0.4 × s_Placed − 1.2 before the increment: the first object goes to -1.2 and the
            // second to about -0.8. Invariant formatting keeps the decimal point a dot under any
            // culture.
            json = System.FormattableString.Invariant($"{{ \"Position\": [{0.4 * s_Placed++ - 1.2}, 0.8, 0], ") + json.Trim().Substring(1);
            // commonJsonData is the object JSON serialized as a JSON string, not nested as an
            // object, so the player receives it as escaped text inside the record.
            return "{ \"isFixed\": " + (isFixed ? "true" : "false") + ", \"equipData\": { \"GUID\": \"" + guid + "\", \"itemData\": { \"labObjType\": " + type
                + " }, \"commonJsonData\": " + System.Text.Json.JsonSerializer.Serialize(json) + " } }";
        }

        /// <summary>
        /// Generic undamaged type-101 element. CanDelete appears only when asked for, and an
        /// optional single button operation with key "Op" carries the given caption. members is raw
        /// JSON placed ahead of ObjName, so when it is non-empty it must end with a comma and a
        /// space.
        /// </summary>
        static string Element(string guid, string name, string operation = null, string members = "", bool canDelete = false)
        {
            return Obj(guid, 101, "{ " + members + "\"ObjName\": \"" + name + "\", \"LabObjectParameter\": { \"LabObjectName\": \"" + name + "\", \"LabObjectType\": \"101\", \"LabObjectState\": true"
                + (canDelete ? ", \"CanDelete\": true" : "")
                + (operation == null ? "" : ", \"OperateParas\": [ { \"ParaType\": 0, \"ParaKey\": \"Op\", \"CanOperate\": true, \"DisplayName\": \"" + operation + "\" } ]") + " } }");
        }

        /// <summary>A deletable junction linked to the wires of these entity ids (the objects are numbered from 1 as written).</summary>
        static string Node(string guid, params string[] lines)
        {
            // Example: Node("N1", "1", "2") yields "LinkLines": ["1", "2"] inside the element,
            // which is built deletable.
            return Element(guid, "接线柱", null, "\"LinkLines\": [" + string.Join(", ", lines.Select(l => "\"" + l + "\"")) + "], ", true);
        }

        /// <summary>A wire whose ends, "Ends/0", "Ends/1"..., are linked to the nodes of these entity ids.</summary>
        static string Wire(string guid, params string[] nodes)
        {
            // Each node id is paired with an end by its index; Wire("W1", "2", "3") links Ends/0
            // to entity 2 and Ends/1 to entity 3.
            string leaps = string.Join(", ", nodes.Select((n, i) => "{ \"id\": \"" + n + "\", \"path\": \"Ends/" + i + "\" }"));
            // Type 120 matches the EleLine entry that Start registers in listLabObjZip.
            return Obj(guid, 120, "{ \"LineLeaps\": [" + leaps + "], \"ObjName\": \"导线\", \"LabObjectParameter\": { \"LabObjectName\": \"导线\", \"LabObjectType\": \"120\", \"LabObjectState\": true } }");
        }

        static string Lamp(string guid)
        {
            // Replace renames every occurrence of the resistor's name, and isFixed false makes the
            // lamp a loose object. The wrapper type is 103 while the inner LabObjectType stays
            // "101".
            return Obj(guid, 103, Resistor.Replace("电阻", "灯泡"), false);
        }

        /// <summary>Starts the player on a lab of these objects; gives the entity id of "O1".</summary>
        static string Start(params string[] objects)
        {
            // The settings switch on the observe window and the reading, number and damage
            // overlays that the tests later toggle through settingModelInstance. All objects go
            // into the first scene in the order passed.
            string lab = """
            { "settingModel": { "moKuai": "0", "xuanZhongGuanChaChuangKou": true, "xianShiDuShu": true, "xianShiXuHao": true, "xianShiSunHuai": true },
              "listLabObjZip": [ { "Name": "EleLine", "ID": 120 } ],
              "listSceneModel": [ { "listEquipObjectData": [
            """ + string.Join(",", objects) + "] } ] }";
            // The lab text is written together with an EleLine.json whose ID and Name match the
            // listLabObjZip entry for wires.
            Host.StartPresentationPlayer(WriteLab(lab, ("EleLine.json", System.Text.Encoding.UTF8.GetBytes("{ \"ID\": 120, \"Name\": \"EleLine\", \"LabObjName\": \"导线\" }"))));
            // Runs 30 frames before returning, so the objects, overlays and observe window already
            // exist when the test body looks them up.
            Engine.Frame(30);
            // Callers whose lab has no "O1" ignore this value.
            return Eid("O1");
        }

        /// <summary>
        /// The entity id is the form that appears in messages, in the recorded SetParam and
        /// HighlightLine calls, and in LinkLines and LineLeaps.
        /// </summary>
        static string Eid(string guid) => MonoSingleton<LabObjectIdManager>.Instance.GetEntityId(guid);

        /// <summary>
        /// Returns the live JsonData. The tests read it and also write into it to stand for the
        /// engine changing a value before ElementParamsUpdate is sent.
        /// </summary>
        static JsonData Json(string guid) => LabObjectManager.Instance.GetLabObjJsonDataByID(guid);

        /// <summary>
        /// The true argument includes inactive children, so an overlay whose object is hidden is
        /// still found.
        /// </summary>
        static T Overlay<T>() where T : Component => UI.GetWndGroupRoot(WndGroupType.World).GetComponentInChildren<T>(true);

        /// <summary>A click on the empty bench, and the frame after.</summary>
        static void ClickBlank()
        {
            // A screen point the tests treat as empty bench, far from the row of objects.
            ClickAt(new Vector3(1800, 1000));
            // The extra frame lets the menu, the panel and a loose tile close before the caller
            // asserts.
            Engine.Frame();
        }

        static LabObjClickItemSpecial Special(string caption)
        {
            // Single throws when no button, or more than one, bears the caption, so every lookup
            // also checks that the caption is unique.
            return UI.FindWnd<LabObjClick>().GetComponentsInChildren<LabObjClickItemSpecial>().Single(i => i.txtButton.text == caption);
        }

        static GameObject Normal(string name)
        {
            // The name is appended to the item prefix, e.g. "Big" gives
            // "LabObjClickItemNormalBig". A wrong name makes Find return null, and .gameObject
            // then throws.
            return UI.FindWnd<LabObjClick>().transform.Find("Right/Normal/Scroll View/Viewport/Content (1)/LabObjClickItemNormal" + name).gameObject;
        }

        [Fact]
        public void RightClickOpensTheMenuAndItsParameterPanelWhoseEditsGoToTheStore()
        {
            string id = Start(Obj("O1", 101, Resistor));
            // The reading overlay takes its text from this message and is shown, which the next
            // lines check before the menu opens.
            this.SendMsgByChannel(MsgChannel.Data, "LabObjectReadingValueChanged", new LabObjectReadingData { id = id, readingText = "3圈" });
            GameObject reading = Overlay<LabObjShowReadingItem>().transform.Find("Reading").gameObject;
            Assert.True(reading.activeInHierarchy);

            ClickObject("O1", KeyCode.Mouse1);
            Assert.NotNull(UI.FindWnd<LabObjClick>());
            // While the menu is open, the object's reading is hidden.
            Assert.False(reading.activeInHierarchy);
            // Resistor has exactly one value parameter, so exactly one row is expected, and its
            // name carries a full-width colon.
            var row = UI.FindWnd<LabObjEdit>().GetComponentsInChildren<LabElementSetBaseItem>().Single();
            Assert.Equal("匝数：", row.Name);
            var calls = VLabObjectMgrForLua.Instance.Calls;
            // Cleared so that only the calls made by the clicks below are counted.
            calls.Clear();
            Pointer.Click(row.transform.Find("Spinner/BtnPlus").gameObject);
            // 3 plus step 1 gives 4, within the maximum of 5. It is sent once to the engine and
            // also stored in ParaDataManager.
            Assert.Equal(new[] { "SetParam(" + id + ",N,4)" }, calls.Where(c => c.StartsWith("SetParam")));
            Assert.Equal(4, ((IntValuePara)ParaDataManager.Instance.GetParams(id).ValueParas[0]).DisplayValue);

            // The engine changes the value itself and tells it: the row shows it, and the next edit is sent once.
            Json("O1")["LabObjectParameter"]["ValueParas"][0]["DisplayValue"] = 1;
            this.SendMsgByChannel(MsgChannel.UIEHS, "ElementParamsUpdate", id);
            Assert.Equal(1, row.transform.Find("Spinner").GetComponent<UIWidgets.Spinner>().Value);
            Pointer.Click(row.transform.Find("Spinner/BtnPlus").gameObject);
            // From the engine's 1, one step gives 2. Skip(1).Single fails if this click sends
            // SetParam more than once.
            Assert.Equal("SetParam(" + id + ",N,2)", calls.Where(c => c.StartsWith("SetParam")).Skip(1).Single());

            // A click on empty bench closes both the menu and the panel, and the reading comes
            // back.
            ClickBlank();
            Assert.Null(UI.FindWnd<LabObjClick>());
            Assert.Null(UI.FindWnd<LabObjEdit>());
            Assert.True(reading.activeInHierarchy);
        }

        [Fact]
        public void PanelRowsKeepAReadOnlyChoiceSendAnEmptySelectionAndStepWithinTheSpinnersOwnRange()
        {
            // These four rows are inserted ahead of N, so ValueParas holds T, M, K, P, N at
            // indexes 0 to 4. T (radio) has no Editable flag, M is a check list, K is an integer
            // and P is a decimal shown with format "0.0". K and P have no MinValue or MaxValue.
            string paras = "{ \"ParaType\": 4, \"ParaKey\": \"T\", \"ParaName\": \"类型\", \"TypeValue\": [\"a\", \"b\"], \"DisplayValue\": \"a\" }, "
                + "{ \"ParaType\": 6, \"ParaKey\": \"M\", \"ParaName\": \"模式\", \"Editable\": true, \"TypeValue\": [\"x\", \"y\"], \"DisplayValue\": [\"x\"] }, "
                + "{ \"ParaType\": 1, \"ParaKey\": \"K\", \"ParaName\": \"圈数\", \"Editable\": true, \"DisplayValue\": 3, \"StepValue\": 1 }, "
                + "{ \"ParaType\": 2, \"ParaKey\": \"P\", \"ParaName\": \"比例\", \"Editable\": true, \"DisplayValue\": 0.5, \"StepValue\": 0.1, \"FormatValue\": \"0.0\" }, ";
            string id = Start(Obj("O1", 101, Resistor.Replace("\"ValueParas\": [", "\"ValueParas\": [" + paras)));
            ClickObject("O1", KeyCode.Mouse1);
            var rows = UI.FindWnd<LabObjEdit>().GetComponentsInChildren<LabElementSetBaseItem>();
            Transform Row(string name) => rows.Single(r => r.Name == name + "：").transform;
            var calls = VLabObjectMgrForLua.Instance.Calls;
            calls.Clear();

            // A parameter that is not editable keeps its choice.
            Pointer.Click(Row("类型").Find("Toggles").GetComponentsInChildren<Toggle>()[1].gameObject);
            Assert.Equal("a", ((RadioValuePara)ParaDataManager.Instance.GetParams(id).ValueParas[0]).DisplayValue);
            // The last choice switched off is sent too: none is left.
            Pointer.Click(Row("模式").Find("Toggles").GetComponentsInChildren<Toggle>()[0].gameObject);
            Assert.Empty(((CheckValuePara)ParaDataManager.Instance.GetParams(id).ValueParas[1]).DisplayValue);
            // Bounds left at zero: the spinners keep their own range, and so do their buttons.
            Pointer.Click(Row("圈数").Find("Spinner/BtnPlus").gameObject);
            Pointer.Click(Row("比例").Find("Spinner/BtnPlus").gameObject);
            // The whole call list is compared. The read-only radio T sends nothing, M is sent with
            // no value because its only choice was cleared, K goes from 3 to 4 and P from 0.5 to
            // 0.6.
            Assert.Equal(new[] { "SetParam(" + id + ",M)", "SetParam(" + id + ",K,4)", "SetParam(" + id + ",P,0.6)" }, calls);
        }

        [Fact]
        public void MenuWorksItsOperationsAndClosesAfterEach()
        {
            string id = Start(Obj("O1", 101, Resistor));
            ClickObject("O1");
            // Because the element is damaged, the repair caption comes first, then the operations
            // in their written order, with Sw showing its FalseName.
            Assert.Equal(new[] { "修复", "复位", "闭合" }, UI.FindWnd<LabObjClick>().GetComponentsInChildren<LabObjClickItemSpecial>().Select(i => i.txtButton.text));
            // Reset has no state, so it is sent as SetParam(id,Reset) with no value.
            Pointer.Click(Special("复位").btn.gameObject);
            Assert.Contains("SetParam(" + id + ",Reset)", VLabObjectMgrForLua.Instance.Calls);
            Assert.Null(UI.FindWnd<LabObjClick>());

            ClickObject("O1");
            Pointer.Click(Special("闭合").btn.gameObject);
            ClickObject("O1");
            // After the first switch click the caption has turned to TrueName; Special would throw
            // if the old caption were still shown.
            Pointer.Click(Special("断开").btn.gameObject);
            ClickObject("O1");
            Pointer.Click(Special("修复").btn.gameObject);
            // Repairing from the menu sets the stored LabObjectState to true.
            Assert.True(ParaDataManager.Instance.GetParams(id).LabObjectState);

            Transform view = FreeCameraController.Instance.transform;
            Vector3 before = view.position;
            ClickObject("O1");
            // Only one of Big and Small is active at a time. After Big moves the camera, Small
            // brings it back to exactly the earlier position.
            Assert.False(Normal("Small").activeSelf);
            Pointer.Click(Normal("Big").transform.Find("Button").gameObject);
            Assert.Null(UI.FindWnd<LabObjClick>());
            Assert.NotEqual(before, view.position);
            ClickObject("O1");
            Assert.False(Normal("Big").activeSelf);
            Pointer.Click(Normal("Small").transform.Find("Button").gameObject);
            Assert.Equal(before, view.position);

            ClickObject("O1");
            Pointer.Click(Normal("Delete").transform.Find("Button").gameObject);
            // One frame passes before the object is gone. Deleting it also closes the menu and
            // removes its reading overlay.
            Engine.Frame();
            Assert.Null(LabObjectManager.Instance.GetLabObjGoByID("O1"));
            Assert.Null(UI.FindWnd<LabObjClick>());
            Assert.Null(Overlay<LabObjShowReadingItem>());
        }

        [Fact]
        public void WireMenuBreaksAllLinksOrOneByTheButtonOverItsEnd()
        {
            // Objects are numbered 1 to 3 as written: W1's ends go to N1 and N2, and both nodes
            // link back to W1.
            Start(Wire("W1", "2", "3"), Node("N1", "1"), Node("N2", "1"));
            ClickObject("W1");
            Assert.Equal("断开连接", UI.FindWnd<LabObjClick>().GetComponentInChildren<LabObjClickItemSpecial>().txtButton.text);
            var ends = UI.FindWnd<LabObjClick>().GetComponentsInChildren<LineBreakBtnItem>();
            // The menu shows one break button per wire end.
            Assert.Equal(2, ends.Length);
            Pointer.Click(ends[0].gameObject);
            Assert.Null(UI.FindWnd<LabObjClick>());
            // The ends' buttons come from the last node to the first.
            Assert.Equal((1, Eid("N1")), (Json("W1")["LineLeaps"].Count, Json("W1")["LineLeaps"][0]["id"].ToString()));
            Assert.Equal(0, Json("N2")["LinkLines"].Count);

            ClickObject("W1");
            // The single special item, "断开连接", breaks every remaining link: the wire's leaps and
            // N1's LinkLines both go to zero.
            Pointer.Click(UI.FindWnd<LabObjClick>().GetComponentInChildren<LabObjClickItemSpecial>().btn.gameObject);
            Assert.Equal(0, Json("W1")["LineLeaps"].Count + Json("N1")["LinkLines"].Count);
        }

        [Fact]
        public void JunctionFanNumbersItsWiresAndBreaksTheOneClicked()
        {
            // W1 (1) and W2 (2) both start at N1 (3), then go to N2 (4) and N3 (5). N1 therefore
            // lists two wires.
            Start(Wire("W1", "3", "4"), Wire("W2", "3", "5"), Node("N1", "1", "2"), Node("N2", "1"), Node("N3", "2"));
            ClickObject("N1");
            var menu = UI.FindWnd<LabObjClick>();
            // The fan labels N1's wires 1 and 2 in the order of its LinkLines.
            Assert.Equal(new[] { "1", "2" }, menu.GetComponentsInChildren<LineID>().Select(l => l.text.text));
            var buttons = menu.GetComponentsInChildren<LinkBreakItem>();
            Assert.Equal(2, buttons.Length);

            // A hover highlights its wire and fades the other button; leaving undoes both, the number bold again.
            string text = buttons[1].text.text;
            Pointer.Enter(buttons[1].gameObject);
            // Hovering button 1 scales the other button to 0.9 and asks the engine to highlight
            // W2.
            Assert.Equal(new Vector3(0.9f, 0.9f, 0.9f), buttons[0].transform.localScale);
            Assert.Contains("HighlightLine(" + Eid("W2") + ",True)", VLabObjectMgrForLua.Instance.Calls);
            Pointer.Exit(buttons[1].gameObject);
            Assert.Equal(Vector3.one, buttons[0].transform.localScale);
            Assert.Equal(text, buttons[1].text.text);

            Pointer.Click(buttons[1].gameObject);
            Assert.Null(UI.FindWnd<LabObjClick>());
            // Clicking button 1 removes W2's id from N1, which leaves only W1.
            Assert.Equal(new[] { Eid("W1") }, JsonMapper.ToObject<string[]>(Json("N1")["LinkLines"].ToJson()));
        }

        [Fact]
        public void ObserveWindowShowsATileAnObjectPinsFocusesAndCloses()
        {
            // O1 and O3 are fixed by default, and both lamps are loose. fixedId is O1's entity id.
            string fixedId = Start(Obj("O1", 101, Resistor), Obj("O3", 101, Resistor), Lamp("L1"), Lamp("L2"));
            var wnd = UI.FindWnd<ObserveWnd>();
            // At start, only the fixed objects have tiles, in the order written.
            Assert.Equal(new[] { fixedId, Eid("O3") }, wnd.GetComponentsInChildren<ObserveItem>().Select(t => t.entityId));

            // A loose object's tile comes with its click, its camera at the object's observe node, and goes with a
            // click on empty space; the node stays.
            ClickObject("L1");
            Assert.Equal(3, wnd.GetComponentsInChildren<ObserveItem>().Length);
            Transform node = LabObjectManager.Instance.GetLabObjGoByID("L1").transform.Find("Cam");
            Assert.NotNull(node.GetComponent<Camera>());
            // The render texture is kept so that its release can be checked after the tile goes.
            Texture texture = node.GetComponent<Camera>().targetTexture;
            ClickBlank();
            Engine.Frame();
            // One frame after the blank click, the loose tile is gone. The camera component goes a
            // frame later, while the "Cam" node itself remains.
            Assert.Equal(2, wnd.GetComponentsInChildren<ObserveItem>().Length);
            Engine.Frame();
            Assert.True(node != null && node.GetComponent<Camera>() == null);
            // Unity's overloaded == reports null once the texture has been destroyed.
            Assert.True(texture == null);

            ClickObject("L1");
            ObserveItem tile = wnd.GetComponentsInChildren<ObserveItem>().Last();
            Pointer.Click(wnd.transform.Find("BtnExpand").gameObject);
            Pointer.Click(tile.transform.Find("Bottom/BtnGuDing").gameObject);
            // The tile is pinned with its BtnGuDing button after the window has been expanded.
            Assert.True(tile.IsFixed);
            ClickObject("L2");
            Assert.Equal(3, wnd.GetComponentsInChildren<ObserveItem>().Length);
            this.SendMsgByChannel(MsgChannel.Data, "IsCanObserveChange", new IsCanObserveChange { entityId = Eid("O3"), isCanObserve = false });
            // When O3 stops being observable, its tile is removed at once.
            Assert.Equal(2, wnd.GetComponentsInChildren<ObserveItem>().Length);
            Engine.Frame();

            // The tile's clicks count whatever the fixed time step: here physics steps half as often as the frames run.
            Time.fixedDeltaTime = 0.04f;
            Transform view = FreeCameraController.Instance.transform;
            Vector3 before = view.position;
            ClickAt(tile.transform.Find("Top/Image").position);
            Engine.Frame(20);
            // A single click on the tile image, followed by 20 frames, moves the camera toward the
            // object.
            Assert.NotEqual(before, view.position);

            // A double click: the observation mode of the object, the other windows hidden until it is left.
            ClickAt(tile.transform.Find("Top/Image").position);
            ClickAt(tile.transform.Find("Top/Image").position);
            // The lamp's name shows in the observation window, and the bottom toolbar stays hidden
            // until BtnExit is clicked.
            Assert.Equal("灯泡", UI.FindWnd<ObverseModeWnd>().transform.Find("Name").GetComponent<Text>().text);
            Assert.False(UI.FindWnd<BottomToolBarWnd>().gameObject.activeSelf);
            Pointer.Click(UI.FindWnd<ObverseModeWnd>().transform.Find("BtnExit").gameObject);
            Assert.Null(UI.FindWnd<ObverseModeWnd>());
            Assert.True(UI.FindWnd<BottomToolBarWnd>().gameObject.activeSelf);

            Pointer.Click(wnd.transform.Find("BtnExpand").gameObject);
            Engine.Frame(260);
            // After expand is clicked again and the frames run, the tile's Bottom bar is hidden
            // and BtnExpand shows.
            Assert.False(tile.transform.Find("Bottom").gameObject.activeSelf);
            Assert.True(wnd.transform.Find("BtnExpand").gameObject.activeSelf);

            // The session's first close only tells where the setting is.
            Pointer.Click(wnd.transform.Find("BtnExpand").gameObject);
            GameObject close = wnd.transform.Find("BackGround/BtnClose").gameObject;
            Pointer.Click(close);
            // The second click happens only when the first one left the window open, so the
            // assertions hold either way.
            if (UI.FindWnd<ObserveWnd>() != null)
            {
                Pointer.Click(close);
            }
            Assert.Null(UI.FindWnd<ObserveWnd>());
            // Closing the window also turns off the setting that opens it.
            Assert.False(LabModelInstance.Instance.settingModelInstance.XuanZhongGuanChaChuangKou);

            // Closed, it stays closed whether fixed equipment stops or starts being observable.
            this.SendMsgByChannel(MsgChannel.Data, "IsCanObserveChange", new IsCanObserveChange { entityId = fixedId, isCanObserve = false });
            Assert.Null(UI.FindWnd<ObserveWnd>());
            this.SendMsgByChannel(MsgChannel.Data, "IsCanObserveChange", new IsCanObserveChange { entityId = fixedId, isCanObserve = true });
            Assert.Null(UI.FindWnd<ObserveWnd>());
        }

        [Fact]
        public void OverlaysFollowTheSettingsAndTheEnginesMessages()
        {
            string id = Start(Obj("O1", 101, Resistor));
            Transform reading = Overlay<LabObjShowReadingItem>().transform;
            GameObject marker = Overlay<LabObjFixItem>().gameObject;
            this.SendMsgByChannel(MsgChannel.Data, "LabObjectReadingValueChanged", new LabObjectReadingData { id = id, readingText = "0.5A" });
            // The Number text comes from the object's NumberText "1", and the Reading text comes
            // from the message.
            Assert.Equal(("1", "0.5A"), (reading.Find("Number").GetComponent<Text>().text, reading.Find("Reading").GetComponent<Text>().text));
            // The damage marker shows because the Resistor template starts damaged and the damage
            // setting is on.
            Assert.True(reading.Find("Reading").gameObject.activeSelf && reading.Find("Number").gameObject.activeSelf && marker.activeSelf);

            // Dragged with the mouse, the object leaves its number and reading behind until it is put down
            // on the table where the pointer is.
            var to = new Vector3(1200, 300);
            PressObjectAndMove("O1", to);
            Assert.False(reading.Find("Reading").gameObject.activeSelf || reading.Find("Number").gameObject.activeSelf);
            Input.Release(KeyCode.Mouse0);
            Engine.Frame();
            Assert.True(reading.Find("Reading").gameObject.activeSelf && reading.Find("Number").gameObject.activeSelf);
            Transform moved = LabObjectManager.Instance.GetLabObjGoByID("O1").transform;
            // Once released, the object lies within half a pixel of the release point on screen,
            // at height 0 to three decimals.
            Assert.InRange(Vector2.Distance(Camera.main.WorldToScreenPoint(moved.position), to), 0, 0.5f);
            Assert.Equal(0, moved.position.y, 3);

            var settings = LabModelInstance.Instance.settingModelInstance;
            settings.XianShiDuShu = false;
            settings.XianShiXuHao = false;
            settings.XianShiSunHuai = false;
            // Setting the three flags hides all three overlays at once, with no frame in between.
            Assert.False(reading.Find("Reading").gameObject.activeSelf || reading.Find("Number").gameObject.activeSelf || marker.activeSelf);
            settings.XianShiSunHuai = true;
            Assert.True(marker.activeSelf);
            this.SendMsgByChannel(MsgChannel.Data, "LabObjectStateChanged", new LabObjectBoolData { id = id, isTrue = true });
            // A state change to true, meaning repaired, hides the marker even while its setting is
            // on.
            Assert.False(marker.activeSelf);

            this.SendMsgByChannel(MsgChannel.Data, "CameraViewState", new LabObjectBoolData { id = id, isTrue = true });
            Assert.False(UI.FindWnd<BottomToolBarWnd>().gameObject.activeSelf);
            // Observation mode hides the bottom toolbar but leaves the reading overlay in the
            // hierarchy, and it names the object in its window.
            Assert.True(reading.gameObject.activeInHierarchy);
            Assert.Equal("电阻", UI.FindWnd<ObverseModeWnd>().transform.Find("Name").GetComponent<Text>().text);
            this.SendMsgByChannel(MsgChannel.Data, "CameraViewState", new LabObjectBoolData { id = id, isTrue = false });
            Assert.True(UI.FindWnd<BottomToolBarWnd>().gameObject.activeSelf);
            Assert.Null(UI.FindWnd<ObverseModeWnd>());
        }

        [Fact]
        public void JunctionDraggedTakesItsWireEndAndDeleteSparesAnUndeletableObject()
        {
            // N1 (3) and N2 (4) both link to W1 (5), whose Ends/0 goes to N1. The lamp is built
            // without CanDelete.
            Start(Obj("O1", 101, Resistor), Element("L1", "灯泡"), Node("N1", "5"), Node("N2", "5"), Wire("W1", "3", "4"));
            PressObjectAndMove("N1", new Vector3(700, 300));
            Input.Release(KeyCode.Mouse0);
            Engine.Frame();
            // After the drag, W1's first end sits on N1's new position to within 0.001.
            Assert.InRange(Vector3.Distance(LabObjectManager.Instance.GetLabObjGoByID("N1").transform.position, LabObjectManager.Instance.GetLabObjGoByID("W1").transform.Find("Ends/0").position), 0, 0.001f);

            // The lamp's data does not let it be deleted; a junction clicked last is the one deleted.
            void PressDelete()
            {
                Input.Press(KeyCode.Delete);
                Engine.Frame();
                Input.Release(KeyCode.Delete);
                Engine.Frame();
            }
            ClickObject("L1");
            PressDelete();
            Assert.NotNull(LabObjectManager.Instance.GetLabObjGoByID("L1"));
            ClickObject("O1");
            ClickObject("N2");
            PressDelete();
            Assert.Null(LabObjectManager.Instance.GetLabObjGoByID("N2"));
            // O1 is deletable too, yet only N2, the last object clicked, is removed.
            Assert.NotNull(LabObjectManager.Instance.GetLabObjGoByID("O1"));
        }

        [Fact]
        public void DamageMarkerOpensTheDialogWhoseFixRepairsTheElement()
        {
            // Both elements are damaged, but O2 has no BrokenReason. id is O1's.
            string id = Start(Obj("O1", 101, Resistor), Obj("O2", 101, Resistor.Replace("\"BrokenReason\": \"电流过大\", ", "")));
            // The first marker under the World root is O1's, and [1] further down is O2's.
            GameObject marker = Overlay<LabObjFixItem>().gameObject;
            ClickObject("O1");
            Pointer.Click(marker);
            // Clicking the marker closes the menu and opens the dialog with the break reason in
            // its text.
            Assert.Null(UI.FindWnd<LabObjClick>());
            var dialog = UI.FindWnd<LabObjFixClickWnd>();
            GameObject reason = dialog.transform.Find("Content/Reason").gameObject;
            Assert.Contains("电流过大", reason.transform.Find("Text").GetComponent<Text>().text);
            // A right click opens it without the reason.
            Pointer.Click(marker, PointerEventData.InputButton.Right);
            Assert.False(reason.activeSelf);
            // Nor has it one for an element whose damage gives no reason, opened after one that has.
            Pointer.Click(marker);
            Pointer.Click(UI.GetWndGroupRoot(WndGroupType.World).GetComponentsInChildren<LabObjFixItem>()[1].gameObject);
            Assert.False(reason.activeSelf);
            // After the earlier clicks, this one leaves O1's dialog as the one the F key acts on.
            Pointer.Click(marker);

            Engine.Frame();
            Input.Press(KeyCode.F);
            Engine.Frame();
            Input.Release(KeyCode.F);
            // Pressing F repairs O1, closes the dialog and hides O1's marker.
            Assert.True(ParaDataManager.Instance.GetParams(id).LabObjectState);
            Assert.Null(UI.FindWnd<LabObjFixClickWnd>());
            Assert.False(marker.activeSelf);
        }

        [Fact]
        public void LongOperationNamesShowWholeOnHoverAndANamelessElementOnlyATip()
        {
            // B has neither ObjName nor parameters, only its type and state.
            Start(Element("A", "开关", "电流表量程切换"), Obj("B", 101, "{ \"LabObjectParameter\": { \"LabObjectType\": \"101\", \"LabObjectState\": true } }"));
            ClickObject("A");
            Engine.Frame(2);
            // The seven-character operation name shows as its first five characters plus "...".
            Text caption = Special("电流表量程...").txtButton;
            Pointer.Enter(caption.gameObject);
            // Hovering the shortened caption shows the full name in a LabObjShowNameItem, which is
            // removed when the pointer leaves.
            Assert.Equal("电流表量程切换", UI.FindWnd<LabObjShowNameItem>().GetComponentInChildren<Text>().text);
            Pointer.Exit(caption.gameObject);
            Assert.Null(UI.FindWnd<LabObjShowNameItem>());

            ClickObject("B", KeyCode.Mouse1);
            Assert.Null(UI.FindWnd<LabObjEdit>());
            // Without parameters, the right click shows the tip "元件参数错误" instead of a panel.
            Assert.Equal("元件参数错误", UI.FindWnd<ShowTipWnd>().GetComponentInChildren<Text>().text);
        }

        [Fact]
        public void MenuWithAHiddenSectionClosesOnABlankClickAndServesTheNextClick()
        {
            // A is undeletable. N1 (3) links W1 (4) and W2 (5), and each wire's one end goes to
            // N1. C has only a name.
            Start(Element("A", "开关"), Element("B", "电流表", "电流表量程切换"), Node("N1", "4", "5"), Wire("W1", "3"), Wire("W2", "3"), Obj("C", 101, "{ \"ObjName\": \"烧杯\" }"));
            // An element that cannot be deleted: no Delete in its menu.
            ClickObject("A");
            // The Delete item exists but is inactive.
            Assert.False(Normal("Delete").activeSelf);
            ClickBlank();
            Assert.Null(UI.FindWnd<LabObjClick>());

            // Another object clicked while the menu is open: its long names still get their tooltip.
            ClickObject("A");
            ClickObject("B");
            Engine.Frame(2);
            Pointer.Enter(Special("电流表量程...").txtButton.gameObject);
            Assert.Equal("电流表量程切换", UI.FindWnd<LabObjShowNameItem>().GetComponentInChildren<Text>().text);

            // A junction clicked while it is open: only the fan shows, none of the object's operations.
            ClickObject("N1");
            var menu = UI.FindWnd<LabObjClick>();
            Assert.Equal(2, menu.GetComponentsInChildren<LinkBreakItem>().Length);
            // Every button left in the menu is a link-break button.
            Assert.DoesNotContain(menu.GetComponentsInChildren<Button>(), b => b.GetComponent<LinkBreakItem>() == null);

            // An object without parameters: the tip, and no empty panel left open.
            ClickObject("C", KeyCode.Mouse1);
            Assert.NotNull(UI.FindWnd<ShowTipWnd>());
            Assert.Null(UI.FindWnd<LabObjEdit>());
        }

        [Fact]
        public void PanelOpenedAgainByItsMenuSendsEachEditOnceAndShowsACompositeRow()
        {
            // The composite row (ParaType 8) holds an integer part of 150 with step 10 and maximum
            // 200, plus a unit choice. It is inserted first, so N moves to index 1.
            string composite = "{ \"ParaType\": 8, \"ParaKey\": \"R\", \"ParaName\": \"电阻\", \"Editable\": true, \"DisplayValue\": [ "
                + "{ \"ParaType\": 9, \"ParaKey\": \"v\", \"DisplayValue\": 150, \"StepValue\": 10, \"MaxValue\": 200 }, "
                + "{ \"ParaType\": 12, \"ParaKey\": \"unit\", \"TypeValue\": [\"Ω\", \"kΩ\"], \"DisplayValue\": \"Ω\" } ] }";
            string id = Start(Obj("O1", 101, Resistor.Replace("\"ValueParas\": [", "\"ValueParas\": [" + composite + ", ")));
            ClickObject("O1", KeyCode.Mouse1);
            Pointer.Click(UI.FindWnd<LabObjClick>().btnEdit.gameObject);
            // btnEdit opens the panel again from the menu, and a frame passes so it can fill its
            // rows again.
            Engine.Frame();
            var edit = UI.FindWnd<LabObjEdit>();
            Assert.Equal(150, edit.GetComponentInChildren<LabElementSetCompositItemV2>().transform.Find("SpinnerGroup/SpinnerInteger").GetComponent<UIWidgets.Spinner>().Value);
            var calls = VLabObjectMgrForLua.Instance.Calls;
            calls.Clear();
            Pointer.Click(edit.GetComponentInChildren<LabElementSetIntegerItemV2>().transform.Find("Spinner/BtnPlus").gameObject);
            // One click sends exactly one SetParam, N from 3 to 4, even though the panel was
            // filled twice.
            Assert.Equal(new[] { "SetParam(" + id + ",N,4)" }, calls);

            // The engine's change then reaches the rows of the panel filled again, not the ones it dropped.
            Json("O1")["LabObjectParameter"]["ValueParas"][1]["DisplayValue"] = 1;
            this.SendMsgByChannel(MsgChannel.UIEHS, "ElementParamsUpdate", id);
            // The panel's current integer row shows the engine's new value of 1.
            Assert.Equal(1, edit.GetComponentInChildren<LabElementSetIntegerItemV2>().transform.Find("Spinner").GetComponent<UIWidgets.Spinner>().Value);
        }
    }
}
