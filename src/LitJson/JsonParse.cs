namespace LitJson
{
    /// <summary>
    /// JSON 文本解析为 JsonData
    /// </summary>
    public static class JsonParse
    {
        /// <summary>
        /// Only forwards to JsonMapper.ToObject, so any parse failure is raised by that call.
        /// </summary>
        public static JsonData decode(string json)
        {
            return JsonMapper.ToObject(json);
        }
    }
}
