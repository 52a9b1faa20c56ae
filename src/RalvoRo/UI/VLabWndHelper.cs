using UnityEngine;

namespace RalvoRo.UI
{
    public static class VLabWndHelper
    {
        /// <summary>
        /// Removes the full-screen "Blocker" that an open drop-down list puts over the UI, so a
        /// popup closed with its list open leaves nothing swallowing the input.
        /// </summary>
        public static void DestroyBlockerGameObject()
        {
            GameObject blocker = GameObject.Find("Blocker");
            if (blocker != null)
            {
                Object.Destroy(blocker);
            }
        }
    }
}
