// Stand-in of LitJson (LitJson.JsonMapper): JSON text to JsonData or to the client's classes (public fields and
// properties, arrays, lists, dictionaries, nested objects; numbers sent as strings read as numbers).
// The parsing is done by Newtonsoft.Json.
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    /// <summary>
    /// Parsing is done by Newtonsoft.Json rather than LitJson's own reader, so error messages are
    /// Newtonsoft's, and a Newtonsoft JsonException reaches the caller wrapped as the inner
    /// exception of a LitJson JsonException.
    /// </summary>
    public class JsonMapper
    {
        private static readonly JsonSerializerSettings ReadSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateParseHandling = DateParseHandling.None,
            FloatParseHandling = FloatParseHandling.Double,
            Culture = CultureInfo.InvariantCulture,
        };

        private static readonly JsonSerializer Reader = JsonSerializer.Create(ReadSettings);

        public static JsonData ToObject(string json)
        {
            return ToObject<JsonData>(json);
        }

        public static T ToObject<T>(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json, ReadSettings);
            }
            catch (Newtonsoft.Json.JsonException e)
            {
                throw new JsonException(e.Message, e);
            }
        }

        /// <summary>Maps a node to the given type (JsonData.GetType&lt;T&gt; and the casts).</summary>
        internal static object Convert(JsonData d, Type t)
        {
            if (t == typeof(JsonData) || t == typeof(object)) return d;
            Type u = Nullable.GetUnderlyingType(t);
            if (d == null)
            {
                if (t.IsValueType && u == null) throw new InvalidCastException("null JsonData can't be cast to " + t.Name);
                return null;
            }
            if (t == typeof(string)) return d.ToString();
            Type k = u ?? t;
            if (k.IsPrimitive || k.IsEnum || k == typeof(decimal))
            {
                if (d.IsObject || d.IsArray) throw new InvalidCastException("JsonData " + (d.IsArray ? "array" : "object") + " can't be cast to " + t.Name);
                return ConvertScalar(d.Scalar, k);
            }
            try
            {
                return d.ToToken().ToObject(t, Reader);
            }
            catch (Newtonsoft.Json.JsonException e)
            {
                throw new JsonException(e.Message, e);
            }
        }

        private static object ConvertScalar(object v, Type t)
        {
            if (v == null) throw new InvalidCastException("null can't be cast to " + t.Name);
            var s = v as string;
            if (t == typeof(bool))
            {
                if (v is bool) return v;
                if (s != null)
                {
                    bool b;
                    if (bool.TryParse(s.Trim(), out b)) return b;
                    return ParseNumber(s) != 0;
                }
                return System.Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0;
            }
            if (v is bool) v = (bool)v ? 1 : 0;
            if (t.IsEnum)
            {
                if (s != null && !char.IsDigit(s.Trim().TrimStart('-').FirstOrDefault())) return Enum.Parse(t, s.Trim(), true);
                return Enum.ToObject(t, s != null ? (long)ParseNumber(s) : System.Convert.ToInt64(v, CultureInfo.InvariantCulture));
            }
            if (s != null)
            {
                long l;
                if (long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) v = l;
                else v = ParseNumber(s);
            }
            try
            {
                return System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                throw new InvalidCastException("JsonData " + v + " can't be cast to " + t.Name, e);
            }
        }

        private static double ParseNumber(string s)
        {
            double d;
            if (double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
            throw new InvalidCastException("JsonData \"" + s + "\" is not a number");
        }
    }
}
