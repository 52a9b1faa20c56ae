/*
 * Turns an XML string into a T with XmlSerializer; XML that doesn't match T makes Deserialize
 * throw.
 */
using System.IO;
using System.Xml.Serialization;

namespace RalvoRo
{
    public static class XMLHelper
    {
        public static T Deserialize<T>(string xml)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
