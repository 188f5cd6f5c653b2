// Replacement for DOTween (DG.Tweening): tweens and sequences run on the frame loop through a
// hidden component, DOTween's default ease (OutQuad) when none is set, loops (Restart, Yoyo),
// delays, callbacks, kill by target, and the start value taken when a tween starts.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public enum Ease { Linear, InBack, OutBack, InCubic, OutCubic, InOutCubic, OutQuad }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, elapsed, sequencedAt;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete, onUpdate;
        internal bool started, complete, killed, sequenced;
        internal readonly int createdFrame = Time.frameCount;

        internal float fullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        internal virtual bool targetGone { get { return target is UnityEngine.Object o && !o; } }

        /// <summary>Takes the start values; Apply then renders the eased fraction k.</summary>
        internal abstract void Startup();
        internal abstract void Apply(float k);

        /// <summary>Advances a running tween by dt: the delay first, then the tween itself.</summary>
        internal void Advance(float dt)
        {
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return;
                dt = -delay;
                delay = 0f;
            }
            Goto(elapsed + dt);
        }

        /// <summary>Renders the tween at the time since its start, then calls back.</summary>
        internal void Goto(float time)
        {
            if (!started) { started = true; Startup(); }
            bool was = complete;
            elapsed = time;
            complete = duration <= 0f || loops >= 0 && time >= duration * loops;
            int loop = complete ? Math.Max(loops - 1, 0) : (int)(time / duration);
            float t = complete ? 1f : (time - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            Apply(Evaluate(ease, t));
            onUpdate?.Invoke();
            if (!complete || was) return;
            if (!sequenced) killed = true;
            onComplete?.Invoke();
        }

        static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            float u = t - 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: return u * u * ((s + 1f) * u + s) + 1f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return u * u * u + 1f;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 4f * u * u * u + 1f;
                default: return 1f - u * u; // OutQuad, the default
            }
        }
    }

    /// <summary>A tween of one value: the start is read when it starts, then each frame is set.</summary>
    public class Tweener : Tween
    {
        readonly Func<Action<float>> m_startup;
        Action<float> m_apply;

        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            m_startup = startup;
            DOTween.Add(this);
        }

        internal override void Startup() { m_apply = m_startup(); }

        internal override void Apply(float k) { m_apply(k); }
    }

    /// <summary>Tweens placed one after another and driven by the sequence; eased linearly unless set.</summary>
    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> children = new List<Tween>();
        float m_time;

        internal Sequence() { ease = Ease.Linear; DOTween.Add(this); }

        internal override bool targetGone { get { return base.targetGone || children.Exists(c => c.targetGone); } }

        internal override void Startup() { }

        /// <summary>Renders the children reached; backwards (a restart or a yoyo) in reverse order, so that
        /// the earliest child's start value is the one left.</summary>
        internal override void Apply(float k)
        {
            float time = k * duration;
            bool forward = time >= m_time;
            m_time = time;
            for (int i = 0; i < children.Count; i++)
            {
                Tween c = children[forward ? i : children.Count - 1 - i];
                if (c.started || time >= c.sequencedAt) c.Goto(Mathf.Clamp(time - c.sequencedAt, 0f, c.fullDuration));
            }
        }
    }

    public class DOTweenAnimation : MonoBehaviour { }

    public static class DOTween
    {
        static readonly List<Tween> s_tweens = new List<Tween>();

        /// <summary>The hidden component that ticks the tweens.</summary>
        internal static DOTweenComponent component { get; private set; }

        /// <summary>Registers a new tween; a new world (the component destroyed) gets a new component and
        /// drops the old tweens.</summary>
        internal static void Add(Tween t)
        {
            if (!component)
            {
                s_tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                component = go.AddComponent<DOTweenComponent>();
            }
            s_tweens.Add(t);
        }

        internal static void Remove(Tween t) { s_tweens.Remove(t); }

        internal static int Kill(object target)
        {
            int n = 0;
            foreach (Tween t in s_tweens)
            {
                if (!t.killed && t.target != null && ReferenceEquals(t.target, target)) { t.killed = true; n++; }
            }
            return n;
        }

        internal static void Update(float dt)
        {
            int frame = Time.frameCount;
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.killed || t.createdFrame >= frame) continue;
                if (t.targetGone) { t.killed = true; continue; }
                try { t.Advance(dt); }
                catch (Exception e) { t.killed = true; Host.Report(e); }
            }
            s_tweens.RemoveAll(t => t.killed);
        }

        public static Sequence Sequence() { return new Sequence(); }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return new Tweener(null, duration, () => k => setter(startValue + (endValue - startValue) * k));
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return ToAlpha(null, getter, setter, endValue, duration);
        }

        internal static Tweener ToAlpha(object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Color c = getter();
                float a = c.a;
                return k => { c.a = a + (endValue - a) * k; setter(c); };
            });
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Update(Time.deltaTime); }

        internal static IEnumerator WaitFor(Tween t)
        {
            while (!t.killed && !t.complete) yield return null;
        }
    }
}
