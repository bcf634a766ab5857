// Stand-in for DOTween's settings, control and shortcut extension methods (the package is not here).
// Kill and IsActive accept a null tween, as the package's do.
using UnityEngine;

namespace DG.Tweening
{
    public static partial class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease == Ease.Unset ? DOTween.defaultEaseType : ease;
            return t;
        }

        /// <summary>
        /// This overload keeps the tween's current update type. DOTween's version of it also resets
        /// the update type to DOTween's default update type.
        /// </summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            if (t != null) { t.updateType = updateType; t.isIndependentUpdate = isIndependentUpdate; }
            return t;
        }

        /// <summary>loops = -1 repeats forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null && !t.started) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null) t.target = target;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(s.duration, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.InsertCallback(s.duration, callback);
            return s;
        }
    }

    public static partial class TweenExtensions
    {
        public static bool IsActive(this Tween t) => t != null && t.active;

        /// <summary>Kills the tween; with complete, it first jumps to its end and fires OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.parent != null) return;
            t.DoKill(complete);
        }
    }

    public static partial class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Kills the tweens targeting this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
