/*
 * Copies a LitJson object's members into same-named public fields. Members that are absent or null
 * are skipped, nested objects and arrays go through JsonMapper, and scalars are converted here
 * into the field's type.
 */
using System;
using System.Reflection;
using LitJson;

namespace VLabObjDownLoad
{
    /// <summary>
    /// Fills an object's public fields from the JSON members of the same name.
    /// </summary>
    public static class JsonDataConveter
    {
        public static void ToObjFromJson(JsonData jsonData, object obj)
        {
            if (jsonData == null || !jsonData.IsObject)
            {
                // Nothing is copied unless the JSON is an object, so arrays and scalars leave obj
                // unchanged.
                return;
            }
            foreach (FieldInfo field in obj.GetType().GetFields())
            {
                if (jsonData.ContainsKey(field.Name) && jsonData[field.Name] != null)
                {
                    field.SetValue(obj, ToValue(jsonData[field.Name], field.FieldType));
                }
            }
        }

        private static object ToValue(JsonData data, Type type)
        {
            if (data.IsObject || data.IsArray)
            {
                return JsonMapper.ToObject(data.ToJson(), type);
            }
            // JsonMapper reads no bare values, so a value member is converted by hand.
            object value;
            if (data.IsString)
            {
                value = (string)data;
            }
            else if (data.IsBoolean)
            {
                value = (bool)data;
            }
            else if (data.IsDouble)
            {
                value = (double)data;
            }
            else if (data.IsLong)
            {
                value = (long)data;
            }
            else
            {
                value = (int)data;
            }
            // Enum.ToObject turns the number into the enum member with that value, which
            // ChangeType cannot do. For other fields ChangeType widens or narrows, so a JSON 2
            // becomes 2f in a float field.
            return type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type);
        }
    }
}
