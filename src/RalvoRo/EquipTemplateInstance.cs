/*
 * Wraps each equipment template's data in an EquipTemplateInstance and keeps them in one
 * dictionary keyed by the template's equipment guid. The model's constructor passes every listed
 * template through AddEquipTemplateInstance, which calls SetData before reading GUID for the key,
 * because GUID reads through data. Templates can be looked up by guid, by equipment type (the
 * first match) or by position in the dictionary's value enumeration. The dictionary is public and
 * is returned as-is, so callers share it with the model and can change it.
 */
using System.Collections.Generic;
using System.Linq;
using LabModel_2_0_0;

namespace RalvoRo
{
    /// <summary>
    /// A template of the scene's equipment list.
    /// </summary>
    public class EquipTemplateInstance
    {
        public EquipTemplateData data;
        public EquipInstance equipInstance;

        /// <summary>
        /// SetData must run before any property is read, because every property dereferences data
        /// and a new instance without it throws NullReferenceException.
        /// </summary>
        public void SetData(SceneModelInstance sceneModelInstance, EquipTemplateData data)
        {
            this.data = data;
            // Each call builds a new EquipInstance from the template's equipData, replacing the
            // previous one.
            equipInstance = new EquipInstance(data.equipData);
        }

        public string GUID
        {
            get { return data.equipData.GUID; }
        }

        public int NumCount
        {
            get { return data.numCount; }
        }

        public bool IsNotLimit
        {
            get { return data.isNotLimit; }
        }

        public bool IsFixed
        {
            get { return data.isFixed; }
        }

        public int LabObjectType
        {
            get { return data.equipData.itemData.labObjType; }
        }

        public string ObjName
        {
            get { return data.equipData.itemData.objName; }
        }

        public string ResourceName
        {
            get { return data.equipData.itemData.resourceName; }
        }
    }

    /// <summary>
    /// The scene's equipment templates by guid, in the order they were added.
    /// </summary>
    public class EquipmentTemplateModelInstance
    {
        public Dictionary<string, EquipTemplateInstance> dicEquipTemplateInstance = new Dictionary<string, EquipTemplateInstance>();

        private readonly SceneModelInstance m_Scene;

        public EquipmentTemplateModelInstance(SceneModelInstance scene, List<EquipTemplateData> list)
        {
            m_Scene = scene;
            if (list != null)
            {
                foreach (EquipTemplateData data in list)
                {
                    AddEquipTemplateInstance(data);
                }
            }
        }

        public EquipTemplateInstance AddEquipTemplateInstance(EquipTemplateData data)
        {
            EquipTemplateInstance instance = new EquipTemplateInstance();
            instance.SetData(m_Scene, data);
            // The indexer is used rather than Add, so a second template with the same guid
            // replaces the first instead of throwing.
            dicEquipTemplateInstance[instance.GUID] = instance;
            return instance;
        }

        public void RemoveEquipTemplateInstance(string guid)
        {
            // An unknown guid is ignored, but a null guid throws ArgumentNullException.
            dicEquipTemplateInstance.Remove(guid);
        }

        public EquipTemplateInstance GetEquipTemplateInstance(string guid)
        {
            EquipTemplateInstance instance = null;
            // The null check is needed because TryGetValue throws on a null key; a null or unknown
            // guid returns null.
            if (guid != null)
            {
                dicEquipTemplateInstance.TryGetValue(guid, out instance);
            }
            return instance;
        }

        /// <summary>
        /// The first template of that kind of equipment, or null.
        /// </summary>
        public EquipTemplateInstance GetEquipTemplateInstance(int labObjType)
        {
            // If two templates share a labObjType, this returns whichever one the dictionary
            // enumerates first.
            return dicEquipTemplateInstance.Values.FirstOrDefault(t => t.LabObjectType == labObjType);
        }

        public EquipTemplateInstance GetEquipTemplateInstanceByIndex(int index)
        {
            // ElementAt walks the values up to index on every call and throws
            // ArgumentOutOfRangeException when index is negative or past the end.
            return dicEquipTemplateInstance.Values.ElementAt(index);
        }

        public Dictionary<string, EquipTemplateInstance> GetAllEquipTemplateInstance()
        {
            // This is the live dictionary, not a copy, so a caller's additions and removals change
            // the model.
            return dicEquipTemplateInstance;
        }
    }
}
