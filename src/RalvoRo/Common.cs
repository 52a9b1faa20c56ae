/*
 * Reads and writes JSON files with LitJson, turning failures into fallback values instead of
 * exceptions. ReadFromFile returns an empty JsonData when the file is missing, empty, unparsable
 * or unreadable, so callers cannot tell these cases from an empty table. WriteToFile serializes
 * the data and passes the text to WriteStringToFile, which creates any missing folders and
 * replaces the file. Both log a failure and report it as false.
 */
using System;
using System.IO;
using UnityEngine;
using LitJson;
namespace RalvoRo
{
    public class Common
    {
        /// <summary>
        /// 从指定路径中读取Json表的信息
        /// </summary>
        /// <param name="strPath">Json表的相对路径名</param>
        /// <returns>返回Json形式的表数据</returns>
        public static JsonData ReadFromFile(string strPath)
        {
            // This one empty object is the result on every failure path below.
            JsonData jsonData = new JsonData();
            try
            {
                if (!File.Exists(strPath))
                {
                    return jsonData;
                }
                StreamReader pStreamReader = new StreamReader(strPath);
                string strReadData = pStreamReader.ReadToEnd();
                pStreamReader.Close();
                if (string.IsNullOrEmpty(strReadData))
                {
                    return jsonData;
                }
                // JsonMapper throws on malformed text; the catch below logs the path and returns
                // the empty object.
                JsonData tmpData = JsonMapper.ToObject(strReadData);
                if (tmpData == null)
                {
                    return jsonData;
                }
                return tmpData;
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("ReadFromFile {0} failed!, Exception:{1}", strPath, ex.ToString());
                return jsonData;
            }
        }
        /// <summary>
        /// 数据写入文件
        /// </summary>
        /// <param name="objData">要写入的数据对象</param>
        /// <param name="path">写入的链接文件的路径</param>
        public static bool WriteToFile(LitJson.JsonData objData, string path)
        {
            try
            {
                // A null objData throws here and is caught below, so the method returns false.
                return WriteStringToFile(path, objData.ToJson());
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogError(ex);
            }
            return false;
        }
        /// <summary>
        /// 保存string到文件
        /// </summary>
        /// <param name="path">完整文件路径</param>
        /// <param name="text">文件内容</param>
        private static bool WriteStringToFile(string path, string text)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            string fullPath = "";

            // 保存文本至文件
            try
            {
                // The folder is taken from the absolute path, so a bare file name with no folder
                // part still yields a real directory to check.
                fullPath = Path.GetFullPath(path);//获取完整路径
                var tmpPath = Path.GetDirectoryName(fullPath);
                if (!Directory.Exists(tmpPath))
                {
                    Directory.CreateDirectory(tmpPath);
                }
                // FileMode.Create truncates an existing file, and WriteLine adds a line break
                // after the text.
                using (FileStream fileStream = new FileStream(path, FileMode.Create))
                using (StreamWriter bw = new StreamWriter(fileStream))
                {
                    bw.WriteLine(text);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.LogError(string.Format("WriteStringToFile fail, file=[{0}]->[{1}], Exception msg:[{2}]", path, fullPath, ex));
                return false;
            }
        }
    }
}
