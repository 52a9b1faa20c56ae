using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// The lab's place in the scene: the "LabNode" object the lab's objects are made under, beside the
    /// "Laboratory" room whose table holds the plane they are dragged on. The node is made when the
    /// scene has none.
    /// </summary>
    public static class LabEnv
    {
        private class LabNode : MonoBehaviour, ILabNode
        {
            public Transform LabMovePlane
            {
                get
                {
                    GameObject plane = GameObject.Find("Laboratory/table03/LabMovePlane");
                    return plane == null ? null : plane.transform;
                }
            }
        }

        public static ILabNode NodeLab
        {
            get
            {
                GameObject node = GameObject.Find("LabNode") ?? new GameObject("LabNode");
                return node.GetOrAddComponent<LabNode>();
            }
        }
    }
}
