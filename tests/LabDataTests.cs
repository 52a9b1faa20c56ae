/*
 * Checks the lab data path end to end. A lab zip is written with main data, element describe files
 * and PNG images, then unpacked and parsed into LabModelInstance, and the scene, template, setting
 * and old-format data are read back. Further tests make objects from a template and follow them
 * through the object manager, the entity id map, numbering, the parameter store with undo and
 * redo, and the links between wires and nodes. Others rebuild the equipment catalogue from
 * describe files or downloaded packages and compare package versions. The registries are Instance
 * singletons shared across tests, so the constructor destroys every lab object before each test.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Autofac;
using LabModel_2_0_0;
using LitJson;
using RalvoRo;
using RalvoRo.LabEvent;
using RalvoRo.LabFramework;
using RalvoRo.VLabDataManager;
using RalvoRo.VLabElement;
using UnityEngine;
using VLabObjDownLoad;
using VLabObjectMgr;
using Xunit;

namespace VLab.Tests
{
    /// <summary>The lab file, the lab's data model, the equipment catalogue, the object registries and the parameter store.</summary>
    public class LabDataTests : UnityTest
    {
        /// <summary>
        /// Main data used by several tests. The settings have readings on, module 0#8, a shadow
        /// trail (type 2) and gravity 9.8. There are four element entries, but only three have
        /// describe files in the zip; Lamp, 103, has none. The data also holds old step and test
        /// point data, plus one scene with steps, teaching info, a camera, two templates, and a
        /// placed object that owns one slave object.
        /// </summary>
        const string MainData = """
        {
          "settingModel": { "xianShiDuShu": true, "moKuai": "0#8", "trajactoryData": { "type": 2, "stepTime": 0.5 },
                            "dynamicsSetting": { "playerZhongLiJiaSuDu": true, "zhongLiJiaSuDu": 9.8 } },
          "listLabObjZip": [ { "Name": "Battery", "ID": 101 }, { "Name": "Salt", "ID": 102 },
                             { "Name": "VLabCore", "ID": 1 }, { "Name": "Lamp", "ID": 103 } ],
          "oldStepData": { "Title": "实验步骤", "ContentDataList": [ [ { "type": 1, "ContentText": "img/s1.png",
                           "transform2D": { "x": 10, "y": -20, "width": 200, "height": 100 } } ] ] },
          "oldTestPointData": [ { "Title": "实验器材" }, { "Title": "注意事项" } ],
          "listSceneModel": [ {
            "stepsDataModel": { "listStepData": [ { "title": "连接电路", "content": "串联", "image": "img/s1.png" }, { "title": "闭合开关" } ] },
            "teachInfoModel": { "diagramInfo": { "images": [ "img/d1.png" ] },
                                "listTeachInfoData": [ { "title": "欧姆定律", "contents": [ "U=IR" ], "images": [] } ] },
            "cameraModel": { "isValid": true, "posX": 1.5, "distance": 5, "fieldOfView": 60 },
            "listEquipTemplateData": [
              { "numCount": 2, "isFixed": true, "equipData": { "GUID": "T1", "itemData": { "labObjType": 101, "objName": "电池", "resourceName": "Battery" } } },
              { "isNotLimit": true, "equipData": { "GUID": "T2", "itemData": { "labObjType": 103, "objName": "灯泡" } } } ],
            "listEquipObjectData": [ { "isFixed": true, "equipData": { "GUID": "O1", "itemData": { "labObjType": 103 },
                                       "commonJsonData": "{\"ObjName\":\"灯泡\"}", "listSlaveEquipData": [ { "GUID": "O1s" } ] } } ]
          } ]
        }
        """;

        public LabDataTests()
        {
            // LitJson is prepared and lab objects left by an earlier test are destroyed, since
            // xUnit runs this before each test.
            U3DUtil.InitLitJson();
            VLabObjectMgrForLua.Instance.DestroyAllLabObject();
        }

        /// <summary>Writes a lab zip of the main data, two element describe files and the images.</summary>
        static string WriteLab(string mainData)
        {
            // The file name's stem becomes the lab name, which is why the opening test expects
            // 电路实验.
            string path = Path.Combine(TempDir(), "电路实验" + LabConstants.LabFileSuffix);
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // The main data entry uses the LabDataName and LabConfigSuffix name, the same name
                // the catalogue test later opens under FilePath.
                Entry(zip, LabConstants.LabDataName + LabConstants.LabConfigSuffix, System.Text.Encoding.UTF8.GetBytes(mainData));
                Entry(zip, "Battery.json", System.Text.Encoding.UTF8.GetBytes("{ \"ID\": 101, \"Name\": \"Battery\", \"LabObjName\": \"电池\", \"LabObjVersion\": \"1.0\" }"));
                // Salt is the drug element; its DrugInfo names instrument 101, the Battery.
                Entry(zip, "Salt.json", System.Text.Encoding.UTF8.GetBytes("{ \"ID\": 102, \"Name\": \"Salt\", \"LabObjName\": \"食盐\", \"IsDrug\": true,"
                    + " \"DrugInfo\": { \"DrugName\": \"氯化钠\", \"UsedSubject\": \"固体\", \"InstrumnetId\": 101 } }"));
                Entry(zip, "VLabCore.json", System.Text.Encoding.UTF8.GetBytes("{ \"ID\": 1, \"Name\": \"VLabCore\" }"));
                // The sizes 300×200 and 20×20 let the sprite test show which packed image was read
                // back.
                Entry(zip, "img/d1.png", Png(300, 200));
                Entry(zip, "img/s1.png", Png(20, 20));
            }
            return path;
        }

        static void Entry(ZipArchive zip, string name, byte[] bytes)
        {
            using (Stream s = zip.CreateEntry(name).Open())
            {
                s.Write(bytes, 0, bytes.Length);
            }
        }

        [Fact]
        public void LabFileOpensIntoTheModelThePanelsRead()
        {
            string lab = WriteLab(MainData);

            // UnPackageLabZip returns true for a good file. LoadLabDataFormMainFile then parses
            // the main data into the lab model.
            Assert.True(RaldeDor.UnPackageLabZip(lab));
            RaldeDor.LoadLabDataFormMainFile();

            Assert.Equal("电路实验", RaldeDor.LabName);
            SceneModelInstance scene = LabModelInstance.Instance.sceneModelInstance;
            Assert.Equal(new[] { "连接电路", "闭合开关" }, scene.stepsDataModelInstance.data.listStepData.Select(s => s.title));
            Assert.Equal("U=IR", scene.teachInfoModelInstance.data.listTeachInfoData[0].contents[0]);
            // The resource path ends with a slash, so an image name from the data can be appended
            // to it directly.
            Assert.EndsWith("/", RaldeDor.GetResourceSavePath());
            Sprite diagram = Image2Sprite.LoadNewSprite(RaldeDor.GetResourceSavePath() + scene.teachInfoModelInstance.data.diagramInfo.images[0]);
            // A sprite rect of 300 by 200 shows that the diagram entry img/d1.png was the file
            // loaded.
            Assert.Equal(new Rect(0, 0, 300, 200), diagram.rect);
            Assert.True(scene.cameraModelInstance.data.isValid);
            Assert.Equal(1.5f, scene.cameraModelInstance.data.posX);

            EquipmentTemplateModelInstance templates = scene.equipmentTemplateModelInstance;
            Assert.Equal(2, templates.GetAllEquipTemplateInstance().Count);
            // A template can be found by element type 101 or by GUID T1, and both lookups give the
            // same instance.
            EquipTemplateInstance battery = templates.GetEquipTemplateInstance(101);
            Assert.Same(battery, templates.GetEquipTemplateInstance("T1"));
            // Count 2, the fixed flag and both names come from the template's entry in MainData.
            Assert.Equal(("T1", 2, true, "电池", "Battery"), (battery.GUID, battery.NumCount, battery.IsFixed, battery.ObjName, battery.ResourceName));
            // Index 1 is the second template, the lamp marked isNotLimit.
            Assert.True(templates.GetEquipTemplateInstanceByIndex(1).IsNotLimit);
            // An element type with no template gives null.
            Assert.Null(templates.GetEquipTemplateInstance(999));

            SettingModelInstance settings = LabModelInstance.Instance.settingModelInstance;
            Assert.True(settings.XianShiDuShu);
            // A flag absent from the data reads as false.
            Assert.False(settings.XianShiXuHao);
            Assert.True(settings.PlayerZhongLiJiaSuDu);
            Assert.Equal(9.8f, settings.ZhongLiJiaSuDu);
            Assert.Equal("0#8", settings.MoKuai);
            // Trail type 2 maps to Shadow.
            Assert.Equal(TrajactoryType.Shadow, settings.TrajactoryData.type);

            OldLabData.LabParticleIntroduceData steps = OldLabDataAccessor.GetOldStepData();
            Assert.Equal("实验步骤", steps.Title);
            OldLabData.LabParticleContentData image = steps.ContentDataList[0][0];
            // Content type 1 in the old step data is Image.
            Assert.Equal(OldLabData.ContentType.Image, image.type);
            var rect = new GameObject("r").AddComponent<RectTransform>();
            // ResetTransformInfo applies x and y as the anchored position and width and height as
            // the size, giving (10, -20) and (200, 100).
            image.transform2D.ResetTransformInfo(rect);
            Assert.Equal(new Vector2(10, -20), rect.anchoredPosition);
            Assert.Equal(new Vector2(200, 100), rect.sizeDelta);
            Assert.Equal(new[] { "实验器材", "注意事项" }, OldLabDataAccessor.GetOldTestPointData().Select(p => p.Title));
        }

        [Fact]
        public void MissingOrBrokenLabFileGivesFalseAndLoadsNothing()
        {
            // A good lab is loaded first, so the test can check that each failed load leaves it in
            // place.
            Assert.True(RaldeDor.UnPackageLabZip(WriteLab(MainData)));
            RaldeDor.LoadLabDataFormMainFile();
            CircuitData loaded = RaldeDor.GetLabData();
            SceneModelInstance scene = LabModelInstance.Instance.sceneModelInstance;

            string dir = TempDir();
            string broken = Path.Combine(dir, "broken.lab");
            // A few bytes that cannot be opened as a complete archive.
            File.WriteAllBytes(broken, new byte[] { 0x50, 0x4B, 3, 4, 1, 2, 3 });
            string noMain = Path.Combine(dir, "nomain.lab");
            // A readable zip that holds an image but no main data entry.
            using (ZipArchive zip = ZipFile.Open(noMain, ZipArchiveMode.Create))
            {
                Entry(zip, "img/d1.png", Png(4, 4));
            }
            // A missing path, the broken file, the zip without main data, and null each make
            // unpacking return false.
            foreach (string path in new[] { Path.Combine(dir, "missing.lab"), broken, noMain, null })
            {
                Assert.False(RaldeDor.UnPackageLabZip(path));
                // The player goes on to load the main file even when unpacking failed.
                RaldeDor.LoadLabDataFormMainFile();
                // Assert.Same: after each failure the earlier data and scene objects are still the
                // ones held; nothing replaces them.
                Assert.Same(loaded, RaldeDor.GetLabData());
                Assert.Same(scene, LabModelInstance.Instance.sceneModelInstance);
            }
            // The lab name from the good file survives all four failures.
            Assert.Equal("电路实验", RaldeDor.LabName);
        }

        [Fact]
        public void SettingsAreWrittenToTheLabDataAndToldOnlyWhenTheyChange()
        {
            CircuitData data = RaldeDor.GetLabData();
            // Loading settings-only JSON into the existing data object keeps that same object and
            // leaves the scene's step list empty.
            RaldeDor.LoadLabObjDatafromjson("{ \"settingModel\": { \"xianShiSunHuai\": true } }", ref data);
            Assert.Same(data, LabModelInstance.Instance.data);
            Assert.Empty(LabModelInstance.Instance.sceneModelInstance.stepsDataModelInstance.data.listStepData);

            SettingModelInstance settings = LabModelInstance.Instance.settingModelInstance;
            var told = new List<object>();
            var events = new List<bool>();
            // Two listeners are registered on one property name, and both are called in the order
            // they were added.
            settings.AddListener("XuanZhongGuanChaChuangKou", told.Add);
            settings.AddListener("XuanZhongGuanChaChuangKou", v => told.Add("second"));
            settings.OnXianShiSunHuaiChanged.AddListener(events.Add);

            // Setting the same value twice notifies only once, so told ends as true followed by
            // "second".
            settings.XuanZhongGuanChaChuangKou = true;
            settings.XuanZhongGuanChaChuangKou = true;
            // XianShiSunHuai was already true from the JSON, so setting true again is silent. Only
            // the change to false fires, so events ends as [false].
            settings.XianShiSunHuai = true;
            settings.XianShiSunHuai = false;
            // A property with no listener is still written through to the nested
            // electromagnetismSetting in the data.
            settings.PlayerXianShiCiGanXian = true;

            Assert.Equal(new object[] { true, "second" }, told);
            Assert.Equal(new[] { false }, events);
            Assert.True(data.settingModel.xuanZhongGuanChaChuangKou);
            Assert.True(data.settingModel.electromagnetismSetting.playerXianShiCiGanXian);
        }

        [Fact]
        public void UnitCatalogueIsRebuiltFromDescribeFilesWithDrugData()
        {
            Assert.True(RaldeDor.UnPackageLabZip(WriteLab(MainData)));
            // A unit of type 7 that the lab does not contain shows that the rebuild drops units
            // added earlier.
            AppData.LabObjUnitManager.AddObjUnit(new LabObjUnit { type = 7, ResourceName = "Old" });
            // The download's server list is built from the element entries in the unpacked main
            // data.
            JsonData config = JsonMapper.ToObject(LabObjDownLoad.LoadLabDataFromMainFile(RaldeDor.FilePath + LabConstants.LabDataName + LabConstants.LabConfigSuffix));
            var download = new LabObjDownLoad(null, TempDir(), null, null) { ServerResponseList = LabObjDownLoad.GetLabFileContainObj(config) };
            // msg starts non-empty, so the assert can see it set to the empty string when the
            // rebuild succeeds.
            string msg = "x";

            new LabUnitCategoryDataHandle().UpdateLabObjUnitFile(download, ref msg);

            Assert.Equal("", msg);
            // Type 7 is gone. Type 1 (VLabCore) and type 103 (Lamp, which has no describe file)
            // are not added. Type 101 takes its name 电池 from Battery.json.
            Assert.Null(AppData.LabObjUnitManager.FindObjUnit(7));
            Assert.Null(AppData.LabObjUnitManager.FindObjUnit(1));
            Assert.Null(AppData.LabObjUnitManager.FindObjUnit(103));
            Assert.Equal("电池", AppData.LabObjUnitManager.FindObjUnit(101).Name);
            // Only a describe file with IsDrug produces drug data: Salt does, Battery does not.
            Assert.False(DrugDataControl.Instance.HaveValue(101));
            Assert.True(DrugDataControl.Instance.HaveValue(102));
            DrugData salt = DrugDataControl.Instance.GetDurgData(102);
            Assert.Equal(("氯化钠", 101), (salt.DrugName, salt.InstrumnetId));
            // The drug's UsedSubject, 固体, maps to the Solid class.
            Assert.Equal("Solid", DrugDataControl.Instance.classifyDict[salt.UsedSubject]);
            // The name-to-type dictionary gives 102 for Salt and -1 for a name it does not hold,
            // such as Lamp.
            Assert.Equal(102, Singleton<LabObjTypeDict>.Instance.Get("Salt"));
            Assert.Equal(-1, Singleton<LabObjTypeDict>.Instance.Get("Lamp"));
        }

        [Fact]
        public void CatalogueLoadsFromDownloadedPackagesAtStart()
        {
            // The download path is static, so it is swapped for a temp folder here and restored in
            // finally even when an assert fails.
            string saved = ConstantData.LabObjDownLoadPath;
            ConstantData.LabObjDownLoadPath = TempDir();
            try
            {
                // Each package is a Name_Win folder holding Name.ndlab. Bad holds text that is not
                // valid JSON, and the test expects loading to carry on past it to the Lamp
                // package.
                foreach (var (name, json) in new[] { ("Lamp", "{ \"ID\": 103, \"Name\": \"Lamp\", \"NumberName\": \"L\" }"), ("Bad", "{ not json") })
                {
                    Directory.CreateDirectory(Path.Combine(ConstantData.LabObjDownLoadPath, name + "_Win"));
                    File.WriteAllText(Path.Combine(ConstantData.LabObjDownLoadPath, name + "_Win", name + ".ndlab"), json);
                }
                // A type 7 unit added beforehand shows that loading replaces the units already
                // present.
                AppData.LabObjUnitManager.AddObjUnit(new LabObjUnit { type = 7 });

                AppData.LoadLabObjData();

                Assert.Equal("L", AppData.LabObjUnitManager.FindObjUnit(103).NumberName);
                Assert.Null(AppData.LabObjUnitManager.FindObjUnit(7));
            }
            finally
            {
                ConstantData.LabObjDownLoadPath = saved;
            }
        }

        /// <summary>
        /// Versions compare by their numeric parts: 1.10 is newer than 1.2, 2.0 equals 2, and 2.0.1
        /// is newer than 2. An empty local version counts as older, and null against null gives
        /// false.
        /// </summary>
        [Theory]
        [InlineData("1.2", "1.10", true)]
        [InlineData("1.10", "1.2", false)]
        [InlineData("2.0", "2", false)]
        [InlineData("2", "2.0.1", true)]
        [InlineData("", "1.0", true)]
        [InlineData(null, null, false)]
        public void OnlinePackageIsNewerOnlyWhenItsVersionIsHigher(string local, string online, bool newer)
        {
            Assert.Equal(newer, LabObjDownLoad.CheckNewVersion(local, online));
        }

        [Fact]
        public void LabDataFromTheHostIsBuiltIntoTheScene()
        {
            CircuitData data = RaldeDor.GetLabData();
            // The full MainData is loaded as JSON handed in directly, without a zip.
            RaldeDor.LoadLabObjDatafromjson(MainData, ref data);
            Transform lab = LabEnv.NodeLab.transform;

            // LoadLab2Scene builds the placed objects under the given node.
            RaldeDor.LoadLab2Scene(lab);

            // O1 is parented to the lab node, keeps its commonJsonData, and gets an entity id.
            Assert.Same(lab, LabObjectManager.Instance.GetLabObjGoByID("O1").transform.parent);
            Assert.Equal("灯泡", (string)LabObjectManager.Instance.GetLabObjJsonDataByID("O1")["ObjName"]);
            Assert.NotNull(MonoSingleton<LabObjectIdManager>.Instance.GetEntityId("O1"));
            EquipObjectModelInstance objects = LabModelInstance.Instance.sceneModelInstance.equipObjectModelInstance;
            Assert.True(objects.GetEquipObjectInstance("O1").IsFixed);
            // O1's slave object forms its delete group. An unknown GUID gives null, not an empty
            // array.
            Assert.Equal(new[] { "O1s" }, objects.GetDeleteGroupObjects("O1"));
            Assert.Null(objects.GetDeleteGroupObjects("nope"));
        }

        /// <summary>A lab with one template whose objects carry parameters and an observe camera.</summary>
        static EquipTemplateInstance LoadParameterLab()
        {
            // This anonymous object is serialised into the template's commonJsonData. It holds
            // numbering prefix R, position 3 and an observe camera. Its parameter block has float,
            // composite (int plus enum), checkbox and radio values, and toggle and button
            // operations.
            var json = new
            {
                NumberName = "R",
                NumberText = "",
                TransformInfo = new { PositionX = 3 },
                ObserveCamera = new { Path = "Cam", Size = 2, Near = 0.5, IsCanObserve = true },
                LabObjectParameter = new
                {
                    LabObjectName = "电阻",
                    LabObjectType = "101",
                    LabObjectState = false,
                    ValueParas = new object[]
                    {
                        new { ParaType = (int)ValueParaType.Float, ParaKey = "U", DisplayValue = 1.5, MaxValue = 12 },
                        new { ParaType = (int)ValueParaType.Composite, ParaKey = "R", DisplayValue = new object[]
                        {
                            new { ParaType = (int)ValueParaType.Int, ParaKey = "v", DisplayValue = 10 },
                            new { ParaType = (int)ValueParaType.Enum, ParaKey = "unit", TypeValue = new[] { "Ω", "kΩ" }, DisplayValue = "Ω" }
                        } },
                        new { ParaType = (int)ValueParaType.Checkbox, ParaKey = "M", TypeValue = new[] { "a", "b", "c" }, DisplayValue = new[] { "a" } },
                        new { ParaType = (int)ValueParaType.Radio, ParaKey = "T", TypeValue = new[] { "x", "y" }, DisplayValue = "x", TypeName = "管口" }
                    },
                    OperateParas = new object[]
                    {
                        new { ParaType = (int)OperateParaType.Toggle, ParaKey = "K", ParaState = false },
                        new { ParaType = (int)OperateParaType.Button, ParaKey = "B", DisplayName = "复位" }
                    }
                }
            };
            // Count 3 and element type 101. T1 is the GUID the tests pass to CreateLabObject.
            var template = new EquipTemplateData { numCount = 3, equipData = new EquipData { GUID = "T1", commonJsonData = JsonMapper.ToJson(json) } };
            template.equipData.itemData.labObjType = 101;
            // The lab is built in code, serialised, and loaded through the same JSON path as host
            // data, with the template in its only scene.
            var lab = new CircuitData();
            lab.listSceneModel.Add(new SceneModel());
            lab.listSceneModel[0].listEquipTemplateData.Add(template);
            CircuitData data = RaldeDor.GetLabData();
            RaldeDor.LoadLabObjDatafromjson(JsonMapper.ToJson(lab), ref data);
            return LabModelInstance.Instance.sceneModelInstance.equipmentTemplateModelInstance.GetEquipTemplateInstance("T1");
        }

        [Fact]
        public void ObjectsMadeFromATemplateAreRegisteredAndNumbered()
        {
            EquipTemplateInstance template = LoadParameterLab();
            // ResetID restarts GUID numbering, so the two objects made next are Equip_1 and
            // Equip_2.
            RaldeDorFactory.ResetID();

            string first = EquipmentListDataControl.CreateLabObject(101, "T1", false, false);
            // After the second call, which passes two true flags, draggingGUID holds the second
            // object and its isDisplay is true. The first object's isDisplay is false, yet its
            // LuaData.DragCreate is still true.
            string second = EquipmentListDataControl.CreateLabObject(101, "T1", true, true);

            Assert.Equal(("Equip_1", "Equip_2"), (first, second));
            Assert.Equal(second, EquipmentListDataControl.draggingGUID);
            // The list manager maps each new GUID back to its template's GUID.
            Assert.Equal("T1", LabEquipmentListDataManger.Instance.GetItem(first));
            EquipObjectModelInstance objects = LabModelInstance.Instance.sceneModelInstance.equipObjectModelInstance;
            EquipObjectInstance made = objects.GetEquipObjectInstance(first);
            Assert.Same(template, made.EquipTemplateInstance);
            Assert.Equal(EquipObjectType.GameObjectTemplate, made.EquipObjectType);
            JsonData json = LabObjectManager.Instance.GetLabObjJsonDataByID(first);
            // Same instance: the object manager and the object model share one JsonData, so an
            // edit through either one is seen by both.
            Assert.Same(made.equipInstance.commonJsonDataInstance.JsonData, json);
            // The template's PositionX of 3 is reset to 0 for the new object.
            Assert.Equal(0, (int)json["TransformInfo"]["PositionX"]);
            Assert.True((bool)json["LuaData"]["DragCreate"]);
            Assert.False((bool)json["isDisplay"]);
            Assert.True((bool)LabObjectManager.Instance.GetLabObjJsonDataByID(second)["isDisplay"]);
            Assert.Same(LabEnv.NodeLab.transform, LabObjectManager.Instance.GetLabObjGoByID(first).transform.parent);
            Assert.Equal(2, LabObjectManager.Instance.GetAllKeys().Count);

            // Numbers come from NumberText. With R1 and R4 in use, the next R is R5, one past the
            // highest, not the gap at R2. A prefix that no object uses starts at L1.
            json["NumberText"] = "R1";
            LabObjectManager.Instance.GetLabObjJsonDataByID(second)["NumberText"] = "R4";
            Assert.Equal("R5", LabObjectNumberManager.CalcualteNumber("R"));
            Assert.Equal("L1", LabObjectNumberManager.CalcualteNumber("L"));

            // A LabObjDelete update removes the object from the model.
            objects.UpdateLibDataByLabObj(null, "LabObjDelete", first);
            Assert.Null(objects.GetEquipObjectInstance(first));
        }

        [Fact]
        public void IdMapsFollowAddAndDelete()
        {
            LoadParameterLab();
            string g1 = EquipmentListDataControl.CreateLabObject(101, "T1", false, false);
            string g2 = EquipmentListDataControl.CreateLabObject(101, "T1", false, false);
            LabObjectIdManager ids = MonoSingleton<LabObjectIdManager>.Instance;
            // Each new object gets its own entity id, and the map can be read in both directions.
            string e1 = ids.GetEntityId(g1);
            string e2 = ids.GetEntityId(g2);
            Assert.NotEqual(e1, e2);
            Assert.Equal(g2, ids.GetGuid(e2));

            // The runtime gives entity e1 to another object: nothing points to it from g1 any more.
            ids.AddId(e1, "g3");
            Assert.Null(ids.GetEntityId(g1));
            // RemoveGuids on g1, which no longer maps to anything, leaves e1 bound to g3.
            ids.RemoveGuids(new[] { g1 });
            Assert.Equal("g3", ids.GetGuid(e1));

            // Deleting destroys the objects first and unmaps them afterwards, as the editor does.
            string[] destroyed = VLabObjectMgrForLua.Instance.DestroyLabObject(new[] { g2, "unknown" });
            Assert.Equal(new[] { g2 }, destroyed);
            // The id mapping outlives the destroyed object until RemoveGuids is called with the
            // returned list.
            Assert.Equal(e2, ids.GetEntityId(g2));
            ids.RemoveGuids(destroyed);
            Assert.Null(ids.GetGuid(e2));
            Assert.Null(LabObjectManager.Instance.GetLabObjGoByID(g2));
            // Only g3 remains: g1 was dropped when its entity was rebound, and g2 was removed
            // after destroy.
            Assert.Equal(new[] { "g3" }, ids.GetAllGuids());
        }

        [Fact]
        public void ParametersAreReadFromTheElementDataAndSetBackWithUndo()
        {
            LoadParameterLab();
            string guid = EquipmentListDataControl.CreateLabObject(101, "T1", false, false);
            string id = MonoSingleton<LabObjectIdManager>.Instance.GetEntityId(guid);
            var updates = new List<string>();
            var receiver = new GameObject("edit").AddComponent<Receiver>();
            // A receiver on the UIEHS channel records each ElementParamsUpdate, with the id that
            // was sent.
            receiver.RegisterMsgByChannel(MsgChannel.UIEHS, "ElementParamsUpdate", (n, c) => updates.Add(c.ToString()));
            ParaDataManager store = ParaDataManager.Instance;
            UndoRedoManager.Instance.Clear();

            // GetParams parses the element's JSON into typed parameters, looked up by entity id.
            LabObjectParameter para = store.GetParams(id);
            // The type is stored as the text "101" and parsed to 101.
            Assert.Equal(("电阻", 101, false), (para.LabObjectName, LabObjTypeHelper.Parse(para.LabObjectType), para.LabObjectState));
            Assert.Equal(1.5f, ((FloatValuePara)para.ValueParas[0]).DisplayValue);
            ValuePara[] parts = ((CompositeValuePara)para.ValueParas[1]).DisplayValue;
            Assert.Equal(10, ((IntValuePara)parts[0]).DisplayValue);
            // The composite's Enum part reads back as a RadioValuePara with its two choices.
            Assert.Equal(new[] { "Ω", "kΩ" }, ((RadioValuePara)parts[1]).TypeValue);
            Assert.Equal("管口", ((RadioValuePara)para.ValueParas[3]).GetTypeName());
            Assert.IsType<ToggleOperatePara>(para.OperateParas[0]);
            Assert.Equal("复位", ((ButtonOperatePara)para.OperateParas[1]).DisplayName);
            // An unknown id gives null.
            Assert.Null(store.GetParams("no such id"));

            // SetParam takes the id, then a key, then values. Each call below covers a different
            // parameter kind: a float, a composite part addressed by its own key, checkbox choices
            // given as the remaining items, and a toggle that flips with no value.
            store.SetParam(new[] { id, "U", "3.5" });
            store.SetParam(new[] { id, "R", "unit", "kΩ" });
            store.SetParam(new[] { id, "M", "b", "c" });
            store.SetParam(new[] { id, "K" });
            // An unknown key changes nothing and sends no update, so five calls produce four
            // updates, each carrying the entity id.
            store.SetParam(new[] { id, "nothing", "1" });
            para = store.GetParams(id);
            Assert.Equal(3.5f, ((FloatValuePara)para.ValueParas[0]).DisplayValue);
            Assert.Equal("kΩ", ((RadioValuePara)((CompositeValuePara)para.ValueParas[1]).DisplayValue[1]).DisplayValue);
            Assert.Equal(new[] { "b", "c" }, ((CheckValuePara)para.ValueParas[2]).DisplayValue);
            Assert.True(((ToggleOperatePara)para.OperateParas[0]).ParaState);
            Assert.Equal(new[] { id, id, id, id }, updates);

            // Two undos bring back the checkbox's "a" and the unit's Ω. So the toggle call and the
            // unknown-key call add no undo steps of their own.
            UndoRedoManager.Instance.Undo();
            UndoRedoManager.Instance.Undo();
            para = store.GetParams(id);
            Assert.Equal(new[] { "a" }, ((CheckValuePara)para.ValueParas[2]).DisplayValue);
            Assert.Equal("Ω", ((RadioValuePara)((CompositeValuePara)para.ValueParas[1]).DisplayValue[1]).DisplayValue);
            // Redo reapplies the unit change.
            UndoRedoManager.Instance.Redo();
            Assert.Equal("kΩ", ((RadioValuePara)((CompositeValuePara)store.GetParams(id).ValueParas[1]).DisplayValue[1]).DisplayValue);
            // After Clear there is nothing to undo, so the float keeps 3.5.
            UndoRedoManager.Instance.Clear();
            UndoRedoManager.Instance.Undo();
            Assert.Equal(3.5f, ((FloatValuePara)store.GetParams(id).ValueParas[0]).DisplayValue);

            // The element starts with state false. FixElement sets it to true and leaves an empty
            // broken reason.
            Assert.False(store.GetElementState(id));
            store.FixElement(id);
            Assert.True(store.GetElementState(id));
            Assert.Equal("", store.GetElementBrokenReason(id));

            // Dependency setup runs before VLabObjectData is resolved from the container.
            DependencyUtil.DependencyInit();
            var observe = DependencyInjection.Container.Resolve<VLabObjectData>();
            Assert.True(observe.GetElementIsSupportObserveCamera(id) && observe.GetIsCanObserve(id));
            // The camera values come from ObserveCamera. Far is not given and reads as 0.
            Assert.Equal(("Cam", 2f, 0.5f, 0f), (observe.GetObserveCameraObjectPath(id), observe.GetObserveCameraSize(id),
                observe.GetObserveCameraNear(id), observe.GetObserveCameraFar(id)));
        }

        [Fact]
        public void WireAndNodeAreUnlinkedOnBothSides()
        {
            LoadParameterLab();
            string[] ids = new string[3];
            for (int i = 0; i < 3; i++)
            {
                // Three objects are made from the template, and their entity ids are used as the
                // wire and its two nodes.
                ids[i] = MonoSingleton<LabObjectIdManager>.Instance.GetEntityId(EquipmentListDataControl.CreateLabObject(101, "T1", false, false));
            }
            string line = ids[0], node = ids[1], other = ids[2];
            // The wire's LineLeaps lists its two ends, each as an id plus an end path. Each node's
            // LinkLines lists the wires on it, and node's list also holds an "x" that is not a
            // wire here.
            ParaDataManager.GetLabObjJsonData(line)["LineLeaps"] = JsonMapper.ToObject(
                "[{\"id\":\"" + node + "\",\"path\":\"End0\"},{\"id\":\"" + other + "\",\"path\":\"End1\"}]");
            ParaDataManager.GetLabObjJsonData(node)["LinkLines"] = JsonMapper.ToObject("[\"" + line + "\",\"x\"]");
            ParaDataManager.GetLabObjJsonData(other)["LinkLines"] = JsonMapper.ToObject("[\"" + line + "\"]");
            ParaDataManager store = ParaDataManager.Instance;

            // Breaking one node from the wire removes the node from the wire's leaps and the wire
            // from the node's links. What remains is other at End1 on the wire and "x" on the
            // node.
            store.BreakLeapLinkLine(node, line);
            Assert.Equal(new[] { other }, store.GetLineLeaps(line).Select(l => l.id));
            Assert.Equal("End1", store.GetLineLeaps(line)[0].path);
            Assert.Equal(new[] { "x" }, store.GetLinkLines(node));

            // BreakLineLinks clears all of the wire's leaps and removes the wire from every linked
            // node. A key that was never set, such as LinkLines on the wire or LineLeaps on a
            // node, reads back as null rather than empty.
            store.BreakLineLinks(line);
            Assert.Empty(store.GetLineLeaps(line));
            Assert.Empty(store.GetLinkLines(other));
            Assert.Null(store.GetLinkLines(line));
            Assert.Null(store.GetLineLeaps(node));
        }

        /// <summary>
        /// An empty MonoBehaviour implementing IMsgReceiver, used only to register for messages in
        /// the parameter test.
        /// </summary>
        public class Receiver : MonoBehaviour, IMsgReceiver { }
    }
}
