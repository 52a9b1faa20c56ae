/*
 * A full-screen title window that holds a pause image. InitWnd puts it at anchored position zero
 * at the screen's size and finds the pause text, which Setlanguage fills from
 * MultiLanguageManager.
 */
using UnityEngine;
using UnityEngine.UI;
using MultiLanguage;

namespace RalvoRo
{
    public class LabTitleWnd : UI.VLabWndBase
    {
        public Transform PauseImg;
        private Text titleTxt;
        protected override void InitWnd()
        {
            base.InitWnd();
            RectTransform rect = GetComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(0, 0);
            rect.sizeDelta = new Vector2(Screen.width, Screen.height);
            titleTxt=PauseImg.transform.Find("Image/Text").GetComponent<Text>();
        }


        protected override void Setlanguage()
        {
            titleTxt.text = MultiLanguageManager.Instance.GetStringByID("Multi_ZanTingZhong");
        }
        public   void  IsHidePauseImg(bool isshow)
        {
            // Passing true shows the pause image and false hides it.
            PauseImg.gameObject.SetActive(isshow);
        }

    }
}
