using System;
using System.Globalization;
using System.IO;
using LitJson;
using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// The player's settings file, StreamingAssets/Config.json: one section a config class, named as
    /// the class, whose keys are the class's properties.
    /// </summary>
    internal static class ConfigFile
    {
        public static string FilePath
        {
            get { return Path.Combine(Application.streamingAssetsPath, "Config.json"); }
        }

        /// <summary>
        /// Sets the properties of a config from its section; a missing file or key leaves the default.
        /// </summary>
        public static void Fill(object config)
        {
            if (!File.Exists(FilePath))
            {
                return;
            }
            JsonData root = JsonMapper.ToObject(File.ReadAllText(FilePath));
            string section = config.GetType().Name;
            if (!root.IsObject || !root.ContainsKey(section))
            {
                return;
            }
            JsonData values = root[section];
            foreach (var property in config.GetType().GetProperties())
            {
                if (property.CanWrite && values.ContainsKey(property.Name))
                {
                    object value = Convert.ChangeType(values[property.Name].ToString(), property.PropertyType, CultureInfo.InvariantCulture);
                    property.SetValue(config, value);
                }
            }
        }
    }
}
