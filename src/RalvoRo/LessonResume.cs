/*
 * Parses a lesson record string into fields. The nested "answer" object is cut out first and kept
 * as text. The rest is read with LitJson: "item" comes from the top level, and the exam id,
 * timestamps, extra data and file URLs come from the "value" object. Missing keys leave fields at
 * their defaults, and a null or empty string leaves the whole object empty. Only JsonException is
 * caught and logged; other exceptions leave the constructor.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// From json to object.
    /// </summary>
    public class LessonResume
    {
        public List<string> files = new List<string>();
        public string item;
        public string examId;
        public string answer;
        public long startTimestamp;
        public long submitTimestamp;
        public long stopTimestamp;
        public string extendData;

        public LessonResume() { }

        public LessonResume(string LessonData)
        {
            if (string.IsNullOrEmpty(LessonData))
                  return;
            try
            {
                // The answer text is removed from LessonData before parsing, so JsonMapper sees
                // only the remaining fields. answer keeps the cut-out text with escaped quotes
                // turned back into plain quotes.
                string answerjson = GetAnswerjsonString(LessonData);
                if (answerjson.Length > 0)
                {
                    LessonData = LessonData.Replace(answerjson, "");
                    answer = answerjson.Replace("\\\"", "\"");
                    answer = answer.Replace("\\\\\\\"", "\\\"");
                    answer = answer.Replace("\\\\\"", "\\\"");
                }
                JsonData jd = JsonMapper.ToObject(LessonData);
                if (jd!=null)
                {
                  if(jd.ContainsKey("item"))
                     item = (string)jd["item"];
                  if (jd.ContainsKey("value"))
                    {
                        JsonData value = jd["value"];
                        if(value.ContainsKey("examId"))
                        {
                            examId = (string)value["examId"];
                            if (string.IsNullOrEmpty(examId))
                                LabPlayer.onAndroidLog("LessonResume analy examid is null");
                        }
                        if (value.ContainsKey("startTimestamp"))
                        {
                            // LitJson gives a number that fits in an int the Int type, which must
                            // be read with the int cast and then widened; other values are cast to
                            // long.
                            if (value["startTimestamp"].GetJsonType() == JsonType.Int)
                                startTimestamp = (int)value["startTimestamp"];
                            else
                                startTimestamp = (long)value["startTimestamp"];
                        }
                        if (value.ContainsKey("stopTimestamp"))
                        {
                            if (value["stopTimestamp"].GetJsonType() == JsonType.Int)
                                stopTimestamp = (int)value["stopTimestamp"];
                            else
                                stopTimestamp = (long)value["stopTimestamp"];
                        }
                        if (value.ContainsKey("submitTimestamp"))
                        {
                            if (value["submitTimestamp"].GetJsonType() == JsonType.Int)
                                submitTimestamp = (int)value["submitTimestamp"];
                            else
                              submitTimestamp = (long)value["submitTimestamp"];
                        }
                        if (value.ContainsKey("extendData"))
                            extendData = (string)value["extendData"];
                        if (value.ContainsKey("files"))
                        {
                            JsonData files = value["files"];
                            // Each files entry must be an object with a string "url", and the URLs
                            // are appended in array order.
                            for (int i = 0; i < files.Count; i++)
                            {
                                string prefilePath = (string)files[i]["url"];
                                this.files.Add(prefilePath);
                            }
                        }
                    }
                }//if jd
            }catch(JsonException e)
            {LabPlayer.onAndroidLog("lessonDate String to Json fail:"+e.Message);
            }
        }

        /// <summary>
        /// Returns the object that follows "answer": by counting braces. startIndex skips the key
        /// plus two characters, the opening quote and the brace, so count starts at 1 for that
        /// brace. Example: for {"answer":"{a}"} the key is at index 1 and startIndex is 12. The
        /// closing brace at 13 brings count to 0, and Substring(11, 3) returns {a}. With no key, or
        /// no matching brace, the result is empty.
        /// </summary>
        public static string GetAnswerjsonString(string s)
        {
            if (!s.Contains("\"answer\":"))
                return "";
            string answer = "\"answer\":";
            int count = 1;
            int startIndex = s.IndexOf(answer) + 2 + answer.Length;
            for (int i = startIndex; i < s.Length; i++)
            {
                if (s[i].Equals('{'))
                {
                    count++;
                }
                else if (s[i].Equals('}'))
                {
                    count--;
                }
                if (count == 0)
                {
                    return s.Substring(startIndex - 1, i - startIndex + 2);
                }
            }
            return "";
        }
    }
}
