using RalvoRo.StandaLone;
using UnityEngine;

namespace RalvoRo.LabFramework
{
    /// <summary>
    /// What the lab runs in: where equipment packages are stored, the platform they were published
    /// for, the kind of application, the root of the lab and the camera control.
    /// </summary>
    public interface IVLabCommon
    {
        string LabObjStorePath { get; set; }
        bool UseLocalResource { get; set; }
        StandaLoneType UnityStandaloneType { get; }
        ApplicationType ApplicationType { get; }
        Transform RootTransform { get; }
        string PublishStandalone { get; }
        ICameraControl CameraControl { get; }
    }
}
