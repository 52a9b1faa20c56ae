using System.IO;
using System.Linq;
using RalvoRo;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace VLab.Tests
{
    /// <summary>The start: the presentation-host player comes up on a lab as its scene starts it.</summary>
    public class StartTests : UnityTest
    {
        const string Lab = """
        {
          "settingModel": { "moKuai": "0", "circuitSetting": { "playerXianShiDaoXianDianLiu": true } },
          "listSceneModel": [ {
            "stepsDataModel": { "listStepData": [ { "title": "连接电路", "content": "把电池和灯泡串联" } ] },
            "teachInfoModel": { "diagramInfo": { "images": [ "d1.png" ] }, "listTeachInfoData": [] },
            "listEquipTemplateData": [ { "numCount": 2, "equipData": { "GUID": "T1", "itemData": { "labObjType": 101, "objName": "电池", "resourceName": "Battery" } } } ]
          } ]
        }
        """;

        [Fact]
        public void PlayerComesUpWithTheLabsPanels()
        {
            Host.StartPresentationPlayer(WriteLab(Lab, ("d1.png", Png(400, 300))));
            Engine.Frame(30);
            Assert.True(VLabEditor.Instance.loadCompleted);
            var ui = VLabUIComponent.Instance;
            Assert.NotNull(ui.FindWnd<RightToolBarWnd>());
            Assert.NotNull(ui.FindWnd<BottomToolBarWnd>());
            Assert.NotNull(ui.FindWnd<LabTitleWnd>());
            Assert.NotNull(ui.FindWnd<FlipWnd>());
            var diagram = ui.FindWnd<LabDiagramWnd>();
            Assert.True(diagram.gameObject.activeSelf);
            Assert.Equal("测试实验", RaldeDor.LabName);
            var output = new StringWriter();
            Engine.PrintUI(output);
            Assert.Contains("测试实验", output.ToString());
        }
    }
}
