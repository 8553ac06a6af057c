// Stand-in of DOTween (DG.Tweening.DOTween and its per-frame driver): the live tweens are stepped each frame by a
// hidden MonoBehaviour made on first use; a tween whose target object has been destroyed is dropped.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static void Init() { TweenManager.EnsureRunner(); }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int from = 0;
            // This tween's target is the setter delegate's Target (its closure or instance), so
            // Kill by that object finds it; DOTween's To tween has no target until SetTarget.
            return new Tweener(setter.Target, duration, () => from = getter(),
                k => setter((int)System.Math.Round(from + (endValue - from) * k)));
        }

        /// <summary>Kills every tween of the target or id; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            var list = TweenManager.Of(targetOrId);
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }

        /// <summary>Completes every tween of the target; returns how many.</summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Of(targetOrId)) { if (!t.complete) { t.Finish(); n++; } }
            return n;
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static TweenRunner runner;

        internal static TweenRunner Runner { get { EnsureRunner(); return runner; } }

        internal static void EnsureRunner()
        {
            if (runner != null) return;
            var go = new GameObject("[DOTween]");
            go.hideFlags = HideFlags.HideInHierarchy;
            Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<TweenRunner>();
        }

        internal static void Add(Tween t)
        {
            EnsureRunner();
            tweens.Add(t);
        }

        internal static List<Tween> Of(object target)
        {
            return tweens.FindAll(t => !t.killed && (Equals(t.target, target) || Equals(t.id, target)));
        }

        internal static void Update(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                var o = t.target as Object;
                if (!t.killed && (object)o != null && o == null) t.killed = true;   // target destroyed
                t.Step(dt);
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    /// <summary>The hidden object that steps the tweens once a frame.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        private void Update() { TweenManager.Update(Time.deltaTime); }
    }
}
