using LabModel_2_0_0;
using LitJson;

namespace RalvoRo
{
    /// <summary>
    /// Makes the data of new scene objects, with guids numbered from the last ResetID.
    /// </summary>
    public static class RaldeDorFactory
    {
        private static int s_ID;

        public static void ResetID()
        {
            s_ID = 0;
        }

        /// <summary>
        /// An object of that kind of equipment, named as the catalogue names it.
        /// </summary>
        public static EquipObjectData CreateEquipObjectData(string labObjType)
        {
            EquipData equipData = new EquipData();
            equipData.GUID = "Equip_" + (++s_ID);
            equipData.itemData.labObjType = int.Parse(labObjType);
            LabObjUnit unit = AppData.LabObjUnitManager.FindObjUnit(equipData.itemData.labObjType);
            if (unit != null)
            {
                equipData.itemData.objName = unit.Name;
                equipData.itemData.resourceName = unit.ResourceName;
            }
            return new EquipObjectData { equipData = equipData };
        }

        /// <summary>
        /// An object of the drug's instrument that holds the drug in its LuaData.
        /// </summary>
        public static EquipObjectData CreateEquipObjectData(DrugData drug)
        {
            EquipObjectData data = CreateEquipObjectData(drug.InstrumnetId.ToString());
            JsonData luaData = new JsonData();
            luaData["DrugData"] = JsonMapper.ToJson(drug);
            JsonData jsonData = new JsonData();
            jsonData["LuaData"] = luaData;
            data.equipData.commonJsonData = jsonData.ToJson();
            return data;
        }
    }
}
