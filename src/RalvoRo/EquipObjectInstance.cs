using System.Collections.Generic;
using LabModel_2_0_0;

namespace RalvoRo
{
    public enum EquipObjectType
    {
        GameObjectTemplate,
        SUBJECTOBJECT,
        UIObject,
        Single,
        Fixed
    }

    /// <summary>
    /// An object placed in the scene, with the template it was made from, if any.
    /// </summary>
    public class EquipObjectInstance
    {
        public EquipObjectData data;
        public EquipInstance equipInstance;

        public EquipObjectType EquipObjectType { get; set; }
        public EquipTemplateInstance EquipTemplateInstance { get; set; }

        public EquipObjectInstance(EquipObjectData data)
        {
            this.data = data;
            equipInstance = new EquipInstance(data.equipData);
        }

        public string GUID
        {
            get { return data.equipData.GUID; }
        }

        public bool IsFixed
        {
            get { return data.isFixed; }
            set { data.isFixed = value; }
        }
    }

    /// <summary>
    /// The objects placed in the scene, by guid.
    /// </summary>
    public class EquipObjectModelInstance
    {
        private readonly Dictionary<string, EquipObjectInstance> m_Objects = new Dictionary<string, EquipObjectInstance>();

        public EquipObjectModelInstance(List<EquipObjectData> list)
        {
            if (list != null)
            {
                foreach (EquipObjectData data in list)
                {
                    m_Objects[data.equipData.GUID] = new EquipObjectInstance(data);
                }
            }
        }

        /// <summary>
        /// Applies a change made to the scene: "EquipToScene" adds the object of data,
        /// "LabObjDelete" removes the object guid.
        /// </summary>
        public void UpdateLibDataByLabObj(EquipObjectData data, string action, string guid)
        {
            if (action == "EquipToScene")
            {
                m_Objects[guid] = new EquipObjectInstance(data);
            }
            else if (action == "LabObjDelete")
            {
                m_Objects.Remove(guid);
            }
        }

        public EquipObjectInstance GetEquipObjectInstance(string guid)
        {
            EquipObjectInstance instance = null;
            if (guid != null)
            {
                m_Objects.TryGetValue(guid, out instance);
            }
            return instance;
        }

        public Dictionary<string, EquipObjectInstance> GetAllEquipObjectInstance()
        {
            return m_Objects;
        }

        /// <summary>
        /// The guids of the slave equipment deleted with the object, or null for an unknown object.
        /// </summary>
        public List<string> GetDeleteGroupObjects(string guid)
        {
            EquipObjectInstance instance = GetEquipObjectInstance(guid);
            if (instance == null)
            {
                return null;
            }
            List<string> ids = new List<string>();
            foreach (EquipInstance slave in instance.equipInstance.ListSlaveEquipInstance)
            {
                ids.Add(slave.GUID);
            }
            return ids;
        }
    }
}
