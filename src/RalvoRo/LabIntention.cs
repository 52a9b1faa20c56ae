/*
 * Collapsible panel whose close button toggles between shown and hidden. Each toggle flips
 * bWndHide, turns the button 180 degrees when hidden, and starts two iTween tweens of 0.3 seconds
 * on the window. The hidden state moves the panel to local (-785, -4) and shrinks it to (0.3, 0.4,
 * 1). The shown state returns it to (0, 0) at full scale.
 */
using System.Collections;
using RalvoRo.LabEvent;
using RalvoRo.UI;
using UIWidgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MultiLanguage;

namespace RalvoRo
{
    public class LabIntention : VLabWndBase
    {
        public Text TitleTxt;
        public Text ContainTxt;
        public Button BtnClose;

        /// <summary>
        /// False means shown, so the first click collapses the panel.
        /// </summary>
        private bool bWndHide;

        protected override void BindEvents()
        {
            base.BindEvents();
            BtnClose.onClick.AddListener(OnClosed);
        }

        protected override void InitWnd()
        {
            base.InitWnd();
        }

        private void OnClosed()
        {
            bWndHide = !bWndHide;
            BtnClose.transform.localEulerAngles = new Vector3(BtnClose.transform.localEulerAngles.x, BtnClose.transform.localEulerAngles.y, bWndHide ? 180 : 0);
            Animation();
        }

        private void Animation()
        {
            var rt = GetComponent<RectTransform>();
            var v = rt.transform.localPosition;
            // The path starts at the current local position, so a toggle made during a tween moves
            // on from wherever the panel is.
            Vector3[] path = new Vector3[] { new Vector3(v.x, v.y, 0), new Vector3(-785, -4) };
            if (!bWndHide)
            {
                path = new Vector3[] { new Vector3(v.x, v.y, 0), new Vector3(0, 0) };
            }
          
            Hashtable args = new Hashtable();
            args.Add("path", path);
            args.Add("time", 0.3f);
            args.Add("easeType", iTween.EaseType.linear);
            args.Add("movetopath", false);
            args.Add("islocal", true);
            iTween.MoveTo(rt.gameObject, args);

            Hashtable args2 = new Hashtable();
            if (bWndHide)
            {
                args2.Add("scale", new Vector3(0.3f, 0.4f, 1f));
            }
            else
            {
                args2.Add("scale", new Vector3(1, 1, 1));
            }
            
            args2.Add("time", 0.3f);
            iTween.ScaleTo(rt.gameObject, args2);
        }
    }
}
