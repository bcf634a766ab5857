// Stand-in for DOTween (DG.Tweening; the package is not here): real tweens advanced by the frame loop
// through DOTween.EngineUpdate(UpdateType, deltaTime, unscaledDeltaTime). A tween starts on the frame
// after its creation; a completed or killed tween leaves the list.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// The update types here are Normal, Late and Fixed only; DOTween also has Manual, which is
    /// driven by DOTween.ManualUpdate.
    /// </summary>
    public enum UpdateType { Normal, Late, Fixed }
    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub does not define.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// Only a subset of DOTween's eases exists here. The package also has the Expo, Circ, Elastic
    /// and Back eases, InBounce, InOutBounce and the Flash eases, so code naming those does not
    /// compile against this stub.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, OutBounce
    }

    public static partial class DOTween
    {
        public static float timeScale = 1f;
        public static Ease defaultEaseType = Ease.OutQuad;
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() { Engine.OnReset += Clear; }

        static void Clear()
        {
            foreach (var t in tweens) t.active = false;
            tweens.Clear();
            timeScale = 1f;
        }

        public static void EngineUpdate(UpdateType type, float deltaTime, float unscaledDeltaTime)
        {
            int count = tweens.Count;
            for (int i = 0; i < count; i++)
            {
                var t = tweens[i];
                if (!t.active || t.updateType != type || t.createdFrame == Time.frameCount) continue;
                float dt = (t.isIndependentUpdate ? unscaledDeltaTime : deltaTime) * t.timeScale * timeScale;
                try { t.Advance(dt); }
                catch (Exception e)
                {
                    // As the package's safe mode: a tween whose callback throws is logged and dropped.
                    Debug.LogWarning("DOTween: a tween callback threw and the tween was killed: " + e);
                    t.active = false;
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static void Add(Tween t)
        {
            t.createdFrame = Time.frameCount;
            tweens.Add(t);
        }

        internal static void Detach(Tween t) => tweens.Remove(t);

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            var t = new Tweener(duration);
            t.apply = p => setter(startValue + (endValue - startValue) * p);
            Add(t);
            return t;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var t = new Tweener(duration);
            float from = 0f;
            t.startup = () => from = getter();
            t.apply = p => setter(from + (endValue - from) * p);
            Add(t);
            return t;
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        /// <summary>Kills every top-level tween whose target is the given object; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && Equals(t.target, targetOrId)) { t.DoKill(complete); n++; }
            return n;
        }

        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return 1f - (float)Math.Cos(p * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(p * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * p) - 1f);
                case Ease.InQuad: return In(p, 2);
                case Ease.OutQuad: return Out(p, 2);
                case Ease.InOutQuad: return InOut(p, 2);
                case Ease.InCubic: return In(p, 3);
                case Ease.OutCubic: return Out(p, 3);
                case Ease.InOutCubic: return InOut(p, 3);
                case Ease.InQuart: return In(p, 4);
                case Ease.OutQuart: return Out(p, 4);
                case Ease.InOutQuart: return InOut(p, 4);
                case Ease.InQuint: return In(p, 5);
                case Ease.OutQuint: return Out(p, 5);
                case Ease.InOutQuint: return InOut(p, 5);
                case Ease.OutBounce: return OutBounce(p);
                default: return Out(p, 2);
            }
        }

        static float In(float p, int n) => (float)Math.Pow(p, n);
        static float Out(float p, int n) => 1f - (float)Math.Pow(1f - p, n);
        static float InOut(float p, int n) => p < 0.5f ? In(2f * p, n) * 0.5f : 0.5f + Out(2f * p - 1f, n) * 0.5f;

        static float OutBounce(float p)
        {
            const float n = 7.5625f, d = 2.75f;
            if (p < 1f / d) return n * p * p;
            if (p < 2f / d) { p -= 1.5f / d; return n * p * p + 0.75f; }
            if (p < 2.5f / d) { p -= 2.25f / d; return n * p * p + 0.9375f; }
            p -= 2.625f / d;
            return n * p * p + 0.984375f;
        }
    }

    /// <summary>A timed change. Position runs over delay + duration * loops; each loop maps to progress 0..1.</summary>
    public abstract partial class Tween
    {
        public float timeScale = 1f;
        public bool active { get; internal set; } = true;
        public object target;
        public TweenCallback onComplete, onUpdate;

        internal UpdateType updateType = UpdateType.Normal;
        internal bool isIndependentUpdate;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool started, isComplete;
        internal int createdFrame;
        internal Sequence parent;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : delay + duration * loops;

        internal abstract void Render(float progress);
        internal virtual void Startup() { }

        /// <summary>Moves to the given time since start (delay included); true once it reaches its end.</summary>
        internal bool GotoElapsed(float e)
        {
            elapsed = e;
            float pos = e - delay;
            if (pos < 0f) return false;
            if (!started) { started = true; Startup(); }
            bool done = loops >= 0 && pos >= duration * loops;
            int loop;
            float inLoop;
            if (done) { loop = Math.Max(loops, 1) - 1; inLoop = duration; }
            else if (duration <= 0f) { loop = 0; inLoop = 0f; }
            else { loop = (int)(pos / duration); inLoop = pos - loop * duration; }
            float p = duration <= 0f ? 1f : Mathf.Clamp01(inLoop / duration);
            bool backwards = loopType == LoopType.Yoyo && (loop & 1) == 1;
            Render(backwards ? 1f - p : p);
            onUpdate?.Invoke();
            return done;
        }

        internal void Advance(float dt)
        {
            if (GotoElapsed(elapsed + dt)) Finish();
        }

        void Finish()
        {
            isComplete = true;
            onComplete?.Invoke();
            if (active) DoKill(false);
        }

        internal void DoKill(bool complete)
        {
            if (!active) return;
            if (complete && !isComplete && loops >= 0)
            {
                isComplete = true;
                GotoElapsed(FullDuration);
                onComplete?.Invoke();
                if (!active) return;
            }
            active = false;
            if (this is Sequence s) foreach (var c in s.items) if (c.tween != null) c.tween.active = false;
        }
    }

    public partial class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;

        internal Tweener(float duration) { this.duration = duration; ease = DOTween.defaultEaseType; }

        internal override void Startup() => startup?.Invoke();
        internal override void Render(float progress) => apply?.Invoke(DOTween.Evaluate(ease, progress));
    }

    /// <summary>Tweens and callbacks laid out on one timeline; played forward.</summary>
    public partial class Sequence : Tween
    {
        internal struct Item { public float start; public Tween tween; public TweenCallback callback; }
        internal readonly List<Item> items = new List<Item>();
        bool[] done = new bool[0];

        internal Sequence() { ease = Ease.Linear; }

        internal void Insert(float at, Tween t)
        {
            if (t == null) return;
            DOTween.Detach(t);
            t.parent = this;
            items.Add(new Item { start = at, tween = t });
            duration = Math.Max(duration, at + (t.loops < 0 ? t.delay + t.duration : t.FullDuration));
        }

        internal void InsertCallback(float at, TweenCallback cb)
        {
            items.Add(new Item { start = at, callback = cb });
            duration = Math.Max(duration, at);
        }

        internal override void Render(float progress)
        {
            if (done.Length != items.Count) Array.Resize(ref done, items.Count);
            float now = DOTween.Evaluate(ease, progress) * duration;
            for (int i = 0; i < items.Count && active; i++)
            {
                var it = items[i];
                if (done[i] || now < it.start) continue;
                if (it.callback != null) { done[i] = true; it.callback(); continue; }
                var t = it.tween;
                float local = now - it.start;
                if (t.loops < 0) local = Math.Min(local, t.delay + t.duration);
                else if (progress >= 1f) local = Math.Max(local, t.FullDuration); // the sequence's end completes its tweens despite float rounding
                if (t.GotoElapsed(local)) { done[i] = true; t.isComplete = true; t.onComplete?.Invoke(); }
            }
        }
    }
}
