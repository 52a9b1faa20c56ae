/*
 * Keeps a one-to-one link between entity ids and GUIDs in two mirrored dictionaries, so either id
 * can be looked up from the other, and removing one side also drops its partner. AddId removes any
 * older link on either side before storing a new pair, which keeps the two maps in step. A
 * separate list records GUIDs created from the all-equipment panel. Only its own add and remove
 * methods and Clear change that list; removing links leaves it alone.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalvoRo
{
    public class LabObjectIdManager : MonoSingleton<LabObjectIdManager>
    {
        private Dictionary<string, string> entityIdList = new Dictionary<string, string>();
        private Dictionary<string, string> guidIdList = new Dictionary<string, string>();
        /// <summary>
        /// 列表 存放在装备列表界面那里，被实例化过的物体的GuidID
        /// </summary>
        private List<string> _listGuidsCreateInAllEquipPanel = new List<string>();
        /// <summary>
        /// This returns the live list, so changes made through it alter this manager's record.
        /// </summary>
        public List<string> ListGuidsCreateInAllEquipPanel
        {
            get
            {
                return _listGuidsCreateInAllEquipPanel;
            }
        }

        public void AddId(string entityId, string guid)
        {
            // Both old links are removed in both directions, so re-linking entity E from G1 to G2
            // leaves no G1 pointing to E.
            if (entityIdList.ContainsKey(entityId))
            {
                guidIdList.Remove(entityIdList[entityId]);
                entityIdList.Remove(entityId);
            }
            // On the GUID side, linking entity E2 to a GUID G that E1 already holds removes E1's
            // entry, leaving E1 with no GUID.
            if (guidIdList.ContainsKey(guid))
            {
                entityIdList.Remove(guidIdList[guid]);
                guidIdList.Remove(guid);
            }
            entityIdList.Add(entityId, guid);
            guidIdList.Add(guid, entityId);
        }

        public string GetGuid(string entityId)
        {
            string guid = string.Empty;
            // A missing id gives null, not the empty string, because TryGetValue writes default
            // into its out value.
            entityIdList.TryGetValue(entityId, out guid);
            return guid;
        }

        public string GetEntityId(string guid)
        {
            string entityId = string.Empty;
            guidIdList.TryGetValue(guid, out entityId);
            return entityId;
        }

        public void RemoveEntityId(string entityId)
        {
            if (entityIdList.ContainsKey(entityId))
            {
                // This has to run before the entityIdList removal, because RemoveLinkGUID reads
                // the GUID from entityIdList.
                RemoveLinkGUID(entityId);
                entityIdList.Remove(entityId);
            }
        }

        private void RemoveLinkGUID(string entityId)
        {
            string guid = GetGuid(entityId);
            if (guidIdList.ContainsKey(guid))
            {
                guidIdList.Remove(guid);
            }
        }

        private void RemoveLinkEntityID(string guid)
        {
            string entityId = GetEntityId(guid);
            if (entityIdList.ContainsKey(entityId))
            {
                entityIdList.Remove(entityId);
            }
        }

        public void RemoveGUID(string guid)
        {
            if (guidIdList.ContainsKey(guid))
            {
                // Likewise, this runs first because RemoveLinkEntityID looks up the entity id in
                // guidIdList.
                RemoveLinkEntityID(guid);
                guidIdList.Remove(guid);
            }
        }

        public void Clear()
        {
            guidIdList.Clear();
            entityIdList.Clear();
            _listGuidsCreateInAllEquipPanel.Clear();
        }

        public void RemoveGuids(string[] ids)
        {
            // Null or empty arrays do nothing, and RemoveGUID skips ids that have no link.
            if (ids == null || ids.Length == 0)
            {
                return;
            }
            for (int i = ids.Length - 1; i >= 0; i--)
            {
                RemoveGUID(ids[i]);
            }
        }

        public string[] GetAllGuids()
        {
            // ToArray copies the keys, so the result can be kept while links change.
            return guidIdList.Keys.ToArray<string>();
        }

        /// <summary>
        /// 添加当前guid到_listGuidsCreateInAllEquipPanel列表中
        /// 该列表用来记录 在全部装备列表中被创建的物体
        /// </summary>
        /// <param name="guid"></param>
        public void AddGuidWhenCreateInAllEquipPanel(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return;
            }
            // Duplicates are allowed. Each removal in RemoveGuidInAllEquipPanelList drops only the
            // first match, so a GUID added twice survives one removal.
            _listGuidsCreateInAllEquipPanel.Add(guid);
        }

        /// <summary>
        /// 从全部装备列表中 自由空间被移除过的物体中移除当前物体
        /// </summary>
        /// <param name="ids"></param>
        public void RemoveGuidInAllEquipPanelList(string[] ids)
        {
            for (int i = 0; i < ids.Length; i++)
            {
                if (_listGuidsCreateInAllEquipPanel.Contains(ids[i]))
                {
                    _listGuidsCreateInAllEquipPanel.Remove(ids[i]);
                }
            }

        }
    }
}
