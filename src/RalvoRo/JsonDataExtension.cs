using LitJson;

namespace RalvoRo
{
    public static class JsonDataExtension
    {
        extension(JsonData json)
        {
            /// <summary>
            /// The value as a bool: a JSON boolean, or text that reads "true" or "false".
            /// </summary>
            public bool AsBool
            {
                get
                {
                    bool value;
                    return json.IsBoolean ? (bool)json : bool.TryParse(json.ToString(), out value) && value;
                }
            }
        }
    }
}
