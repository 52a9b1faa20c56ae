using System.Collections.Generic;

namespace LabModel_2_0_0
{
    public enum EquipType
    {
        Single,
        Fixed
    }

    /// <summary>
    /// One piece of equipment: its guid, its kind and the lab object's own JSON (as text, so that
    /// the data round-trips through JsonMapper), with the slave equipment that belongs to it.
    /// </summary>
    public class EquipData
    {
        public string GUID;
        public ItemData itemData = new ItemData();
        public string commonJsonData;
        public List<EquipData> listSlaveEquipData = new List<EquipData>();
    }

    public class ItemData
    {
        public int labObjType;
        public string objName;
        public string resourceName;
    }

    /// <summary>
    /// A template of the equipment list: how many objects may be made from it.
    /// </summary>
    public class EquipTemplateData
    {
        public EquipType equipType;
        public bool isFixed;
        public bool isNotLimit;
        public int numCount;
        public EquipData equipData;
    }

    /// <summary>
    /// An object placed in the scene.
    /// </summary>
    public class EquipObjectData
    {
        public bool isFixed;
        public EquipData equipData;
    }
}
