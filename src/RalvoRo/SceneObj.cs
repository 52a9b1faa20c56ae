using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// The scene object a mouse button went down or up on.
    /// </summary>
    public class SceneObj
    {
        public GameObject gameObject;
    }
}
