// Stand-in for the DOTween tween library: the tweens, sequences, eases, loops and shortcut methods the game
// calls, written from the game's calls. A runner object kept across scene loads advances them once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only these five eases exist here, and any ease other than the three quadratic/sine ones and
    /// OutBounce falls to linear in Evaluate; DOTween itself offers many more eases.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutSine, OutBounce }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum PathType { CatmullRom }
    public enum PathMode { Full3D }

    public delegate void TweenCallback();
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T value);

    // The list of running tweens, the runner that advances them and the static entry points.
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static Runner runner;

        static DOTween() { Engine.ResetHooks += () => { tweens.Clear(); runner = null; }; }

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new Tweener(null, () => new Vector4(getter(), 0, 0, 0), v => setter(v.x), new Vector4(endValue, 0, 0, 0), duration);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new Tweener(null, () => new Vector4(getter(), 0, 0, 0), v => setter((int)MathF.Round(v.x)), new Vector4(endValue, 0, 0, 0), duration);

        /// <summary>
        /// Here a tween matches only by its target; DOTween's IsTweening also matches tweens by the
        /// id set on them.
        /// </summary>
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false) =>
            tweens.Exists(t => t.target == targetOrId && (!alsoCheckIfIsPlaying || t.playing));

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        // Applies action to each tween of the target; returns how many it touched.
        internal static int ForTarget(object target, Func<Tween, bool> action)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (t.active && t.target == target && action(t)) n++;
            return n;
        }

        // One frame: tweens whose target is gone are dropped, the playing ones move on by the frame's time
        // (unscaled for SetUpdate(true)) and the finished ones are killed.
        static void Step()
        {
            float scaled = Time.deltaTime, unscaled = Time.unscaledDeltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.parent != null) continue;
                if (t.Dead) { t.Deactivate(); tweens.Remove(t); continue; }
                float dt = t.unscaled ? unscaled : scaled;
                if (!t.playing || dt <= 0) continue;
                t.GoTo(MathF.Min(t.position + dt, t.FullDuration), true);
                if (t.active && t.position >= t.FullDuration) t.KillNow(false);
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InOutSine: return 0.5f * (1 - MathF.Cos(MathF.PI * t));
                case Ease.OutBounce:
                    const float k = 7.5625f, d = 2.75f;
                    if (t < 1 / d) return k * t * t;
                    if (t < 2 / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
                    if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
                    t -= 2.625f / d;
                    return k * t * t + 0.984375f;
                default: return t;
            }
        }

        sealed class Runner : MonoBehaviour
        {
            void Update() => Step();
        }
    }

    public abstract class Tween
    {
        internal object target;
        internal Sequence parent;
        internal float duration, position;    // position: time on the whole run, loops included
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool relative, unscaled, playing = true, active = true, started, complete;
        internal TweenCallback onUpdate, onComplete;

        internal Tween(Ease ease)
        {
            this.ease = ease;
            DOTween.Add(this);
        }

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;
        /// <summary>
        /// Here a nested tween counts as relative when its Sequence was set relative, so
        /// SetRelative on a Sequence shifts every Tweener inside it; in DOTween SetRelative has no
        /// effect on Sequences.
        /// </summary>
        internal bool Relative => relative || (parent != null && parent.Relative);
        internal virtual bool Dead => target is UnityEngine.Object o && o == null;

        internal virtual void Startup() { }
        internal abstract void Render(int loop, float local, bool fire);

        // Puts the tween at time p of its whole run; fire runs the callbacks met on the way.
        internal void GoTo(float p, bool fire)
        {
            if (!started) { started = true; Startup(); }
            else if (p == position) return;
            position = p;
            int loop = loops > 0 ? loops - 1 : 0;
            float local = duration;
            if (duration > 0)
            {
                loop = (int)(p / duration);
                if (loops >= 0 && loop >= loops) loop = loops - 1;
                local = p - loop * duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = duration - local;
            Render(loop, local, fire);
            bool done = p >= FullDuration;
            if (fire)
            {
                Call(onUpdate);
                if (done && !complete) { complete = true; Call(onComplete); }
            }
            complete = done;
        }

        // A failing callback is logged and the tween goes on, as DOTween's safe mode does.
        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.Log("DOTween: a tween callback failed: " + e); }
        }

        internal void KillNow(bool complete)
        {
            if (!active || parent != null) return;
            if (complete && loops >= 0) GoTo(FullDuration, true);
            Deactivate();
            DOTween.Remove(this);
        }

        internal virtual void Deactivate() { active = false; playing = false; }
    }

    // A tween of one value (up to four floats) between its start, read when it first plays, and its end.
    public class Tweener : Tween
    {
        readonly Func<Vector4> get;
        readonly Action<Vector4> set;
        readonly bool angles;      // rotations: each axis takes the short way round
        readonly Vector4[] path;   // path tweens: the start position, then the waypoints
        Vector4 start, end, change;

        internal Tweener(object target, Func<Vector4> get, Action<Vector4> set, Vector4 end, float duration,
            bool angles = false, Vector4[] path = null) : base(Ease.OutQuad)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.end = end;
            this.duration = duration;
            this.angles = angles;
            this.path = path;
        }

        internal override void Startup()
        {
            start = get();
            if (path != null) { path[0] = start; return; }
            if (Relative) end = start + end;
            change = end - start;
            if (angles) change = new Vector4(Short(change.x), Short(change.y), Short(change.z), 0);
        }

        static float Short(float a)
        {
            a %= 360;
            return a > 180 ? a - 360 : a < -180 ? a + 360 : a;
        }

        internal override void Render(int loop, float local, bool fire)
        {
            float f = duration > 0 ? DOTween.Evaluate(ease, local / duration) : 1;
            if (path != null) set(PathPoint(f));
            else set(start + change * ((loopType == LoopType.Incremental ? loop : 0) + f));
        }

        // Catmull-Rom curve through the points, each segment taking an equal share of the run.
        Vector4 PathPoint(float f)
        {
            int n = path.Length - 1;
            if (n < 1) return path[0];
            float s = f * n;
            int i = Math.Clamp((int)s, 0, n - 1);
            float u = s - i;
            Vector4 p0 = path[Math.Max(i - 1, 0)], p1 = path[i], p2 = path[i + 1], p3 = path[Math.Min(i + 2, n)];
            return (p1 * 2 + (p2 - p0) * u + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * (u * u)
                + (p1 * 3 - p0 - p2 * 3 + p3) * (u * u * u)) * 0.5f;
        }
    }

    // Tweens and callbacks laid on a timeline; the sequence's ease bends its own time (Linear unless set).
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback call;
        }

        readonly List<Item> items = new List<Item>();
        float lastInsert, at;   // at: where the timeline was last put
        int lastLoop;

        internal Sequence() : base(Ease.Linear) { }

        public Sequence Append(Tween t) => Put(duration, t);
        public Sequence Join(Tween t) => Put(lastInsert, t);

        public Sequence AppendInterval(float interval)
        {
            lastInsert = duration;
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            Add(new Item { at = duration, call = callback });
            return this;
        }

        Sequence Put(float time, Tween t)
        {
            DOTween.Remove(t);
            t.parent = this;
            if (t.loops < 0) t.loops = 1;
            lastInsert = time;
            duration = MathF.Max(duration, time + t.FullDuration);
            Add(new Item { at = time, tween = t });
            return this;
        }

        void Add(Item item)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].at > item.at) i--;
            items.Insert(i, item);
        }

        internal override bool Dead => items.Exists(i => i.tween != null && i.tween.Dead);

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (Item i in items) i.tween?.Deactivate();
        }

        internal override void Render(int loop, float local, bool fire)
        {
            if (loop != lastLoop)
            {
                // A new loop: Yoyo turns at the end it reached; Restart (and Incremental) finish and rewind.
                if (loopType == LoopType.Yoyo) MoveTo(lastLoop % 2 == 0 ? duration : 0, fire);
                else { MoveTo(duration, fire); MoveTo(0, false); }
                lastLoop = loop;
            }
            MoveTo(duration > 0 ? DOTween.Evaluate(ease, local / duration) * duration : 0, fire);
        }

        // Moves the timeline to 'to', updating (in the direction of travel) every item the move crosses.
        void MoveTo(float to, bool fire)
        {
            float from = at;
            at = to;
            bool forward = to >= from;
            for (int k = 0; k < items.Count; k++)
            {
                Item i = items[forward ? k : items.Count - 1 - k];
                if (i.call != null)
                {
                    bool passed = forward ? (i.at > from || (i.at == 0 && from == 0 && to > 0)) && i.at <= to
                        : i.at >= to && i.at < from;
                    if (passed && fire) Call(i.call);
                }
                else if (forward ? i.at <= to && i.at + i.tween.FullDuration >= from
                    : i.at <= from && i.at + i.tween.FullDuration >= to)
                    i.tween.GoTo(Math.Clamp(to - i.at, 0, i.tween.FullDuration), fire);
            }
        }
    }

    public static class TweenExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        // As DOTween's safe mode, the controls ignore a tween that was never made.
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.parent == null) t.playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }
        public static void Kill(this Tween t, bool complete = false) => t?.KillNow(complete);
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;
    }

    public static class ShortcutExtensions
    {
        static Vector4 V(Vector3 v) => new Vector4(v.x, v.y, v.z, 0);
        static Vector4 V(float f) => new Vector4(f, 0, 0, 0);
        static Vector3 V3(Vector4 v) => new Vector3(v.x, v.y, v.z);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => V(target.localScale), v => target.localScale = V3(v), V(endValue), duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => V(target.localPosition), v => target.localPosition = V3(v), V(endValue), duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            new Tweener(target, () => V(target.localPosition.x), v =>
            {
                Vector3 p = target.localPosition;
                p.x = v.x;
                target.localPosition = p;
            }, V(endValue), duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            new Tweener(target, () => V(target.localPosition.y), v =>
            {
                Vector3 p = target.localPosition;
                p.y = v.x;
                target.localPosition = p;
            }, V(endValue), duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => V(target.eulerAngles), v => target.eulerAngles = V3(v), V(endValue), duration, true);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => V(target.localEulerAngles), v => target.localEulerAngles = V3(v), V(endValue), duration, true);

        // Moves the world position along a Catmull-Rom curve from where the object is through the waypoints.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType,
            PathMode pathMode, int resolution, Color? gizmoColor)
        {
            // pathType, pathMode, resolution and gizmoColor are ignored in this stub: the curve is
            // always Catmull-Rom with no orientation, whereas DOTween uses resolution to subdivide
            // the path and gizmoColor to draw it in the editor.
            Vector4[] points = new Vector4[path.Length + 1];
            for (int i = 0; i < path.Length; i++) points[i + 1] = V(path[i]);
            return new Tweener(target, () => V(target.position), v => target.position = V3(v), default, duration, false, points);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            new Tweener(target, () => V(target.color.a), v =>
            {
                Color c = target.color;
                c.a = v.x;
                target.color = c;
            }, V(endValue), duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new Tweener(target, () => V(target.alpha), v => target.alpha = v.x, V(endValue), duration);

        public static Tweener DOColor(this Image target, Color endValue, float duration) =>
            new Tweener(target, () => { Color c = target.color; return new Vector4(c.r, c.g, c.b, c.a); },
                v => target.color = new Color(v.x, v.y, v.z, v.w),
                new Vector4(endValue.r, endValue.g, endValue.b, endValue.a), duration);

        public static int DOKill(this Component target, bool complete = false) =>
            DOTween.ForTarget(target, t => { t.KillNow(complete); return true; });

        // Plays the target's paused tweens; returns how many it started.
        public static int DOPlay(this Component target) =>
            DOTween.ForTarget(target, t => { if (t.playing) return false; t.playing = true; return true; });
    }
}
