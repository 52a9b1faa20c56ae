using MultiLanguage;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    /// <summary>
    /// The mechanics settings panel, opened above the mechanics button of the bottom menu: air
    /// resistance and gravity, each shown only when the lab offers it in the player.
    /// </summary>
    public class LabMechanicsSettingWnd : VLabWndBase
    {
        // The setting tags of BtnToggleNode.
        private const int AirResistanceTag = 12;
        private const int GravityTag = 19;

        [SerializeField]
        private BtnToggleNode _airResistance;
        [SerializeField]
        private BtnToggleNode _gravity;

        protected override void Setlanguage()
        {
            _airResistance.transform.Find("Name").GetComponent<Text>().text = MultiLanguageManager.Instance.GetStringByID("Multi_KongQiZuLi");
            _gravity.transform.Find("Name").GetComponent<Text>().text = MultiLanguageManager.Instance.GetStringByID("Multi_ZhongLiJiaSuDu");
        }

        public void Init()
        {
            SettingModelInstance settings = LabModelInstance.Instance.settingModelInstance;
            _airResistance.gameObject.SetActive(settings.PlayerKongQiZuLi);
            _airResistance.BindEvent(AirResistanceTag);
            _gravity.gameObject.SetActive(settings.PlayerZhongLiJiaSuDu);
            _gravity.BindEvent(GravityTag, null, settings.ZhongLiJiaSuDu);
        }
    }
}
