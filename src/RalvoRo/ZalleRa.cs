using LabModel_2_0_0;

namespace RalvoRo
{
    /// <summary>
    /// Makes scene objects from the equipment templates.
    /// </summary>
    public static class ZalleRa
    {
        /// <summary>
        /// A new object of that kind with the template's names, JSON and fixing; without a template,
        /// a plain object of that kind.
        /// </summary>
        public static EquipObjectData CreateEquipObjectDataByEquipTemplate(EquipTemplateInstance template, string labObjType)
        {
            EquipObjectData data = RaldeDorFactory.CreateEquipObjectData(labObjType);
            if (template != null)
            {
                data.isFixed = template.IsFixed;
                data.equipData.itemData.objName = template.ObjName;
                data.equipData.itemData.resourceName = template.ResourceName;
                data.equipData.commonJsonData = template.data.equipData.commonJsonData;
            }
            return data;
        }
    }
}
