/*
 * Stores the first started FullScreenLauchWnd in the static Instance; later ones leave it
 * unchanged.
 */
using RalvoRo.UI;
using UnityEngine;

namespace RalvoRo
{
   public class FullScreenLauchWnd : VLabWndBase
    {
        public static FullScreenLauchWnd Instance;

        void Start()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }
    }
}
