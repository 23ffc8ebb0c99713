// Stand-in for the DG.Tweening tween library: tweens move their values over scaled time each frame,
// sequences run their tweens, intervals and callbacks in order (with loops), a killed tween stops where it
// is (or jumps to its end when completed), and a tween whose target was destroyed is dropped, as the
// library's safe mode does.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        InOutQuad,
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal float duration;
        internal float elapsed;
        internal bool begun;
        internal bool done;
        internal bool killed;
        internal bool paused;
        internal bool nested;
        internal int loops = 1;
        internal int loopsDone;
        internal object target;

        /// <summary>Moves the tween on by dt; returns the time left over once it has completed.</summary>
        internal abstract float Advance(float dt);

        internal abstract void Rewind();

        /// <summary>
        /// complete is ignored: the tween stops where it is and onComplete does not run, whereas
        /// the library, with complete true, first jumps the tween to its end and fires its
        /// callbacks.
        /// </summary>
        public void Kill(bool complete = false)
        {
            killed = true;
        }

        internal void Complete()
        {
            done = true;
            if (onComplete != null)
                DOTween.Call(onComplete);
        }
    }

    public class Tweener : Tween
    {
        readonly Action begin;
        readonly Action<float> apply;
        internal Ease ease = Ease.Unset;

        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            DOTween.Add(this);
        }

        internal override float Advance(float dt)
        {
            if (!begun)
            {
                begun = true;
                begin?.Invoke();
            }
            float left = duration - elapsed;
            if (dt < left)
            {
                elapsed += dt;
                apply(Eased(elapsed / duration));
                return 0f;
            }
            elapsed = duration;
            apply(Eased(1f));
            Complete();
            return dt - left;
        }

        internal override void Rewind()
        {
            begun = false;
            done = false;
            elapsed = 0f;
        }

        /// <summary>Unset is the library's default ease, OutQuad.</summary>
        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<object> items = new List<object>();
        int index;
        float intervalLeft = -1f;

        internal Sequence()
        {
            DOTween.Add(this);
        }

        public Sequence Append(Tween t)
        {
            t.nested = true;
            items.Add(t);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            items.Add(interval);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(callback);
            return this;
        }

        internal override float Advance(float dt)
        {
            begun = true;
            while (!killed)
            {
                if (index >= items.Count)
                {
                    loopsDone++;
                    if (loops >= 0 && loopsDone >= loops || items.Count == 0)
                    {
                        Complete();
                        return dt;
                    }
                    Rewind();
                    if (dt <= 0f)
                        return 0f;
                }
                object item = items[index];
                if (item is Tween t)
                {
                    if (t.killed)
                    {
                        index++;
                        continue;
                    }
                    if (!DOTween.Alive(t))
                    {
                        Kill();
                        return 0f;
                    }
                    dt = t.Advance(dt);
                    if (!t.done)
                        return 0f;
                }
                else if (item is float interval)
                {
                    if (intervalLeft < 0f)
                        intervalLeft = interval;
                    float used = Math.Min(intervalLeft, dt);
                    intervalLeft -= used;
                    dt -= used;
                    if (intervalLeft > 0f)
                        return 0f;
                    intervalLeft = -1f;
                }
                else
                {
                    DOTween.Call((TweenCallback)item);
                }
                index++;
            }
            return 0f;
        }

        internal override void Rewind()
        {
            index = 0;
            intervalLeft = -1f;
            foreach (object item in items)
            {
                if (item is Tween t)
                    t.Rewind();
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() { return new Sequence(); }

        public static void PauseAll()
        {
            foreach (Tween t in tweens)
                t.paused = true;
        }

        public static void PlayAll()
        {
            foreach (Tween t in tweens)
                t.paused = false;
        }

        /// <summary>Kills every tween without completing it.</summary>
        public static void Clear(bool destroy = false)
        {
            // destroy is ignored here; the library, with destroy true, also tears down its own
            // manager object and resets its settings.
            foreach (Tween t in tweens)
                t.killed = true;
            tweens.Clear();
        }

        internal static void Add(Tween t) { tweens.Add(t); }

        internal static int Kill(object target)
        {
            int count = 0;
            foreach (Tween t in tweens)
            {
                if (!t.killed && !t.nested && ReferenceEquals(t.target, target))
                {
                    t.Kill();
                    count++;
                }
            }
            return count;
        }

        /// <summary>A tween of an object that was destroyed is dropped.</summary>
        internal static bool Alive(Tween t)
        {
            return !(t.target is UnityEngine.Object o) || o != null;
        }

        internal static void Call(TweenCallback callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                EngineHost.Report(e);
            }
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.nested || t.paused || t.done)
                    continue;
                if (!Alive(t))
                {
                    t.Kill();
                    continue;
                }
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    t.Kill();
                    EngineHost.Report(e);
                }
            }
            tweens.RemoveAll(t => t.killed || t.done || t.nested);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // Only a Tweener takes the ease; on a Sequence it is dropped, while the library eases
            // the sequence's whole timeline.
            if (t is Tweener tw)
                tw.ease = ease;
            return t;
        }

        /// <summary>-1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            // Only Sequence.Advance reads loops, so a Tweener here plays once whatever is set,
            // unlike the library, which loops tweeners too.
            t.loops = loops;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            Vector3 from = default(Vector3), to = default(Vector3);
            return new Tweener(target, duration, () => { from = get(); to = end(from); }, e => set(Vector3.LerpUnclamped(from, to, e)));
        }

        /// <summary>Moves one axis of the value only; the others keep whatever they are set to meanwhile.</summary>
        static Tweener Axis(object target, float duration, Func<Vector3> get, Action<Vector3> set, int axis, float endValue)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = Component(get(), axis), e =>
            {
                Vector3 v = get();
                float value = from + (endValue - from) * e;
                set(new Vector3(axis == 0 ? value : v.x, axis == 1 ? value : v.y, axis == 2 ? value : v.z));
            });
        }

        static float Component(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

        static Tweener Fade(object target, float duration, Func<Color> get, Action<Color> set, float alpha)
        {
            Color from = default(Color);
            return new Tweener(target, duration, () => from = get(), e =>
            {
                Color c = get();
                c.a = from.a + (alpha - from.a) * e;
                set(c);
            });
        }

        /// <summary>Blendable tweens add the change of each step, so several can move one value at once.</summary>
        static Tweener By(object target, float duration, Action<float> addStep)
        {
            float last = 0f;
            return new Tweener(target, duration, () => last = 0f, e =>
            {
                addStep(e - last);
                last = e;
            });
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return To(t, duration, () => t.localScale, v => t.localScale = v, v => Vector3.one * endValue);
        }

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return Axis(t, duration, () => t.localScale, v => t.localScale = v, 1, endValue);
        }

        /// <summary>
        /// snapping is ignored here and in the other shortcuts that take it; the library rounds the
        /// tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Axis(t, duration, () => t.localPosition, v => t.localPosition = v, 0, endValue);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Axis(t, duration, () => t.localPosition, v => t.localPosition = v, 1, endValue);
        }

        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Axis(t, duration, () => t.localPosition, v => t.localPosition = v, 2, endValue);
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(t, duration, () => t.position, v => t.position = v, v => endValue);
        }

        /// <summary>Moves to endValue while rising and falling numJumps times to jumpPower above the straight path.</summary>
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            // The library's DOJump returns a Sequence rather than a Tweener.
            Vector3 from = default(Vector3);
            return new Tweener(t, duration, () => from = t.position, e =>
            {
                float arc = Math.Abs(Mathf.Sin(e * numJumps * Mathf.PI)) * jumpPower;
                t.position = Vector3.LerpUnclamped(from, endValue, e) + Vector3.up * arc;
            });
        }

        /// <summary>Shakes around the start position with shrinking random offsets and ends back on it.</summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            // vibrato, randomness and snapping are ignored: each step draws new random offsets in
            // x and y, whereas the library uses vibrato and randomness to shape the shake.
            Vector3 from = default(Vector3);
            return new Tweener(t, duration, () => from = t.localPosition, e =>
            {
                float s = e >= 1f ? 0f : strength * (fadeOut ? 1f - e : 1f);
                t.localPosition = from + new Vector3(UnityEngine.Random.Range(-s, s), UnityEngine.Random.Range(-s, s), 0f);
            });
        }

        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration)
        {
            return By(t, duration, step => t.localPosition += byValue * step);
        }

        public static Tweener DOBlendableLocalRotateBy(this Transform t, Vector3 byValue, float duration)
        {
            return By(t, duration, step => t.localRotation = t.localRotation * Quaternion.Euler(byValue * step));
        }

        /// <summary>
        /// complete is ignored, as in Tween.Kill; the library, with complete true, completes the
        /// tweens before killing them.
        /// </summary>
        public static int DOKill(this Transform t, bool complete = false) { return DOTween.Kill(t); }

        public static Tweener DOFieldOfView(this Camera c, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(c, duration, () => from = c.fieldOfView, e => c.fieldOfView = from + (endValue - from) * e);
        }

        public static Tweener DOFade(this Material m, float endValue, float duration)
        {
            return Fade(m, duration, () => m.color, c => m.color = c, endValue);
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return Fade(g, duration, () => g.color, c => g.color = c, endValue);
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect s, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return new Tweener(s, duration, () => from = s.verticalNormalizedPosition, e => s.verticalNormalizedPosition = from + (endValue - from) * e);
        }
    }
}
