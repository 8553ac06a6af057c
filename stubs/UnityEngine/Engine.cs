// Stand-in of the Unity engine (UnityEngine): the frame loop, the MonoBehaviour lifecycle, coroutines,
// the one clock (Time), end-of-frame destroys, SendMessage by reflection and Instantiate's deep clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// isDone is always true in this stub, so a yielded load resumes on the next frame (see
        /// Ready). In Unity it stays false until the operation has finished.
        /// </summary>
        public bool isDone { get { return true; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator Root;
        internal bool done;
        internal object wait;          // what it yielded last
        internal int stepFrame;        // frame of its last step
        internal double resumeAt;       // for WaitForSeconds
    }

    public static class Time
    {
        public const float Step = 1f / 30f;
        internal static double scaledTime, unscaled;
        internal static int frames;
        public static float time { get { return (float)scaledTime; } }
        /// <summary>
        /// Here deltaTime is always Step, one thirtieth of a second, and Frame advances scaled time
        /// by that same amount on every call. Unity's deltaTime is the measured length of the last
        /// frame.
        /// </summary>
        public static float deltaTime { get { return Step; } }
        public static float unscaledTime { get { return (float)unscaled; } }
        public static int frameCount { get { return frames; } }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<WWW> web = new List<WWW>();
        static bool inEndOfFrame;

        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => g.InScene).ToArray(); }

        internal static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); web.Clear();
            Time.scaledTime = Time.unscaled = 0; Time.frames = 0; Input.clickUpFrame = -1;
        }

        // ---- reflection ----
        internal static MethodInfo Method(Type type, string name)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name), out var m)) return m;
                for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                methods[(type, name)] = m;
                return m;
            }
        }
        internal static object Call(Component target, string name, object arg = null)
        {
            var m = Method(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
        internal static bool Send(GameObject g, string name, object arg, bool any)
        {
            if (!g.activeInHierarchy) return false;
            bool found = false;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed && Method(c.GetType(), name) != null) { found = true; Call(c, name, arg); }
            return found;
        }

        // ---- lifecycle ----
        // Awake when the object is first active; OnEnable/OnDisable as active-and-enabled changes; coroutines stop when the object goes inactive.
        internal static void Refresh(GameObject g)
        {
            if (g.destroyed || !g.InScene) return;
            bool active = g.activeInHierarchy;
            foreach (var c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed || mb.go != g) continue;
                if (active && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); if (mb.destroyed || g.destroyed) continue; }
                bool want = g.activeInHierarchy && mb.enabled && !mb.destroyed;
                if (want && !mb.enabledState) { mb.enabledState = true; Call(mb, "OnEnable"); }
                else if (!want && mb.enabledState) { mb.enabledState = false; Call(mb, "OnDisable"); }
                if (!g.activeInHierarchy) StopCoroutines(mb, x => true);
            }
            foreach (var ch in g.transform.children.ToArray()) Refresh(ch.gameObject);
        }

        static List<MonoBehaviour> Live()
        {
            var list = new List<MonoBehaviour>();
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.InScene && g.activeInHierarchy)
                    foreach (var c in g.components) if (c is MonoBehaviour mb && mb.enabledState && !mb.destroyed) list.Add(mb);
            return list;
        }

        internal static void Frame()
        {
            if (Time.frames > 0) { Time.scaledTime += 1.0 / 30; Time.unscaled = Time.frames / 30.0; }
            Time.frames++;
            foreach (var mb in Live())
                if (!mb.started && mb.enabledState)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
                }
            // FixedUpdate runs exactly once per Frame call in this stub. Unity runs it zero or
            // more times per rendered frame, on its own fixed timestep, which is 0.02 seconds by
            // default.
            foreach (var mb in Live()) if (mb.started && mb.enabledState && !mb.destroyed) Call(mb, "FixedUpdate"); // fixed step = frame step
            foreach (var mb in Live()) if (mb.started && mb.enabledState && !mb.destroyed) Call(mb, "Update");
            RunCoroutines(false);
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.InScene && g.activeInHierarchy)
                    foreach (var c in g.components.ToArray())
                        if (c is IFrameStep s && !(c is Behaviour b && !b.enabled)) s.Step(Time.deltaTime);
            foreach (var mb in Live()) if (mb.started && mb.enabledState && !mb.destroyed) Call(mb, "LateUpdate");
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            var due = destroyQueue.Where(d => d.Value <= Time.scaledTime).ToList();
            destroyQueue.RemoveAll(d => d.Value <= Time.scaledTime);
            foreach (var d in due) DestroyNow(d.Key);
        }

        internal static void Quit() { foreach (var mb in Live()) Call(mb, "OnApplicationQuit"); }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, Root = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.ToArray()) if (c.owner == (object)owner && which(c)) { c.done = true; coroutines.Remove(c); }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.frames > co.stepFrame && Time.scaledTime >= co.resumeAt - 1e-4f;
                case Coroutine c: return !endOfFrame && c.done;
                case WWW w: return !endOfFrame && w.isDone;
                case AsyncOperation _: return !endOfFrame && Time.frames > co.stepFrame;
                default: return !endOfFrame && Time.frames > co.stepFrame;
            }
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (Ready(co, endOfFrame)) Step(co);
            }
        }
        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.Root.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || co.done) { co.done = true; coroutines.Remove(co); return; }
            co.stepFrame = Time.frames;
            var y = co.Root.Current;
            if (y is IEnumerator nested) y = StartCoroutine(co.owner, nested) ?? (object)null;
            if (y is WaitForSeconds s) co.resumeAt = Time.scaledTime + s.seconds;
            if (y is WaitForEndOfFrame && inEndOfFrame) co.stepFrame = Time.frames; // next frame's end
            co.wait = y;
            if (y is Coroutine c && c.done) Step(co);
        }
        internal static IEnumerator Invoker(MonoBehaviour mb, string name, float time)
        {
            if (time > 0) yield return new WaitForSeconds(time); else yield return null;
            Call(mb, name);
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t) { destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.scaledTime + t)); }
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                foreach (var ch in g.transform.children.ToArray()) DestroyNow(ch.gameObject);
                foreach (var c in g.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                g.transform.parentT?.children.Remove(g.transform);
                g.transform.parentT = null;
                g.transform.destroyed = true;
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb)
                {
                    if (mb.enabledState) { mb.enabledState = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                    StopCoroutines(mb, x => true);
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }
    }

    // Instantiate: a deep copy of the hierarchy and its components; serialized fields are copied, references to objects
    // inside the original hierarchy point to their copies; persistent event listeners are re-targeted the same way.
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = (Object)MemberwiseCloneOf(original);
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(src, null, map);
            foreach (var kv in map)
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
            var rt = root.transform;
            rt.localPosition = src.transform.localPosition; rt.localRotation = src.transform.localRotation; rt.localScale = src.transform.localScale;
            root.isAsset = false;
            root.name = src.name + "(Clone)";
            if (parent != null) rt.SetParent(parent, worldPositionStays);
            Engine.Refresh(root);
            return original is GameObject ? root : map[original];
        }
        static object MemberwiseCloneOf(object o)
        {
            var m = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            var copy = (Object)m.Invoke(o, null);
            typeof(Object).GetField("id", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, new Object().id);
            return copy;
        }
        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { activeSelfFlag = src.activeSelfFlag, blank = src.blank, blankDepth = src.blankDepth, layer = src.layer, tag = src.tag };
            g.isAsset = true; // no lifecycle until the whole copy is wired
            map[src] = g;
            map[src.transform] = g.transform;
            var t = g.transform;
            t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
            CopyFields(src.transform, t, map);
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = g;
                g.components.Add(nc);
                map[c] = nc;
                if (c is Behaviour b) ((Behaviour)nc).enabledSilently = b.enabled;
            }
            foreach (var ch in src.transform.children) CopyTree(ch.gameObject, t, map).isAsset = false;
            return g;
        }
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly) return false;
            if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
                if (Serialized(f)) f.SetValue(to, CloneValue(f.GetValue(from), map, 0));
        }
        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Events.UnityEventBase e: return e.CloneFor(map);
                case string _: return v;
                case Array a:
                    var na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(CloneValue(x, map, depth + 1));
                    return nl;
            }
            var type = v.GetType();
            if (depth < 8 && type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(type);
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsNotSerialized) f.SetValue(copy, CloneValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }
    }
}
