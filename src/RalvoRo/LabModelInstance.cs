using LabModel_2_0_0;

namespace RalvoRo
{
    /// <summary>
    /// The model of the open lab that every panel reads: its data, its settings and the current
    /// scene.
    /// </summary>
    public class LabModelInstance : Singleton<LabModelInstance>
    {
        public CircuitData data = new CircuitData();
        public SceneModelInstance sceneModelInstance;
        public SettingModelInstance settingModelInstance;

        public LabModelInstance()
        {
            settingModelInstance = new SettingModelInstance(this);
            SwitchFirstScene();
        }

        /// <summary>
        /// Makes the lab's first scene the current one, built afresh from its data; an empty scene
        /// when the lab has none (no lab is open yet).
        /// </summary>
        public void SwitchFirstScene()
        {
            bool hasScene = data.listSceneModel != null && data.listSceneModel.Count > 0;
            sceneModelInstance = new SceneModelInstance(hasScene ? data.listSceneModel[0] : new SceneModel());
        }
    }

    /// <summary>
    /// The current scene: its steps, teaching information, camera, equipment templates and the
    /// objects placed in it.
    /// </summary>
    public class SceneModelInstance
    {
        public ModelInstance<StepsDataModel> stepsDataModelInstance;
        public ModelInstance<TeachInfoModel> teachInfoModelInstance;
        public ModelInstance<CameraModel> cameraModelInstance;
        public EquipmentTemplateModelInstance equipmentTemplateModelInstance;
        public EquipObjectModelInstance equipObjectModelInstance;

        public SceneModelInstance(SceneModel data)
        {
            stepsDataModelInstance = new ModelInstance<StepsDataModel>(data.stepsDataModel);
            teachInfoModelInstance = new ModelInstance<TeachInfoModel>(data.teachInfoModel);
            cameraModelInstance = new ModelInstance<CameraModel>(data.cameraModel);
            equipmentTemplateModelInstance = new EquipmentTemplateModelInstance(this, data.listEquipTemplateData);
            equipObjectModelInstance = new EquipObjectModelInstance(data.listEquipObjectData);
        }
    }

    public class ModelInstance<T>
    {
        public T data;

        public ModelInstance(T data)
        {
            this.data = data;
        }
    }
}
