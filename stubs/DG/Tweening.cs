// Replacement for DOTween (DG.Tweening): working tweens driven by the stand-in's frame loop.
// A tween takes its start value once its delay has passed, eases towards the end value and
// lands exactly on it. Only the calls the game's scripts make are here; not DOTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only these five eases exist in this stub; DOTween's Ease has many more.
    /// </summary>
    public enum Ease
    {
        OutQuad,
        InOutExpo,
        OutQuint,
        InOutQuint,
        OutBack
    }

    public class Tween
    {
        internal Func<bool> alive;
        internal Action begin;
        internal Action<float> apply;
        internal Action finish;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal float overshoot = 1.70158f;
        bool begun;

        /// <summary>Advances the tween; false once it has ended or its object is gone.</summary>
        internal bool Tick(float dt)
        {
            if (!alive()) return false;
            elapsed += dt;
            if (elapsed < delay) return true;
            if (!begun)
            {
                begun = true;
                begin();
            }
            float t = duration <= 0 ? 1 : (elapsed - delay) / duration;
            if (t >= 1)
            {
                finish();
                return false;
            }
            apply(Evaluate(t));
            return true;
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.InOutExpo:
                    return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : (2 - (float)Math.Pow(2, -20 * t + 10)) / 2;
                case Ease.OutQuint:
                    return 1 - (float)Math.Pow(1 - t, 5);
                case Ease.InOutQuint:
                    return t < 0.5f ? 16 * t * t * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 5) / 2;
                case Ease.OutBack:
                    return 1 + (overshoot + 1) * (float)Math.Pow(t - 1, 3) + overshoot * (t - 1) * (t - 1);
                default:
                    return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween { }

    internal static class TweenRunner
    {
        static readonly List<Tween> running = new List<Tween>();

        internal static int Count => running.Count;

        internal static void Add(Tween tween) => running.Add(tween);

        internal static void Update(float dt)
        {
            foreach (Tween tween in running.ToArray())
                if (!tween.Tick(dt)) running.Remove(tween);
        }

        internal static void Clear() => running.Clear();

        /// <summary>A tween between two values of a property, ending exactly on the second.</summary>
        internal static Tweener To<T>(Component target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> between)
        {
            T start = default;
            var tween = new Tweener
            {
                alive = () => !target.destroyed,
                duration = duration
            };
            tween.begin = () => start = get();
            tween.apply = e => set(between(start, end, e));
            tween.finish = () => set(end);
            Add(tween);
            return tween;
        }

        internal static float Lerp(float a, float b, float e) => a + (b - a) * e;

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float e) => new Vector3(Lerp(a.x, b.x, e), Lerp(a.y, b.y, e), Lerp(a.z, b.z, e));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            t.ease = ease;
            t.overshoot = overshoot;
            return t;
        }

        /// <summary>A delay below zero counts as none.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = Math.Max(0, delay);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            TweenRunner.To(target, () => target.position, v => target.position = v, endValue, duration, (a, b, e) =>
            {
                Vector3 v = TweenRunner.Lerp(a, b, e);
                return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
            });

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            TweenRunner.To(target, () => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration, TweenRunner.Lerp);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            TweenRunner.To(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration, TweenRunner.Lerp);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            TweenRunner.To(target, () => target.localScale, v => target.localScale = v, endValue, duration, TweenRunner.Lerp);

        /// <summary>Turns about z in world space, the shortest way round.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            TweenRunner.To(target, () => target.eulerAngles.z, z => target.eulerAngles = new Vector3(0, 0, z), endValue.z, duration, (a, b, e) =>
            {
                // Only the z angle is tweened, and x and y are set to 0 on every step, whereas
                // DOTween's DORotate turns all three axes.
                float turn = (b - a) % 360f;
                if (turn > 180) turn -= 360;
                if (turn < -180) turn += 360;
                return a + turn * e;
            });

        public static Tweener DOFade(this Image target, float endValue, float duration) => Fade(target, endValue, duration);

        public static Tweener DOFade(this Text target, float endValue, float duration) => Fade(target, endValue, duration);

        static Tweener Fade(Graphic target, float endValue, float duration) =>
            TweenRunner.To(target, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration, TweenRunner.Lerp);
    }
}
