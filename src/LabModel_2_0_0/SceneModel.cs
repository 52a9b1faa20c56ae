using System.Collections.Generic;
using RalvoRo;

namespace LabModel_2_0_0
{
    /// <summary>
    /// One scene of the lab as the main data file holds it.
    /// </summary>
    public class SceneModel
    {
        public StepsDataModel stepsDataModel = new StepsDataModel();
        public TeachInfoModel teachInfoModel = new TeachInfoModel();
        public List<EquipTemplateData> listEquipTemplateData = new List<EquipTemplateData>();
        public List<EquipObjectData> listEquipObjectData = new List<EquipObjectData>();
        public CameraModel cameraModel = new CameraModel();
    }

    public class StepsDataModel
    {
        public List<StepData> listStepData = new List<StepData>();
    }

    /// <summary>
    /// The teaching information: the diagram images and the key points.
    /// </summary>
    public class TeachInfoModel
    {
        public DiagramInfo diagramInfo = new DiagramInfo();
        public List<TestPointData> listTeachInfoData = new List<TestPointData>();
    }

    public class DiagramInfo
    {
        public List<string> images = new List<string>();
    }
}
