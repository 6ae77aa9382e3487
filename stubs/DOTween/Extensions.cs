// Stand-in for the DOTween library (DG.Tweening shortcut, module and settings extensions): creates and controls tweens.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    internal static class Make
    {
        internal static TweenerCore<Vector3, Vector3, VectorOptions> V3(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, get, set, end, duration, (a, b, e) => a + (b - a) * e);
        }

        internal static TweenerCore<Vector2, Vector2, VectorOptions> V2(UnityEngine.Object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(target, get, set, end, duration, (a, b, e) => a + (b - a) * e);
        }

        internal static Tweener Float(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(target, get, set, end, duration, (a, b, e) => a + (b - a) * e);
        }

        // Fades the alpha only: the other channels keep whatever the colour holds when each frame is set.
        internal static TweenerCore<Color, Color, ColorOptions> Fade(UnityEngine.Object target, Func<Color> get, Action<Color> set, float alpha, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(target, get, c =>
            {
                Color now = get();
                now.a = c.a;
                set(now);
            }, new Color(0f, 0f, 0f, alpha), duration, (a, b, e) => new Color(a.r, a.g, a.b, a.a + (b.a - a.a) * e));
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make.V3(target, () => target.localPosition, v =>
            {
                target.localPosition = snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
            }, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Make.V3(target, () => target.localPosition, v =>
            {
                Vector3 p = target.localPosition;
                p.x = v.x;
                target.localPosition = p;
            }, new Vector3(endValue, 0f, 0f), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Make.V3(target, () => target.localPosition, v =>
            {
                Vector3 p = target.localPosition;
                p.y = v.y;
                target.localPosition = p;
            }, new Vector3(0f, endValue, 0f), duration);
        }

        // FastBeyond360: the Euler angles move straight to the end values, full turns included.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return Make.V3(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make.V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
        {
            return Make.V3(target, () => target.localScale, v =>
            {
                Vector3 s = target.localScale;
                s.x = v.x;
                target.localScale = s;
            }, new Vector3(endValue, 0f, 0f), duration);
        }
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Make.V2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return Make.V2(target, () => target.anchoredPosition, v =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = v.x;
                target.anchoredPosition = p;
            }, new Vector2(endValue, 0f), duration);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Make.V2(target, () => target.anchoredPosition, v =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = v.y;
                target.anchoredPosition = p;
            }, new Vector2(0f, endValue), duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
        {
            return Make.Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration)
        {
            return Make.Float(target, () => target.horizontalNormalizedPosition, v => target.horizontalNormalizedPosition = v, endValue, duration);
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration)
        {
            return Make.Float(target, () => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = v, endValue, duration);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Make.Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            DOTween.Kill(t, complete);
        }

        // Autoplay is on and nothing pauses a tween, so a created tween is already playing.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new Completion(t);
        }

        sealed class Completion : CustomYieldInstruction
        {
            readonly Tween tween;

            internal Completion(Tween tween)
            {
                this.tween = tween;
            }

            public override bool keepWaiting
            {
                get { return tween.active && !tween.isComplete; }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Append here still extends a Sequence that has already started, while DOTween ignores an
        /// Append once the Sequence has started.
        /// </summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t);
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.easeType = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }
}
