/*
 * Holds only public const string fields and no instance state, so every key is read through the
 * class name. Most values repeat their field's name exactly. The Chinese comments split the keys
 * into groups by the part of the interface that uses them.
 */
namespace RalvoRo {
    public class MultiLanguageID {
        /// <summary>
        /// Being const, each value is copied into the code that uses it when that code is compiled,
        /// so a changed value reaches other assemblies only after they are rebuilt.
        /// </summary>
        public const string Multi_QiCai = "Multi_QiCai";
        public const string Multi_BuZou = "Multi_BuZou";
        public const string Multi_KaoDian = "Multi_KaoDian";
        public const string Multi_ShuJu = "Multi_ShuJu";
        public const string Multi_QuanPing = "Multi_QuanPing";
        public const string Multi_XuanXiang = "Multi_XuanXiang";
        public const string Multi_ZuiJiaShiJiao = "Multi_ZuiJiaShiJiao";
        public const string Multi_QingKongZhuoMian = "Multi_QingKongZhuoMian";
        public const string Multi_ZhengChangSuLv = "Multi_ZhengChangSuLv";
        public const string Multi_JiXuShiYan = "Multi_JiXuShiYan";
        public const string Multi_YunDongGuiJi = "Multi_YunDongGuiJi";
        public const string Multi_GuangYingSheZhi = "Multi_GuangYingSheZhi";
        public const string Multi_ShiYanQiCai = "Multi_ShiYanQiCai";
        public const string Multi_ShiYanBuZhou = "Multi_ShiYanBuZhou";
        public const string Multi_GuanBi = "Multi_GuanBi";
        public const string Multi_KaoDianShuJu = "Multi_KaoDianShuJu";
        public const string Multi_XianShiJiaoDu = "Multi_XianShiJiaoDu";
        public const string Multi_FanSheGuangXian = "Multi_FanSheGuangXian";
        public const string Multi_GuangLuFangXiang = "Multi_GuangLuFangXiang";
        public const string Multi_XianShiChengXiang = "Multi_XianShiChengXiang";
        public const string Multi_HuiZhiGuiJi = "Multi_HuiZhiGuiJi";
        public const string Multi_QingChu = "Multi_QingChu";
        public const string Multi_YangShi = "Multi_YangShi";
        public const string Multi_MoShi = "Multi_MoShi";
        public const string Multi_GuiJiLeiXing = "Multi_GuiJiLeiXing";
        public const string Multi_ShiJianJianGe = "Multi_ShiJianJianGe";
        public const string Multi_ShiXian = "Multi_ShiXian";
        public const string Multi_XuXian = "Multi_XuXian";
        public const string Multi_XuYing = "Multi_XuYing";
        public const string Multi_GuiJiYanSe = "Multi_GuiJiYanSe";
        public const string Multi_QuanChengGuiJi = "Multi_QuanChengGuiJi";
        public const string Multi_IntroduceOfYunDongGuiJi = "Multi_IntroduceOfYunDongGuiJi";
        public const string Multi_IntroduceOfQuanChengGuiJi = "Multi_IntroduceOfQuanChengGuiJi";
        public const string Multi_GuiJiMoShi = "Multi_guijimoshi";
        public const string Multi_SuLvTiaoJie = "Multi_SuLvTiaoJie";
        public const string Multi_Man = "Multi_Man";
        public const string Multi_Kuai = "Multi_Kuai";
        public const string Multi_Fuwei = "Multi_Fuwei";
        public const string Multi_ManFang = "Multi_ManFang";
        public const string Multi_KuaiJin = "Multi_KuaiJin";
        public const string Multi_ZanTingShiYan = "Multi_ZanTingShiYan";
        public const string Multi_ZanTingZhong = "Multi_ZanTingZhong";
        public const string Multi_ShiYanShuJu = "Multi_ShiYanShuJu";
        public const string Multi_QueDing = "Multi_QueDing";
        public const string Multi_QuXiao = "Multi_QuXiao";
        public const string Multi_QueDingQingKongSuoYouQiCai = "Multi_QueDingQingKongSuoYouQiCai";
        public const string Multi_CreationInProgress = "Multi_CreationProgressIn";
        //手机端触控操作
        public  const string  Multi_ShiJiaoKongZhi = "Multi_ShiJiaoKongZhi";
        public  const string  Multi_KongZhiJingTouYuanJin = "Multi_KongZhiJingTouYuanJin";
        public  const string  Multi_GunLunQianHouHuaDong = "Multi_GunLunQianHouHuaDong";
        public  const string  Multi_ShouZhiNieHeFangDa = "Multi_ShouZhiNieHeFangDa";
        public  const string  Multi_KongZhiJingTouXuanZhuan = "Multi_KongZhiJingTouXuanZhuan";
        public  const string  Multi_AnZhuShuBiaoYouJianYiDong = "Multi_AnZhuShuBiaoYouJianYiDong";
        public  const string  Multi_ShouZhiAnZhuYiDong = "Multi_ShouZhiAnZhuYiDong";
        public  const string  Multi_KongZhiJingTouYiDong = "Multi_KongZhiJingTouYiDong";
        public  const string  Multi_AnZhuGunLunYiDong = "Multi_AnZhuGunLunYiDong";
        public  const string  Multi_ShuangZhiAnZhuYiDong = "Multi_ShuangZhiAnZhuYiDong";
        //移动实验器材
        public const string Multi_FangZhiKongZhi  = "Multi_FangZhiKongZhi";
        public const string Multi_YiDongShiYanQiCai ="Multi_YiDongShiYanQiCai";
        public const string Multi_ZuoJianAnZhuQiCaiYiDong = "Multi_ZuoJianAnZhuQiCaiYiDong";
        //破坏模拟
        public const string Multi_XianShiDaoXianDianLiu = "Multi_XianShiDaoXianDianLiu";
        /// <summary>
        /// Keys in this group share the Multi_Broken prefix after the common Multi_ one.
        /// </summary>
        public const string Multi_BrokenYuanJianSunHuai = "Multi_BrokenYuanJianSunHuai";
        public const string Multi_BrokenSunHuaiYuanYin = "Multi_BrokenSunHuaiYuanYin";
        public const string Multi_BrokenYuanYinBuZhengQue = "Multi_BrokenYuanYinBuZhengQue";
        public const string Multi_BrokenDuanKaiDianYuan  = "Multi_BrokenDuanKaiDianYuan";
        public const string Multi_BrokenXiaoDengPao  = "Multi_BrokenXiaoDengPao";
        public const string Multi_BrokenDianLiuGuoDa  = "Multi_BrokenDianLiuGuoDa";
        public const string Multi_BrokenDianYaGuoDa  = "Multi_BrokenDianYaGuoDa";
        public const string Multi_BrokenJieFanLe  = "Multi_BrokenJieFanLe";
        public const string Multi_BrokenVCCAndGND  = "Multi_BrokenVCCAndGND";
        public const string Multi_BrokenBeiJiCuan  = "Multi_BrokenBeiJiCuan";
        public const string Multi_BrokenWuFaZhengChangFaGuang  = "Multi_BrokenWuFaZhengChangFaGuang";
        public const string Multi_BrokenGongLvGuoDa  = "Multi_BrokenGongLvGuoDa";
        public const string Multi_BrokenCaoZuoYiChang  = "Multi_BrokenCaoZuoYiChang";
        public const string Multi_BrokenErJiGuan  = "Multi_BrokenErJiGuan";
        public const string Multi_BrokenWenDuJi  = "Multi_BrokenWenDuJi";
        public const string Multi_BrokenDanLuFanJie  = "Multi_BrokenDanLuFanJie";
        public const string Multi_BrokenDanLuDianYaGuoDa  = "Multi_BrokenDanLuDianYaGuoDa";
        public const string Multi_BrokenBianZuQi  = "Multi_BrokenBianZuQi";
        //添加、编辑实验步骤窗口按钮
        public const string Multi_XiuFu  = "Multi_XiuFu";
        public const string Multi_CeXiao  = "Multi_CeXiao";
        public const string Multi_ChongZuo  = "Multi_ChongZuo";
        public const string Multi_QuanXuan  = "Multi_QuanXuan";
        public const string Multi_ShanChu  = "Multi_ShanChu";
        public const string Multi_YuLan  = "Multi_YuLan";
        public const string Multi_MingCheng = "Multi_MingCheng";

        /// <summary>
        /// These keys stand apart from the button group above; only the blank line separates them.
        /// </summary>
        public const string Multi_CanShuSheZhi = "Multi_CanShuSheZhi";
        public const string Multi_GuanChaChuangKou  = "Multi_GuanChaChuangKou";
        public const string Multi_DangQianShiYan = "Multi_DangQianShiYan";
        public const string Multi_SuoYouQiCai = "Multi_SuoYouQiCai";
        public const string Multi_QingShuRuQiCaiMingCheng = "Multi_QingShuRuQiCaiMingCheng";

        //百科分类
        public  const string Multi_DianXue = "Multi_DianXue";
        public const string Multi_GuangXue = "Multi_GuangXue";
        public const string Multi_CiXue = "Multi_CiXue";
        public const string Multi_LiXue = "Multi_LiXue";
        public const string Multi_ShengXue = "Multi_ShengXue";
        public const string Multi_ReXue = "Multi_ReXue";
        public const string Multi_HuaXue = "Multi_HuaXue";
        public const string Multi_QuanBu = "Multi_QuanBu";

        /// <summary>
        /// The chemistry keys all follow the pattern Multi_Chemistry_Type_&lt;name&gt;Class,
        /// starting with AllClass.
        /// </summary>
        public const string Multi_Chemistry_Type_AllClass = "Multi_Chemistry_Type_AllClass";
        public const string Multi_Chemistry_Type_ContainerClass = "Multi_Chemistry_Type_ContainerClass";
        public const string Multi_Chemistry_Type_MeteringClass = "Multi_Chemistry_Type_MeteringClass";
        public const string Multi_Chemistry_Type_AuxiliaryClass = "Multi_Chemistry_Type_AuxiliaryClass";
        public const string Multi_Chemistry_Type_SuppliesClass = "Multi_Chemistry_Type_SuppliesClass";
        public const string Multi_Chemistry_Type_SolidClass = "Multi_Chemistry_Type_SolidClass";
        public const string Multi_Chemistry_Type_LiquidClass = "Multi_Chemistry_Type_LiquidClass";
        public const string Multi_Chemistry_Type_GasClass = "Multi_Chemistry_Type_GasClass";

    }
}
