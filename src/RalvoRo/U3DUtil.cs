using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// Unity helpers shared by the player: logging.
    /// </summary>
    public static class U3DUtil
    {
        public static void LogAppDebug(string msg)
        {
            Debug.Log(msg);
        }
    }
}
