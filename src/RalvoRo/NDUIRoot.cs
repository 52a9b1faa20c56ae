/*
 * On start, asks Win32Frame to show the window with the MAXSIZE style; the canvas fields are not
 * read in this class.
 */
using UnityEngine;
using UnityEngine.UI;
using UIWidgets;

namespace RalvoRo
{
    public class NDUIRoot : MonoBehaviour
    {
        public Canvas UICanvas;
        public Canvas Model3DCanvas;
        public RectTransform UIRoot;

        void Start()
        {
            Win32Frame.ShowWindow(WStyle.MAXSIZE, 0, 0, 0, 0, false);
		}
	}
}
