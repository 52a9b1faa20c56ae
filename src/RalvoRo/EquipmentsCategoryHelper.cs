/*
 * Loads an XML equipment catalogue from StreamingAssets into one shared object and answers lookups
 * of the equipment list for a subject and a category. The XmlSerializer fills the Subject,
 * Category and Equipment arrays. LoadConfig then indexes the subjects and their categories by
 * their type attribute into the dictionaries that GetEquipments reads. The first read of Instance
 * builds the object and loads the default file, and each later LoadConfig call clears the old data
 * before replacing it. Two Equipment entries are equal when they share a runtime type and a type
 * attribute, and the hash uses the type attribute alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using UnityEngine;
namespace RalvoRo
{
    public class EquipmentsCategoryHelper
    {
        #region SINGLETON
        private static readonly object instanceLock = new object();
        private static volatile EquipmentsCategoryHelper instance;
        /// <summary>
        /// The instance is created on first read, and the constructor loads the default config, so
        /// that first access also reads and parses the file.
        /// </summary>
        public static EquipmentsCategoryHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (instanceLock)
                    {
                        instance = new EquipmentsCategoryHelper();
                    }
                }
                return instance;
            }
        }
        private EquipmentsCategoryHelper()
        {
            LoadConfig();
        }

        #endregion

        [XmlRoot("EquipmentsCategory")]
        public class EquipmentsCategory
        {
            [XmlArray("Subjects")]
            [XmlArrayItem("Subject")]
            public Subject[] Subjects { get; set; }
            [XmlIgnore]
            public Dictionary<string, Subject> SubjectsDict { get; set; }
        }
        [XmlRoot("Subject")]
        public class Subject
        {
            [XmlAttribute("type")]
            public string Type { get; set; }
            [XmlAttribute("name")]
            public string Name { get; set; }
            [XmlArray("Categories")]
            [XmlArrayItem("Category")]
            public Category[] Categories { get; set; }
            [XmlIgnore]
            public Dictionary<string, Category> CategoriesDict { get; set; }
        }
        [XmlRoot("Category")]
        public class Category
        {
            [XmlAttribute("type")]
            public string Type { get; set; }
            [XmlAttribute("name")]
            public string Name { get; set; }
            [XmlArray("Equipments")]
            [XmlArrayItem("Equipment")]
            public Equipment[] Equipments { get; set; }
        }
        [XmlRoot("Equipment")]
        public class Equipment
        {
            [XmlAttribute("type")]
            public string Type { get; set; }
            [XmlAttribute("name")]
            public string Name { get; set; }
            [XmlIgnore]
            public LabObjUnit ObjUnit { get; set; }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }
                if (!obj.GetType().Equals(GetType()))
                {
                    return false;
                }
                else
                {
                    // An entry without a type attribute equals only another such entry.
                    return string.Equals((obj as Equipment).Type, this.Type);
                }
            }
            /// <summary>
            /// The hash, like Equals, is of Type alone, so equal items share a HashSet bucket.
            /// </summary>
            public override int GetHashCode()
            {
                // A null Type hashes like the literal string "null", so an item whose type is
                // "null" lands in the same bucket, but Equals still tells the two apart.
                return Type == null ? "null".GetHashCode() : Type.GetHashCode();
            }
        }
        /// <summary>
        /// This is null before the first successful load, after ClearCategories, and when
        /// deserialization throws. The getter hands out this same object, not a copy.
        /// </summary>
        private EquipmentsCategory equipmentsCategories;
        public EquipmentsCategory EquipmentsCategories
        {
            get { return equipmentsCategories; }
        }
        private const string CATEGORY_CONFIG_PATH = @"Configs/Common/EquipmentsCategory.xml";

        /// <summary>
        /// 加载默认路径下的配置文件
        /// </summary>
        public void LoadConfig()
        {
            // The file is looked up at Configs/Common/EquipmentsCategory.xml under Unity's
            // streaming assets folder.
            string path = Path.Combine(Application.streamingAssetsPath, CATEGORY_CONFIG_PATH);
            LoadConfig(path);
        }

        /// <summary>
        /// 加载指定路径下的配置文件
        /// </summary>
        /// <param name="path"></param>
        public void LoadConfig(string path)
        {
            // Both early returns come before ClearCategories, so a null path or a missing file
            // leaves the previously loaded data in place.
            if (string.IsNullOrEmpty(path))
            {
                Debug.LogError("EquipmentCategoryHelper LoadConfig path is null. ");
                return;
            }
            if (!File.Exists(path))
            {
                Debug.LogError("EquipmentCategoryHelper LoadConfig config file not exits. ");
                return;
            }
            //先清除内容后，再读取配置文件
            ClearCategories();
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(EquipmentsCategory));
                using (XmlReader xmlReader = XmlReader.Create(path))
                {
                    // The "as" cast gives null for an unexpected root type. If Deserialize throws,
                    // the catch below only logs, and equipmentsCategories stays null because
                    // ClearCategories already reset it.
                    equipmentsCategories = xmlSerializer.Deserialize(xmlReader) as EquipmentsCategory;
                }
                if (equipmentsCategories != null)
                {
                    Subject[] subjects = equipmentsCategories.Subjects;
                    // Returning here leaves equipmentsCategories set but SubjectsDict null, so
                    // every later GetEquipments call logs and returns null.
                    if (subjects == null)
                    {
                        Debug.LogError("equipmentsCategories subs is null");
                        return;
                    }
                    equipmentsCategories.SubjectsDict = new Dictionary<string, Subject>();
                    for (int i = 0; i < subjects.Length; i++)
                    {
                        // A subject with an empty or missing type attribute stays in the Subjects
                        // array but gets no dictionary entry, so it cannot be looked up.
                        if (string.IsNullOrEmpty(subjects[i].Type))
                        {
                            continue;
                        }
                        // Duplicate types resolve to the last one in file order: with two subjects
                        // of type "A", the second replaces the first in the dictionary.
                        if (equipmentsCategories.SubjectsDict.ContainsKey(subjects[i].Type))
                        {
                            equipmentsCategories.SubjectsDict[subjects[i].Type] = subjects[i];
                        }
                        else
                        {
                            equipmentsCategories.SubjectsDict.Add(subjects[i].Type, subjects[i]);
                        }
                        Category[] cs = subjects[i].Categories;
                        if (cs != null)
                        {
                            subjects[i].CategoriesDict = new Dictionary<string, Category>();
                            for (int j = 0; j < cs.Length; j++)
                            {
                                // Categories follow the same rules as subjects: empty types are
                                // skipped, and a later category with the same type replaces an
                                // earlier one.
                                if (string.IsNullOrEmpty(cs[j].Type))
                                {
                                    continue;
                                }
                                if (subjects[i].CategoriesDict.ContainsKey(cs[j].Type))
                                {
                                    subjects[i].CategoriesDict[cs[j].Type] = cs[j];
                                }
                                else
                                {
                                    subjects[i].CategoriesDict.Add(cs[j].Type, cs[j]);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // The error is logged and swallowed, so no exception reaches the caller, and later
                // lookups return null.
                Debug.Log(" EquipmentsCategoryHelper -> LoadConfig -> Error, Message = " + exc.Message);
            }
        }

        /// <summary>
        /// The dictionaries are emptied in place before the root is dropped, so any caller still
        /// holding one of them sees it empty. The Subjects, Categories and Equipments arrays are
        /// left untouched.
        /// </summary>
        public void ClearCategories()
        {
            if (equipmentsCategories != null)
            {
                Subject[] subjects = equipmentsCategories.Subjects;
                if (subjects != null)
                {
                    for(int i = 0; i < subjects.Length; i++)
                    {
                        Dictionary<string, Category> d = subjects[i].CategoriesDict;
                        if (d != null)
                        {
                            d.Clear();
                        }
                    }
                    if (equipmentsCategories.SubjectsDict != null)
                    {
                        equipmentsCategories.SubjectsDict.Clear();
                    }
                }
                equipmentsCategories = null;
            }
        }

        /// <summary>
        /// 根据学科名称和分类名称，获取该分类下的器材列表
        /// </summary>
        /// <param name="subjectName"></param>
        /// <param name="categoryName"></param>
        public Equipment[] GetEquipments(string subjectName, string categoryName)
        {
            // Despite the parameter names, both keys are matched case-sensitively against the type
            // attributes, not the name attributes.
            if (equipmentsCategories == null || equipmentsCategories.SubjectsDict == null || string.IsNullOrEmpty(subjectName) || string.IsNullOrEmpty(categoryName))
            {
                Debug.LogError("EquipmentsCategoryHelper GetEquipments SubjectsDict | subjectName | categoryName is null");
                return null;
            }
            Subject subject = null;
            equipmentsCategories.SubjectsDict.TryGetValue(subjectName, out subject);
            if (subject == null)
            {
                Debug.LogError("EquipmentsCategoryHelper GetEquipments find subject is null");
                return null;
            }
            if (subject.CategoriesDict == null)
            {
                Debug.LogError("EquipmentsCategoryHelper GetEquipments CategoriesDict is null");
                return null;
            }
            Category cat = null;
            subject.CategoriesDict.TryGetValue(categoryName, out cat);
            if (cat == null)
            {
                Debug.LogError("EquipmentsCategoryHelper GetEquipments could not find category by categoryName = " + categoryName);
                return null;
            }
            // This returns the category's own array, not a copy. It is null when the category had
            // no Equipments element.
            return cat.Equipments;
        }

        public List<string> MatchKeywords(string kw)
        {
            if (string.IsNullOrEmpty(kw))
            {
                return null;
            }
            List<string> searchList = new List<string>();
            return searchList;
        }

        private void MatchInDictionary(string kw, Dictionary<string, HashSet<Equipment>> equips, ref List<string> searchList)
        {
            foreach (var item in equips)
            {
                if (item.Key.Contains(kw))
                {
                    foreach (var eitem in item.Value)
                    {
                        searchList.Add(eitem.Name);
                    }
                }
            }
        }

        public HashSet<Equipment> FindEquipmentsByKeyWord(string kw)
        {
            if (string.IsNullOrEmpty(kw) || equipmentsCategories == null)
            {
                return null;
            }
            HashSet<Equipment> re = new HashSet<Equipment>();
            return re;
        }

        private void FindEquipmentsInDictionary(string kw, Dictionary<string, HashSet<Equipment>> equipments, ref HashSet<Equipment> set)
        {
            foreach(var item in equipments)
            {
                if (item.Key.Contains(kw))
                {
                    set.UnionWith(item.Value);
                }
            }
        }
    }
}
