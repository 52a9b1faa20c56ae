/*
 * Builds and combines three-level trees of Subject, Category and Equipment nodes. The static Merge
 * methods fold a source tree into a destination. At each level they match nodes by Name and Type,
 * recurse into matches and append unmatched nodes by growing the array by one. A null destination
 * array takes the source array's reference as a whole. The instance side is built from an XML path
 * and an element type. GetCategory loads the config through EquipmentsCategoryHelper and copies
 * only the branches that lead to equipment of that type, using the Add overloads to find or create
 * each level. GetElementName returns a value only after GetCategory has found a match.
 */
using System;
using static RalvoRo.VLabEquipmentData;

namespace RalvoRo
{
	/// <summary>
	/// Equipments category util.
	/// </summary>
	public class EquipmentsCategoryUtil {
		/// <summary>
		/// If dst is null it takes src's reference and no copy is made. If dst.Subjects is null it
		/// takes src's whole array.
		/// </summary>
		public static void Merge(EquipmentsCategory src, ref EquipmentsCategory dst)
		{
			if (null == dst){
				dst = src;
				return;
			}
			if (null == dst.Subjects){
				dst.Subjects = src.Subjects;
				return;
			}
			if (null != src.Subjects){
				// Example: dst has a subject named N1 of type T1, and src has N1 of type T1 plus
				// N2 of type T2. N1 is merged in depth and N2 is appended, which leaves dst with
				// two subjects.
				foreach (Subject subject in src.Subjects){
					Subject dstSubject =  FindSubject(subject, dst.Subjects);
					if (null != dstSubject){
						MergeSubject(subject, dstSubject);
					} else {
						// Each appended item copies the whole array into a new one that is one
						// element longer.
						Subject[] SubjectsTemp = new Subject[dst.Subjects.Length+1];
						dst.Subjects.CopyTo(SubjectsTemp, 0);
						dst.Subjects = SubjectsTemp;
						dst.Subjects[dst.Subjects.Length-1] =  subject;
					}
				}
			}
		}
		
		private static void MergeSubject(Subject src, Subject dst)
		{
			if (null == dst.Categories){
				dst.Categories = src.Categories;
				return;
			}
			if (null != src.Categories){
				foreach (Category category in src.Categories){
					Category dstCategory = FindCategory(category, dst.Categories);
					if (null != dstCategory){
						MergeCategory(category, dstCategory);
					} else {
						Category[] dstCategories = new Category[dst.Categories.Length+1];
						dst.Categories.CopyTo(dstCategories, 0);
						dst.Categories = dstCategories;
						dst.Categories[dst.Categories.Length-1] = category;
					}
				}
			}
		}

		/// <summary>
		/// Equipment that dst already has, matched by Name and Type, keeps dst's instance; no
		/// fields are merged from src.
		/// </summary>
		private static void MergeCategory(Category src, Category dst)
		{
			if (null == dst.Equipments){
				dst.Equipments = src.Equipments;
				return;
			}
			if (null != src.Equipments){
				foreach (Equipment e in src.Equipments){
					Equipment dstEquipment = FindEquipment(e, dst.Equipments);
					if (null == dstEquipment){
						Equipment[] equipments = new Equipment[dst.Equipments.Length+1];
						dst.Equipments.CopyTo(equipments, 0);
						dst.Equipments = equipments;
						dst.Equipments[dst.Equipments.Length-1] = e;
					}
				}
			}
		}
        
		/// <summary>
		/// The scan is linear and the first match wins, so later duplicates in dst are never
		/// matched.
		/// </summary>
		private static Subject FindSubject(Subject src, Subject[] dst)
		{
			Subject equipments = null;
			for (int i = 0; i < dst.Length; i++){
				if (dst[i].Name == src.Name && dst[i].Type == src.Type){
					equipments = dst[i];
					break;
				}
			}
			return equipments;
		}

		private static Category FindCategory(Category src, Category[] dst)
		{
			Category equipments = null;
			for (int i = 0; i < dst.Length; i++){
				if (dst[i].Name == src.Name && dst[i].Type == src.Type){
					equipments = dst[i];
					break;
				}
			}
			return equipments;
		}

		private static Equipment FindEquipment(Equipment src, Equipment[] dst)
		{
			Equipment equipments = null;
			for (int i = 0; i < dst.Length; i++){
				if (dst[i].Name == src.Name && dst[i].Type == src.Type){
					equipments = dst[i];
					break;
				}
			}
			return equipments;
		}

		/// <summary>
		/// This Merge only updates a subject that dst already has; a subject not found there is not
		/// appended. When a match exists, src.Categories must be non-null.
		/// </summary>
		public static void Merge(Subject src, Subject[] dst)
		{
			Subject equipments = null;
			if (null != dst){
				for (int i = 0; i < dst.Length; i++){
					if (dst[i].Name == src.Name && dst[i].Type == src.Type){
						equipments = dst[i];
						break;
					}
				}
			}
			if (null != equipments){
				foreach (Category category in src.Categories){
					Merge(category, equipments.Categories);
				}
			}
		}
		/// <summary>
		/// Does nothing when dst is null or has no category that matches src by Name and Type.
		/// </summary>
		public static void Merge(Category src, Category[] dst)
		{
			Category dstCategory = null == dst ? null : FindCategory(src, dst);
			if (null != dstCategory){
				MergeCategory(src, dstCategory);
			}
		}

        private string _XmlPath;
        private string _ElementType;
		/// <summary>
		/// Set by GetCategory; stays null until it finds equipment of the requested type.
		/// </summary>
		private string _ElementName;

		public EquipmentsCategoryUtil(string xmlPath, string elementType)
		{
			_XmlPath = xmlPath;
			_ElementType = elementType;
		}

		public string GetElementName()
		{
			return _ElementName;
		}

		/// <summary>
		/// Returns null when no equipment has the requested type. Null equipment arrays and null
		/// entries are skipped. The helper's Subjects and each subject's Categories must be
		/// non-null.
		/// </summary>
		public EquipmentsCategory GetCategory()
		{
			EquipmentsCategoryHelper.Instance.LoadConfig(_XmlPath);
			EquipmentsCategoryHelper.EquipmentsCategory equipmentsCategory =  EquipmentsCategoryHelper.Instance.EquipmentsCategories;
			
			EquipmentsCategory data = null;

			foreach (EquipmentsCategoryHelper.Subject s in equipmentsCategory.Subjects){
				foreach (EquipmentsCategoryHelper.Category c in s.Categories){
					if (null == c.Equipments){
						continue;
					}
					foreach (EquipmentsCategoryHelper.Equipment e in c.Equipments){
						if (null != e && e.Type == this._ElementType){
							if (null == data){
								data = new EquipmentsCategory();
							}
							Add(data, s, c, e);
							// Each match overwrites this field, so the name kept is that of the
							// last matching equipment.
							_ElementName = e.Name;
						}
					}

				}
			}

			return data;
		}
		/// <summary>
		/// Finds the subject by Name and Type, or appends a new one. The new subject always goes in
		/// the last slot, whose name and type are then copied from the helper's subject.
		/// </summary>
		private void Add(EquipmentsCategory ec, EquipmentsCategoryHelper.Subject s, EquipmentsCategoryHelper.Category c, EquipmentsCategoryHelper.Equipment e)
		{
			if (c.Name == "电磁学" && e.Type == "Power"){
				UnityEngine.Debug.Log("xxx");
			}
			Subject subject = null;
			if (null != ec.Subjects){
				for (int i = 0; i < ec.Subjects.Length; i++){
					if (ec.Subjects[i].Name == s.Name && ec.Subjects[i].Type == s.Type){
						subject = ec.Subjects[i];
						break;
					}
				}
			}
			if (ec.Subjects == null || subject == null){
				if (null == subject && null != ec.Subjects){
					Subject[] subjects = new Subject[ec.Subjects.Length+1];
					ec.Subjects.CopyTo(subjects, 0);
					ec.Subjects = subjects;
					ec.Subjects[ec.Subjects.Length-1] = new Subject();
				} else if (null == ec.Subjects){
					// A null array becomes a one-element array, so the last-index writes below
					// work in both the append and the create case.
					ec.Subjects = new Subject[1];
					ec.Subjects[0] = new Subject();
				}
				ec.Subjects[ec.Subjects.Length-1].Name = s.Name;
				ec.Subjects[ec.Subjects.Length-1].Type = s.Type;
				subject = ec.Subjects[ec.Subjects.Length-1];
			}

			Add(subject, c, e);
		}

		private void Add(Subject s, EquipmentsCategoryHelper.Category c, EquipmentsCategoryHelper.Equipment e)
		{
			Category category = null;
			if (null != s.Categories){
				for (int i = 0; i < s.Categories.Length; i++){
					if (s.Categories[i].Name == c.Name && s.Categories[i].Type == c.Type){
						category = s.Categories[i];
						break;
					}
				}
			}
			if (s.Categories == null || category == null){
				if (null == category && null != s.Categories){
					Category[] categories = new Category[s.Categories.Length+1];
					s.Categories.CopyTo(categories, 0);
					s.Categories = categories;
					s.Categories[s.Categories.Length-1] = new Category();
				} else if (null == s.Categories){
					s.Categories = new Category[1];
					s.Categories[0] = new Category();
				}
				s.Categories[s.Categories.Length-1].Name = c.Name;
				s.Categories[s.Categories.Length-1].Type = c.Type;
				category = s.Categories[s.Categories.Length-1];
			}
			Add(category, e);
		}
		/// <summary>
		/// If the equipment already exists nothing changes, which keeps the category free of
		/// duplicate Name and Type pairs.
		/// </summary>
		private void Add(Category c, EquipmentsCategoryHelper.Equipment e)
		{
			Equipment equipment = null;
			if (null != c.Equipments){
				for (int i = 0; i < c.Equipments.Length; i++){
					if (c.Equipments[i].Name == e.Name && c.Equipments[i].Type == e.Type){
						equipment = c.Equipments[i];
						break;
					}
				}
			}
			if (c.Equipments == null || equipment == null){
				if (null == equipment && null != c.Equipments){
					Equipment[] equipments = new Equipment[c.Equipments.Length+1];
					c.Equipments.CopyTo(equipments, 0);
					c.Equipments = equipments;
					c.Equipments[c.Equipments.Length-1] = new Equipment();
				} else if (null == c.Equipments){
					c.Equipments = new Equipment[1];
					c.Equipments[0] = new Equipment();
				}
				c.Equipments[c.Equipments.Length-1].Name = e.Name;
				c.Equipments[c.Equipments.Length-1].Type = e.Type;
				equipment = c.Equipments[c.Equipments.Length-1];
			}
		}
	}
}
