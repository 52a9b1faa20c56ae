using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// The bottom bar's running-state part (run, pause, time); its Mirror parts flip to the other
    /// side for the mirrored layout.
    /// </summary>
    public class RunningStateControlUI : MonoBehaviour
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
