namespace RalvoRo
{
    /// <summary>
    /// An equipment entry of an intro list: its type and how many the lab offers.
    /// </summary>
    public class LabEquipment
    {
        public int labObjType;
        public bool isNotLimit;
        public int count;
    }
}
