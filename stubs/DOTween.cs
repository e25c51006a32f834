// Stand-in for DOTween (DG.Tweening): scale, anchored-position and fade tweens over the simulated time
// (the ease is kept but not applied: values move linearly).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// DOTween's Ease has many more curves; this stub lists five.
    /// </summary>
    public enum Ease { Linear, InBack, OutBack, OutQuad, OutBounce }

    public class Tween
    {
        internal static readonly List<Tween> running = new List<Tween>();
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> apply;
        float elapsed;
        bool alive = true;
        internal Ease ease;
        internal TweenCallback onComplete;

        internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            running.Add(this);
        }

        public void Kill(bool complete = false)
        {
            if (!alive) return;
            if (complete) Finish();
            else { alive = false; running.Remove(this); }
        }

        void Finish()
        {
            alive = false;
            running.Remove(this);
            (apply ??= begin())(1f);
            if (onComplete == null) return;
            try { onComplete(); } catch (Exception e) { Debug.LogError(e); }
        }

        internal static void Advance(float deltaTime)
        {
            foreach (var t in running.ToArray())
            {
                if (!t.alive) continue;
                if (t.target == null) { t.alive = false; running.Remove(t); continue; }
                t.apply ??= t.begin();
                t.elapsed += deltaTime;
                if (t.elapsed >= t.duration - 1e-5f) t.Finish();
                else t.apply(t.elapsed / t.duration);
            }
        }

        internal static void KillAll()
        {
            foreach (var t in running) t.alive = false;
            running.Clear();
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin) : base(target, duration, begin) { }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () => { var from = target.localScale; return k => target.localScale = from * (1f - k) + endValue * k; });

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            new Tweener(target, duration, () => { var from = target.anchoredPosition; return k => target.anchoredPosition = from * (1f - k) + endValue * k; });

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new Tweener(target, duration, () => { var from = target.alpha; return k => target.alpha = from * (1f - k) + endValue * k; });

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween { tween.ease = ease; return tween; }
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween { tween.onComplete = action; return tween; }
    }
}
