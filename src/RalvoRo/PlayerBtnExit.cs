/*
 * An exit button that quits the application when clicked. During InitWnd it offsets itself from
 * its anchor by one percent of the screen's width and height, toward negative x and y.
 */
using UnityEngine;
using UnityEngine.UI;
using TortaVel;
using DorvaDex;
using VLab;

namespace RalvoRo
{
    public class PlayerBtnExit : UI.VLabWndBase
    {
        [SerializeField]
        private Button btn;

        protected override void InitWnd()
        {
            base.InitWnd();
            this.btn.onClick.AddListener(this.OnBtnClick);
            this.SetWndPos();
        }

        private void OnBtnClick()
        {
            Application.Quit();
        }

        public void SetWndPos()
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(Screen.width * -0.01f, Screen.height * -0.01f);
        }
    }
}
