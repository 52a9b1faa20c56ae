/*
 * Loads an XML description of equipment subjects, each with a list of categories, into a singleton
 * that is created the first time Instance is read. Creating the helper runs LoadConfig right away,
 * so the data is ready after that first access. LoadConfig can be called again later to replace
 * it. After parsing, each subject and each category is numbered by its position, because those
 * indexes are not stored in the file.
 */
namespace RalvoRo
{
	using System;
	using System.IO;
	using System.Xml;
	using System.Xml.Serialization;
	using UnityEngine;

	public class EquipmentsCategoryUIHelper
	{
		private const string CATEGORY_CONFIG_PATH = "Configs/UI/EquipmentsCategoryUI.xml";
		private static EquipmentsCategoryUIHelper instance = null;
		private EquipmentsCategoryUI equipmentsCategories = null;
		public static EquipmentsCategoryUIHelper Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new EquipmentsCategoryUIHelper();
				}
				return instance;
			}
		}
		public EquipmentsCategoryUI EquipmentsCategories
		{
			get
			{
				return equipmentsCategories;
			}
			private set
			{
				equipmentsCategories = value;
			}
		}
		private EquipmentsCategoryUIHelper()
		{
			LoadConfig();
		}

		public void LoadConfig()
		{
			// The file is looked up under Application.streamingAssetsPath, so it ends at
			// StreamingAssets/Configs/UI/EquipmentsCategoryUI.xml.
			string configPath = Path.Combine(Application.streamingAssetsPath, CATEGORY_CONFIG_PATH);
			LoadConfig(configPath);
		}

		public void LoadConfig(string configPath)
		{
			// For a null, empty or missing path, the current data is kept, and an error is logged
			// only when the file is missing.
			if (string.IsNullOrEmpty(configPath)) return;
			if (!File.Exists(configPath))
			{
				Debug.LogError("EquipmentCategoryUIHelper LoadConfig config file not exits. ");
				return;
			}
			try
			{
				XmlSerializer categorySerializer = new XmlSerializer(typeof(EquipmentsCategoryUI));
				using (XmlReader categoryReader = XmlReader.Create(configPath))
				{
					this.equipmentsCategories = categorySerializer.Deserialize(categoryReader) as EquipmentsCategoryUI;
				}
				if (equipmentsCategories != null && equipmentsCategories.Subjects != null)
				{
					int subjectsLength = equipmentsCategories.Subjects.Length;
					for (int subjectIndex = 0; subjectIndex < subjectsLength; subjectIndex++)
					{
						Subject subject = equipmentsCategories.Subjects[subjectIndex];
						// Indexes follow array order: three subjects get 0, 1 and 2, and category
						// numbering starts again at 0 inside each subject.
						subject.Index = subjectIndex;
						if (subject.Categories != null)
						{
							int categoryLength = subject.Categories.Length;
							for (int categoryIndex = 0; categoryIndex < categoryLength; categoryIndex++)
							{
								subject.Categories[categoryIndex].Index = categoryIndex;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				// Parse and I/O failures are logged here and not rethrown, so callers must check
				// EquipmentsCategories for null.
				Debug.Log(" EquipmentsCategoryUIHelper -> LoadConfig -> Error, Message = " + e.Message);
			}
		}

		[XmlRoot("EquipmentsCategoryUI")]
		public class EquipmentsCategoryUI
		{
			/// <summary>
			/// Expects a Subjects element that wraps Subject elements under the root.
			/// </summary>
			[XmlArray("Subjects"), XmlArrayItem("Subject")]
			public Subject[] Subjects { get; set; }
		}

		[XmlRoot("Subject")]
		public class Subject
		{
			/// <summary>
			/// Filled in by LoadConfig, not read from XML.
			/// </summary>
			[XmlIgnore]
			public int Index { get; set; }
			[XmlArray("Categories"), XmlArrayItem("Category")]
			public Category[] Categories { get; set; }

			[XmlAttribute("type")]
			public string Type { get; set; }

			[XmlAttribute("displayname")]
			public string DisplayName { get; set; }

			/// <summary>
			/// Read as an XML boolean, so "true", "false", "1" or "0".
			/// </summary>
			[XmlAttribute("selected")]
			public bool Selected { get; set; }

			[XmlIgnore]
			public bool IsDown { get; set; }
		}

		[XmlRoot("Category")]
		public class Category
		{
			[XmlIgnore]
			public int Index { get; set; }

			[XmlAttribute("type")]
			public string Type { get; set; }

			[XmlAttribute("displayname")]
			public string DisplayName { get; set; }

			[XmlAttribute("icon")]
			public string Icon { get; set; }

			[XmlAttribute("selected")]
			public bool Selected { get; set; }
		}
	}
}
