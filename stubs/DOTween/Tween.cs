// Stand-in of DOTween (DG.Tweening: Tween, Tweener, Ease, callbacks and the settings/control extensions).
// A tween waits its delay, then takes its start value, moves the value over its duration on the engine's clock
// (UnityEngine.Time, one step a frame) and then calls OnComplete; autoKill (the default) removes it when done.
using System;
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Easing curves (the default is OutQuad, as DOTween's).</summary>
    public enum Ease
    {
        Linear,
        OutQuad,
    }

    public abstract class Tween
    {
        internal object target, id;
        internal float duration, delay, elapsed, delayElapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, playing = true, started, complete, killed;
        internal TweenCallback onUpdate, onComplete;

        internal abstract void Startup();
        internal abstract void Apply(float k);

        internal static float Eased(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                // Only Linear and OutQuad exist in this stub, and anything other than Linear falls
                // to the OutQuad curve; DOTween's Ease has many more values, each with its own
                // curve.
                default: return -t * (t - 2f);
            }
        }

        private void Begin()
        {
            if (started) return;
            started = true;
            Startup();
        }

        /// <summary>One frame of time for this tween.</summary>
        internal void Step(float dt)
        {
            if (killed || complete || !playing) return;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            Begin();
            elapsed += dt;
            float t = duration <= 0f ? 1f : Math.Min(elapsed / duration, 1f);
            Apply(Eased(ease, t));
            if (onUpdate != null) onUpdate();
            if (t >= 1f) Finish();
        }

        internal void Finish()
        {
            if (complete || killed) return;
            Begin();
            Apply(1f);
            complete = true;
            playing = false;
            if (onComplete != null) onComplete();
            if (autoKill) killed = true;
        }

        internal void Restart()
        {
            if (killed) return;
            if (started) Apply(0f);
            elapsed = delayElapsed = 0f;
            complete = false;
            playing = true;
        }
    }

    public class Tweener : Tween
    {
        private readonly Action startup;
        private readonly Action<float> apply;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            TweenManager.Add(this);
        }

        internal override void Startup() { if (startup != null) startup(); }
        internal override void Apply(float k) { apply(k); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { if (!t.killed && !t.complete) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static bool IsPlaying(this Tween t) { return t.playing && !t.complete && !t.killed; }

        /// <summary>Goes to the end at once and calls OnComplete.</summary>
        public static void Complete(this Tween t) { t.Finish(); }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete) t.Finish();
            t.killed = true;
        }

        /// <summary>A yield instruction (for a coroutine) that ends when the tween is complete or killed.</summary>
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return TweenManager.Runner.StartCoroutine(WaitFor(t));
        }

        private static IEnumerator WaitFor(Tween t)
        {
            while (!t.complete && !t.killed) yield return null;
        }
    }
}
