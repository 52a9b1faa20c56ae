/*
 * Drives the player end to end around its equipment window. The server folder and the download
 * folder are filled with package folders, each holding a .ndlab describe JSON and a PNG; then a
 * lab JSON naming subjects, templates and packages is written and started. The window's tiles are
 * then read and clicked by transform path. The constructor points the download path and
 * EleRequestUrl at temp folders, clears lab objects and drops the download service, and Dispose
 * puts the two settings back. StartPlayer runs _startFrames frames before it returns the window;
 * the last two tests check the category helpers on their own.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalvoRo;
using RalvoRo.LabEvent;
using RalvoRo.Player.Logic;
using RalvoRo.UI;
using SRDevice.VLEventSystems;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VLabObjDownLoad;
using Xunit;

namespace VLab.Tests
{
    /// <summary>
    /// The equipment window as the player opens it at the start: its tabs, filters and search, the package download,
    /// placing equipment and giving it back, the intro; then the unit catalogue and the category helpers.
    /// </summary>
    public class Issue7EquipmentTests : UnityTest
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so these fields hold the settings as
        /// they were before the constructor replaces them, ready for Dispose.
        /// </summary>
        readonly string _savedDownLoadPath = ConstantData.LabObjDownLoadPath;
        readonly string _savedServer = Singleton<PlayerConfig>.Instance.EleRequestUrl;
        readonly string _server = TempDir();
        /// <summary>
        /// The frames StartPlayer runs after starting. A test can lower this before calling
        /// StartPlayer to watch start-up work as it happens.
        /// </summary>
        int _startFrames = 40;

        public Issue7EquipmentTests()
        {
            DependencyUtil.DependencyInit();
            ConstantData.LabObjDownLoadPath = TempDir();
            Singleton<PlayerConfig>.Instance.EleRequestUrl = _server;
            // A new program: no lab objects, and the download service made again on these settings.
            VLabObjectMgr.VLabObjectMgrForLua.Instance.DestroyAllLabObject();
            DownLoadManager.Instance.downLoadLab = null;
        }

        public override void Dispose()
        {
            base.Dispose();
            ConstantData.LabObjDownLoadPath = _savedDownLoadPath;
            Singleton<PlayerConfig>.Instance.EleRequestUrl = _savedServer;
        }

        /// <summary>
        /// The more text is spliced in raw before the closing brace, so it must begin with a comma,
        /// as Intro and the other extras do.
        /// </summary>
        static string Describe(int id, string name, string title, string classify, string more = "")
        {
            return "{ \"ID\": " + id + ", \"Name\": \"" + name + "\", \"LabObjName\": \"" + title
                + "\", \"LabObjVersion\": \"1.0\", \"classsificate\": \"" + classify + "\"" + more + " }";
        }

        /// <summary>
        /// The objIntroduct value is XML with single-quoted attributes, so it sits inside the JSON
        /// string with no further escaping. It holds two subjects, and only the second has a text
        /// content.
        /// </summary>
        const string Intro = ", \"objIntroduct\": \"<Equipment><Subjects><Subject name='模型' />"
            + "<Subject name='用途'><Contents><Content type='Text' data='提供电压' /></Contents></Subject></Subjects></Equipment>\"";
        static readonly string Battery = Describe(101, "Battery", "电池", "Circuit", Intro);
        static readonly string Lamp = Describe(102, "Lamp", "灯泡", "Circuit");
        static readonly string Beaker = Describe(103, "Beaker", "烧杯", "Chemistry", ", \"SubClassify\": \"ContainerClass\"");
        /// <summary>
        /// Ammeter's Slaves value is Probe's ID, 106. Probe's classify is SubEquipment, and no list
        /// in the all tab shows it, yet downloading the ammeter also fetches it.
        /// </summary>
        static readonly string Ammeter = Describe(104, "Ammeter", "电流表", "Circuit", ", \"Slaves\": \"106\"");
        static readonly string Wire = Describe(105, "Wire", "长导线五十厘米", "Circuit");
        static readonly string Probe = Describe(106, "Probe", "表笔", "SubEquipment");

        /// <summary>
        /// The same folder name serves both the server folder and the download folder.
        /// </summary>
        static string Folder(string root, string name) => Path.Combine(root, name + LabConstants.PublishStandalone);

        /// <summary>A package folder as the server and the download folder hold it: its describe file and its picture.</summary>
        static void WritePackage(string root, string name, string describe, int picWidth = 40, int picHeight = 40)
        {
            // A package written into the download folder counts as installed. StartPlayer writes
            // installed pictures at 800 × 600 and server pictures at the default 40 × 40.
            Directory.CreateDirectory(Folder(root, name));
            File.WriteAllText(Path.Combine(Folder(root, name), name + ".ndlab"), describe);
            File.WriteAllBytes(Path.Combine(Folder(root, name), name + ".png"), Png(picWidth, picHeight));
        }

        static string Template(string guid, int type, string name, string resource, int count)
        {
            // commonJsonData is itself a JSON string, "{}" here, which StartCircuitLab can swap
            // for escaped content.
            return "{ \"numCount\": " + count + ", \"equipData\": { \"GUID\": \"" + guid + "\", \"itemData\": { \"labObjType\": " + type
                + ", \"objName\": \"" + name + "\", \"resourceName\": \"" + resource + "\" }, \"commonJsonData\": \"{}\" } }";
        }

        /// <summary>
        /// Starts the player on a lab of these subjects and templates, whose packages are described in the lab, the
        /// installed ones in the download folder; the server holds Battery, Lamp, Beaker, Ammeter with its probe, Wire.
        /// </summary>
        LaboratoryEquipmentWnd StartPlayer(string moKuai, string templates, string[] labPackages, params (string name, string describe)[] installed)
        {
            foreach (var (name, describe) in new[] { ("Battery", Battery), ("Lamp", Lamp), ("Beaker", Beaker), ("Ammeter", Ammeter), ("Wire", Wire), ("Probe", Probe) })
            {
                WritePackage(_server, name, describe);
            }
            foreach (var (name, describe) in installed)
            {
                WritePackage(ConstantData.LabObjDownLoadPath, name, describe, 800, 600);
            }
            // Each listLabObjZip entry is its describe cut just before ", \"LabObjName" and closed
            // again, keeping only ID and Name; Battery's entry becomes { "ID": 101, "Name":
            // "Battery" }. Every describe passed in must contain that key, as those built by
            // Describe do.
            string lab = "{ \"settingModel\": { \"moKuai\": \"" + moKuai + "\" }, \"listSceneModel\": [ { \"listEquipTemplateData\": [ " + templates
                + " ] } ], \"listLabObjZip\": [ " + string.Join(", ", labPackages.Select(d => d.Substring(0, d.IndexOf(", \"LabObjName")) + " }")) + " ] }";
            // Each full describe also goes into the lab as a file named after its Name, such as
            // Battery.json.
            var files = labPackages.Select(d => (LitJson.JsonMapper.ToObject(d)["Name"] + ".json", System.Text.Encoding.UTF8.GetBytes(d))).ToArray();
            Host.StartPresentationPlayer(WriteLab(lab, files));
            // These frames let start-up finish before the window is looked up.
            Engine.Frame(_startFrames);
            return VLabUIComponent.Instance.FindWnd<LaboratoryEquipmentWnd>();
        }

        /// <summary>A circuit lab: two batteries saved at twice their size, a lamp installed in an older version, and the batteries' intro.</summary>
        LaboratoryEquipmentWnd StartCircuitLab()
        {
            // The Replace swaps the one "{}" in the template for a TransformInfo with all scales
            // 2. Its quotes are escaped because commonJsonData is a string inside the JSON.
            string battery = Template("T1", 101, "电池", "Battery", 2).Replace("{}", "{ \\\"TransformInfo\\\": { \\\"ScaleX\\\": 2, \\\"ScaleY\\\": 2, \\\"ScaleZ\\\": 2 } }");
            // Lamp's version is 2.5 in the lab, 1.0 on the server and 0.9 in the download folder.
            // The first test checks the tip that names 灯泡 and its update button.
            return StartPlayer("0#8", battery + ", " + Template("T2", 102, "灯泡", "Lamp", 1),
                new[] { Battery, Lamp.Replace("1.0", "2.5") }, ("Battery", Battery), ("Lamp", Lamp.Replace("1.0", "0.9")));
        }

        static Transform Current(Component wnd) => wnd.transform.Find("CurrentPanel/Scroll View/Viewport/Content");

        static Transform All(Component wnd) => wnd.transform.Find("AllPanel/List/Viewport/Content");

        /// <summary>
        /// Single throws unless exactly one active tile carries the name, so each use also checks
        /// that the tile is shown once.
        /// </summary>
        static Transform Tile(Transform content, string name)
        {
            return content.Cast<Transform>().Single(t => t.gameObject.activeSelf && t.Find("Name").GetComponent<Text>().text == name);
        }

        /// <summary>The tiles shown, as "name:count" (the count as the badge gives it).</summary>
        static string[] Tiles(Transform content)
        {
            // Hidden children are skipped. The badge text is read even where the badge itself is
            // hidden, so "灯泡:1" can be listed while its badge is off.
            return content.Cast<Transform>().Where(t => t.gameObject.activeSelf)
                .Select(t => t.Find("Name").GetComponent<Text>().text + ":" + t.Find("BgImg/NumImg/MaxNum").GetComponent<Text>().text).ToArray();
        }

        /// <summary>
        /// Drops the count by cutting at the colon.
        /// </summary>
        static string[] Names(Transform content) => Tiles(content).Select(t => t.Split(':')[0]).ToArray();

        static void ClickToggle(Component wnd, string label)
        {
            // The filter toggles are matched by their Label text among the active children of
            // AllPanel/Classify.
            Pointer.Click(wnd.transform.Find("AllPanel/Classify").Cast<Transform>().Single(t => t.gameObject.activeSelf && t.Find("Label").GetComponent<Text>().text == label).gameObject);
        }

        [Fact]
        public void StartShowsTheLabsTemplatesWithCountsAndThePackagesOfItsSubjectsByFilter()
        {
            LaboratoryEquipmentWnd wnd = StartCircuitLab();

            // The unit catalogue is rebuilt from the lab's describe files, naming those that need a newer player.
            Assert.Contains("灯泡", VLabUIComponent.Instance.FindWnd<ShowTipWnd>().transform.Find("Text").GetComponent<Text>().text);
            Assert.Equal("电池", AppData.LabObjUnitManager.FindObjUnit(101).Name);
            // The counts are the templates' numCount values: 2 for the batteries and 1 for the
            // lamp.
            Assert.Equal(new[] { "电池:2", "灯泡:1" }, Tiles(Current(wnd)));
            // The count badge shows above one only, and no tile of the all tab has one.
            Assert.True(Tile(Current(wnd), "电池").Find("BgImg/NumImg").gameObject.activeSelf);
            Assert.False(Tile(Current(wnd), "灯泡").Find("BgImg/NumImg").gameObject.activeSelf);
            // The installed lamp, 0.9, is older than the server's 1.0, so its tile offers an
            // update.
            Assert.True(Tile(Current(wnd), "灯泡").Find("BgImg/UpdateGroup").gameObject.activeSelf);

            Click(wnd, "Tabs/All");
            Assert.True(wnd.transform.Find("AllPanel").gameObject.activeSelf);
            Assert.False(wnd.transform.Find("CurrentPanel").gameObject.activeSelf);
            Assert.Equal(new[] { "全部", "化学", "电学" }, wnd.transform.Find("AllPanel/Classify").Cast<Transform>()
                .Where(t => t.gameObject.activeSelf).Select(t => t.Find("Label").GetComponent<Text>().text));
            // The expected order follows the names' pinyin: chang, deng, dianchi, dianliu, shao.
            // "长导线五十厘米" has seven characters and shows as its first five followed by "...". Probe
            // is absent.
            Assert.Equal(new[] { "长导线五十...", "灯泡", "电池", "电流表", "烧杯" }, Names(All(wnd)));
            Assert.DoesNotContain(All(wnd).Cast<Transform>(), t => t.Find("BgImg/NumImg").gameObject.activeSelf);
            // Ammeter is on the server but not installed, so its tile offers the download.
            Assert.True(Tile(All(wnd), "电流表").Find("BgImg/DownGroup").gameObject.activeSelf);
            // A chemistry tile is classed by its sub-class, yet shows under its subject.
            ClickToggle(wnd, "化学");
            Assert.Equal(new[] { "烧杯" }, Names(All(wnd)));
            ClickToggle(wnd, "电学");
            Assert.Equal(new[] { "长导线五十...", "灯泡", "电池", "电流表" }, Names(All(wnd)));
            ClickToggle(wnd, "全部");
            // The "全部" toggle brings back all five tiles.
            Assert.Equal(5, Names(All(wnd)).Length);
        }

        [Fact]
        public void SearchFindsByNameFullPinyinAndInitialsAndComesBackFromNothingFound()
        {
            // The lab names no subject: its packages give it, one of them unknown to the server.
            LaboratoryEquipmentWnd wnd = StartPlayer("", Template("T1", 101, "电池", "Battery", 1) + ", " + Template("T9", 109, "旧表", "Old", 1),
                new[] { Battery }, ("Battery", Battery), ("Old", Describe(109, "Old", "旧表", "Circuit")));
            // The all tab opens with the full list before any search.
            Click(wnd, "Tabs/All");
            var input = wnd.transform.Find("AllPanel/Search/InputText").GetComponent<InputField>();
            // A word typed into the box, searched with the button or Enter.
            string[] Search(string word, bool enter = false)
            {
                Pointer.Click(input.gameObject);
                Type(word, enter);
                if (!enter) Click(wnd, "AllPanel/Search/BtnSearch");
                Engine.Frame(20);
                return Names(All(wnd));
            }

            // Only the server's Circuit packages are listed: 烧杯 is not, and neither is the
            // installed Old, which the server does not hold.
            Assert.Equal(new[] { "长导线五十...", "灯泡", "电池", "电流表" }, Names(All(wnd)));
            // A fragment of the name, full pinyin in mixed case, and initials ("dp" for 灯泡) each
            // narrow the list to one tile.
            Assert.Equal(new[] { "电流表" }, Search("流表"));
            Assert.Equal(new[] { "电池" }, Search("DianChi"));
            Assert.Equal(new[] { "灯泡" }, Search("dp", enter: true));
            // The polyphone config gives 长 the reading equipment names use.
            Assert.Equal(new[] { "长导线五十..." }, Search("cdx"));
            // The clear button shows once a word has been searched.
            Assert.True(wnd.transform.Find("AllPanel/Search/BtnClear").gameObject.activeSelf);
            // What is typed shows in the box in place of the placeholder.
            Text placeholder = Find(wnd, "AllPanel/Search/InputText/Placeholder").GetComponent<Text>();
            Assert.Equal("cdx", Find(wnd, "AllPanel/Search/InputText/Text").GetComponent<Text>().text);
            Assert.False(placeholder.enabled);
            // A long name is shown whole while hovered; a click on the tile closes it.
            Transform wire = Tile(All(wnd), "长导线五十...");
            Pointer.Enter(wire.Find("Name").gameObject);
            // Hovering opens a LabObjShowNameItem holding the untruncated name.
            Assert.Equal("长导线五十厘米", VLabUIComponent.Instance.FindWnd<LabObjShowNameItem>().GetComponentInChildren<Text>().text);
            Pointer.Click(wire.gameObject);
            Assert.Null(VLabUIComponent.Instance.FindWnd<LabObjShowNameItem>());

            // With no match the list is hidden and SearchNull shown. Its back button restores all
            // 4 tiles, and BtnClear empties the box so the placeholder shows again.
            Search("qwerty");
            Assert.True(wnd.transform.Find("AllPanel/SearchNull").gameObject.activeSelf);
            Assert.False(wnd.transform.Find("AllPanel/List").gameObject.activeSelf);
            Click(wnd, "AllPanel/SearchNull/BtnBack");
            Assert.False(wnd.transform.Find("AllPanel/SearchNull").gameObject.activeSelf);
            Assert.Equal(4, Names(All(wnd)).Length);
            Click(wnd, "AllPanel/Search/BtnClear");
            Assert.True(placeholder.enabled);
        }

        [Fact]
        public void DownloadingOrUpdatingAPackageFinishesItsTileWithItsSubEquipment()
        {
            LaboratoryEquipmentWnd wnd = StartCircuitLab();
            Transform ammeter = Tile(All(wnd), "电流表");
            // A package that has never been downloaded shows an empty progress fill.
            Assert.Equal(0, ammeter.Find("BgImg/Progress").GetComponent<Image>().fillAmount);

            // Two frames after the click the download animation runs. Ten more frames finish it,
            // and Probe is fetched along with it as Ammeter's slave.
            Pointer.Click(ammeter.Find("BgImg/DownGroup").gameObject);
            Engine.Frame(2);
            Assert.True(ammeter.Find("BgImg/DownLoadAnimation").gameObject.activeSelf);
            Engine.Frame(10);

            Assert.True(File.Exists(Path.Combine(Folder(ConstantData.LabObjDownLoadPath, "Probe"), "Probe.ndlab")));
            Assert.False(ammeter.Find("BgImg/DownLoadAnimation").gameObject.activeSelf);
            Assert.False(ammeter.Find("BgImg/DownGroup").gameObject.activeSelf);
            Assert.True(ammeter.Find("BgImg/ElmImg").gameObject.activeSelf);
            // The finished unit is listed among the loader's agents, and its zip state is back to
            // Normal.
            Assert.Contains("Ammeter", EleLoader.Agents);
            Assert.Equal(LabDownState.Normal, ammeter.GetComponent<LabEquipmentNewUIItem>().CurrentLabObjZip.currentState);
            // The intro opens on the downloaded unit; the lab has no template of it, so no preview and no create.
            Pointer.Click(ammeter.Find("BgImg/Button").gameObject);
            var intro = VLabUIComponent.Instance.FindWnd<LabObjIntroWnd>();
            Assert.Equal("电流表", intro.transform.Find("Image/Top/Text").GetComponent<Text>().text);
            Engine.Frame();
            // The model slot stays empty and the create button hidden.
            Assert.Equal(0, intro.transform.Find("Image/Content/LabObj3DModelItem/Middle/Model").childCount);
            Assert.False(intro.transform.Find("Image/Content/LabObj3DModelItem/BtnCreate").gameObject.activeSelf);
            intro.CloseWnd();

            Transform lamp = Tile(Current(wnd), "灯泡");
            // The update replaces the installed 0.9 describe with the server's 1.0 one. The tile
            // then loses its update button and gains a drag handle.
            Pointer.Click(lamp.Find("BgImg/UpdateGroup").gameObject);
            Engine.Frame(10);
            Assert.Contains("\"1.0\"", File.ReadAllText(Path.Combine(Folder(ConstantData.LabObjDownLoadPath, "Lamp"), "Lamp.ndlab")));
            Assert.False(lamp.Find("BgImg/UpdateGroup").gameObject.activeSelf);
            Assert.True(lamp.Find("BgImg/ElmImg").gameObject.activeSelf);
            Assert.NotNull(lamp.GetComponent<EquipmentDragHandle>());
        }

        [Fact]
        public void AnOutdatedSubEquipmentIsUpdatedOnceWhateverTheLabsSubjects()
        {
            // With no start frames, StartPlayer returns at once and the loop below gives the
            // background update up to 40 frames to rewrite the probe.
            _startFrames = 0;
            // The lab uses only Battery, yet the installed probe at 0.9 is brought to the server's
            // 1.0.
            StartPlayer("0#8", Template("T1", 101, "电池", "Battery", 1), new[] { Battery }, ("Battery", Battery), ("Probe", Probe.Replace("1.0", "0.9")));
            string probe = Path.Combine(Folder(ConstantData.LabObjDownLoadPath, "Probe"), "Probe.ndlab");
            for (int i = 0; i < 40 && !File.ReadAllText(probe).Contains("\"1.0\""); i++)
            {
                Engine.Frame();
            }
            Assert.Contains("\"1.0\"", File.ReadAllText(probe));

            // Updated, the package is not fetched again.
            Directory.Delete(Folder(ConstantData.LabObjDownLoadPath, "Probe"), true);
            // Ten frames after the folder is deleted, the file is still absent, so the update is
            // not run a second time.
            Engine.Frame(10);
            Assert.False(File.Exists(probe));
        }

        /// <summary>
        /// Empty: the bus extension methods need only the IMsgReceiver type.
        /// </summary>
        class Listener : IMsgReceiver
        {
        }

        /// <summary>What the input device tells a lab object of the drag that places it.</summary>
        class DeviceEvents : MonoBehaviour, ISRVLBeginDragHandler, ISRVLDragHandler, ISRVLEndDragHandler, ISRVLDropHandler
        {
            public readonly List<string> Seen = new List<string>();
            public void OnSRVLBeginDrag(PointerEventData eventData) => Seen.Add("begin");
            public void OnSRVLDrag(PointerEventData eventData) => Seen.Add("drag");
            public void OnSRVLEndDrag(PointerEventData eventData) => Seen.Add("end");
            public void OnSRVLDrop(PointerEventData eventData) => Seen.Add("drop");
        }

        [Fact]
        public void ADragOrClickOnATilePlacesTheEquipmentAndClearingTheBenchGivesItBack()
        {
            LaboratoryEquipmentWnd wnd = StartCircuitLab();
            var made = new List<GameObject>();
            var dragging = new List<string>();
            var listener = new Listener();
            // Each "Create" on the Data channel looks up the new object by its guid, adds
            // DeviceEvents to record the device's drag calls, and appends the object to made in
            // creation order.
            listener.RegisterMsgByChannel(MsgChannel.Data, "Create", (n, d) =>
            {
                GameObject go = LabObjectManager.Instance.GetLabObjGoByID(((LabObjectId)d).guid);
                go.AddComponent<DeviceEvents>();
                made.Add(go);
            });
            // Each Dragging lab action carries a LabObjectActionData, and its id is recorded.
            listener.RegisterMsgLabAction("Dragging", (n, d) => dragging.Add(((LabObjectActionData)d).id));
            Transform battery = Tile(Current(wnd), "电池");

            // A drag of 50 pixels in two steps makes one object under the lab node, which receives
            // begin, drag and end in that order.
            Pointer.Drag(battery.gameObject, new Vector2(50, 0), 2);
            Assert.Same(LabEnv.NodeLab.transform, made.Single().transform.parent);
            Assert.Equal(new[] { "begin", "drag", "end" }, made[0].GetComponent<DeviceEvents>().Seen);
            // The object starts at its normal size, whatever size its template was saved at.
            Assert.Equal(1, (int)LabObjectManager.Instance.GetLabObjJsonDataByID(made[0].name)["TransformInfo"]["ScaleY"]);
            // The single Dragging message names this object's entity id.
            Assert.Equal(MonoSingleton<LabObjectIdManager>.Instance.GetEntityId(made[0].name), dragging.Single());
            // Placing from the current tab takes one off the battery template's count: 2 becomes
            // 1.
            Assert.Equal(new[] { "电池:1", "灯泡:1" }, Tiles(Current(wnd)));

            // Equipment placed from the all tab is not counted, neither when placed nor when given back.
            Click(wnd, "Tabs/All");
            Pointer.Click(Tile(All(wnd), "电池").gameObject);
            Assert.Equal(2, made.Count);
            // A click, unlike a drag, places the object with a single drop event.
            Assert.Equal(new[] { "drop" }, made[1].GetComponent<DeviceEvents>().Seen);
            Click(wnd, "Tabs/Current");
            Assert.Equal(new[] { "电池:1", "灯泡:1" }, Tiles(Current(wnd)));

            var bottom = VLabUIComponent.Instance.FindWnd<BottomToolBarWnd>();
            // Clearing the bench through the bottom bar and confirming removes every object. Only
            // the battery placed from the current tab is given back, so the count returns to 2,
            // not 3.
            Pointer.Click(bottom.transform.Find("Bar/RightGroup/BtnClear").gameObject);
            Pointer.Click(VLabUIComponent.Instance.FindWnd<ClearTipWnd>().transform.Find("BtnYes").gameObject);
            Assert.Empty(LabObjectManager.Instance.GetAllKeys());
            Assert.Equal(new[] { "电池:2", "灯泡:1" }, Tiles(Current(wnd)));

            // Two clicks use up both batteries, and a tile at zero disappears, leaving only the
            // lamp. made[3], the second of these objects, sits at the lab node's origin.
            Pointer.Click(battery.gameObject);
            Pointer.Click(battery.gameObject);
            Assert.Equal(new[] { "灯泡:1" }, Tiles(Current(wnd)));
            Assert.Equal(Vector3.zero, made[3].transform.localPosition);
        }

        [Fact]
        public void IntroShowsTheUnitsTabsAndCreatesFromItsModelPage()
        {
            LaboratoryEquipmentWnd wnd = StartCircuitLab();
            Transform battery = Tile(Current(wnd), "电池");

            Pointer.Click(battery.Find("BgImg/Button").gameObject);
            Engine.Frame();
            var intro = VLabUIComponent.Instance.FindWnd<LabObjIntroWnd>();
            // The intro window opens on the battery tile's unit.
            Assert.Equal("实验器材", intro.transform.Find("Title").GetComponent<Text>().text);
            Transform tabs = intro.transform.Find("Image/Bottom/Scroll View/Viewport/Content");
            // The tabs are the intro's two subjects, in document order.
            Assert.Equal(new[] { "模型", "用途" }, tabs.Cast<Transform>().Select(t => t.Find("Label").GetComponent<Text>().text));
            Transform page = intro.transform.Find("Image/Content").GetChild(0);
            // The model preview is put on the 3D model layer.
            Assert.Equal(LayerMasker.Model3DLayer, page.Find("Middle/Model").GetChild(0).gameObject.layer);

            Pointer.Click(tabs.GetChild(1).gameObject);
            Engine.Frame(2);
            // The second tab shows the "用途" text. Its picture is the installed 800 × 600 PNG,
            // scaled by 400 / 800 to 400 × 300.
            page = intro.transform.Find("Image/Content").GetChild(0);
            Assert.Contains("提供电压", page.GetComponentsInChildren<Text>().Select(t => t.text));
            // The installed picture, 800 x 600, is capped at 400 wide.
            Assert.Equal(new Vector2(400, 300), page.Find("Image").GetComponent<RectTransform>().sizeDelta);
            // A tap on the page that slips a pixel stays on it; a swipe to the right goes back a tab.
            void Swipe(float dx)
            {
                // Presses on the current page, moves the mouse dx pixels, releases, and runs a
                // frame.
                Transform on = intro.transform.Find("Image/Content").GetChild(0);
                Input.MoveMouse(on.position);
                PointerEventData press = Pointer.Down(on.gameObject);
                Input.MoveMouse(on.position + new Vector3(dx, 0, 0));
                Pointer.Up(press);
                Engine.Frame();
            }
            // A one-pixel slip keeps the text page, LabObjIntroItem. A 100-pixel swipe right
            // removes it, going back to the model page.
            Swipe(1);
            Assert.NotNull(intro.transform.Find("Image/Content/LabObjIntroItem"));
            Swipe(100);
            Assert.Null(intro.transform.Find("Image/Content/LabObjIntroItem"));

            Pointer.Click(tabs.GetChild(0).gameObject);
            Engine.Frame();
            // Creating from the model page closes the intro, places one object and takes one off
            // the battery count.
            Pointer.Click(intro.transform.Find("Image/Content").GetChild(0).Find("BtnCreate").gameObject);
            Engine.Frame();
            Assert.Null(VLabUIComponent.Instance.FindWnd<LabObjIntroWnd>());
            Assert.Single(LabObjectManager.Instance.GetAllKeys());
            Assert.Equal(new[] { "电池:1", "灯泡:1" }, Tiles(Current(wnd)));
        }

        [Fact]
        public void IntroOfADescriptionWithoutSubjectsShowsTheUnitsModelPage()
        {
            // Both descriptions parse: one has no subject list, the other an empty one.
            string battery = Describe(101, "Battery", "电池", "Circuit", ", \"objIntroduct\": \"<Equipment />\"");
            string lamp = Describe(102, "Lamp", "灯泡", "Circuit", ", \"objIntroduct\": \"<Equipment><Subjects /></Equipment>\"");
            LaboratoryEquipmentWnd wnd = StartPlayer("0", Template("T1", 101, "电池", "Battery", 1) + ", " + Template("T2", 102, "灯泡", "Lamp", 1),
                new[] { battery, lamp }, ("Battery", battery), ("Lamp", lamp));

            // Whether the subject list is absent or empty, the intro shows one tab named after the
            // unit, with a model and the create button.
            foreach (string name in new[] { "电池", "灯泡" })
            {
                Pointer.Click(Tile(Current(wnd), name).Find("BgImg/Button").gameObject);
                Engine.Frame();
                var intro = VLabUIComponent.Instance.FindWnd<LabObjIntroWnd>();
                Transform tabs = intro.transform.Find("Image/Bottom/Scroll View/Viewport/Content");
                Assert.Equal(new[] { name }, tabs.Cast<Transform>().Select(t => t.Find("Label").GetComponent<Text>().text));
                Assert.Equal(1, intro.transform.Find("Image/Content/LabObj3DModelItem/Middle/Model").childCount);
                Assert.True(intro.transform.Find("Image/Content/LabObj3DModelItem/BtnCreate").gameObject.activeSelf);
                intro.CloseWnd();
            }
        }

        [Fact]
        public void ChemistryLabFiltersByClassAndADrugFetchesItsInstrumentFromAnotherSubject()
        {
            // Salt is a drug whose InstrumnetId, 202, is the Scale package, which the server files
            // under Physics. Its UsedSubject "固体" becomes a filter.
            string salt = Describe(201, "Salt", "精盐", "Chemistry", ", \"IsDrug\": true, \"DrugInfo\": { \"DrugName\": \"食盐\", "
                + "\"DrugABName\": \"Salt\", \"UsedSubject\": \"固体\", \"InstrumnetId\": 202 }");
            WritePackage(_server, "Salt", salt);
            WritePackage(_server, "Scale", Describe(202, "Scale", "天平", "Physics"));
            // The lab's one template is not installed: the current tab is empty.
            LaboratoryEquipmentWnd wnd = StartPlayer("8", Template("T1", 103, "烧杯", "Beaker", 1), new[] { Beaker, salt });

            Assert.Empty(Tiles(Current(wnd)));
            Assert.Equal(0, ((RectTransform)Current(wnd)).rect.height);
            Assert.Equal(8, wnd.transform.Find("AllPanel/Classify").Cast<Transform>().Count(t => t.gameObject.activeSelf));
            // The drug's tile shows its DrugName "食盐", not its LabObjName "精盐".
            Assert.Equal(new[] { "食盐", "烧杯" }, Names(All(wnd)));
            ClickToggle(wnd, "固体");
            Assert.Equal(new[] { "食盐" }, Names(All(wnd)));
            // 烧杯 carries the sub-class ContainerClass and is found under "容器类".
            ClickToggle(wnd, "容器类");
            Assert.Equal(new[] { "烧杯" }, Names(All(wnd)));

            ClickToggle(wnd, "全部");
            Transform tile = Tile(All(wnd), "食盐");
            // Downloading Salt also fetches its instrument Scale, though Scale lies outside the
            // lab's subjects.
            Pointer.Click(tile.Find("BgImg/DownGroup").gameObject);
            Engine.Frame(10);
            Assert.True(File.Exists(Path.Combine(Folder(ConstantData.LabObjDownLoadPath, "Scale"), "Scale.ndlab")));
            Assert.False(tile.Find("BgImg/DownLoadAnimation").gameObject.activeSelf);
            Assert.True(tile.Find("BgImg/ElmImg").gameObject.activeSelf);
            // A click on the installed drug tile places one object.
            Pointer.Click(tile.gameObject);
            Assert.Single(LabObjectManager.Instance.GetAllKeys());
        }

        [Fact]
        public void CategoryCatalogueFiltersAndMergesByType()
        {
            string path = Path.Combine(TempDir(), "c.xml");
            File.WriteAllText(path, "<EquipmentsCategory><Subjects>"
                + "<Subject type=\"Circuit\" name=\"电学\"><Categories><Category type=\"Power\" name=\"电源\"><Equipments>"
                + "<Equipment type=\"Battery\" name=\"电池\" /><Equipment type=\"Power\" name=\"学生电源\" /></Equipments></Category></Categories></Subject>"
                + "<Subject type=\"Chemistry\" name=\"化学\"><Categories><Category type=\"Heat\" name=\"加热\"><Equipments>"
                + "<Equipment type=\"Lamp\" name=\"酒精灯\" /></Equipments></Category></Categories></Subject></Subjects></EquipmentsCategory>");
            // Built on the file and the type "Power".
            var util = new EquipmentsCategoryUtil(path, "Power");

            // Only equipment of type Power is kept: the Battery beside it and the whole Chemistry
            // subject drop out. One subject, one category and one equipment remain.
            VLabEquipmentData.EquipmentsCategory found = util.GetCategory();

            // The element name is the kept equipment's, "学生电源".
            Assert.Equal("学生电源", util.GetElementName());
            VLabEquipmentData.Category power = found.Subjects.Single().Categories.Single();
            Assert.Equal(("Circuit", "Power", "Power"), (found.Subjects[0].Type, power.Type, power.Equipments.Single().Type));
            var more = new VLabEquipmentData.Category { Type = "Power", Name = "电源", Equipments = new[] { new VLabEquipmentData.Equipment { Type = "Ammeter", Name = "电流表" } } };
            // Merge appends the new equipment to the category of the same type already in the
            // list, after the existing item: Power, then Ammeter.
            EquipmentsCategoryUtil.Merge(more, found.Subjects[0].Categories);
            Assert.Equal(new[] { "Power", "Ammeter" }, power.Equipments.Select(e => e.Type));
        }

        [Fact]
        public void CategoryButtonsKeepTheirSpritesRight()
        {
            // hoverSprite is loaded from the Tests/hover resource. No normal sprite is set.
            GameObject go = View(". : RectTransform Image EquipmentsCategoryLevel2Button\nIcon : RectTransform Image\n"
                + "DisplayName : RectTransform Text\n. : EquipmentsCategoryLevel2Button.hoverSprite = @Tests/hover\n");
            var button = go.GetComponent<EquipmentsCategoryLevel2Button>();
            button.Category = new EquipmentsCategoryUIHelper.Category { DisplayName = "电源" };
            Image bg = go.GetComponent<Image>();
            // Hovering puts the hover sprite on the background image.
            Pointer.Enter(go);
            Sprite hover = bg.sprite;
            // Without a normal sprite, leaving does not clear the picture.
            Pointer.Exit(go);
            Assert.Same(hover, bg.sprite);
            Assert.NotNull(hover);

            // The search button gets a normal and a selected sprite, both loaded from resources.
            GameObject panel = View(". : RectTransform EquipmentsRightPanel\nSearch : RectTransform Image Button\n"
                + ". : EquipmentsRightPanel.searchBtn = #Search\n. : EquipmentsRightPanel.searchBtnNormalSprite = @Tests/normal\n"
                + ". : EquipmentsRightPanel.searchBtnSelectedSprite = @Tests/checked\n");
            var right = panel.GetComponent<EquipmentsRightPanel>();
            var told = new List<bool>();
            // told records the on flag of each search event.
            right.OnSearchButtonClickEvent.AddListener((on, title) => told.Add(on));
            Engine.Frame();
            Image search = panel.transform.Find("Search").GetComponent<Image>();
            // Each click flips the button: the selected sprite with true, then the normal sprite
            // with false.
            Pointer.Click(search.gameObject);
            Assert.Same(right.searchBtnSelectedSprite, search.sprite);
            Pointer.Click(search.gameObject);
            Assert.Same(right.searchBtnNormalSprite, search.sprite);
            Assert.Equal(new[] { true, false }, told);
        }
    }
}
