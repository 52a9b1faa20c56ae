/*
 * Describes an equipment tree read from XML, in which subjects hold categories and categories hold
 * equipment. The XmlIgnore dictionary and list properties are skipped by the serializer, so they
 * stay null until other code fills them. Equipment can also be built from a downloaded
 * LocalLabObjZip, and it compares and hashes by Type alone.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using VLabObjDownLoad;

namespace RalvoRo
{
    public class VLabEquipmentData
    {
        //描述分类的格式，以XML类型存储
        [XmlRootAttribute("EquipmentsCategory")]
        public class EquipmentsCategory
        {
            [XmlArray("Subjects"), XmlArrayItem("Subject")]
            public Subject[] Subjects { get; set; }

            /// <summary>
            /// The serializer leaves this null after reading; it is meant for lookups that other
            /// code fills in.
            /// </summary>
            [XmlIgnore]
            public Dictionary<string, Subject> SubjectsDict { get; set; }
        }

        [XmlRootAttribute("Subject")]
        public class Subject
        {
            [XmlAttribute("type")]
            public string Type { get; set; }

            [XmlAttribute("name")]
            public string Name { get; set; }

            [XmlArray("Categories"), XmlArrayItem("Category")]
            public Category[] Categories { get; set; }

            [XmlIgnore]
            public Dictionary<string, Category> CategoriesDict { get; set; }
        }

        [XmlRootAttribute("Category")]
        public class Category
        {
            [XmlAttribute("type")]
            public string Type { get; set; }

            [XmlAttribute("name")]
            public string Name { get; set; }

            [XmlArray("Equipments"), XmlArrayItem("Equipment")]
            public Equipment[] Equipments { get; set; }

            [XmlIgnore]
            public List<Equipment> EquipmentList { get; set; }
        }

        //器材列表
        public class Equipment
        {
            public Equipment(LocalLabObjZip objzip)
            {
                // linkObjZip must be set. Its ID becomes text so that it fits the string Type that
                // Equals and GetHashCode use.
                this.Type = objzip.linkObjZip.ID.ToString();
                this.Name = objzip.linkObjZip.LabObjName;
                this.ResName = objzip.linkObjZip.Name;
            }

            /// <summary>
            /// XmlSerializer calls this parameterless constructor when it creates the Equipment
            /// items of a Category.
            /// </summary>
            public Equipment()
            {

            }

            /// <summary>
            /// With no XmlAttribute on them, these properties map to child elements named Type,
            /// Name and ResName, unlike the attributes used on Subject and Category.
            /// </summary>
            public String Type { get; set; }
            public String Name { get; set; }
            public String ResName { get; set; }

            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;
                // The runtime types must match exactly, so an instance of a derived class never
                // equals a plain Equipment.
                if (!obj.GetType().Equals(this.GetType()))
                    return false;
                // Equality compares Type only; an unset Type equals only another unset one.
                return string.Equals(((Equipment)obj).Type, this.Type);
            }

            /// <summary>
            /// The hash, like Equals, is of Type alone, so equal items hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                // A null Type hashes the same as the string "null". That can only cause a hash
                // collision, because Equals still compares the Type values themselves.
                return this.Type == null ? "null".GetHashCode() : this.Type.GetHashCode();
            }
        }


    }

}
