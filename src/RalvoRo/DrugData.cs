using LitJson;

namespace RalvoRo
{
    /// <summary>
    /// A drug: its names, the instrument that holds it, the equipment it depends on and its state
    /// (固体, 液体 or 气体).
    /// </summary>
    public class DrugData
    {
        public string DrugName;
        public string DrugABName;
        public string UsedSubject;
        public int InstrumnetId;
        public int DependenceId;

        /// <summary>
        /// The drug a lab object's JSON holds in LuaData.DrugData, or null.
        /// </summary>
        public static DrugData ParseFromJson(JsonData jsonData)
        {
            if (jsonData == null || !jsonData.ContainsKey("LuaData") || !jsonData["LuaData"].ContainsKey("DrugData"))
            {
                return null;
            }
            return JsonMapper.ToObject<DrugData>(jsonData["LuaData"]["DrugData"].ToString());
        }
    }
}
