/*
 * A small lab window whose close button, wired in BindEvents, sends the UI message "LabWndAction"
 * with "LabRelateMinWndToMax" rather than closing itself; SetTitle writes the title text.
 */
using UnityEngine;
using UnityEngine.UI;
using TortaVel;
using TortaVel.Modifer;
using DG.Tweening;

namespace RalvoRo
{
    public class LabRelateMinWnd : UI.VLabWndBase
    {
        public Text TitleTxt;
        public Text ContainTxt;
        public Button BtnClose;

        private UnityEngine.Events.UnityAction closeWnd;

        public int currentIndex = 0;

        protected override void BindEvents()
        {
            base.BindEvents();

            BtnClose.onClick.AddListener(onClosed);
        }

        protected override void InitWnd()
        {
            base.InitWnd();
        }

        void onClosed()
        {
            // The handler of this message decides what happens next; this class keeps no state
            // about it.
            VLabMsgUtil.SendMsgUI("LabWndAction", "LabRelateMinWndToMax");
        }

        public void SetTitle(string strTitle)
        {
            TitleTxt.text = strTitle;
        }
    }
}
