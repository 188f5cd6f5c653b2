// Replacement for DOTween (DG.Tweening): the shortcut tweens on transforms, renderers, images and
// rect transforms (ShortcutExtensions, 43 and 46), the settings chained on a tween, Play and
// WaitForCompletion.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Vector(Component target, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 a = get(), b = end(a);
                return k => set(Vector3.LerpUnclamped(a, b, k));
            });
        }

        /// <summary>Tweens one axis (0 = x, 1 = y) and leaves the others as they are each frame.</summary>
        static Tweener Axis(Component target, Func<Vector3> get, Action<Vector3> set, int axis, float end, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float a = axis == 0 ? get().x : get().y;
                return k =>
                {
                    Vector3 v = get();
                    if (axis == 0) v.x = a + (end - a) * k; else v.y = a + (end - a) * k;
                    set(v);
                };
            });
        }

        /// <summary>Fast takes the shortest way round on each axis; FastBeyond360 goes straight to the angles given.</summary>
        static Tweener Rotate(Transform target, bool local, Vector3 end, float duration, RotateMode mode)
        {
            Func<Vector3> get = () => local ? target.localEulerAngles : target.eulerAngles;
            Action<Vector3> set = v => { if (local) target.localEulerAngles = v; else target.eulerAngles = v; };
            return Vector(target, get, set, a => mode == RotateMode.FastBeyond360 ? end
                : new Vector3(Shortest(a.x, end.x), Shortest(a.y, end.y), Shortest(a.z, end.z)), duration);
        }

        static float Shortest(float from, float to)
        {
            float d = (to - from) % 360f;
            return from + (d > 180f ? d - 360f : d < -180f ? d + 360f : d);
        }

        /// <summary>Kills the tweens whose target is the component; answers how many.</summary>
        public static int DOKill(this Component target) { return DOTween.Kill(target); }

        /// <summary>Moves linearly to endValue while hopping numJumps arcs of jumpPower height on y.</summary>
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Sequence s = DOTween.Sequence();
            s.target = target;
            return s.Append(new Tweener(target, duration, () =>
            {
                Vector3 a = target.localPosition;
                return k =>
                {
                    float f = k * numJumps % 1f;
                    target.localPosition = Vector3.LerpUnclamped(a, endValue, k) + Vector3.up * (jumpPower * 4f * f * (1f - f));
                };
            }).SetEase(Ease.Linear));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, a => endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localPosition, v => target.localPosition = v, 0, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localPosition, v => target.localPosition = v, 1, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.position, v => target.position = v, a => endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.position, v => target.position = v, 0, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.position, v => target.position = v, 1, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, endValue, duration, mode);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, false, endValue, duration, mode);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, a => endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, Vector3.one * endValue, duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localScale, v => target.localScale = v, 0, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localScale, v => target.localScale = v, 1, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTween.ToAlpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.ToAlpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Vector(target, () => target.anchoredPosition, v => target.anchoredPosition = v, a => endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return Axis(target, () => target.anchoredPosition, v => target.anchoredPosition = v, 0, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Axis(target, () => target.anchoredPosition, v => target.anchoredPosition = v, 1, endValue, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Places the tween after the sequence's last one; the sequence drives it from then on
        /// (its delay is dropped and an endless loop plays once, as in DOTween).</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            DOTween.Remove(t);
            t.sequenced = true;
            t.delay = 0f;
            if (t.loops < 0) t.loops = 1;
            t.sequencedAt = s.duration;
            s.duration += t.fullDuration;
            s.children.Add(t);
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { return SetLoops(t, loops, LoopType.Restart); }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Tweens play on their own from the frame after they are made, so this only hands the tween back.</summary>
        public static T Play<T>(this T t) where T : Tween { return t; }

        /// <summary>A coroutine on the tween component that runs while the tween is alive and not complete.</summary>
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return DOTween.component.StartCoroutine(DOTweenComponent.WaitFor(t));
        }
    }
}
