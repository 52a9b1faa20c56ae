using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using LabModel_2_0_0;
using RalvoRo;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VLabObjDownLoad;
using VLabObjectMgr;
using Xunit;

namespace VLab.Tests
{
    /// <summary>The equipment search, the package download, the unit catalogue, the intro pages and the category helpers.</summary>
    public class Issue7EquipmentTests : UnityTest
    {
        public Issue7EquipmentTests()
        {
            U3DUtil.InitLitJson();
            DependencyUtil.DependencyInit();
            VLabObjectMgrForLua.Instance.DestroyAllLabObject();
        }

        static string Folder(string root, string name) => Path.Combine(root, name + LabConstants.PublishStandalone);

        /// <summary>A package folder as the server and the download folder hold it: its describe file and its picture.</summary>
        static void WritePackage(string root, string name, string describe, int picWidth = 40, int picHeight = 40)
        {
            Directory.CreateDirectory(Folder(root, name));
            File.WriteAllText(Path.Combine(Folder(root, name), name + ".ndlab"), describe);
            File.WriteAllBytes(Path.Combine(Folder(root, name), name + ".png"), Png(picWidth, picHeight));
        }

        static HashSet<int> Find(string keyword)
        {
            var found = Singleton<EquipmentsSearchHelper>.Instance.FindEquipmentsByKeyWord(keyword);
            return new HashSet<int>(found.Select(e => int.Parse(e.Type)));
        }

        [Fact]
        public void SearchFindsEquipmentByNameFullPinyinAndInitials()
        {
            var search = Singleton<EquipmentsSearchHelper>.Instance;
            search.ClearAllDic();
            foreach (var (id, name) in new[] { (101, "电流表"), (102, "弹簧测力计"), (103, "U型管"), (104, "长木板") })
            {
                var zip = new LocalLabObjZip { linkObjZip = new LabObjZip { ID = id, Name = "P" + id, LabObjName = name } };
                search.AddSearchEquipment(new VLabEquipmentData.Equipment(zip));
            }

            Assert.Equal(new HashSet<int> { 101 }, Find("流表"));
            Assert.Equal(new HashSet<int> { 101 }, Find("DianLiu"));
            Assert.Equal(new HashSet<int> { 101 }, Find("dlb"));
            Assert.Equal(new HashSet<int> { 103 }, Find("uxg"));
            Assert.Empty(Find("qwerty"));
            Assert.Null(search.FindEquipmentsByKeyWord(""));
            // The polyphone config gives 弹 and 长 the readings equipment names use.
            Assert.Equal(new HashSet<int> { 102 }, Find("thclj"));
            Assert.Empty(Find("dhclj"));
            Assert.Equal("changmuban", EquipmentsSearchHelper.GetPinyin("长木板"));
        }

        [Fact]
        public void LabPackagesAreFetchedFromTheServerAndTheCatalogueNamesThoseNeedingANewerPlayer()
        {
            string server = TempDir(), download = TempDir();
            WritePackage(server, "Battery", "{ \"ID\": 101, \"Name\": \"Battery\", \"LabObjVersion\": \"1.0\" }");
            WritePackage(server, "Lamp", "{ \"ID\": 103, \"Name\": \"Lamp\", \"LabObjVersion\": \"2.5\" }");
            WritePackage(download, "Battery", "{ \"ID\": 101, \"Name\": \"Battery\", \"LabObjVersion\": \"0.9\" }");
            string lab = Path.Combine(TempDir(), "lab" + LabConstants.LabFileSuffix);
            using (ZipArchive zip = ZipFile.Open(lab, ZipArchiveMode.Create))
            {
                var files = new Dictionary<string, string>
                {
                    ["LabData.json"] = "{ \"listLabObjZip\": [ { \"Name\": \"Battery\", \"ID\": 101 }, { \"Name\": \"Lamp\", \"ID\": 103 }, { \"Name\": \"Salt\", \"ID\": 102 } ] }",
                    ["Battery.json"] = "{ \"ID\": 101, \"Name\": \"Battery\", \"LabObjName\": \"电池\", \"LabObjVersion\": \"1.0\" }",
                    ["Lamp.json"] = "{ \"ID\": 103, \"Name\": \"Lamp\", \"LabObjName\": \"灯泡\", \"LabObjVersion\": \"2.5\" }",
                };
                foreach (var f in files)
                {
                    using (var w = new StreamWriter(zip.CreateEntry(f.Key).Open()))
                    {
                        w.Write(f.Value);
                    }
                }
            }
            Assert.True(RaldeDor.UnPackageLabZip(lab));
            var progress = new List<float>();

            var down = new LabObjDownLoad(RaldeDor.FilePath + "LabData.json", download, "Release", server);
            down.ProgressAcion = (d, p) => progress.Add(p);
            Engine.Frame(10);

            Assert.Same(down, DownLoadManager.Instance.downLoadLab);
            Assert.Equal(1f, down.Progress);
            Assert.Equal(new[] { 1f / 3, 2f / 3, 1f }, progress);
            Assert.Contains("1.0", File.ReadAllText(Path.Combine(Folder(download, "Battery"), "Battery.ndlab")));
            Assert.True(File.Exists(Path.Combine(Folder(download, "Lamp"), "Lamp.png")));
            Assert.False(Directory.Exists(Folder(download, "Salt")));

            string msg = "";
            new LabUnitCategoryDataHandle().UpdateLabObjUnitFile(down, ref msg);
            Assert.Equal("灯泡", msg);
            Assert.Equal("电池", AppData.LabObjUnitManager.FindObjUnit(101).Name);
            Assert.Null(AppData.LabObjUnitManager.FindObjUnit(102));
        }

        /// <summary>A lab with one template of type 101 whose unit is in the catalogue.</summary>
        static LabObjUnit LoadLab(string introduce)
        {
            var template = new EquipTemplateData { numCount = 2, equipData = new EquipData { GUID = "T1", commonJsonData = "{}" } };
            template.equipData.itemData.labObjType = 101;
            var lab = new CircuitData();
            lab.listSceneModel.Add(new SceneModel());
            lab.listSceneModel[0].listEquipTemplateData.Add(template);
            CircuitData data = RaldeDor.GetLabData();
            RaldeDor.LoadLabObjDatafromjson(LitJson.JsonMapper.ToJson(lab), ref data);
            var unit = new LabObjUnit { type = 101, Name = "电池", ResourceName = "Battery", Introduce = introduce };
            AppData.LabObjUnitManager.AddObjUnit(unit);
            return unit;
        }

        [Fact]
        public void ModelPageShowsAPreviewOfTheTemplateAndNoneWithoutOne()
        {
            LabObjUnit unit = LoadLab(null);
            Transform parent = new GameObject("page", typeof(RectTransform)).transform;
            var page = VLabUIComponent.Instance.LoadUIItem<LabObj3DModelItem>("LabObj3DModelItem", parent);

            page.Show3DLabObject(unit, out string guid, true);

            GameObject model = LabObjectManager.Instance.GetLabObjGoByID(guid);
            Assert.Same(page.transform.Find("Middle/Model"), model.transform.parent);
            Assert.Equal(LayerMasker.Model3DLayer, model.layer);
            Assert.Equal("T1", LabEquipmentListDataManger.Instance.GetItem(guid));

            page.Show3DLabObject(new LabObjUnit { type = 999 }, out string none, false);
            Assert.Null(none);
            Object.Destroy(page.gameObject);
            Engine.Frame();
            Assert.Null(LabObjectManager.Instance.GetLabObjGoByID(guid));
        }

        [Fact]
        public void TextPageListsTheSubjectAndCapsTheLoadedPicture()
        {
            string saved = ConstantData.LabObjDownLoadPath;
            ConstantData.LabObjDownLoadPath = TempDir();
            try
            {
                WritePackage(ConstantData.LabObjDownLoadPath, "Battery", "{}", 800, 600);
                Transform parent = new GameObject("page", typeof(RectTransform)).transform;
                var page = VLabUIComponent.Instance.LoadUIItem<LabObjIntroItem>("LabObjIntroItem", parent);
                var sub = new LabObjIntroConfig.Subject
                {
                    Name = "电学",
                    Contents = new[] { new LabObjIntroConfig.Content { Type = "Text", Data = "提供电压" }, new LabObjIntroConfig.Content { Type = "Video", Data = "x" } }
                };

                page.SetData(sub, "Battery", true);
                Engine.Frame(2);

                var texts = page.GetComponentsInChildren<LabObjTextItem>().Select(t => t.GetComponent<Text>().text).ToArray();
                Assert.Equal(new[] { "\n电学\n".Replace("\n", System.Environment.NewLine), "提供电压", " " }, texts);
                Assert.Equal(new Vector2(400, 300), page.transform.Find("Image").GetComponent<RectTransform>().sizeDelta);
            }
            finally
            {
                ConstantData.LabObjDownLoadPath = saved;
            }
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
            var util = new EquipmentsCategoryUtil(path, "Power");

            VLabEquipmentData.EquipmentsCategory found = util.GetCategory();

            Assert.Equal("学生电源", util.GetElementName());
            VLabEquipmentData.Category power = found.Subjects.Single().Categories.Single();
            Assert.Equal(("Circuit", "Power", "Power"), (found.Subjects[0].Type, power.Type, power.Equipments.Single().Type));
            var more = new VLabEquipmentData.Category { Type = "Power", Name = "电源", Equipments = new[] { new VLabEquipmentData.Equipment { Type = "Ammeter", Name = "电流表" } } };
            EquipmentsCategoryUtil.Merge(more, found.Subjects[0].Categories);
            Assert.Equal(new[] { "Power", "Ammeter" }, power.Equipments.Select(e => e.Type));
        }

        [Fact]
        public void CategoryButtonsKeepTheirSpritesRight()
        {
            GameObject go = View(". : RectTransform Image EquipmentsCategoryLevel2Button\nIcon : RectTransform Image\n"
                + "DisplayName : RectTransform Text\n. : EquipmentsCategoryLevel2Button.hoverSprite = @Tests/hover\n");
            var button = go.GetComponent<EquipmentsCategoryLevel2Button>();
            button.Category = new EquipmentsCategoryUIHelper.Category { DisplayName = "电源" };
            Image bg = go.GetComponent<Image>();
            Pointer.Enter(go);
            Sprite hover = bg.sprite;
            // Without a normal sprite, leaving does not clear the picture.
            Pointer.Exit(go);
            Assert.Same(hover, bg.sprite);
            Assert.NotNull(hover);

            GameObject panel = View(". : RectTransform EquipmentsRightPanel\nSearch : RectTransform Image Button\n"
                + ". : EquipmentsRightPanel.searchBtn = #Search\n. : EquipmentsRightPanel.searchBtnNormalSprite = @Tests/normal\n"
                + ". : EquipmentsRightPanel.searchBtnSelectedSprite = @Tests/checked\n");
            var right = panel.GetComponent<EquipmentsRightPanel>();
            var told = new List<bool>();
            right.OnSearchButtonClickEvent.AddListener((on, title) => told.Add(on));
            Engine.Frame();
            Image search = panel.transform.Find("Search").GetComponent<Image>();
            Pointer.Click(search.gameObject);
            Assert.Same(right.searchBtnSelectedSprite, search.sprite);
            Pointer.Click(search.gameObject);
            Assert.Same(right.searchBtnNormalSprite, search.sprite);
            Assert.Equal(new[] { true, false }, told);
        }
    }
}
