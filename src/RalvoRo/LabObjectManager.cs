/*
 * Keeps the scene's lab objects in one dictionary keyed by guid, each entry pairing the GameObject
 * with its JSON. Adding, removing and every lookup go through that dictionary, and the two getters
 * return null for an unknown or null guid.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// A lab object in the scene: its GameObject and its JSON.
    /// </summary>
    public class LabObjStruct
    {
        public GameObject labObj;
        public JsonData jsonData;
    }

    /// <summary>
    /// The lab objects in the scene by guid, as the Lua object runtime makes and destroys them.
    /// </summary>
    public class LabObjectManager : Singleton<LabObjectManager>
    {
        private readonly Dictionary<string, LabObjStruct> m_LabObjDict = new Dictionary<string, LabObjStruct>();

        public void AddLabObj(string guid, GameObject labObj, JsonData jsonData)
        {
            // Assigning through the indexer replaces an existing entry, so adding the same guid
            // twice keeps only the later object and JSON.
            m_LabObjDict[guid] = new LabObjStruct { labObj = labObj, jsonData = jsonData };
        }

        public bool RemoveLabObj(string guid)
        {
            return m_LabObjDict.Remove(guid);
        }

        public List<string> GetAllKeys()
        {
            // Returns a copy of the keys, so callers can remove objects while looping over it.
            return new List<string>(m_LabObjDict.Keys);
        }

        public Dictionary<string, LabObjStruct> GetLabObjDict()
        {
            // Returns the live dictionary, so any change made through it changes the manager's own
            // state.
            return m_LabObjDict;
        }

        public GameObject GetLabObjGoByID(string guid)
        {
            LabObjStruct labObj = Find(guid);
            return labObj != null ? labObj.labObj : null;
        }

        public JsonData GetLabObjJsonDataByID(string guid)
        {
            LabObjStruct labObj = Find(guid);
            return labObj != null ? labObj.jsonData : null;
        }

        private LabObjStruct Find(string guid)
        {
            LabObjStruct labObj = null;
            // Dictionary lookups throw on a null key, hence this guard; a miss leaves labObj null.
            if (guid != null)
            {
                m_LabObjDict.TryGetValue(guid, out labObj);
            }
            return labObj;
        }
    }
}
