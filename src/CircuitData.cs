using System.Collections.Generic;
using LabModel_2_0_0;
using OldLabData;

/// <summary>
/// A lab's data as its main data file holds it: the settings, the scenes, and the steps and key
/// points in the older form.
/// </summary>
public class CircuitData
{
    public SettingModel settingModel = new SettingModel();
    public List<SceneModel> listSceneModel = new List<SceneModel>();
    public LabParticleIntroduceData oldStepData;
    public List<LabParticleIntroduceData> oldTestPointData = new List<LabParticleIntroduceData>();
}
