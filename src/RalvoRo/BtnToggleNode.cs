/*
 * Binds one settings-menu row, identified by an integer tag, to a flag or value on
 * LabModelInstance.Instance.settingModelInstance. BindEvent stores the tag, loads the icon sprite,
 * then initialises whichever of the three optional controls are assigned: a toggle, a switch and a
 * float spinner. Each control is set from the model field for its tag and writes back to it
 * through its change handler. Toggle and switch changes then broadcast a "GlobalSetting" UI
 * message. The same tag maps to different fields per control: toggle tags 5 to 12 drive the
 * XianShi... and KongQiZuLi fields, while switch tags 5 to 12 drive their Player-prefixed
 * counterparts, and tags a control has no case for are ignored by it.
 */
using UnityEngine;
using LabFramework;
using VLabObjectMgr;
using XNode;
using UnityEngine.UI;
using UIWidgets;
using VLabObject;
using ChemistryReaction;
using VLabFramework;
using UnityEngine.EventSystems;

namespace RalvoRo
{
    public class BtnToggleNode:MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
    {
        /// <summary>
        /// Each of the three controls is optional; the Init methods skip any that are unassigned.
        /// </summary>
        [SerializeField]
        private ToggleAdvanced _toggle;
        [SerializeField]
        private LabSwitch _switch;
        [SerializeField]
        private SpinnerFloat _spinner;
        [SerializeField]
        private Image _imgIcon;
        /// <summary>
        /// _hovImg and _norImg are the two background sprites swapped onto _Bg on hover.
        /// </summary>
        [SerializeField]
        private Sprite _hovImg;
        [SerializeField]
        private Sprite _norImg;
        [SerializeField]
        private Image _Bg;

        /// <summary>
        /// -1 matches no case in any switch, so before BindEvent runs every handler writes nothing
        /// to the model.
        /// </summary>
        private int _toggleTag = -1;

        /// <summary>
        /// The tag must be stored before the Init calls, because each of them chooses its model
        /// field by it. Each call adds another listener to every assigned control. The icon is
        /// loaded from the "MenuSettingUI" group by the given resource name.
        /// </summary>
        public void BindEvent(int toggleTag, string resource = null, float value = 0f)
        {
            if (_imgIcon != null)
            {
                //加载图片资源
                _imgIcon.sprite = LabFramework.UnityHelper.LoadUISprite(resource, "MenuSettingUI");
            }

            _toggleTag = toggleTag;

            InitToggle();
            InitSwitch();
            InitSpinner(value);
        }

        /// <summary>
        /// Only tag 19 is initialised: the passed value is first written into ZhongLiJiaSuDu,
        /// overriding the model, and then shown. For other tags the spinner keeps its current
        /// value. Here the listener is attached after the value is set.
        /// </summary>
        private void InitSpinner(float value)
        {
            if (_spinner)
            {
                switch (_toggleTag)
                {
                    case 19:
                        LabModelInstance.Instance.settingModelInstance.ZhongLiJiaSuDu = value;
                        _spinner.Value = LabModelInstance.Instance.settingModelInstance.ZhongLiJiaSuDu;
                        break;
                    default:
                        break;
                }
                _spinner.onValueChangeFloat.AddListener(OnSpinnerValueChanged);
            }
        }

        /// <summary>
        /// Spinner edits reach the model only for tag 19, and unlike the toggle and switch handlers
        /// this sends no GlobalSetting message.
        /// </summary>
        private void OnSpinnerValueChanged(float value)
        {
            switch (_toggleTag)
            {
                case 19:
                    LabModelInstance.Instance.settingModelInstance.ZhongLiJiaSuDu = value;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handled tags are 5 to 12 and 19, all mapped to Player-prefixed fields. The listener is
        /// attached before IsOn is assigned, so if LabSwitch raises OnValueChanged on assignment,
        /// the handler writes the same value back and sends GlobalSetting.
        /// </summary>
        private void InitSwitch()
        {
            if (_switch != null)
            {
                _switch.OnValueChanged.AddListener(OnSwitchValueChanged);
                switch (_toggleTag)
                {
                    case 5:
                        _switch.IsOn = LabModelInstance.Instance.settingModelInstance.PlayerXianShiDaoXianDianLiu;
                        break;
                    case 6:
                        _switch.IsOn = LabModelInstance.Instance.settingModelInstance.PlayerXianShiJiaoDu;
                        break;
                    case 7:
                        _switch.IsOn = LabModelInstance.Instance.settingModelInstance.PlayerXianShiFanSheGuangXian;
                        break;
                    case 8:
                        _switch.IsOn = LabModelInstance.Instance.settingModelInstance.PlayerXianShiGuangLuFangXiang;
                        break;
                    case 9:
                        _switch.IsOn = LabModelInstance.Instance.settingModelInstance.PlayerXianShiDianChangXian;
                        break;
                    case 10:
                        _switch.IsOn = LabModelInstance.Instance.settingModelInstance.PlayerXianShiDengShiXian;
                        break;
                    case 11:
                        _switch.IsOn = LabModelInstance.Instance.settingModelInstance.PlayerXianShiCiGanXian;
                        break;
                    case 12:
                        _switch.IsOn = LabModelInstance.Instance.settingModelInstance.PlayerKongQiZuLi;
                        break;
                    // Tag 19 is the one tag shared with the spinner: the switch holds the
                    // PlayerZhongLiJiaSuDu flag, the spinner the ZhongLiJiaSuDu value.
                    case 19:
                        _switch.IsOn = LabModelInstance.Instance.settingModelInstance.PlayerZhongLiJiaSuDu;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the new state to the Player-prefixed field for the tag, mirroring InitSwitch case
        /// for case.
        /// </summary>
        private void OnSwitchValueChanged(bool status)
        {
            switch (_toggleTag)
            {
                case 5:
                    LabModelInstance.Instance.settingModelInstance.PlayerXianShiDaoXianDianLiu = status;
                    break;
                case 6:
                    LabModelInstance.Instance.settingModelInstance.PlayerXianShiJiaoDu = status;
                    break;
                case 7:
                    LabModelInstance.Instance.settingModelInstance.PlayerXianShiFanSheGuangXian = status;
                    break;
                case 8:
                    LabModelInstance.Instance.settingModelInstance.PlayerXianShiGuangLuFangXiang = status;
                    break;
                case 9:
                    LabModelInstance.Instance.settingModelInstance.PlayerXianShiDianChangXian = status;
                    break;
                case 10:
                    LabModelInstance.Instance.settingModelInstance.PlayerXianShiDengShiXian = status;
                    break;
                case 11:
                    LabModelInstance.Instance.settingModelInstance.PlayerXianShiCiGanXian = status;
                    break;
                case 12:
                    LabModelInstance.Instance.settingModelInstance.PlayerKongQiZuLi = status;
                    break;
                case 19:
                    LabModelInstance.Instance.settingModelInstance.PlayerZhongLiJiaSuDu = status;
                    break;
                default:
                    break;
            }

            // Sent for every switch change, including tags with no case and therefore no model
            // write.
            VLabMsgUtil.SendMsgUI("GlobalSetting", null);
        }

        /// <summary>
        /// Reads tags 1 to 13 and 20 to 25; tags 14 to 19 have no toggle case. As with the switch,
        /// the listener is attached before isOn is assigned.
        /// </summary>
        private void InitToggle()
        {
            if (_toggle != null)
            {
                _toggle.onValueChanged.AddListener(OnValueChanged);
                switch (_toggleTag)
                {
                    case 1:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.QiDongYinXiao;
                        break;
                    case 2:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.XianShiDuShu;
                        break;
                    case 3:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.XianShiXuHao;
                        break;
                    case 4:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.XianShiSunHuai;
                        break;
                    case 5:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.XianShiDaoXianDianLiu;
                        break;
                    case 6:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.XianShiJiaoDu;
                        break;
                    case 7:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.XianShiFanSheGuangXian;
                        break;
                    case 8:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.XianShiGuangLuFangXiang;
                        break;
                    case 9:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.XianShiDianChangXian;
                        break;
                    case 10:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.XianShiDengShiXian;
                        break;
                    case 11:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.XianShiCiGanXian;
                        break;
                    case 12:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.KongQiZuLi;
                        break;
                    case 13:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.XuanZhongGuanChaChuangKou;
                        break;
                    case 20:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.XianShiHuaXueFangChengShi;
                        break;
                    case 21:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.XianShiMoEr;
                        break;
                    case 22:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.XianShiNongDu;
                        break;
                    case 23:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.XianShiTiJi;
                        break;
                    case 24:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.XianShiWenDu;
                        break;
                    case 25:
                        _toggle.isOn = LabModelInstance.Instance.settingModelInstance.XianShiZhiLiang;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Only tags 1 to 4 also record an event; 5 to 13 and 20 to 25 just store the flag.
        /// </summary>
        private void OnValueChanged(bool status)
        {
            switch (_toggleTag)
            {
                case 1:
                    LabModelInstance.Instance.settingModelInstance.QiDongYinXiao = status;
                    // The event value is bool.ToString of the new state, so "True" or "False".
                    VellaVel.AddEvent("playbackmode001006010", status.ToString());
                    break;
                case 2:
                    LabModelInstance.Instance.settingModelInstance.XianShiDuShu = status;
                    VellaVel.AddEvent("playbackmode001006011", status.ToString());
                    break;
                case 3:
                    LabModelInstance.Instance.settingModelInstance.XianShiXuHao = status;
                    VellaVel.AddEvent("playbackmode001006012", status.ToString());
                    break;
                case 4:
                    LabModelInstance.Instance.settingModelInstance.XianShiSunHuai = status;
                    VellaVel.AddEvent("playbackmode001006013", status.ToString());
                    break;
                case 5:
                    LabModelInstance.Instance.settingModelInstance.XianShiDaoXianDianLiu = status;
                    break;
                case 6:
                    LabModelInstance.Instance.settingModelInstance.XianShiJiaoDu = status;
                    break;
                case 7:
                    LabModelInstance.Instance.settingModelInstance.XianShiFanSheGuangXian = status;
                    break;
                case 8:
                    LabModelInstance.Instance.settingModelInstance.XianShiGuangLuFangXiang = status;
                    break;
                case 9:
                    LabModelInstance.Instance.settingModelInstance.XianShiDianChangXian = status;
                    break;
                case 10:
                    LabModelInstance.Instance.settingModelInstance.XianShiDengShiXian = status;
                    break;
                case 11:
                    LabModelInstance.Instance.settingModelInstance.XianShiCiGanXian = status;
                    break;
                case 12:
                    LabModelInstance.Instance.settingModelInstance.KongQiZuLi = status;
                    break;
                case 13:
                    LabModelInstance.Instance.settingModelInstance.XuanZhongGuanChaChuangKou = status;
                    break;
                case 20:
                    LabModelInstance.Instance.settingModelInstance.XianShiHuaXueFangChengShi = status;
                    break;
                case 21:
                    LabModelInstance.Instance.settingModelInstance.XianShiMoEr = status;
                    break;
                case 22:
                    LabModelInstance.Instance.settingModelInstance.XianShiNongDu = status;
                    break;
                case 23:
                    LabModelInstance.Instance.settingModelInstance.XianShiTiJi = status;
                    break;
                case 24:
                    LabModelInstance.Instance.settingModelInstance.XianShiWenDu = status;
                    break;
                case 25:
                    LabModelInstance.Instance.settingModelInstance.XianShiZhiLiang = status;
                    break;
                default:
                    break;
            }

            // Sent after every toggle change, even when the tag matched no case.
            VLabMsgUtil.SendMsgUI("GlobalSetting", null);
        }

        /// <summary>
        /// Hover swaps the background only on an object named exactly "SettingBtnToggleNodeItem";
        /// on other rows _Bg is never touched.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
             if (transform.name.Equals("SettingBtnToggleNodeItem"))
                _Bg.sprite = _hovImg;
         }

        /// <summary>
        /// Restores the normal sprite under the same name check as OnPointerEnter.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            if (transform.name.Equals("SettingBtnToggleNodeItem"))
                _Bg.sprite = _norImg;
        }   
    }
}
