/*
 * Reads a table of polyphonic characters and their pinyin from an XML file in streaming assets
 * when the PolyphoneManager singleton is constructed, and answers lookups by string or by single
 * char from that table. PolyphoneConfigs and PolyphoneConfig describe the XML shape: a Polyphones
 * list of Polyphone elements, where the Word attribute is the key and the element text is the
 * pinyin. A missing file is logged and leaves the table empty, so every lookup then misses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// 多音字的配置管理器
    /// 主要是获得多音字的拼音信息
    /// </summary>
    [XmlRootAttribute("Polyphone")]
    public class PolyphoneConfig
    {
        //多音字
        [XmlAttribute("Word")]
        public string Word { get; set; }

        //多音字的当前音调
        [XmlText]
        public string PinYin { get; set; }
    }

    //XML解析类
    [XmlRootAttribute("PolyphoneConfig")]
    public class PolyphoneConfigs
    {
        [XmlArray("Polyphones"), XmlArrayItem("Polyphone")]
        public PolyphoneConfig[] Polyphones { get; set; }
    }

    /// <summary>
    /// 多音字的管理类
    /// </summary>
    class PolyphoneManager : Singleton<PolyphoneManager>
    {
        /// <summary>
        /// This is an instance field, so the path is built when the manager is constructed and is
        /// read by the constructor's file check.
        /// </summary>
        private readonly string CONFIG_POLYPHONE = Path.Combine(Application.streamingAssetsPath, "Configs/Common/PolyphoneConfig.xml");

        // 存储有哪些文字是多音字和多音字的值 k--文字 v--当前音调
        private Dictionary<string, string> polyphoneDict = new Dictionary<string, string>();

        public PolyphoneManager()
        {
            if(!File.Exists(CONFIG_POLYPHONE))
            {
                U3DUtil.LogAppError(string.Format("[Config] {0} does not exist!",CONFIG_POLYPHONE));
                return;
            }

            XmlSerializer serializer = new XmlSerializer(typeof(PolyphoneConfigs));
            var xmlReader = XmlReader.Create(CONFIG_POLYPHONE);
            PolyphoneConfigs configs = serializer.Deserialize(xmlReader) as PolyphoneConfigs;
            xmlReader.Close();

            //无须对 PinYin 进行处理
            foreach(var config in configs.Polyphones)
            {
                // The first entry for a word wins, and later entries for the same word are
                // ignored.
                if (!polyphoneDict.ContainsKey(config.Word))
                {
                    polyphoneDict.Add(config.Word, config.PinYin);
                }
            }
        }

        /// <summary>
        /// 是否包含字符串
        /// </summary>
        public bool Contains(string word)
        {
            return polyphoneDict.ContainsKey(word);
        }

        /// <summary>
        /// 是否包含单个字符
        /// </summary>
        public bool Contains(Char character)
        {
            // A char is looked up as its one-character string, so Contains('x') and Contains("x")
            // find the same entry.
            return polyphoneDict.ContainsKey(character.ToString());
        }

        /// <summary>
        /// 获得字符串的拼音
        /// </summary>
        public string GetPinYin(string word)
        {
            if (polyphoneDict.ContainsKey(word))
            {
                return polyphoneDict[word];
            }
            else
            {
                // A missing word gives string.Empty, not null, so callers test for an empty string
                // to detect a miss.
                return string.Empty;
            }
        }

        /// <summary>
        /// 获得单个字符的拼音
        /// </summary>
        public string GetPinYin(Char character)
        {
            string word = character.ToString();
            if(polyphoneDict.ContainsKey(word))
            {
                return polyphoneDict[word];
            }else
            {
                return string.Empty;
            }
        }
    }
}
