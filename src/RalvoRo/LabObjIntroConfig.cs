/*
 * Loads an XML file of equipment intros from streaming assets into EquipmentIntro through
 * XmlSerializer, and indexes its Equipment entries by their type attribute in LabObjIntros. The
 * shared instance loads the default file once, when it is first created. LoadConfig can be called
 * again with another path: EquipmentIntros is replaced, while LabObjIntros is added to or
 * overwritten but never cleared. A missing path or file returns early, and errors are swallowed,
 * so a failed load leaves whatever was loaded before.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// 器材介绍配置管理器
    /// </summary>
    public class LabObjIntroConfig
    {
        // 大类配置文件路径
        private const string CATEGORY_CONFIG_PATH = "Configs/EquipmentConfig.xml";

        //存储介绍配置信息
        private EquipmentIntro equipmentIntros;
        public EquipmentIntro EquipmentIntros
        {
            get { return equipmentIntros; }
        }

        //存储材料配置信息
        private Dictionary<string, Equipment> labObjIntros;
        public Dictionary<string, Equipment> LabObjIntros
        {
            get { return labObjIntros; }
        }

        private static readonly object instanceLock = new object();
        private static volatile LabObjIntroConfig instance;
        /// <summary>
        /// Created on the first get, and the private constructor loads the default file at that
        /// moment, so the first caller pays for the file read.
        /// </summary>
        public static LabObjIntroConfig Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (instanceLock)
                    {
                        instance = new LabObjIntroConfig();
                    }
                }

                return instance;
            }
        }

        private LabObjIntroConfig()
        {
            labObjIntros = new Dictionary<string, Equipment>();

            LoadConfig ();
        }

        public void LoadConfig()
        {
            // Combining the relative path with streamingAssetsPath gives
            // streamingAssetsPath/Configs/EquipmentConfig.xml.
            LoadConfig(Path.Combine(Application.streamingAssetsPath, CATEGORY_CONFIG_PATH));
        }

        public void LoadConfig(string path)
        {
            if(string.IsNullOrEmpty(path))
                return;

            if (!File.Exists(path))
                return;

            // Any exception from reading, parsing or indexing is caught with no log, so a bad file
            // shows up only as missing or partial entries.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(EquipmentIntro));
                using (var xmlReader = XmlReader.Create(path))
                {
                    equipmentIntros = serializer.Deserialize (xmlReader) as EquipmentIntro;
                }

                if (equipmentIntros != null)
                {
                    Equipment[] equipments = equipmentIntros.Equipments;
                    if (equipments == null)
                        return;

                    //使各个分类加速检索
                    foreach (Equipment equipment in equipments)
                    {
                        // Entries with no type attribute cannot be keyed, so they are left out of
                        // LabObjIntros but are still in EquipmentIntros.Equipments.
                        if(string.IsNullOrEmpty(equipment.Type))
                            continue;

                        // A repeated type, or one loaded before, takes the later entry.
                        labObjIntros[equipment.Type] = equipment;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// equipment Intro
        /// </summary>
        [XmlRootAttribute("EquipmentIntro")]
        public class EquipmentIntro
        {
            /// <summary>
            /// Maps
            /// &lt;EquipmentIntro&gt;&lt;Equipments&gt;&lt;Equipment/&gt;…&lt;/Equipments&gt;&lt;/EquipmentIntro&gt;;
            /// with no Equipments element this stays null, and LoadConfig then indexes nothing.
            /// </summary>
            [XmlArray("Equipments"), XmlArrayItem("Equipment")]
            public Equipment[] Equipments { get; set; }
        }

        [XmlRootAttribute("Equipment")]
        public class Equipment
        {
            /// <summary>
            /// Each Equipment nests
            /// &lt;Subjects&gt;&lt;Subject&gt;&lt;Contents&gt;&lt;Content/&gt;&lt;/Contents&gt;&lt;/Subject&gt;&lt;/Subjects&gt;,
            /// and type, name and resource are attributes of the Equipment element itself.
            /// </summary>
            [XmlArray("Subjects"), XmlArrayItem("Subject")]
            public Subject[] Subjects { get; set;  }

            [XmlAttribute("type")]
            public string Type { get; set; }

            //前端显示时的名字
            [XmlAttribute("name")]
            public string Name { get; set; }

            //前端显示时对应的UI图像
            [XmlAttribute("resource")]
            public string Resource { get; set; }

        }

        [XmlRootAttribute("Subject")]
        public class Subject
        {
            //涉及到的学科
            [XmlAttribute("type")]
            public string Type { get; set; }

            //学科名称
            [XmlAttribute("name")]
            public string Name { get; set; }

            //具体的物品和其涉及到的实验
            [XmlArray("Contents"), XmlArrayItem("Content")]
            public Content[] Contents { get; set; }
        }

        [XmlRootAttribute("Content")]
        public class Content
        {
            //物品所涉及到的实验
            [XmlAttribute("type")]
            public string Type { get; set; }

            //物品详细的介绍信息
            [XmlAttribute("data")]
            public string Data { get; set; }
        }
    }
}
