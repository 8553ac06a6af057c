// Stand-in of LitJson (LitJson.JsonData): one node of parsed JSON (object, array or scalar), as the client reads
// server answers: indexers by key and index, casts to numbers/bool/string, GetType<T>() and asList() (the game's
// own additions), an IDictionary<string, JsonData> view, ToJson. A missing key reads as null, as callers test it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    [JsonConverter(typeof(JsonDataConverter))]
    public class JsonData : IDictionary<string, JsonData>
    {
        private Dictionary<string, JsonData> _object;
        private List<JsonData> _array;
        private object _value;   // string, int, long, double or bool

        public JsonData() { }
        public JsonData(bool v) { _value = v; }
        public JsonData(int v) { _value = v; }
        public JsonData(long v) { _value = v; }
        public JsonData(double v) { _value = v; }
        public JsonData(string v) { _value = v; }

        public bool IsObject { get { return _object != null; } }
        public bool IsArray { get { return _array != null; } }
        public bool IsString { get { return _value is string; } }

        private Dictionary<string, JsonData> Obj
        {
            get
            {
                if (_object == null)
                {
                    if (_array != null || _value != null) throw new InvalidOperationException("JsonData is not an object");
                    _object = new Dictionary<string, JsonData>();
                }
                return _object;
            }
        }

        private List<JsonData> Arr
        {
            get
            {
                if (_array == null)
                {
                    if (_object != null || _value != null) throw new InvalidOperationException("JsonData is not an array");
                    _array = new List<JsonData>();
                }
                return _array;
            }
        }

        public JsonData this[string key]
        {
            // A key that is missing reads as null in this stub, so callers can test for it;
            // LitJson's indexer throws KeyNotFoundException for a missing key.
            get { JsonData v; return Obj.TryGetValue(key, out v) ? v : null; }
            set { Obj[key] = value; }
        }

        public JsonData this[int index]
        {
            get { return _object != null ? new List<JsonData>(_object.Values)[index] : Arr[index]; }
            set { Arr[index] = value; }
        }

        public int Count
        {
            // A scalar or empty node gives 0 here; LitJson throws InvalidOperationException when
            // Count is read on a node that is not an array or object.
            get { return _object != null ? _object.Count : _array != null ? _array.Count : 0; }
        }

        public ICollection<string> Keys { get { return Obj.Keys; } }
        public ICollection<JsonData> Values { get { return Obj.Values; } }
        public bool ContainsKey(string key) { return _object != null && _object.ContainsKey(key); }
        public bool Contains(string key) { return ContainsKey(key); }
        public void Add(string key, JsonData value) { Obj.Add(key, value); }
        public bool Remove(string key) { return _object != null && _object.Remove(key); }
        public bool TryGetValue(string key, out JsonData value)
        {
            value = null;
            return _object != null && _object.TryGetValue(key, out value);
        }
        public void Clear()
        {
            if (_object != null) _object.Clear();
            if (_array != null) _array.Clear();
        }

        /// <summary>The elements of an array (or the values of an object).</summary>
        public List<JsonData> asList()
        {
            if (_array != null) return new List<JsonData>(_array);
            if (_object != null) return new List<JsonData>(_object.Values);
            return new List<JsonData>();
        }

        /// <summary>This node mapped to T, as JsonMapper.ToObject&lt;T&gt; maps a text.</summary>
        public T GetType<T>()
        {
            return (T)JsonMapper.Convert(this, typeof(T));
        }

        public string ToJson()
        {
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(sw)) Write(w);
            return sw.ToString();
        }

        public override string ToString()
        {
            // An object or array gives its JSON text here; LitJson's ToString gives the fixed
            // words "JsonData object" or "JsonData array" instead.
            if (_object != null || _array != null) return ToJson();
            if (_value == null) return string.Empty;
            if (_value is bool) return (bool)_value ? "True" : "False";
            return System.Convert.ToString(_value, CultureInfo.InvariantCulture);
        }

        internal object Scalar { get { return _value; } }

        internal void Write(JsonWriter w)
        {
            if (_object != null)
            {
                w.WriteStartObject();
                foreach (var kv in _object)
                {
                    w.WritePropertyName(kv.Key);
                    if (kv.Value == null) w.WriteNull(); else kv.Value.Write(w);
                }
                w.WriteEndObject();
            }
            else if (_array != null)
            {
                w.WriteStartArray();
                foreach (var e in _array)
                {
                    if (e == null) w.WriteNull(); else e.Write(w);
                }
                w.WriteEndArray();
            }
            else if (_value == null) w.WriteNull();
            else w.WriteValue(_value);
        }

        internal JToken ToToken()
        {
            if (_object != null)
            {
                var o = new JObject();
                foreach (var kv in _object) o[kv.Key] = kv.Value == null ? JValue.CreateNull() : kv.Value.ToToken();
                return o;
            }
            if (_array != null)
            {
                var a = new JArray();
                foreach (var e in _array) a.Add(e == null ? JValue.CreateNull() : e.ToToken());
                return a;
            }
            return _value == null ? JValue.CreateNull() : new JValue(_value);
        }

        internal static JsonData FromToken(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                    var o = new JsonData();
                    o._object = new Dictionary<string, JsonData>();
                    foreach (var p in (JObject)t) o._object[p.Key] = FromToken(p.Value);
                    return o;
                case JTokenType.Array:
                    var a = new JsonData();
                    a._array = new List<JsonData>();
                    foreach (var e in (JArray)t) a._array.Add(FromToken(e));
                    return a;
                case JTokenType.Integer:
                    var v = ((JValue)t).Value;
                    if (v is long l) return l >= int.MinValue && l <= int.MaxValue ? new JsonData((int)l) : new JsonData(l);
                    return new JsonData(System.Convert.ToDouble(v, CultureInfo.InvariantCulture));
                case JTokenType.Float:
                    return new JsonData(System.Convert.ToDouble(((JValue)t).Value, CultureInfo.InvariantCulture));
                case JTokenType.Boolean:
                    return new JsonData((bool)t);
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return new JsonData(System.Convert.ToString(((JValue)t).Value, CultureInfo.InvariantCulture));
            }
        }

        public static explicit operator int(JsonData d) { return (int)JsonMapper.Convert(d, typeof(int)); }
        public static explicit operator long(JsonData d) { return (long)JsonMapper.Convert(d, typeof(long)); }
        public static explicit operator bool(JsonData d) { return (bool)JsonMapper.Convert(d, typeof(bool)); }

        public IEnumerator<KeyValuePair<string, JsonData>> GetEnumerator()
        {
            return _object != null ? _object.GetEnumerator() : new Dictionary<string, JsonData>().GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator() { return _array != null ? (IEnumerator)_array.GetEnumerator() : GetEnumerator(); }

        bool ICollection<KeyValuePair<string, JsonData>>.IsReadOnly { get { return false; } }
        void ICollection<KeyValuePair<string, JsonData>>.Add(KeyValuePair<string, JsonData> item) { Add(item.Key, item.Value); }
        bool ICollection<KeyValuePair<string, JsonData>>.Contains(KeyValuePair<string, JsonData> item) { return ((ICollection<KeyValuePair<string, JsonData>>)Obj).Contains(item); }
        void ICollection<KeyValuePair<string, JsonData>>.CopyTo(KeyValuePair<string, JsonData>[] a, int i) { ((ICollection<KeyValuePair<string, JsonData>>)Obj).CopyTo(a, i); }
        bool ICollection<KeyValuePair<string, JsonData>>.Remove(KeyValuePair<string, JsonData> item) { return ((ICollection<KeyValuePair<string, JsonData>>)Obj).Remove(item); }
    }

    internal class JsonDataConverter : JsonConverter<JsonData>
    {
        public override JsonData ReadJson(JsonReader reader, Type objectType, JsonData existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            return JsonData.FromToken(JToken.ReadFrom(reader));
        }

        public override void WriteJson(JsonWriter writer, JsonData value, JsonSerializer serializer)
        {
            if (value == null) writer.WriteNull(); else value.Write(writer);
        }
    }
}
