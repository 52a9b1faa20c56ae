namespace RalvoRo.LabFramework
{
    /// <summary>
    /// The type ids of the equipment kinds by their package names, from the catalogue.
    /// </summary>
    public class LabObjTypeDict : Singleton<LabObjTypeDict>
    {
        /// <summary>
        /// The type of the package with that name, or -1 when the catalogue has none.
        /// </summary>
        public int Get(string name)
        {
            LabObjUnit unit = AppData.LabObjUnitManager.FindObjUnit(name);
            return unit != null ? unit.type : -1;
        }
    }
}
