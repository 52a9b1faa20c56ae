using UnityEngine;

namespace RalvoRo.LabFramework
{
    /// <summary>
    /// What the lab runs in: where equipment packages are stored, the suffix of the platform they
    /// were published for, the kind of application and the root of the lab.
    /// </summary>
    public interface IVLabCommon
    {
        string LabObjStorePath { get; set; }
        ApplicationType ApplicationType { get; }
        Transform RootTransform { get; }
        string PublishStandalone { get; }
    }
}
