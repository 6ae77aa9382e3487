// Stand-in for the DOTween library (DG.Tweening.DOTween): runs every tween on the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                foreach (Tween old in tweens)
                {
                    old.active = false;
                }
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            tweens.Add(t);
        }

        internal static int Kill(UnityEngine.Object target, bool complete)
        {
            int killed = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && !t.isSequenced && ReferenceEquals(t.target, target))
                {
                    Kill(t, complete);
                    killed++;
                }
            }
            return killed;
        }

        internal static void Kill(Tween t, bool complete)
        {
            if (!t.active || t.isSequenced)
            {
                return;
            }
            if (complete && t.loops >= 0 && !t.isComplete)
            {
                t.Goto(t.FullDuration);
            }
            t.active = false;
        }

        internal static void Step(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.isSequenced)
                {
                    continue;
                }
                if (t.TargetDestroyed)
                {
                    t.active = false;
                    continue;
                }
                float step = dt;
                if (t.elapsedDelay < t.delay)
                {
                    t.elapsedDelay += dt;
                    if (t.elapsedDelay < t.delay)
                    {
                        continue;
                    }
                    step = t.elapsedDelay - t.delay;
                }
                t.Goto(t.position + step);
                if (t.isComplete)
                {
                    t.active = false;
                }
            }
            tweens.RemoveAll(t => !t.active || t.isSequenced);
        }

        internal static float Evaluate(Ease ease, float x)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.OutQuad:
                    return x * (2f - x);
                case Ease.OutCubic:
                    return (x - 1f) * (x - 1f) * (x - 1f) + 1f;
                case Ease.InCirc:
                    return 1f - (float)Math.Sqrt(1f - x * x);
                case Ease.InBack:
                    return x * x * ((s + 1f) * x - s);
                case Ease.OutBack:
                    x -= 1f;
                    return x * x * ((s + 1f) * x + s) + 1f;
                default:
                    return x;
            }
        }
    }

    internal sealed class TweenRunner : MonoBehaviour
    {
        void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }
}
