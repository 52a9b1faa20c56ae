/*
 * Plain data for the lab's settings, held in CircuitData.settingModel. Each section object is
 * created with its owner, so none starts null, while bools start false, floats 0 and moKuai null.
 * In a section, a field with the player prefix pairs with the field named by the rest of its name.
 */
namespace LabModel_2_0_0
{
    /// <summary>
    /// The lab's settings: the general ones, and one section a discipline. The player* fields say
    /// whether the player offers that setting at all.
    /// </summary>
    public class SettingModel
    {
        public bool qiDongYinXiao;
        public bool xianShiDuShu;
        public bool xianShiXuHao;
        public bool xianShiSunHuai;
        public bool xianShiGuanChaChuangKou;
        public bool xuanZhongGuanChaChuangKou;
        public string moKuai;
        public TrajactoryData trajactoryData = new TrajactoryData();
        public CircuitSetting circuitSetting = new CircuitSetting();
        public ElectromagnetismSetting electromagnetismSetting = new ElectromagnetismSetting();
        public DynamicsSetting dynamicsSetting = new DynamicsSetting();
        public OpticsSetting opticsSetting = new OpticsSetting();
        public ChemistrySettingData chemistrySettingData = new ChemistrySettingData();
    }

    /// <summary>
    /// eleLineRaidus has no player flag beside it, and the other two fields form the one pair.
    /// </summary>
    public class CircuitSetting
    {
        public bool playerXianShiDaoXianDianLiu;
        public bool xianShiDaoXianDianLiu;
        public float eleLineRaidus;
    }

    public class ElectromagnetismSetting
    {
        public bool playerXianShiCiGanXian;
        public bool playerXianShiDengShiXian;
        public bool playerXianShiDianChangXian;
        public bool xianShiCiGanXian;
        public bool xianShiDengShiXian;
        public bool xianShiDianChangXian;
    }

    /// <summary>
    /// playerZhongLiJiaSuDu is a bool but the zhongLiJiaSuDu it pairs with is a float, while
    /// kongQiZuLi pairs bool with bool.
    /// </summary>
    public class DynamicsSetting
    {
        public bool playerKongQiZuLi;
        public bool playerZhongLiJiaSuDu;
        public bool kongQiZuLi;
        public float zhongLiJiaSuDu;
    }

    public class OpticsSetting
    {
        /// <summary>
        /// playerXianShiChengXiang has no field without the prefix beside it, and the other three
        /// player flags each pair with one.
        /// </summary>
        public bool playerXianShiChengXiang;
        public bool playerXianShiFanSheGuangXian;
        public bool playerXianShiGuangLuFangXiang;
        public bool playerXianShiJiaoDu;
        public bool xianShiFanSheGuangXian;
        public bool xianShiGuangLuFangXiang;
        public bool xianShiJiaoDu;
    }

    public class ChemistrySettingData
    {
        /// <summary>
        /// Unlike the other sections, these names start with a capital letter, so matching them by
        /// name must keep that case.
        /// </summary>
        public bool PlayerXianShiHuaXueFangChengShi;
        public bool PlayerXianShiMoEr;
        public bool PlayerXianShiNongDu;
        public bool PlayerXianShiTiJi;
        public bool PlayerXianShiWenDu;
        public bool PlayerXianShiZhiLiang;
        public bool XianShiHuaXueFangChengShi;
        public bool XianShiMoEr;
        public bool XianShiNongDu;
        public bool XianShiTiJi;
        public bool XianShiWenDu;
        public bool XianShiZhiLiang;
    }

    /// <summary>
    /// Declaration order fixes the numbers: FulllLnie 0, DotLine 1, Shadow 2, so reordering changes
    /// what a stored number means.
    /// </summary>
    public enum TrajactoryType
    {
        FulllLnie,
        DotLine,
        Shadow
    }

    /// <summary>
    /// Red is 0 and Yellow is 5 by declaration order, so a colour added anywhere but the end shifts
    /// the numbers after it.
    /// </summary>
    public enum MotionTrailColor
    {
        Red,
        Black,
        Blue,
        Green,
        Orange,
        Yellow
    }

    /// <summary>
    /// How the motion trail is drawn: its line type, colour and the time between marks.
    /// </summary>
    public class TrajactoryData
    {
        public TrajactoryType type;
        public MotionTrailColor colorType;
        public float stepTime;
    }
}
