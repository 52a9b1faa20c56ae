/*
 * Loads the settings XML from StreamingAssets into SettingConfig classes and flattens its Setting,
 * Subject, Category and Menu tree into MenuNode records. The constructor loads the file, so it
 * runs on first access to Instance. Each node gets an increasing id. It is indexed twice: by
 * level, and by parent id, where 0 means a top-level node. Readers get the two dictionaries
 * themselves, not copies. A missing file, a null Settings array or any exception while parsing is
 * logged, and the dictionaries keep only what was added before that point.
 */
using UIWidgets;
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using RalvoRo;

namespace RalvoRo
{
    public class SettingHelper
    {
        private const string SETTING_CONFIG_PATH = "Configs/UI/SettingConfig.xml";

        private SettingConfig settingConfigs;

        public SettingConfig SettingConfigs
        {
            get { return settingConfigs; }
        }

        public Dictionary<int, List<MenuNode>> LevelMenuNodes
        {
            get { return levelMenuNodes; }
        }

        public Dictionary<int, List<MenuNode>> MenuNodeWithChildren
        {
            get { return menuNodeWithChildren; }
        }

        private HashSet<string> keywords;
        private Dictionary<string, Subject> subjects;

        private HashSet<string> Keywords
        {
            get { return keywords; }
        }

        private static readonly object instanceLock = new object();

        private static volatile SettingHelper instance;

        /// <summary>
        /// Creates the helper on first access, which also reads and parses the config file.
        /// </summary>
        public static SettingHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (instanceLock)
                    {
                        instance = new SettingHelper();
                    }
                }

                return instance;
            }
        }
        private SettingHelper()
        {
            keywords = new HashSet<string>();
            LoadConfig();
        }

        private void LoadConfig()
        {
            // The relative path is combined with Application.streamingAssetsPath.
            string path = Path.Combine(Application.streamingAssetsPath, SETTING_CONFIG_PATH);
            LoadConfig(path);
        }

        private void LoadConfig(string path)
        {
            // On both early returns settingConfigs stays null and no menu nodes exist.
            if (string.IsNullOrEmpty(path))
            {
                U3DUtil.LogAppError("SettingHelper LoadConfig path is null. ");
                return;
            }
            if (!File.Exists(path))
            {
                U3DUtil.LogAppError("SettingHelper LoadConfig config file not exits. ");
                return;
            }

            try
            {

                XmlSerializer xs = new XmlSerializer(typeof(SettingConfig));
                XmlReader xr = XmlReader.Create(path);
                settingConfigs = xs.Deserialize(xr) as SettingConfig;
                xr.Close();

                if (settingConfigs != null)
                {
                    var sets = settingConfigs.Settings;
                    if (sets == null)
                    {
                        U3DUtil.LogAppError("settings sets is null");
                        return;
                    }

                    // Bad tag or spinner values make int.Parse or float.Parse throw. The catch
                    // below logs the error, and the nodes added before the failing one remain.
                    InitMenus(sets);
                }
            }
            catch (Exception ex)
            {
                U3DUtil.LogAppDebug("SettingHelper -> LoadConfig -> Error, Message = " + ex.Message);
            }
        }

        private Dictionary<int, List<MenuNode>> levelMenuNodes = new Dictionary<int, List<MenuNode>>();
        private Dictionary<int, List<MenuNode>> menuNodeWithChildren = new Dictionary<int, List<MenuNode>>();
        /// <summary>
        /// Next id to hand out, reset to 1 by InitMenus and advanced by AddMenuNode.
        /// </summary>
        private int count;
        /// <summary>
        /// Walks the tree depth-first, so ids follow document order. Example: the first Setting
        /// becomes a title with id 1. Its first Subject becomes a button with id 2, level 1 and
        /// parent 0. That subject's first Category becomes a button with id 3, level 2 and parent
        /// 2. Then comes its toggleTitle with id 4, level 3 and parent 3, followed by its menus
        /// from id 5.
        /// </summary>
        private void InitMenus(Setting[] sets)
        {
            count = 1;
            for (int i = 0; i < sets.Length; i++)
            {
                // A "line" node separates each setting from the one before it, so n settings get
                // n-1 separators.
                if (i > 0)
                {
                    AddMenuNode("line", 1, 0, "");
                }
                var setting = sets[i];
                AddMenuNode("title", 1, 0, setting.Name);
                if (setting.Subjects != null)
                {
                    foreach (var subject in setting.Subjects)
                    {
                        var parentId = AddMenuNode("button", 1, 0, subject.Name);
                        if (subject.Categories != null)
                        {
                            foreach (var category in subject.Categories)
                            {
                                var childId = AddMenuNode("button", 2, parentId, category.Name);
                                // The empty toggleTitle header is added before the category's
                                // menus, also for a category without any.
                                AddMenuNode("toggleTitle", 3, childId, "");
                                foreach (var menu in category.Menus ?? new Menu[0])
                                {
                                    // Menus whose MenuType is neither toggleAndSwitch nor spinner
                                    // add no node.
                                    if (menu.MenuType == "toggleAndSwitch")
                                    {
                                        AddMenuNode(menu.MenuType, 3, childId, menu.Name, menu.Tag, menu.Resource);
                                    }
                                    if (menu.MenuType == "spinner")
                                    {
                                        AddMenuNode(menu.MenuType, 3, childId, menu.Name, menu.Tag, menu.Resource, menu.Value);
                                    }
                                }
                            }
                        }
                        // Unlike a category, a subject gets a toggleTitle header only when its
                        // Menus array is present.
                        if (subject.Menus != null)
                        {
                            AddMenuNode("toggleTitle", 3, parentId, "");
                            foreach (var menu in subject.Menus)
                            {
                                if (menu.MenuType == "toggleAndSwitch")
                                {
                                    AddMenuNode("toggleAndSwitch", 3, parentId, menu.Name, menu.Tag, menu.Resource);
                                }
                                if (menu.MenuType == "spinner")
                                {
                                    AddMenuNode("spinner", 3, parentId, menu.Name, menu.Tag, menu.Resource, menu.Value);
                                }
                            }
                        }

                    }
                }
                if (setting.Menus != null)
                {
                    // Menus listed directly under a Setting become level-1 "toggle" nodes with
                    // parent 0. They have no header and ignore MenuType.
                    foreach (var menu in setting.Menus)
                    {
                        AddMenuNode("toggle", 1, 0, menu.Name, menu.Tag, menu.Resource);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one node, gives it the current count as its id and files it in both indexes. It
        /// returns the id so callers can pass it as parentId to children. Example: called with
        /// count 7, the node gets id 7, count becomes 8, and the node is appended to
        /// levelMenuNodes[level] and menuNodeWithChildren[parentId].
        /// </summary>
        private int AddMenuNode(string menuType, int level, int parentId, string name, string tag = "", string resource = "", string value = "")
        {
            var model = new MenuNode();
            model.type = menuType;
            model.id = count;
            model.level = level;
            model.parentId = parentId;
            model.displayName = name;
            if (!string.IsNullOrEmpty(tag))
            {
                // A tag that is not an integer throws here.
                model.nodeTag = int.Parse(tag);
            }
            if (!string.IsNullOrEmpty(resource))
            {
                model.resources = resource;
            }
            // Only spinners parse value. A missing or non-numeric value throws, which ends the
            // whole load.
            if (menuType == "spinner")
            {
                model.value = float.Parse(value);
            }
            count++;
            if (levelMenuNodes.ContainsKey(level))
            {
                levelMenuNodes[level].Add(model);
            }
            else
            {
                var nodes = new List<MenuNode>();
                nodes.Add(model);
                levelMenuNodes.Add(level, nodes);
            }

            if (menuNodeWithChildren.ContainsKey(parentId))
            {
                menuNodeWithChildren[parentId].Add(model);
            }
            else
            {
                var nodes = new List<MenuNode>();
                nodes.Add(model);
                menuNodeWithChildren.Add(parentId, nodes);
            }
            return model.id;
        }

        /// <summary>
        /// Classes that XmlSerializer maps to the config file: element names come from XmlArray and
        /// XmlArrayItem, and fields from XmlAttribute.
        /// </summary>
        [XmlRoot("SettingConfig")]
        public class SettingConfig
        {
            [XmlArray("Settings")]
            [XmlArrayItem("Setting")]
            public Setting[] Settings { get; set; }
        }

        [XmlRoot("Setting")]
        public class Setting
        {
            [XmlAttribute("type")]
            public string Type { get; set; }

            [XmlAttribute("name")]
            public string Name { get; set; }

            [XmlAttribute("resource")]
            public string Resource { get; set; }

            [XmlArray("Subjects")]
            [XmlArrayItem("Subject")]
            public Subject[] Subjects { get; set; }

            [XmlArray("Menus")]
            [XmlArrayItem("Menu")]
            public Menu[] Menus { get; set; }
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

            [XmlArray("Menus")]
            [XmlArrayItem("Menu")]
            public Menu[] Menus { get; set; }
        }

        [XmlRoot("Category")]
        public class Category
        {
            [XmlAttribute("type")]
            public string Type { get; set; }

            [XmlAttribute("name")]
            public string Name { get; set; }

            [XmlAttribute("resource")]
            public string Resource { get; set; }

            [XmlArray("Menus")]
            [XmlArrayItem("Menu")]
            public Menu[] Menus { get; set; }
        }

        [XmlRoot("Menu")]
        public class Menu
        {
            [XmlAttribute("type")]
            public string Type { get; set; }

            [XmlAttribute("name")]
            public string Name { get; set; }

            [XmlAttribute("menuType")]
            public string MenuType { get; set; }

            [XmlAttribute("tag")]
            public string Tag { get; set; }

            [XmlAttribute("resource")]
            public string Resource { get; set; }

            [XmlAttribute("value")]
            public string Value { get; set; }

            /// <summary>
            /// Adds the hash codes of MenuType and Name, using the hash of the text "null" for a
            /// missing one. So two menus with the same type and name hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                return (MenuType == null ? "null".GetHashCode() : MenuType.GetHashCode())
                    + (Name == null? "null".GetHashCode() : Name.GetHashCode());
            }
        }
    }
}
