using System.Collections.Generic;
using OldLabData;

namespace RalvoRo
{
    /// <summary>
    /// The open lab's steps and key points in the older form, as its main data file holds them.
    /// </summary>
    public static class OldLabDataAccessor
    {
        public static LabParticleIntroduceData GetOldStepData()
        {
            return LabModelInstance.Instance.data.oldStepData;
        }

        public static List<LabParticleIntroduceData> GetOldTestPointData()
        {
            return LabModelInstance.Instance.data.oldTestPointData;
        }
    }
}
