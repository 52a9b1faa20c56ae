using LitJson;

namespace RalvoRo
{
    public static class LabObjectNumberManager
    {
        /// <summary>
        /// The next serial number text for objects numbered with numberName: numberName followed by
        /// one more than the highest number the scene's objects already carry, e.g. "R3" after
        /// "R1" and "R2".
        /// </summary>
        public static string CalcualteNumber(string numberName)
        {
            int max = 0;
            foreach (LabObjStruct labObj in LabObjectManager.Instance.GetLabObjDict().Values)
            {
                JsonData json = labObj.jsonData;
                if (json == null || !json.ContainsKey("NumberName") || !json.ContainsKey("NumberText")
                    || json["NumberName"].ToString() != numberName)
                {
                    continue;
                }
                string text = json["NumberText"].ToString();
                int number;
                if (text.StartsWith(numberName) && int.TryParse(text.Substring(numberName.Length), out number) && number > max)
                {
                    max = number;
                }
            }
            return numberName + (max + 1);
        }
    }
}
