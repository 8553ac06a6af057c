// Stand-in of the Unity engine (UnityEngine.Events): UnityAction delegates and UnityEvent with runtime listeners
// and persistent listeners (a target object and a method name, as a prefab wires them in the editor).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();
        internal List<Delegate> calls = new List<Delegate>();

        internal void AddPersistent(Object target, string method) { persistent.Add(new KeyValuePair<Object, string>(target, method)); }
        public void RemoveAllListeners() { calls.Clear(); }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var e = (UnityEventBase)MemberwiseClone();
            e.calls = new List<Delegate>();
            e.persistent = persistent.Select(p => new KeyValuePair<Object, string>(
                p.Key != null && map.TryGetValue(p.Key, out var t) ? t : p.Key, p.Value)).ToList();
            return e;
        }

        protected void InvokeAll(object[] args)
        {
            foreach (var p in persistent.ToArray())
            {
                if (p.Key == null) continue;
                var m = p.Key.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                    .Where(x => x.Name == p.Value && x.GetParameters().Length <= args.Length).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                if (m == null) { Debug.LogError("Persistent listener " + p.Value + " not found on " + p.Key); continue; }
                try { m.Invoke(p.Key, args.Take(m.GetParameters().Length).ToArray()); }
                catch (System.Reflection.TargetInvocationException x) { Debug.LogException(x.InnerException); }
            }
            foreach (var d in calls.ToArray())
            {
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException x) { Debug.LogException(x.InnerException); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
}
