// Replacement for DOTween (DG.Tweening): PLACEHOLDER declarations only, so that the build passes;
// the working replacement is issue 3.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public enum Ease { Unset, Linear, InBack, OutBack, InCubic, OutCubic, InOutCubic, OutQuad }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween { }
    public class Tweener : Tween { }
    public sealed class Sequence : Tween { }
    public class DOTweenAnimation : MonoBehaviour { }

    public static class DOTween
    {
        public static Sequence Sequence() { throw new NotImplementedException(); }
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) { throw new NotImplementedException(); }
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) { throw new NotImplementedException(); }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) { throw new NotImplementedException(); }
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) { throw new NotImplementedException(); }
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { throw new NotImplementedException(); }
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) { throw new NotImplementedException(); }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) { throw new NotImplementedException(); }
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { throw new NotImplementedException(); }
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { throw new NotImplementedException(); }
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) { throw new NotImplementedException(); }
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) { throw new NotImplementedException(); }
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { throw new NotImplementedException(); }
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) { throw new NotImplementedException(); }
        public static Tweener DOScale(this Transform target, float endValue, float duration) { throw new NotImplementedException(); }
        public static Tweener DOScaleX(this Transform target, float endValue, float duration) { throw new NotImplementedException(); }
        public static Tweener DOScaleY(this Transform target, float endValue, float duration) { throw new NotImplementedException(); }
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) { throw new NotImplementedException(); }
        public static Tweener DOFade(this UnityEngine.UI.Image target, float endValue, float duration) { throw new NotImplementedException(); }
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) { throw new NotImplementedException(); }
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) { throw new NotImplementedException(); }
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) { throw new NotImplementedException(); }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) { throw new NotImplementedException(); }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { throw new NotImplementedException(); }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { throw new NotImplementedException(); }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { throw new NotImplementedException(); }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { throw new NotImplementedException(); }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { throw new NotImplementedException(); }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { throw new NotImplementedException(); }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { throw new NotImplementedException(); }
        public static YieldInstruction WaitForCompletion(this Tween t) { throw new NotImplementedException(); }
    }
}
