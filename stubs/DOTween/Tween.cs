// Stand-in for the DOTween library (DG.Tweening): tween types, callbacks and the enums src uses.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        OutCubic,
        InCirc,
        InBack,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        FastBeyond360
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease easeType = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool active = true, isComplete, isSequenced;

        internal Tween()
        {
            DOTween.Add(this);
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        internal bool TargetDestroyed
        {
            get { return (object)target != null && target == null; }
        }

        // Puts the tween at the given time past its delay; runs OnComplete on reaching the end.
        internal void Goto(float pos)
        {
            position = pos;
            bool end = pos >= FullDuration || duration <= 0f;
            int loop = end ? loops - 1 : (int)(pos / duration);
            float t = end ? duration : pos - loop * duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = duration - t;
            }
            Apply(t);
            if (end && !isComplete)
            {
                isComplete = true;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
            else if (!end)
            {
                isComplete = false;
            }
        }

        internal abstract void Apply(float t);
    }

    public abstract class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float at, Tween tween)>();

        internal void Add(Tween t)
        {
            float at = duration + t.delay;
            t.isSequenced = true;
            t.delay = 0f;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            items.Add((at, t));
            duration = Math.Max(duration, at + t.FullDuration);
        }

        internal override void Apply(float t)
        {
            foreach (var item in items)
            {
                if (t >= item.at && !item.tween.TargetDestroyed)
                {
                    item.tween.Goto(Math.Min(t - item.at, item.tween.FullDuration));
                }
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly Func<T1> getter;
        readonly Action<T1> setter;
        readonly T2 endValue;
        readonly Func<T1, T2, float, T1> lerp;
        T1 startValue;
        bool started;

        internal TweenerCore(UnityEngine.Object target, Func<T1> getter, Action<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Apply(float t)
        {
            if (!started)
            {
                started = true;
                startValue = getter();
            }
            setter(lerp(startValue, endValue, duration > 0f ? DOTween.Evaluate(easeType, t / duration) : 1f));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
    }

    public struct ColorOptions
    {
    }

    internal struct FloatOptions
    {
    }
}
