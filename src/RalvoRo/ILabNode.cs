using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// The lab's root in the scene: lab objects are made under it and dragged on its move plane.
    /// </summary>
    public interface ILabNode
    {
        Transform transform { get; }
        Transform LabMovePlane { get; }
    }
}
