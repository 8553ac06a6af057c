// Stand-in of LitJson (LitJson.JsonException): the error that parsing or mapping JSON throws.
using System;

namespace LitJson
{
    public class JsonException : Exception
    {
        public JsonException(string message) : base(message) { }
        public JsonException(string message, Exception inner) : base(message, inner) { }
    }
}
