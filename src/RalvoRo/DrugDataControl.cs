/*
 * Answers drug questions about lab objects by looking them up by id in AppData.LabObjUnitManager,
 * and turns JSON into DrugData through DrugData.ParseFromJson. A lazily created shared instance
 * also carries a fixed map from three Chinese state words to Solid, Liquid and Gas.
 */
using System.Collections.Generic;
using LitJson;

namespace RalvoRo
{
    /// <summary>
    /// 药品数据控制器
    /// </summary>
    public class DrugDataControl
    {
        /// <summary>
        /// Filled with exactly three pairs by the constructor; the field is public, so other code
        /// can add to it or change it.
        /// </summary>
        public Dictionary<string, string> classifyDict = new Dictionary<string, string>();

        public DrugDataControl()
        {
            classifyDict.Add("固体", "Solid");
            classifyDict.Add("液体", "Liquid");
            classifyDict.Add("气体", "Gas");
        }

        private static readonly object instanceLock = new object();
        private static volatile DrugDataControl instance;

        public static DrugDataControl Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (instanceLock)
                    {
                        instance = new DrugDataControl();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// True only when a unit with this id exists and is flagged IsDrug; an unknown id gives
        /// false instead of an error.
        /// </summary>
        public bool HaveValue(int soleId)
        {
            LabObjUnit objUnit = AppData.LabObjUnitManager.FindObjUnit(soleId);

            if (objUnit == null)
                return false;

            return objUnit.IsDrug;
        }

        /// <summary>
        /// 获取药品信息的数据
        /// </summary>
        public DrugData GetDurgData(int soleId)
        {
            // Expects a unit with this id to exist, so HaveValue is the check to run first.
            return AppData.LabObjUnitManager.FindObjUnit(soleId).DrugInfo;
        }

        /// <summary>
        /// 获取药品数据
        /// </summary>
        public DrugData GetDrugByJson(JsonData jsonData)
        {
            return DrugData.ParseFromJson(jsonData);
        }
    }
}
