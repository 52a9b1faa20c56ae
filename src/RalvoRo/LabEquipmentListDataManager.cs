/*
 * Maps lab object ids to equipment item ids in one dictionary, keeping the first item id added for
 * each lab object id and ignoring later ones.
 */
using System.Collections.Generic;

namespace RalvoRo
{
    public class LabEquipmentListDataManager
    {
        private Dictionary<string, string> _labObjectIdDict = new Dictionary<string, string>();

        public void AddLabObjectId(string labObjectId, string equipmentItemId)
        {
            if (!_labObjectIdDict.ContainsKey(labObjectId))
            {
                _labObjectIdDict.Add(labObjectId, equipmentItemId);
            }
        }

        /// <summary>
        /// A missing id yields null, because TryGetValue writes default into the out value and
        /// overwrites the empty string.
        /// </summary>
        public string GetItemId(string labObjectId)
        {
            string item = string.Empty;
            _labObjectIdDict.TryGetValue(labObjectId, out item);
            return item;
        }

        public void RemoveLabObjectId(string labObjectId)
        {
            if (_labObjectIdDict.ContainsKey(labObjectId))
            {
                _labObjectIdDict.Remove(labObjectId);
            }
        }
    }
}
