/*
 * Indexes equipment for keyword search under three kinds of key: the name itself, every full
 * pinyin spelling of the name, and every spelling made of pinyin initials. A character with
 * several readings multiplies the spellings. GetPinyinPolyphony and GetFirstPinyinPolyphony
 * enumerate them through CartesianProduct, and PolyphoneManager can pin a character to a single
 * reading. AddSearchEquipment and DeleteSearchEquipment keep the three dictionaries in step, while
 * MatchInDictionary and FindEquipmentsByKeyWord scan every key for a case-insensitive substring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static RalvoRo.VLabEquipmentData;
namespace RalvoRo
{
    /// <summary>
    /// 装备的搜索处理工具类
    /// </summary>
    public class EquipmentsSearchHelper : Singleton<EquipmentsSearchHelper>
    {
        //根据装备的名字能够匹配得到装备
        private Dictionary<string, HashSet<Equipment>> nameWithEquipments;
        //根据装备名字的完整拼音获取装备
        private Dictionary<string, HashSet<Equipment>> cnFullSpellWithEquipments;
        //根据装备名字的简拼获取装备
        private Dictionary<string, HashSet<Equipment>> cnShortSpellWitchEquipments;
        //构造方法
        public EquipmentsSearchHelper()
        {
            // Each key maps to a set, because several pieces of equipment may share a name or a
            // spelling.
            nameWithEquipments = new Dictionary<string, HashSet<Equipment>>();
            cnFullSpellWithEquipments = new Dictionary<string, HashSet<Equipment>>();
            cnShortSpellWitchEquipments = new Dictionary<string, HashSet<Equipment>>();
        }
        /// <summary>
        /// 清除所有的缓存
        /// </summary>
        public void ClearAllDic()
        {
            // Empties every index; each piece must go through AddSearchEquipment again before it
            // can be found.
            nameWithEquipments.Clear();
            cnFullSpellWithEquipments.Clear();
            cnShortSpellWitchEquipments.Clear();
        }

        /// <summary>
        /// 当装备池中动态的添加一件装备时，更新搜索处理的缓存
        /// </summary>
        /// <param name="equip"></param>
        public void AddSearchEquipment(Equipment equip)
        {
            //1.装备名字的映射添加缓存
            if (!nameWithEquipments.ContainsKey(equip.Name))
            {
                // The first piece with a given name creates its set, and later pieces are added to
                // it.
                HashSet<Equipment> equipsList = new HashSet<Equipment>();
                equipsList.Add(equip);
                nameWithEquipments.Add(equip.Name, equipsList);
            }
            else
            {
                nameWithEquipments[equip.Name].Add(equip);
            }
            //2.装备名字的全拼映射添加缓存
            foreach (string pinyin in GetPinyinPolyphony(equip.Name) )
            {
                // Each spelling of the name gets its own key, so a name with two readings can be
                // found under both.
                if (!cnFullSpellWithEquipments.ContainsKey(pinyin))
                {
                    HashSet<Equipment> equipsList = new HashSet<Equipment>();
                    equipsList.Add(equip);
                    cnFullSpellWithEquipments.Add(pinyin, equipsList);
                }
                else
                {
                    cnFullSpellWithEquipments[pinyin].Add(equip);
                }
            } 
            //3.装备名字的简拼映射添加缓存
            foreach (string shortpinyin in GetFirstPinyinPolyphony(equip.Name))
            {
                // Empty initials strings are skipped and never become keys.
                if (!string.IsNullOrEmpty(shortpinyin))
                {
                    if (!cnShortSpellWitchEquipments.ContainsKey(shortpinyin))
                    {
                        HashSet<Equipment> equipsList = new HashSet<Equipment>();
                        equipsList.Add(equip);
                        cnShortSpellWitchEquipments.Add(shortpinyin, equipsList);
                    }
                    else
                    {
                        cnShortSpellWitchEquipments[shortpinyin].Add(equip);
                    }
                }
                
            }  
        }


        /// <summary>
        /// 当装备池中的装备被删除时，更新搜索处理的缓存
        /// </summary>
        public void DeleteSearchEquipment(string equipName)
        {
            if (nameWithEquipments.ContainsKey(equipName))
            {
                // The whole name entry is removed, so every piece sharing this name leaves the
                // name index at once.
                nameWithEquipments.Remove(equipName);
            }
            // Every reading that AddSearchEquipment indexed is cleaned, polyphonic ones included.
            HashSet<Equipment> equips;
            // The spellings are recomputed from the name, so they match what AddSearchEquipment
            // indexed only while PolyphoneManager's overrides stay the same.
            foreach (string fullpinyin in GetPinyinPolyphony(equipName))
            {
                if (cnFullSpellWithEquipments.TryGetValue(fullpinyin, out equips))
                {
                    // Removal matches by name, so every piece with this name leaves the set. A key
                    // left with no equipment is removed so it can no longer match searches.
                    equips.RemoveWhere(item => item.Name == equipName);
                    if (equips.Count>0)
                    {
                        cnFullSpellWithEquipments[fullpinyin] = equips;
                    }
                    else
                    {
                        cnFullSpellWithEquipments.Remove(fullpinyin);
                    }

                }
            }
            // The initials index is cleaned the same way, key by key.
            foreach (string firstPinyin in GetFirstPinyinPolyphony(equipName))
            {
                if (cnShortSpellWitchEquipments.TryGetValue(firstPinyin, out equips))
                {
                    equips.RemoveWhere(item => item.Name == equipName);
                    if (equips.Count > 0)
                    {
                        cnShortSpellWitchEquipments[firstPinyin] = equips;
                    }
                    else
                    {
                        cnShortSpellWitchEquipments.Remove(firstPinyin);
                    }
                } 
            }
        } 
      
        public bool ContainsEquipment(string equipName)
        {
            // Only the exact name counts here, with case kept, unlike the substring searches
            // below.
            return nameWithEquipments.ContainsKey(equipName);
        }
        /// <summary>
        /// 提供搜索功能模糊匹配
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="searchList"></param>
        public void MatchInDictionary( string keyword, ref List<string> searchList )
        {
            // keyword must not be null. A name is appended for every match in each of the three
            // indexes, so a piece found both by name and by spelling appears in searchList more
            // than once. Entries already in searchList are kept.
            foreach (KeyValuePair<string, HashSet<Equipment>> kvp in nameWithEquipments)
            {
                if (kvp.Key.ToLower().Contains(keyword.ToLower()))
                {
                    foreach (Equipment equip in kvp.Value)
                    {
                        searchList.Add(equip.Name);
                    }
                }
            }
            foreach (KeyValuePair<string, HashSet<Equipment>> kvp in cnFullSpellWithEquipments)
            {
                if (kvp.Key.ToLower().Contains(keyword.ToLower()))
                {
                    foreach (Equipment equip in kvp.Value)
                    {
                        searchList.Add(equip.Name);
                    }
                }
            }
            foreach (KeyValuePair<string, HashSet<Equipment>> kvp in cnShortSpellWitchEquipments)
            {
                if (kvp.Key.ToLower().Contains(keyword.ToLower()))
                {
                    foreach (Equipment equip in kvp.Value)
                    {
                        searchList.Add(equip.Name);
                    }
                }
            }
        } 

        /// <summary>
        /// 根据关键字获取装备数据集合
        /// </summary>
        /// <param name="kw"></param>
        /// <returns></returns>
        public HashSet<Equipment> FindEquipmentsByKeyWord(string kw)
        {
            //输入过滤
            if (string.IsNullOrEmpty(kw))
            {
                // Null or empty input returns null rather than an empty set, so callers must check
                // for it.
                return null;
            }
            // UnionWith merges the hits from all three indexes, and the set keeps one entry for
            // items that compare equal.
            HashSet<Equipment> resultSet = new HashSet<Equipment>();
            FindEquipmentsInDictionary(kw, nameWithEquipments, ref resultSet);
            FindEquipmentsInDictionary(kw, cnFullSpellWithEquipments, ref resultSet);
            FindEquipmentsInDictionary(kw, cnShortSpellWitchEquipments, ref resultSet);
            return resultSet;
        }

        /// <summary>
        /// 从指定的缓存集中查找关键字得到装备的数据集合
        /// </summary>
        /// <param name="kw"></param>
        /// <param name="equipments"></param>
        /// <param name="set"></param>
        private void FindEquipmentsInDictionary( string kw, Dictionary<string, HashSet<Equipment>> equipments, 
            ref HashSet<Equipment> set)
        {
            foreach (KeyValuePair<string, HashSet<Equipment>> kvp in equipments)
            {
                // Both sides are lowercased, so matching ignores case, and the keyword may appear
                // anywhere in the key.
                if (kvp.Key.ToLower().Contains(kw.ToLower()))
                {
                    set.UnionWith(kvp.Value);
                }
            }
        }
        /// <summary>
        /// 将多音字转换成拼音
        /// </summary>
        /// <param name="str"></param>
        public static string GetPinyin(string str)
        {
            // Builds one full spelling. It uses the PolyphoneManager reading where one is set and
            // otherwise the converter's first reading. A character that makes either lookup throw
            // is kept as it is.
            string r = string.Empty;
            foreach (char obj in str)
            {
                try
                {
                    if (PolyphoneManager.Instance.Contains(obj))
                    {
                        r += PolyphoneManager.Instance.GetPinYin(obj);
                    }
                    else
                    {
                        string pinyin = new Microsoft.International.Converters.PinYinConverter.ChineseChar(obj).Pinyins[0].ToString();
                        // The last character of the converter's reading is dropped; this is the
                        // tone number the converter appends.
                        r += pinyin.Substring(0, pinyin.Length - 1);
                    }
                }
                catch
                {
                    r += obj.ToString();
                }
            }
            return r.ToLower();
        }
        /// <summary>
        /// 将多音字转换成简称
        /// </summary>
        /// <param name="str"></param>
        public static string GetFirstPinyin(string str)
        {
            string r = string.Empty;
            foreach (char obj in str)
            {
                try
                {
                    if (PolyphoneManager.Instance.Contains(obj))
                    {
                        // Each character adds exactly one letter, so the result is as long as the
                        // input.
                        r += PolyphoneManager.Instance.GetPinYin(obj).Substring(0, 1);
                    }
                    else
                    {
                        string pinyin = new Microsoft.International.Converters.PinYinConverter.ChineseChar(obj).Pinyins[0].ToString();
                        r += pinyin.Substring(0, 1);
                    }
                }
                catch
                {
                    r += obj.ToString();
                }
            }
            return r.ToLower();
        }
        /// <summary>
        /// 将多音字转换成拼音字符串序列
        /// </summary>
        public static List<string> GetPinyinPolyphony(string str)
        {
            // listpinyin holds the distinct readings each character can take, one list per
            // character. The product of their counts is the number of spellings returned.
            List<List<string>> listpinyin = new List<List<string>>();
            foreach (char obj in str)
            {
                try
                {
                    if (PolyphoneManager.Instance.Contains(obj))
                    {
                        string pinyin = PolyphoneManager.Instance.GetPinYin(obj);
                        listpinyin.Add(new List<string>() { pinyin.ToLower() });
                    }
                    else
                    {
                        List<string> listpy = new List<string>();
                        Microsoft.International.Converters.PinYinConverter.ChineseChar chineseChar = new Microsoft.International.Converters.PinYinConverter.ChineseChar(obj);
                        // Every reading the converter knows is taken with its tone removed, and
                        // readings that differ only by tone collapse into one.
                        for (int i = 0; i < chineseChar.PinyinCount; i++)
                        {
                            string pinyin = chineseChar.Pinyins[i].ToString();
                            string realpy = pinyin.Substring(0, pinyin.Length - 1).ToLower(); ;
                            if (!listpy.Contains(realpy))
                            {
                                listpy.Add(realpy);
                            }
                        }
                        listpinyin.Add(listpy);
                    }
                }
                catch
                {
                    // A character that makes the lookup throw stands for itself, lowercased, as
                    // its single choice.
                    listpinyin.Add(new List<string>() { obj.ToString().ToLower() });
                }
            }
            List<string> laststring = new List<string>();
            // Example: a character with readings x and y followed by one with the single reading z
            // gives sets {2, 1}, and the callback builds xz and then yz.
            int[] sets = new int[listpinyin.Count];
            for (int i = 0; i < listpinyin.Count; i++)
            {
                sets[i] = listpinyin[i].Count;
            }
            // An empty str gives no slots, so CartesianProduct never calls back and the list comes
            // back empty. A slot with zero readings likewise yields no spellings.
            CartesianProduct(sets, delegate(int[] result, int length)
            {
                string mstr = string.Empty;
                for (int i = 0; i < listpinyin.Count; i++)
                {
                    // result holds the chosen reading index for each character, in character
                    // order.
                    mstr += listpinyin[i][result[i]];
                }
                laststring.Add(mstr);
                return true;
            });
            return laststring;
        }
        /// <summary>
        /// 将多音字转换成拼音首字母字符串序列
        /// </summary>
        public static List<string> GetFirstPinyinPolyphony(string str)
        {
            // Follows the same scheme as GetPinyinPolyphony, but cuts each reading to its first
            // letter, so readings that share an initial collapse into one choice.
            List<List<string>> listpinyin = new List<List<string>>();
            foreach (char obj in str)
            {
                try
                {
                    if (PolyphoneManager.Instance.Contains(obj))
                    {
                        string pinyin = PolyphoneManager.Instance.GetPinYin(obj).Substring(0, 1);
                        listpinyin.Add(new List<string>() { pinyin.ToLower() });
                    }
                    else
                    {
                        List<string> listpy = new List<string>();
                        Microsoft.International.Converters.PinYinConverter.ChineseChar chineseChar = new Microsoft.International.Converters.PinYinConverter.ChineseChar(obj);
                        for (int i = 0; i < chineseChar.PinyinCount; i++)
                        {
                            string pinyin = chineseChar.Pinyins[i].ToString().Substring(0, 1).ToLower();
                            if (!listpy.Contains(pinyin))
                            {
                                listpy.Add(pinyin);
                            }
                        }
                        listpinyin.Add(listpy);
                    }
                }
                catch
                {
                    listpinyin.Add(new List<string>() { obj.ToString().ToLower() });
                }
            }
            List<string> laststring = new List<string>();
            int[] sets = new int[listpinyin.Count];
            for (int i = 0; i < listpinyin.Count; i++)
            {
                sets[i] = listpinyin[i].Count;
            }
            CartesianProduct(sets, delegate(int[] result, int length)
            {
                string mstr = string.Empty;
                for (int i = 0; i < listpinyin.Count; i++)
                {
                    mstr += listpinyin[i][result[i]];
                }
                laststring.Add(mstr);
                return true;
            });
            return laststring;
        }

        /// <summary>
        /// A false return from the callback stops the enumeration.
        /// </summary>
        private delegate bool SetAlgorithmCallback(int[] result, int length);

        /// <summary>
        /// Sets result[i] to each index below sets[i] and recurses on the next slot. At the last
        /// slot, the full combination goes to the callback. The last slot changes fastest, and the
        /// recursion depth equals the number of slots.
        /// </summary>
        static bool CartesianProduct(int[] sets, int i, int[] result, SetAlgorithmCallback callback)
        {
            if (sets == null || sets.Length == 0)
            {
                return true;
            }
            for (int j = 0; j < sets[i]; j++)
            {
                result[i] = j;
                if (i == sets.Length - 1)
                {
                    // The same result array is reused for every combination, so the callback must
                    // read it before returning.
                    if (!callback(result, result.Length))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!CartesianProduct(sets, i + 1, result, callback))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        static void CartesianProduct(int[] sets, SetAlgorithmCallback callback)
        {
            // One shared index buffer, sized to the slot count, is filled in place by the
            // recursion.
            int[] result = new int[sets.Length];
            CartesianProduct(sets, 0, result, callback);
        }
    }
}
