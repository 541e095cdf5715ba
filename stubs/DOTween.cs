// Stand-in for DOTween: DOScale, DOFade and OnComplete. Each tween moves its value every frame over its duration,
// then calls its OnComplete; a tween whose target is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Action<float> apply;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return DOTween.Add(target, duration, p => target.localScale = Vector3.Lerp(from, endValue, p));
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            float from = target.color.a;
            return DOTween.Add(target, duration, p => target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(from, endValue, p)));
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(UnityEngine.Object target, float duration, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(t);
            return t;
        }

        internal static void Step(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.target) { tweens.Remove(t); continue; }
                t.elapsed += dt;
                // Progress runs linearly from 0 to 1 here, with no easing; real DOTween applies
                // its default ease, OutQuad, unless another is set.
                t.apply(t.duration <= 0 ? 1 : t.elapsed / t.duration);
                if (t.elapsed >= t.duration) { tweens.Remove(t); t.onComplete?.Invoke(); }
            }
        }
    }
}
