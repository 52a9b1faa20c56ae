using System.Collections.Generic;
using LabModel_2_0_0;
using LitJson;

namespace RalvoRo
{
    /// <summary>
    /// A piece of equipment at run time: its guid, its JSON and its slave equipment.
    /// </summary>
    public class EquipInstance
    {
        public string GUID;
        public CommonJsonDataInstance commonJsonDataInstance;
        public List<EquipInstance> ListSlaveEquipInstance = new List<EquipInstance>();

        public EquipInstance(EquipData data)
        {
            GUID = data.GUID;
            commonJsonDataInstance = new CommonJsonDataInstance(data);
            if (data.listSlaveEquipData != null)
            {
                foreach (EquipData slave in data.listSlaveEquipData)
                {
                    ListSlaveEquipInstance.Add(new EquipInstance(slave));
                }
            }
        }

        public JsonData JsonData
        {
            get { return commonJsonDataInstance.JsonData; }
        }
    }

    /// <summary>
    /// The equipment's JSON, read from its data once; setting it writes it back to the data.
    /// </summary>
    public class CommonJsonDataInstance
    {
        private readonly EquipData m_Data;
        private JsonData m_JsonData;

        public CommonJsonDataInstance(EquipData data)
        {
            m_Data = data;
        }

        public JsonData JsonData
        {
            get
            {
                if (m_JsonData == null)
                {
                    m_JsonData = JsonMapper.ToObject(string.IsNullOrEmpty(m_Data.commonJsonData) ? "{}" : m_Data.commonJsonData);
                }
                return m_JsonData;
            }
            set
            {
                m_JsonData = value;
                m_Data.commonJsonData = value.ToJson();
            }
        }
    }
}
