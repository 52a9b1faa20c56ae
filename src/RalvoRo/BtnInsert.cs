/*
 * A button that reports its insertTag to the BtnClick callback, with SetEnabled switching its look
 * and whether it can be clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    public class BtnInsert : MonoBehaviour
    {
        [SerializeField]
        private Button btn;
        [SerializeField]
        private Image img;
        [SerializeField]
        private Text text;
        [SerializeField]
        private Sprite normalSprite;
        [SerializeField]
        private Sprite disabledSprite;
        [SerializeField]
        private Color normalColor;
        [SerializeField]
        private Color disabledColor;

        /// <summary>
        /// -1表示未关联
        /// </summary>
        public int insertTag = -1;
        public UnityEngine.Events.UnityAction<int> BtnClick;

        public void OnBtnClick()
        {
            // With no callback set the click does nothing; the tag is passed as is, including -1.
            if (BtnClick != null)
            {
                BtnClick(insertTag);
            }
        }

        // 设置是否可用
        public void SetEnabled(bool isEnable) {
            if (isEnable)
            {
                btn.interactable = true;
                // Clearing the listeners first keeps repeated enabling from adding OnBtnClick
                // twice, which would fire the callback more than once per click.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(OnBtnClick);
                img.sprite = normalSprite;
                text.color = normalColor;
            }
            else
            {
                // Disabling leaves the listener in place, and the non-interactable button keeps
                // clicks from reaching it.
                btn.interactable = false;
                img.sprite = disabledSprite;
                text.color = disabledColor;
            }
        }

    }

}
