// Replacement for the DOTween plug-in (Asset Store, not served by any registry), written from its
// callers: linear tweens that a hidden runner advances each frame, ending exactly on the end value.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static TweenRunner runner;

        public static void To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float start = getter();
            Add(t => setter(start + (endValue - start) * t), duration);
        }

        internal static void Add(Action<float> apply, float duration)
        {
            if (runner == null)
            {
                runner = new GameObject("DOTween").AddComponent<TweenRunner>();
            }
            runner.tweens.Add((apply, Time.time, duration));
        }
    }

    public static class ShortcutExtensions
    {
        public static void DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.position;
            DOTween.Add(t => target.position = Vector3.Lerp(start, endValue, t), duration);
        }

        public static void DORotate(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.rotation;
            var end = Quaternion.Euler(endValue);
            DOTween.Add(t => target.rotation = Quaternion.Slerp(start, end, t), duration);
        }
    }

    class TweenRunner : MonoBehaviour
    {
        internal readonly List<(Action<float> apply, float start, float duration)> tweens = new List<(Action<float>, float, float)>();

        void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                float t = (Time.time - tween.start) / tween.duration;
                bool done = t >= 0.9999f;
                tween.apply(done ? 1f : t);
                if (done)
                {
                    tweens.Remove(tween);
                }
            }
        }
    }
}
