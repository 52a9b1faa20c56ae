using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// A part of the bottom bar whose Mirror parts flip to the other side for the mirrored layout.
    /// </summary>
    public class MirrorPanel : MonoBehaviour
    {
        private bool _mirror;

        public void SetmirrorUI(bool mirror)
        {
            if (_mirror == mirror)
            {
                return;
            }
            _mirror = mirror;
            foreach (Mirror m in GetComponentsInChildren<Mirror>(true))
            {
                m.DoMirror();
            }
        }
    }
}
