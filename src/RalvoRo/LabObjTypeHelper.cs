namespace RalvoRo
{
    public static class LabObjTypeHelper
    {
        /// <summary>
        /// The type id a parameter set gives as text.
        /// </summary>
        public static int Parse(string labObjType)
        {
            return int.Parse(labObjType);
        }
    }
}
