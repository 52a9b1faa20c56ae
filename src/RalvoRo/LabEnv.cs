using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// The lab's place in the scene: the "Laboratory" object, made when the scene has none.
    /// </summary>
    public static class LabEnv
    {
        private class LabNode : MonoBehaviour, ILabNode
        {
            public Transform LabMovePlane
            {
                get { return transform.Find("table03/LabMovePlane"); }
            }
        }

        public static ILabNode NodeLab
        {
            get
            {
                GameObject lab = GameObject.Find("Laboratory") ?? new GameObject("Laboratory");
                return lab.GetComponent<LabNode>() ?? lab.AddComponent<LabNode>();
            }
        }
    }
}
