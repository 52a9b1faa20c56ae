using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RalvoRo
{
    /// <summary>
    /// A row of the options popup that is a button; a click runs BtnClick.
    /// </summary>
    public class SettingBtnMenu : SettingMenuBaseItem
    {
        [SerializeField]
        private Button _btn;

        public UnityAction BtnClick;

        void Awake()
        {
            _btn.onClick.AddListener(() =>
            {
                if (BtnClick != null)
                {
                    BtnClick();
                }
            });
        }
    }
}
