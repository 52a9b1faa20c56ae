/*
 * Wraps the settings object held in the owner's lab data and exposes each setting as a property.
 * Every read and write goes through Data, so it always reaches whatever settingModel the owner
 * holds at that moment. Writable settings go through Set, which ignores a value equal to the
 * stored one. Otherwise Set writes through the ref into the data object, then calls the delegates
 * registered under the property's name, then the setting's typed event if it has one. Read-only
 * properties, such as the chemistry player flags, hand out the stored value and notify no one.
 */
using System;
using System.Collections.Generic;
using LabModel_2_0_0;

namespace RalvoRo
{
    /// <summary>
    /// Reads and writes the open lab's settings. A change is told to the listeners of the
    /// setting's name, and the three display settings also raise their own events.
    /// </summary>
    public class SettingModelInstance
    {
        /// <summary>
        /// Raised by Set after the name listeners, and only when the value really changed, so
        /// setting the same flag twice gives one event.
        /// </summary>
        public CommonEvent1<bool> OnXianShiDuShuChanged = new CommonEvent1<bool>();
        public CommonEvent1<bool> OnXianShiXuHaoChanged = new CommonEvent1<bool>();
        public CommonEvent1<bool> OnXianShiSunHuaiChanged = new CommonEvent1<bool>();

        /// <summary>
        /// Kept rather than its data, so a settingModel swapped into the owner's data is used by
        /// the next access without rebuilding this object.
        /// </summary>
        private readonly LabModelInstance m_Owner;
        /// <summary>
        /// One multicast delegate per setting name; keys are the property names as nameof writes
        /// them (for example "XianShiDuShu") and are matched case-sensitively.
        /// </summary>
        private readonly Dictionary<string, Action<object>> m_Listeners = new Dictionary<string, Action<object>>();

        public SettingModelInstance(LabModelInstance owner)
        {
            // Only stored here; a null owner fails at the first access to Data, not in the
            // constructor.
            m_Owner = owner;
        }

        private SettingModel Data
        {
            // Fetched afresh on every access, so nothing here caches a value that could fall out
            // of step with the data.
            get { return m_Owner.data.settingModel; }
        }

        public void AddListener(string name, Action<object> listener)
        {
            Action<object> listeners;
            // When the name is new, TryGetValue leaves listeners null, and null + listener is just
            // the listener, so the first registration needs no special case.
            m_Listeners.TryGetValue(name, out listeners);
            // Registering the same delegate twice makes it run twice per change; a name no setter
            // uses is stored but never called.
            m_Listeners[name] = listeners + listener;
        }

        private void Set<T>(ref T field, T value, string name, CommonEvent1<T> changed = null)
        {
            // The default comparer decides; for ZhongLiJiaSuDu, 9.8f over 9.8f returns here with
            // no notification, while 9.8f to 9.81f goes on to notify.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            // The write comes before the notifications, so a listener that reads the property back
            // sees the new value.
            field = value;
            Action<object> listeners;
            if (m_Listeners.TryGetValue(name, out listeners))
            {
                // The value arrives boxed as object; a listener on "ZhongLiJiaSuDu" receives a
                // float and must cast to float, not double. If a listener throws, the field is
                // already changed and the typed event below is not raised.
                listeners(value);
            }
            if (changed != null)
            {
                // Only the three display settings pass an event, so only they reach typed
                // handlers; these run after the name listeners.
                changed.Invoke(value);
            }
        }

        public string MoKuai
        {
            // Read-only here: it has no setter, and changes made to it elsewhere reach no listener
            // of this class.
            get { return Data.moKuai; }
        }

        public TrajactoryData TrajactoryData
        {
            get { return Data.trajactoryData; }
        }

        public float EleLineRaidus
        {
            get { return Data.circuitSetting.eleLineRaidus; }
        }

        public bool QiDongYinXiao
        {
            get { return Data.qiDongYinXiao; }
            // The key passed is nameof of the property, so AddListener must use exactly
            // "QiDongYinXiao" to hear this setting.
            set { Set(ref Data.qiDongYinXiao, value, nameof(QiDongYinXiao)); }
        }

        public bool XianShiDuShu
        {
            get { return Data.xianShiDuShu; }
            // One of the three settings that notify both ways: the listeners under "XianShiDuShu"
            // first, then OnXianShiDuShuChanged.
            set { Set(ref Data.xianShiDuShu, value, nameof(XianShiDuShu), OnXianShiDuShuChanged); }
        }

        public bool XianShiXuHao
        {
            get { return Data.xianShiXuHao; }
            set { Set(ref Data.xianShiXuHao, value, nameof(XianShiXuHao), OnXianShiXuHaoChanged); }
        }

        public bool XianShiSunHuai
        {
            get { return Data.xianShiSunHuai; }
            set { Set(ref Data.xianShiSunHuai, value, nameof(XianShiSunHuai), OnXianShiSunHuaiChanged); }
        }

        public bool XianShiGuanChaChuangKou
        {
            get { return Data.xianShiGuanChaChuangKou; }
            set { Set(ref Data.xianShiGuanChaChuangKou, value, nameof(XianShiGuanChaChuangKou)); }
        }

        public bool XuanZhongGuanChaChuangKou
        {
            get { return Data.xuanZhongGuanChaChuangKou; }
            set { Set(ref Data.xuanZhongGuanChaChuangKou, value, nameof(XuanZhongGuanChaChuangKou)); }
        }

        public bool PlayerXianShiDaoXianDianLiu
        {
            get { return Data.circuitSetting.playerXianShiDaoXianDianLiu; }
            // The Player-prefixed and plain flags are separate fields with separate keys; changing
            // one notifies no listener of the other.
            set { Set(ref Data.circuitSetting.playerXianShiDaoXianDianLiu, value, nameof(PlayerXianShiDaoXianDianLiu)); }
        }

        public bool XianShiDaoXianDianLiu
        {
            get { return Data.circuitSetting.xianShiDaoXianDianLiu; }
            set { Set(ref Data.circuitSetting.xianShiDaoXianDianLiu, value, nameof(XianShiDaoXianDianLiu)); }
        }

        public bool PlayerXianShiCiGanXian
        {
            get { return Data.electromagnetismSetting.playerXianShiCiGanXian; }
            set { Set(ref Data.electromagnetismSetting.playerXianShiCiGanXian, value, nameof(PlayerXianShiCiGanXian)); }
        }

        public bool PlayerXianShiDengShiXian
        {
            get { return Data.electromagnetismSetting.playerXianShiDengShiXian; }
            set { Set(ref Data.electromagnetismSetting.playerXianShiDengShiXian, value, nameof(PlayerXianShiDengShiXian)); }
        }

        public bool PlayerXianShiDianChangXian
        {
            get { return Data.electromagnetismSetting.playerXianShiDianChangXian; }
            set { Set(ref Data.electromagnetismSetting.playerXianShiDianChangXian, value, nameof(PlayerXianShiDianChangXian)); }
        }

        public bool XianShiCiGanXian
        {
            get { return Data.electromagnetismSetting.xianShiCiGanXian; }
            set { Set(ref Data.electromagnetismSetting.xianShiCiGanXian, value, nameof(XianShiCiGanXian)); }
        }

        public bool XianShiDengShiXian
        {
            get { return Data.electromagnetismSetting.xianShiDengShiXian; }
            set { Set(ref Data.electromagnetismSetting.xianShiDengShiXian, value, nameof(XianShiDengShiXian)); }
        }

        public bool XianShiDianChangXian
        {
            get { return Data.electromagnetismSetting.xianShiDianChangXian; }
            set { Set(ref Data.electromagnetismSetting.xianShiDianChangXian, value, nameof(XianShiDianChangXian)); }
        }

        public bool PlayerKongQiZuLi
        {
            get { return Data.dynamicsSetting.playerKongQiZuLi; }
            set { Set(ref Data.dynamicsSetting.playerKongQiZuLi, value, nameof(PlayerKongQiZuLi)); }
        }

        public bool PlayerZhongLiJiaSuDu
        {
            get { return Data.dynamicsSetting.playerZhongLiJiaSuDu; }
            set { Set(ref Data.dynamicsSetting.playerZhongLiJiaSuDu, value, nameof(PlayerZhongLiJiaSuDu)); }
        }

        public bool KongQiZuLi
        {
            get { return Data.dynamicsSetting.kongQiZuLi; }
            set { Set(ref Data.dynamicsSetting.kongQiZuLi, value, nameof(KongQiZuLi)); }
        }

        public float ZhongLiJiaSuDu
        {
            get { return Data.dynamicsSetting.zhongLiJiaSuDu; }
            // The only writable non-bool setting; the equality check compares floats exactly, with
            // no tolerance.
            set { Set(ref Data.dynamicsSetting.zhongLiJiaSuDu, value, nameof(ZhongLiJiaSuDu)); }
        }

        public bool PlayerXianShiFanSheGuangXian
        {
            get { return Data.opticsSetting.playerXianShiFanSheGuangXian; }
            set { Set(ref Data.opticsSetting.playerXianShiFanSheGuangXian, value, nameof(PlayerXianShiFanSheGuangXian)); }
        }

        public bool PlayerXianShiGuangLuFangXiang
        {
            get { return Data.opticsSetting.playerXianShiGuangLuFangXiang; }
            set { Set(ref Data.opticsSetting.playerXianShiGuangLuFangXiang, value, nameof(PlayerXianShiGuangLuFangXiang)); }
        }

        public bool PlayerXianShiJiaoDu
        {
            get { return Data.opticsSetting.playerXianShiJiaoDu; }
            set { Set(ref Data.opticsSetting.playerXianShiJiaoDu, value, nameof(PlayerXianShiJiaoDu)); }
        }

        public bool XianShiFanSheGuangXian
        {
            get { return Data.opticsSetting.xianShiFanSheGuangXian; }
            set { Set(ref Data.opticsSetting.xianShiFanSheGuangXian, value, nameof(XianShiFanSheGuangXian)); }
        }

        public bool XianShiGuangLuFangXiang
        {
            get { return Data.opticsSetting.xianShiGuangLuFangXiang; }
            set { Set(ref Data.opticsSetting.xianShiGuangLuFangXiang, value, nameof(XianShiGuangLuFangXiang)); }
        }

        public bool XianShiJiaoDu
        {
            get { return Data.opticsSetting.xianShiJiaoDu; }
            set { Set(ref Data.opticsSetting.xianShiJiaoDu, value, nameof(XianShiJiaoDu)); }
        }

        public bool PlayerXianShiHuaXueFangChengShi
        {
            // The chemistry player flags have no setter, so values changed directly in the data
            // reach no listener.
            get { return Data.chemistrySettingData.PlayerXianShiHuaXueFangChengShi; }
        }

        public bool XianShiHuaXueFangChengShi
        {
            get { return Data.chemistrySettingData.XianShiHuaXueFangChengShi; }
            // Works like the other setters, although the chemistry fields are named in Pascal case
            // in the data.
            set { Set(ref Data.chemistrySettingData.XianShiHuaXueFangChengShi, value, nameof(XianShiHuaXueFangChengShi)); }
        }

        public bool PlayerXianShiMoEr
        {
            get { return Data.chemistrySettingData.PlayerXianShiMoEr; }
        }

        public bool XianShiMoEr
        {
            get { return Data.chemistrySettingData.XianShiMoEr; }
            set { Set(ref Data.chemistrySettingData.XianShiMoEr, value, nameof(XianShiMoEr)); }
        }

        public bool PlayerXianShiNongDu
        {
            get { return Data.chemistrySettingData.PlayerXianShiNongDu; }
        }

        public bool XianShiNongDu
        {
            get { return Data.chemistrySettingData.XianShiNongDu; }
            set { Set(ref Data.chemistrySettingData.XianShiNongDu, value, nameof(XianShiNongDu)); }
        }

        public bool PlayerXianShiTiJi
        {
            get { return Data.chemistrySettingData.PlayerXianShiTiJi; }
        }

        public bool XianShiTiJi
        {
            get { return Data.chemistrySettingData.XianShiTiJi; }
            set { Set(ref Data.chemistrySettingData.XianShiTiJi, value, nameof(XianShiTiJi)); }
        }

        public bool PlayerXianShiWenDu
        {
            get { return Data.chemistrySettingData.PlayerXianShiWenDu; }
        }

        public bool XianShiWenDu
        {
            get { return Data.chemistrySettingData.XianShiWenDu; }
            set { Set(ref Data.chemistrySettingData.XianShiWenDu, value, nameof(XianShiWenDu)); }
        }

        public bool PlayerXianShiZhiLiang
        {
            get { return Data.chemistrySettingData.PlayerXianShiZhiLiang; }
        }

        public bool XianShiZhiLiang
        {
            get { return Data.chemistrySettingData.XianShiZhiLiang; }
            set { Set(ref Data.chemistrySettingData.XianShiZhiLiang, value, nameof(XianShiZhiLiang)); }
        }
    }
}
