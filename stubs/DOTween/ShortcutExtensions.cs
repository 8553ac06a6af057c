// Stand-in of DOTween (DG.Tweening shortcut extensions DOxxx): each makes a Tweener that takes the target's current
// value when it starts and moves it to the end value over the duration (see Tween.cs).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static float Lerp(float a, float b, float k) { return a + (b - a) * k; }
        private static float Snap(float v, bool snapping) { return snapping ? (float)Math.Round(v) : v; }
        private static Vector3 Lerp(Vector3 a, Vector3 b, float k, bool snapping = false)
        {
            return new Vector3(Snap(Lerp(a.x, b.x, k), snapping), Snap(Lerp(a.y, b.y, k), snapping), Snap(Lerp(a.z, b.z, k), snapping));
        }
        private static Vector2 Lerp(Vector2 a, Vector2 b, float k, bool snapping = false)
        {
            return new Vector2(Snap(Lerp(a.x, b.x, k), snapping), Snap(Lerp(a.y, b.y, k), snapping));
        }
        private static Color Lerp(Color a, Color b, float k)
        {
            return new Color(Lerp(a.r, b.r, k), Lerp(a.g, b.g, k), Lerp(a.b, b.b, k), Lerp(a.a, b.a, k));
        }
        private static Color Alpha(Color c, float a) { return new Color(c.r, c.g, c.b, a); }

        // ---- Transform ----
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = default(Vector3);
            return new Tweener(target, duration, () => from = target.position, k => target.position = Lerp(from, endValue, k, snapping));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = default(Vector3);
            return new Tweener(target, duration, () => from = target.localPosition, k => target.localPosition = Lerp(from, endValue, k, snapping));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.localPosition.x, k =>
            {
                var p = target.localPosition;
                target.localPosition = new Vector3(Snap(Lerp(from, endValue, k), snapping), p.y, p.z);
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.localPosition.y, k =>
            {
                var p = target.localPosition;
                target.localPosition = new Vector3(p.x, Snap(Lerp(from, endValue, k), snapping), p.z);
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default(Vector3);
            return new Tweener(target, duration, () => from = target.localScale, k => target.localScale = Lerp(from, endValue, k));
        }

        /// <summary>Rotates the local Euler angles the short way round to the end value.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default(Vector3), delta = default(Vector3);
            return new Tweener(target, duration, () =>
            {
                from = target.localEulerAngles;
                delta = new Vector3(Turn(from.x, endValue.x), Turn(from.y, endValue.y), Turn(from.z, endValue.z));
            }, k => target.localEulerAngles = k >= 1f ? endValue : new Vector3(from.x + delta.x * k, from.y + delta.y * k, from.z + delta.z * k));
        }

        private static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        /// <summary>Shakes the scale by punch, vibrato times, fading out, and ends on the start scale.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = default(Vector3);
            return new Tweener(target, duration, () => from = target.localScale, k =>
            {
                float s = k >= 1f ? 0f : (float)Math.Sin(k * Math.PI * Math.Max(vibrato, 1)) * (1f - k);
                if (s < 0f) s *= Mathf.Clamp01(elasticity);
                target.localScale = new Vector3(from.x + punch.x * s, from.y + punch.y * s, from.z + punch.z * s);
            }).SetEase(Ease.Linear);
        }

        // ---- RectTransform ----
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 from = default(Vector2);
            return new Tweener(target, duration, () => from = target.anchoredPosition, k => target.anchoredPosition = Lerp(from, endValue, k, snapping));
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 from = default(Vector2);
            return new Tweener(target, duration, () => from = target.sizeDelta, k => target.sizeDelta = Lerp(from, endValue, k, snapping));
        }

        // ---- UI ----
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color from = default(Color);
            return new Tweener(target, duration, () => from = target.color, k => target.color = Lerp(from, endValue, k));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.color.a, k => target.color = Alpha(target.color, Lerp(from, endValue, k)));
        }

        /// <summary>Types the end text over the old one, a character at a time.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true)
        {
            string from = string.Empty;
            endValue = endValue ?? string.Empty;
            return new Tweener(target, duration, () => from = target.text ?? string.Empty, k =>
            {
                // richTextEnabled is ignored in this stub, so tags in endValue are typed out
                // character by character like plain text; DOTween, with the default true, treats
                // rich-text tags as markup while it animates.
                int n = (int)Math.Round(endValue.Length * k);
                target.text = endValue.Substring(0, n) + (from.Length > n ? from.Substring(n) : string.Empty);
            });
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.value, k => target.value = Snap(Lerp(from, endValue, k), snapping));
        }

        public static Tweener DOPreferredSize(this LayoutElement target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 from = default(Vector2);
            return new Tweener(target, duration, () => from = new Vector2(target.preferredWidth, target.preferredHeight), k =>
            {
                var v = Lerp(from, endValue, k, snapping);
                target.preferredWidth = v.x;
                target.preferredHeight = v.y;
            });
        }

        // ---- Material ----
        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.color.a, k => target.color = Alpha(target.color, Lerp(from, endValue, k)));
        }

        // ---- control by target ----
        /// <summary>Kills the target's tweens (completing them first if asked); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        /// <summary>Plays the target's tweens again from their start.</summary>
        public static int DORestart(this Component target)
        {
            var list = TweenManager.Of(target);
            foreach (var t in list) t.Restart();
            return list.Count;
        }
    }
}
