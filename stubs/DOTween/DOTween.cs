// Stand-in for DOTween (DG.Tweening): tweens advance on the engine's frame loop by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Action<float> apply;
        float elapsed;
        internal TweenCallback onComplete;

        static Tween()
        {
            Engine.Ticked += Tick;
            Engine.Resetting += running.Clear;
        }

        internal Tween(UnityEngine.Object target, float duration, Action<float> apply)
        {
            this.target = target; this.duration = duration; this.apply = apply;
            running.Add(this);
        }

        // false when finished or its target is gone
        bool Step(float dt)
        {
            if (target == null) return false;
            elapsed += dt;
            float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            // The ease is always out-quad, 1-(1-t)², matching DOTween's default ease, but this
            // stub offers no SetEase to choose another.
            apply(1 - (1 - t) * (1 - t));
            if (t < 1) return true;
            onComplete?.Invoke();
            return false;
        }

        static void Tick()
        {
            foreach (var tw in running.ToArray())
            {
                bool alive = false;
                try { alive = tw.Step(Time.deltaTime); } catch (Exception e) { Debug.LogException(e); }
                if (!alive) running.Remove(tw);
            }
        }
    }

    public sealed class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Action<float> apply) : base(target, duration, apply) { }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float? from = null;
            return new Tweener(target, duration, k =>
            {
                var p = target.localPosition;
                from ??= p.y;
                p.y = from.Value + (endValue - from.Value) * k;
                target.localPosition = p;
            });
        }
    }
}
