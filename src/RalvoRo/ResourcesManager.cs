/*
 * Reads Resources.json from StreamingAssets when the instance is built, into three string maps:
 * colours, UI texts and broken-device reasons. Each lookup has its own fallback when a key is
 * missing: white for a colour, the key itself for a text, the reason itself for a broken-device
 * reason. A missing file or section leaves its map empty, so every lookup on it takes the
 * fallback.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// Colours, UI texts and broken-device reasons, from StreamingAssets/Configs/Resources.json.
    /// </summary>
    public class ResourcesManager : Singleton<ResourcesManager>
    {
        private readonly Dictionary<string, string> _colors = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _reasons = new Dictionary<string, string>();

        public ResourcesManager()
        {
            string path = Path.Combine(Application.streamingAssetsPath, "Configs/Resources.json");
            if (!File.Exists(path))
            {
                return;
            }
            JsonData data = JsonMapper.ToObject(File.ReadAllText(path));
            Read(data, "Colors", _colors);
            Read(data, "UITexts", _texts);
            Read(data, "BrokenReasons", _reasons);
        }

        private static void Read(JsonData data, string section, Dictionary<string, string> into)
        {
            if (!data.ContainsKey(section))
            {
                return;
            }
            // A key repeated within one section keeps the last value read, since the indexer
            // overwrites it.
            foreach (var key in data[section].Keys)
            {
                into[key] = (string)data[section][key];
            }
        }

        /// <summary>
        /// A colour written as "#RRGGBB" or "#RRGGBBAA"; white when the key is unknown.
        /// </summary>
        public Color ColorValue(string key)
        {
            string hex;
            if (!_colors.TryGetValue(key, out hex))
            {
                return Color.white;
            }
            hex = hex.TrimStart('#');
            // Channels not given stay at 1; for example "#FF0000" fills three pairs and gives (1,
            // 0, 0, 1), while "#FF000080" also sets alpha to 128/255.
            float[] c = { 1, 1, 1, 1 };
            // Only whole pairs are read, and at most four, so an odd last character or anything
            // past eight digits is ignored.
            for (int i = 0; i < hex.Length / 2 && i < 4; i++)
            {
                c[i] = System.Convert.ToInt32(hex.Substring(i * 2, 2), 16) / 255f;
            }
            return new Color(c[0], c[1], c[2], c[3]);
        }

        public string UIText(string key)
        {
            string text;
            return _texts.TryGetValue(key, out text) ? text : key;
        }

        /// <summary>
        /// The text of a broken-device reason with the device's name put in; an unknown reason is
        /// shown as it is.
        /// </summary>
        public string BrokenReason(string reason, string objName)
        {
            string text;
            if (reason == null || !_reasons.TryGetValue(reason, out text))
            {
                return reason;
            }
            // The reason text is a format string whose {0} takes the device's name.
            return string.Format(text, objName);
        }
    }
}
