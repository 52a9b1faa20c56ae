using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace MultiLanguage
{
    /// <summary>
    /// The texts of the player in each language: a folder holds one file a language, named as the
    /// language ("zh-CN.json"), mapping text ids to texts.
    /// </summary>
    public class MultiLanguageManager : Singleton<MultiLanguageManager>
    {
        private readonly Dictionary<string, Dictionary<string, string>> _languages = new Dictionary<string, Dictionary<string, string>>();
        private Dictionary<string, string> _current = new Dictionary<string, string>();


        /// <summary>
        /// Raised after SetLanguage has switched the texts.
        /// </summary>
        public event EventHandler OnLanguageChanged;

        public void Initialize(string folder)
        {
            _languages.Clear();
            if (!Directory.Exists(folder))
            {
                return;
            }
            foreach (var file in Directory.GetFiles(folder, "*.json"))
            {
                JsonData data = JsonMapper.ToObject(File.ReadAllText(file));
                var texts = new Dictionary<string, string>();
                foreach (var id in data.Keys)
                {
                    texts[id] = (string)data[id];
                }
                _languages[Path.GetFileNameWithoutExtension(file)] = texts;
            }
        }

        public void SetLanguage(string language)
        {
            Dictionary<string, string> texts;
            if (language == null || !_languages.TryGetValue(language, out texts))
            {
                return;
            }
            _current = texts;
            OnLanguageChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The text of an id in the current language; an id without a text comes back as itself.
        /// </summary>
        public string GetStringByID(string id)
        {
            string text;
            return id != null && _current.TryGetValue(id, out text) ? text : id;
        }
    }
}
