// Stand-in for DOTween (DG.Tweening), a small working replacement of the members the game calls.
// Tweens run on scaled game time from the value at their start (after the delay) to the end value,
// loop, ease, and call onComplete once when they end; DOKill stops a target's tweens; a Sequence
// plays its tweens one after another.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo }
    public enum Ease { Linear, OutQuad, OutBack }
    public delegate void TweenCallback();

    public class Tween
    {
        public TweenCallback onComplete;
        internal object target;
        internal float delay, duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal Action begin;
        internal Action<float> apply;
        internal bool started, killed;

        // Runs dt seconds; returns the time left over once the tween has ended, else -1.
        internal virtual float Update(float dt)
        {
            if (target is UnityEngine.Object o && o == null) killed = true;
            if (killed) return -1;
            elapsed += dt;
            if (elapsed < delay) return -1;
            if (!started)
            {
                started = true;
                begin?.Invoke();
            }
            float p = elapsed - delay;
            int loop = duration > 0 ? (int)(p / duration) : loops;
            if (loops >= 0 && loop >= loops)
            {
                apply(Evaluate(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1));
                killed = true;
                onComplete?.Invoke();
                return p - loops * duration;
            }
            float t = (p - loop * duration) / duration;
            apply(Evaluate(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t));
            return -1;
        }

        float Evaluate(float t)
        {
            if (ease == Ease.Linear) return t;
            if (ease == Ease.OutQuad) return -t * (t - 2);
            const float s = 1.70158f;
            t -= 1;
            return t * t * ((s + 1) * t + s) + 1;
        }
    }

    public class Tweener : Tween { }

    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add(t);
            return this;
        }

        /// <summary>
        /// In this stub a Sequence never reads its own delay, loops or ease, whereas DOTween
        /// applies them to the whole sequence.
        /// </summary>
        internal override float Update(float dt)
        {
            if (killed) return -1;
            while (items.Count > 0)
            {
                dt = items[0].Update(dt);
                if (dt < 0 && !items[0].killed) return -1;
                items.RemoveAt(0);
                dt = Math.Max(dt, 0);
            }
            killed = true;
            onComplete?.Invoke();
            return dt;
        }
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        internal static void Tick(float dt)
        {
            foreach (Tween t in tweens.ToList())
            {
                if (!t.killed) t.Update(dt);
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Kill(object target) => tweens.Where(t => t.target == target).ToList().ForEach(t => t.killed = true);

        internal static void Clear() => tweens.Clear();

        internal static Tweener To(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            Vector3 from = default;
            return Add(new Tweener { target = target, duration = duration, begin = () => from = get(), apply = e => set(from + (end - from) * e) });
        }

        internal static Tweener To(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            float from = 0;
            return Add(new Tweener { target = target, duration = duration, begin = () => from = get(), apply = e => set(from + (end - from) * e) });
        }

        internal static Tweener To(object target, Func<Quaternion> get, Action<Quaternion> set, Vector3 end, float duration)
        {
            Quaternion from = default, to = Quaternion.Euler(end);
            return Add(new Tweener { target = target, duration = duration, begin = () => from = get(), apply = e => set(Quaternion.Slerp(from, to, e)) });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 end, float duration) => DOTween.To(t, () => t.position, v => t.position = v, end, duration);
        public static Tweener DOMoveX(this Transform t, float end, float duration) => DOTween.To(t, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), end, duration);
        public static Tweener DOMoveY(this Transform t, float end, float duration) => DOTween.To(t, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), end, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) => DOTween.To(t, () => t.localPosition, v => t.localPosition = v, end, duration);
        public static Tweener DOLocalMoveX(this Transform t, float end, float duration) => DOTween.To(t, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), end, duration);
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration) => DOTween.To(t, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), end, duration);
        public static Tweener DOLocalMoveZ(this Transform t, float end, float duration) => DOTween.To(t, () => t.localPosition.z, z => t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, z), end, duration);
        public static Tweener DORotate(this Transform t, Vector3 end, float duration) => DOTween.To(t, () => t.rotation, q => t.rotation = q, end, duration);
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration) => DOTween.To(t, () => t.localRotation, q => t.localRotation = q, end, duration);
        public static Tweener DOScale(this Transform t, Vector3 end, float duration) => DOTween.To(t, () => t.localScale, v => t.localScale = v, end, duration);
        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);
        public static Tweener DOFillAmount(this Image image, float end, float duration) => DOTween.To(image, () => image.fillAmount, f => image.fillAmount = f, end, duration);
        /// <summary>
        /// In this stub DOKill takes no complete flag and returns nothing, whereas DOTween's DOKill
        /// can complete the tweens it kills and returns how many there were.
        /// </summary>
        public static void DOKill(this Component target) => DOTween.Kill(target);
    }
}
