/*
 * Checks the helpers that move player data between memory and disk, each on a file the test writes
 * itself. JSON is round-tripped through a nested path, CSV rows are split, a PNG becomes a sprite,
 * title presets are saved and reloaded, and the equipment intro XML is indexed by its type
 * attribute. Each test also checks the value a helper gives on a missing or unreadable file: an
 * empty JsonData, a null table or a null sprite. The preset test works on the fixed config file
 * under streaming assets and deletes it at the start and at the end.
 */
using System.IO;
using System.Text;
using LitJson;
using RalvoRo;
using UnityEngine;
using Xunit;

namespace VLab.Tests
{
    /// <summary>The helpers that read and write the player's data files.</summary>
    public class FileDataTests : UnityTest
    {
        [Fact]
        public void JsonIsWrittenThenReadBack()
        {
            // The "sub" folder does not exist yet, so the true result shows that WriteToFile also
            // creates the missing directory.
            string path = Path.Combine(TempDir(), "sub", "data.json");
            var data = new JsonData();
            data["name"] = "电阻";
            data["count"] = 3;
            Assert.True(Common.WriteToFile(data, path));

            JsonData back = Common.ReadFromFile(path);
            Assert.Equal("电阻", (string)back["name"]);
            Assert.Equal(3, (int)back["count"]);

            // A missing file and a malformed one both come back as a JsonData of type None rather
            // than an exception, and writing null data returns false.
            Assert.Equal(JsonType.None, Common.ReadFromFile(path + ".missing").GetJsonType());
            File.WriteAllText(path, "{ not json");
            Assert.Equal(JsonType.None, Common.ReadFromFile(path).GetJsonType());
            Assert.False(Common.WriteToFile(null, path));
        }

        [Fact]
        public void CsvRowsSplitOnCommasWithStarForALiteralComma()
        {
            string path = Path.Combine(TempDir(), "t.csv");
            // Cells are trimmed, so " b " reads "b", and a star inside a cell stands for a comma,
            // so "x*y" reads "x,y". The final newline adds no third row.
            File.WriteAllText(path, "a, b ,c\nx*y,z\n", Encoding.UTF8);
            CsvData csv = CSVReader.ReadDataFromCsv(path);
            Assert.Equal(2, csv.Rows.Count);
            Assert.Equal(new[] { "a", "b", "c" }, csv.Rows[0].Columns);
            Assert.Equal(new[] { "x,y", "z" }, csv.Rows[1].Columns);
            Assert.Null(CSVReader.ReadDataFromCsv(path + ".missing"));
        }

        [Fact]
        public void ImageFileBecomesASpriteOfItsSize()
        {
            string path = Path.Combine(TempDir(), "pic.png");
            File.WriteAllBytes(path, Png(64, 32));
            Sprite s = Image2Sprite.LoadNewSprite(path);
            // The check goes through Unity's overloaded != operator, which treats a destroyed
            // object as null, rather than through Assert.NotNull, which compares references only.
            Assert.True(s != null);
            Assert.Equal(new Rect(0, 0, 64, 32), s.rect);

            Sprite missing = Image2Sprite.LoadNewSprite(path + ".missing");
            Assert.False(missing != null);
        }

        [Fact]
        public void TitlePresetsLoadAddDeleteAndSave()
        {
            string file = Path.Combine(Application.streamingAssetsPath, "Configs", "TextEditWndTitle.json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // With no file, Load fills seven default titles and writes them out, as the next two
            // asserts show.
            File.Delete(file);
            var titles = TextEditWndTitleData.Instance;
            titles.Load();
            Assert.Equal(7, titles.GetAllData().Count);
            Assert.True(File.Exists(file));

            titles.Add(new TitleDataModel("我的标题", true));
            // The default "实验目的" refuses deletion, while an added title can be deleted once only.
            // Each Save then Load shows the change persisted: 7 + 1 = 8 titles, then back to 7.
            Assert.False(titles.Delete("实验目的"));
            titles.Save();
            titles.Load();
            Assert.Equal(8, titles.GetAllData().Count);
            Assert.True(titles.Delete("我的标题"));
            Assert.False(titles.Delete("我的标题"));
            titles.Save();
            titles.Load();
            Assert.Equal(7, titles.GetAllData().Count);
            File.Delete(file);
        }

        [Fact]
        public void EquipmentIntroConfigIsReadByType()
        {
            string path = Path.Combine(TempDir(), "EquipmentConfig.xml");
            File.WriteAllText(path, @"<EquipmentIntro><Equipments>
  <Equipment type='9001' name='电池' resource='battery'><Subjects>
    <Subject type='0' name='电学'><Contents><Content type='Text' data='提供电压'/></Contents></Subject>
  </Subjects></Equipment>
  <Equipment name='untyped'/>
</Equipments></EquipmentIntro>");
            var config = LabObjIntroConfig.Instance;
            config.LoadConfig(path);
            // LabObjIntros is keyed by the type attribute. EquipmentIntros keeps every parsed
            // element, so the untyped one counts among the 2 but gets no key.
            var battery = config.LabObjIntros["9001"];
            Assert.Equal("电池", battery.Name);
            Assert.Equal("提供电压", battery.Subjects[0].Contents[0].Data);
            Assert.Equal(2, config.EquipmentIntros.Equipments.Length);
            Assert.DoesNotContain(config.LabObjIntros.Values, e => e.Name == "untyped");

            // A type given again, here and in a later config, takes the later entry and keeps those after it.
            File.WriteAllText(path, "<EquipmentIntro><Equipments><Equipment type='9001' name='干电池' />"
                + "<Equipment type='9001' name='电池组' /><Equipment type='9002' name='灯泡' /></Equipments></EquipmentIntro>");
            config.LoadConfig(path);
            Assert.Equal(("电池组", "灯泡"), (config.LabObjIntros["9001"].Name, config.LabObjIntros["9002"].Name));
        }
    }
}
