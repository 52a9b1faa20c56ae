/*
 * Keeps the list of text-edit window titles, each flagged as user-added or built-in, and stores it
 * as a JSON array of {name, isSelf} objects under streaming assets. The list and the save path are
 * static and set up lazily: the Instance getter creates the list on first use, and Load sets the
 * path that Save writes to. Load reads the file when it exists; otherwise Init adds seven built-in
 * titles and saves them, and Load then reads that file back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace RalvoRo
{
    [Serializable]
    public class TitleDataModel
    {
        private string _titleName;
        public string titleName
        {
            get
            {
                return _titleName;
            }
        }
        private bool _isSelf;
        public bool isSelf
        {
            get
            {
                return _isSelf;
            }
        }

        public TitleDataModel(string name, bool self)
        {
            _titleName = name;
            _isSelf = self;
        }
    }

    public class TextEditWndTitleData
    {
        // 标题配置文件路径
        private const string TITLELIST_CONFIG_PATH = "Configs/TextEditWndTitle.json";

        private static TextEditWndTitleData _textEditWndTitleData;

        public static TextEditWndTitleData Instance
        {
            get
            {
                if (_textEditWndTitleData == null)
                {
                    _textEditWndTitleData = new TextEditWndTitleData();
                    // The static list is created together with the first instance, and every
                    // instance method depends on it.
                    savedTitles = new List<TitleDataModel>();
                }
                return _textEditWndTitleData;
            }

        }

        private static List<TitleDataModel> savedTitles;
        private static string savePath;

        // 获取所有数据
        public List<TitleDataModel> GetAllData()
        {
            return savedTitles;
        }

        // 增加数据
        public void Add(TitleDataModel model)
        {
            savedTitles.Add(model);
        }

        // 删除数据
        public bool Delete(string title)
        {
            // Only the first title with this name is considered. A built-in title (isSelf false)
            // is never removed and returns false, just as a missing name does.
            int index = savedTitles.FindIndex(item =>
            {
                if (item.titleName == title) return true;
                return false;
            });
            if (index < 0) return false;
            if (savedTitles[index].isSelf)
            {
                savedTitles.RemoveAt(index);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// 是否包含数据
        /// </summary>
        /// <returns></returns>
        public bool ContainData()
        {
            if (savedTitles.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 向文件保存
        /// </summary>
        public void Save()
        {
            string savaData = SetJson();
            // FileMode.Create truncates an existing file, so each Save rewrites the whole list.
            StreamWriter sw = new StreamWriter(new FileStream(savePath, FileMode.Create));
            sw.WriteLine(savaData);
            sw.Close();
        }


        // 构建Json
        private string SetJson()
        {
            JsonData titleJsons = new JsonData();
            for (int i = 0; i < savedTitles.Count; i++)
            {
                JsonData aTitle = new JsonData();
                aTitle["name"] = savedTitles[i].titleName;
                aTitle["isSelf"] = savedTitles[i].isSelf;
                titleJsons.Add(aTitle);
            }
            // Two titles A (built-in) and B (user-added) produce
            // [{"name":"A","isSelf":false},{"name":"B","isSelf":true}].
            return titleJsons.ToJson();

        }

        // 解析Json
        private void GetJson(string str)
        {
            JsonData data = JsonMapper.ToObject(str);
            // An empty array or a non-array document leaves the current list untouched; otherwise
            // the list is cleared and rebuilt from the file.
            if (data != null && data.IsArray && data.Count > 0)
            {
                savedTitles.Clear();
                for (int i = 0; i < data.Count; i++)
                {
                    JsonData aData = data[i];
                    string namestr = "";
                    if (aData.ContainsKey("name")) namestr = (string)aData["name"];
                    bool self = false;
                    if (aData.ContainsKey("isSelf")) self = (bool)aData["isSelf"];
                    // An entry with no name or an empty name is dropped, and a missing isSelf
                    // defaults to built-in.
                    if (namestr != "") savedTitles.Add(new TitleDataModel(namestr, self));
                }
            }
        }

        // 加载Json
        public void Load()
        {
            savePath = Path.Combine(UnityEngine.Application.streamingAssetsPath, TITLELIST_CONFIG_PATH);

            if (File.Exists(savePath))
            {
                StreamReader sr = new StreamReader(new FileStream(savePath, FileMode.Open));
                string strs = sr.ReadToEnd();
                sr.Close();
                GetJson(strs);
            }
            else
            {
                Init();
                // The second Load finds the file just written, so the defaults added by Init are
                // replaced by the same entries parsed back from it.
                Load();    // 重新加载
            }
        }

        // 生成默认标题
        public void Init()
        {
            // Init appends to the list rather than replacing it. Save needs savePath, which Load
            // sets before it calls Init.
            savedTitles.Add(new TitleDataModel("实验目的", false));
            savedTitles.Add(new TitleDataModel("实验原理", false));
            savedTitles.Add(new TitleDataModel("实验步骤", false));
            savedTitles.Add(new TitleDataModel("注意事项", false));
            savedTitles.Add(new TitleDataModel("实验误差", false));
            savedTitles.Add(new TitleDataModel("实验结论", false));
            savedTitles.Add(new TitleDataModel("实验数据", false));
            Save();
        }
    }

}
