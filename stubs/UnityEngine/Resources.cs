// Stand-in of the Unity engine (UnityEngine): Resources.Load, the assets it returns, and the placeholders that
// stand for missing prefab content.
//
// Where assets come from (AppContext.BaseDirectory + "/Resources/", i.e. src/Resources copied to the output):
// - TextAsset: the file <path>.txt, .json, .bytes or .xml (or <path> itself).
// - Prefab (GameObject, or a component of it): the file <path>.prefab.json where one exists, else a blank placeholder
//   GameObject named after the last path segment (an untyped load under Materials/ is a Material). Sprites, textures, audio clips, materials, fonts: blank placeholders.
//
// Prefab file format (JSON):
//   { "name": "ConfirmDialog", "active": true,
//     "components": { "Galletor.Hunter.View.ConfirmDialog": { "okBtn": "Panel/OK", "title": "Panel/Title" } },
//     "children": [ { "name": "Panel", "children": [
//       { "name": "OK", "components": { "UnityEngine.UI.Button": { "onClick": [ ":ConfirmDialog.handleOK" ] } } },
//       { "name": "Title", "components": { "UnityEngine.UI.Text": { "text": "Confirm" } } } ] } ] }
// - "components": component type full name (resolved across loaded assemblies; the client's assembly is "Hunter")
//   -> its field/property values. A value for a field of an Object type is a path of the object below the prefab
//   root ("" for the root itself): the GameObject, or the field type's component on it. A value for a UnityEvent field
//   (onClick) is a list of persistent listeners "PATH:Type.method" (Type: the short or full name of a component on
//   the object at PATH). A field of an array type takes a list of paths. A JSON object for a field of an asset type is
//   that asset, its members so given (e.g. an Animation's "clip": { "name": "open", "length": 1, "events":
//   [ { "time": 1, "functionName": "ShowItem" } ] }). Other values are plain JSON, converted to the field type.
// - "children": the child objects in order; "active": false makes an inactive object (default true).
//
// Placeholder rules, on an object that came from a placeholder or a prefab file (the flag is inherited by children):
// 1. Transform.Find/FindChild of a missing child makes a blank child of that name (each missing path segment).
// 2. GetComponent<T>() / GetComponent(Type) of a missing component adds it.
// 3. A component added there gets each reference field the editor would fill (public or [SerializeField], of a
//    Component or GameObject type, still null; also the engine's own, e.g. ScrollRect.verticalScrollbar) set to a blank child
//    named after the field (with the field type's component on it), three levels deep at most.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; } // as Unity's: a text asset's string is its text
    }
    public class Texture : Object
    {
        public int width { get; set; } = 2;
        public int height { get; set; } = 2;
    }
    public enum TextureFormat { ARGB32 = 5 }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
    }
    public class Sprite : Object { }
    public class Material : Object
    {
        public Material() { }
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; }
        public Color color { get; set; } = Color.white;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
    }
    public class Font : Object { }
    public class AudioClip : Object
    {
        float[] data = new float[0];
        int frequency = 1;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, data = new float[lengthSamples * channels], frequency = frequency * channels };
        }
        public float length { get { return data.Length / (float)frequency; } }
        public bool GetData(float[] data, int offsetSamples) { Array.Copy(this.data, offsetSamples, data, 0, Math.Min(data.Length, this.data.Length - offsetSamples)); return true; }
        public bool SetData(float[] data, int offsetSamples) { Array.Copy(data, 0, this.data, offsetSamples, Math.Min(data.Length, this.data.Length - offsetSamples)); return true; }
    }

    public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            path = path.Replace('\\', '/').Trim('/');
            if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
            if (type == typeof(Object) && path.StartsWith("Materials/")) type = typeof(Material); // the project keeps its materials there
            var key = type.Name + ":" + path;
            if (cache.TryGetValue(key, out var hit) && hit != null) return hit;
            Object asset;
            var file = Path.Combine(Root, path);
            var name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var text = new[] { ".txt", ".json", ".bytes", ".xml", "" }.Select(e => file + e).FirstOrDefault(File.Exists);
                if (type == typeof(TextAsset) || (text != null && !File.Exists(file + ".prefab.json")))
                    return cache[key] = text == null ? null : new TextAsset(name, File.ReadAllBytes(text));
            }
            if (type == typeof(GameObject) || type == typeof(Object))
                asset = File.Exists(file + ".prefab.json") ? PrefabFile.Load(file + ".prefab.json") : Placeholders.Asset(name);
            else if (!type.IsAbstract && typeof(Object).IsAssignableFrom(type))
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
            }
            else return null;
            return cache[key] = asset;
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load<T>(path) }; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    internal static class Placeholders
    {
        const int MaxDepth = 3;

        internal static GameObject Asset(string name)
        {
            var g = new GameObject(name) { isAsset = true, blank = true };
            return g;
        }
        // rule 1
        internal static Transform MakeChildren(Transform t, string path)
        {
            foreach (var seg in path.Split('/'))
            {
                if (seg.Length == 0) continue;
                var next = t.FindPlain(seg);
                if (next == null)
                {
                    var g = new GameObject(seg) { blank = true, blankDepth = t.gameObject.blankDepth };
                    g.transform.SetParent(t, false);
                    next = g.transform;
                }
                t = next;
            }
            return t;
        }
        // rule 3
        internal static void FillReferences(Component c)
        {
            var g = c.gameObject;
            if (g.blankDepth >= MaxDepth) return;
            for (var type = c.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsNotSerialized || f.IsInitOnly) continue;
                    var ft = f.FieldType;
                    if (ft != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(ft) && (!ft.IsAbstract || ft == typeof(Transform)))) continue;
                    if (f.GetValue(c) as Object != null) continue;
                    var child = new GameObject(f.Name) { blank = true, blankDepth = g.blankDepth + 1 };
                    child.transform.SetParent(g.transform, false);
                    f.SetValue(c, ft == typeof(GameObject) ? (object)child : child.GetComponent(ft));
                }
        }
    }

    internal static class PrefabFile
    {
        internal static GameObject Load(string file)
        {
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            var root = new GameObject(System.IO.Path.GetFileName(file).Replace(".prefab.json", "")) { isAsset = true };
            var all = new List<GameObject>();
            var fields = new List<(Component, JsonElement)>();
            var added = new List<Component>(); // components a field's path adds (e.g. a panel's view): filled as placeholders too
            Build(root, doc.RootElement, all, fields);
            foreach (var (c, values) in fields)
                foreach (var p in values.EnumerateObject()) Set(c, p.Name, p.Value, root.transform, added);
            foreach (var g in all) g.blank = true;
            foreach (var c in fields.Select(x => x.Item1).Concat(added)) Placeholders.FillReferences(c);
            return root;
        }
        static void Build(GameObject g, JsonElement e, List<GameObject> all, List<(Component, JsonElement)> fields)
        {
            all.Add(g);
            if (e.TryGetProperty("name", out var n)) g.name = n.GetString();
            if (e.TryGetProperty("active", out var a)) g.activeSelfFlag = a.GetBoolean();
            if (e.TryGetProperty("components", out var comps))
                foreach (var p in comps.EnumerateObject())
                {
                    var type = FindType(p.Name) ?? throw new InvalidDataException("prefab: unknown component type " + p.Name);
                    var c = g.FindComponent(type) ?? g.AddComponent(type);
                    fields.Add((c, p.Value));
                }
            if (e.TryGetProperty("children", out var ch))
                foreach (var ce in ch.EnumerateArray())
                {
                    var child = new GameObject("child");
                    child.transform.SetParent(g.transform, false);
                    Build(child, ce, all, fields);
                }
        }
        internal static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(name);
                if (t != null) return t;
            }
            return null;
        }
        static void Set(object c, string member, JsonElement v, Transform root, List<Component> added)
        {
            var f = c.GetType().GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var p = f == null ? c.GetType().GetProperty(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
            var type = f?.FieldType ?? p?.PropertyType ?? throw new InvalidDataException("prefab: no member " + member + " on " + c.GetType());
            object value;
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                var ev = (UnityEventBase)(f != null ? f.GetValue(c) : p.GetValue(c));
                foreach (var s in v.ValueKind == JsonValueKind.Array ? v.EnumerateArray().Select(x => x.GetString()) : new[] { v.GetString() })
                {
                    var colon = s.LastIndexOf(':');
                    var dot = s.LastIndexOf('.');
                    var target = At(root, s.Substring(0, colon));
                    var tname = s.Substring(colon + 1, dot - colon - 1);
                    var comp = target.gameObject.components.FirstOrDefault(x => x.GetType().Name == tname || x.GetType().FullName == tname)
                        ?? throw new InvalidDataException("prefab: no component " + tname + " at " + s);
                    ev.AddPersistent(comp, s.Substring(dot + 1));
                }
                return;
            }
            if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()))
            {
                var items = v.EnumerateArray().Select(x => Target(At(root, x.GetString()), type.GetElementType(), added)).ToArray();
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                Array.Copy(items, array, items.Length);
                value = array;
            }
            else if (typeof(Object).IsAssignableFrom(type) && v.ValueKind == JsonValueKind.Object)
            {
                value = Activator.CreateInstance(type, true);
                foreach (var m in v.EnumerateObject()) Set(value, m.Name, m.Value, root, added);
            }
            else if (typeof(Object).IsAssignableFrom(type)) value = Target(At(root, v.GetString()), type, added);
            else value = v.Deserialize(type, new JsonSerializerOptions { IncludeFields = true });
            if (f != null) f.SetValue(c, value); else p.SetValue(c, value);
        }
        static object Target(Transform t, Type type, List<Component> added)
        {
            if (type == typeof(GameObject)) return t.gameObject;
            var c = t.gameObject.FindComponent(type);
            if (c == null) added.Add(c = t.gameObject.AddComponent(type));
            return c;
        }
        static Transform At(Transform root, string path)
        {
            return root.FindPlain(path) ?? throw new InvalidDataException("prefab: no object at path " + path);
        }
    }
}
