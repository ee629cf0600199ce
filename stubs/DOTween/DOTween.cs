// Stand-in for DOTween (DG.Tweening) and its tk2d shortcuts: tweens advance over EngineLoop's frames,
// apply eased values to their targets, loop, and call OnComplete at the end; paths are straight segments.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only five eases exist here, whereas DOTween has many more, so code that uses any other ease
    /// will not compile against this stub.
    /// </summary>
    public enum Ease { Linear, OutQuad, OutBounce, OutBack, InBack }
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D, TopDown2D }
    public enum RotateMode { Fast, FastBeyond360 }

    public class Tween
    {
        internal Object target;
        internal float duration, delay, elapsed, lookAhead;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool speedBased, unscaled, started, active = true;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Func<float> length;
        internal Action<float> apply;

        internal void Start()
        {
            started = true;
            begin();
            if (speedBased && length != null) duration = duration > 0 ? length() / duration : 0;
        }

        internal void Advance(float dt)
        {
            if (target is { destroyed: true }) { active = false; return; }
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0) return;
                dt = -delay;
            }
            if (!started) Start();
            elapsed += dt;
            float cycles = duration > 0 ? elapsed / duration : float.PositiveInfinity;
            bool done = loops >= 0 && cycles >= loops || loops < 0 && duration <= 0;
            int cycle = done ? loops - 1 : (int)cycles;
            float t = done ? 1 : cycles - cycle;
            if (loopType == LoopType.Yoyo && cycle % 2 == 1) t = 1 - t;
            apply(Eval(ease, t));
            if (done) Finish();
        }

        internal void Finish()
        {
            active = false;
            onComplete?.Invoke();
        }

        internal static float Eval(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return t;
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        /// <summary>
        /// Shakes draw their angles from a generator seeded with 1 and reseeded on reset, so the
        /// same offsets repeat on every run; DOTween takes shake randomness from Unity's Random.
        /// </summary>
        internal static System.Random shakeRandom = new System.Random(1);

        static DOTween()
        {
            EngineLoop.FrameUpdate += Update;
            EngineLoop.Resetting += () => { tweens.Clear(); shakeRandom = new System.Random(1); };
        }

        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                try { t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { t.active = false; EngineLoop.Report(e); }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static Tweener Create(Object target, float duration, Action begin, Action<float> apply, Func<float> length)
        {
            var t = new Tweener { target = target, duration = duration, begin = begin, apply = apply, length = length };
            tweens.Add(t);
            return t;
        }

        internal static Tweener Float(Object target, Func<float> get, Action<float> set, float end, float duration)
        {
            float from = 0;
            return Create(target, duration, () => from = get(), e => set(from + (end - from) * e), () => Math.Abs(end - from));
        }

        internal static Tweener Vector(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            Vector3 from = default;
            return Create(target, duration, () => from = get(), e => set(from + (end - from) * e), () => (end - from).magnitude);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            Float(null, () => getter(), v => setter((int)Math.Round(v)), endValue, duration);

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            Float(null, () => startValue, v => setter(v), endValue, duration);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>On a path tween: the target turns towards the point lookAhead (0..1 of the path) further on.</summary>
        public static Tweener SetLookAt(this Tweener t, float lookAhead) { t.lookAhead = lookAhead; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.Complete();
            t.active = false;
        }

        public static void Complete(this Tween t)
        {
            if (t == null || !t.active || t.loops < 0) return;
            if (!t.started) t.Start();
            t.apply(t.loopType == LoopType.Yoyo && t.loops % 2 == 0 ? 0 : 1);
            t.Finish();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Vector(target, () => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            DOTween.Float(target, () => target.position.x, x => { var p = target.position; p.x = x; target.position = p; }, endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            DOTween.Float(target, () => target.position.y, y => { var p = target.position; p.y = y; target.position = p; }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            DOTween.Float(target, () => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = default;
            Quaternion fromQ = default;
            return DOTween.Create(target, duration, () => { fromQ = target.rotation; from = fromQ.eulerAngles; },
                e => target.rotation = mode == RotateMode.Fast ? Quaternion.Slerp(fromQ, Quaternion.Euler(endValue), e)
                    : Quaternion.Euler(from + (endValue - from) * e), null);
        }

        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 from = default;
            return DOTween.Create(target, duration, () => from = target.position, e =>
            {
                float f = e * Math.Max(1, numJumps) % 1;
                float arc = e >= 1 ? 0 : 4 * jumpPower * f * (1 - f);
                target.position = from + (endValue - from) * e + Vector3.up * arc;
            }, () => (endValue - from).magnitude);
        }

        /// <summary>
        /// randomness and snapping are never read, and every shake sits at full strength in the XY
        /// plane; in DOTween, randomness limits how far each shake's direction may turn, and
        /// snapping rounds positions to whole numbers.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato,
            float randomness, bool snapping, bool fadeOut)
        {
            Vector3 from = default, offset = default;
            int shake = -1;
            return DOTween.Create(target, duration, () => from = target.localPosition, e =>
            {
                int k = (int)(e * vibrato);
                if (k != shake)
                {
                    shake = k;
                    double a = DOTween.shakeRandom.NextDouble() * 2 * Math.PI;
                    offset = new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0) * strength;
                }
                target.localPosition = e >= 1 ? from : from + offset * (fadeOut ? 1 - e : 1);
            }, null);
        }

        /// <summary>
        /// pathType, resolution and gizmoColor are never read, so a CatmullRom path moves along
        /// straight lines between its points instead of the curve DOTween builds.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            var points = new List<Vector3>();
            float total = 0;
            Vector3 At(float e)
            {
                float d = Mathf.Clamp01(e) * total;
                for (int i = 1; i < points.Count; i++)
                {
                    float seg = Vector3.Distance(points[i - 1], points[i]);
                    if (d <= seg && seg > 0) return Vector3.Lerp(points[i - 1], points[i], d / seg);
                    d -= seg;
                }
                return points[points.Count - 1];
            }
            Tweener tween = null;
            tween = DOTween.Create(target, duration, () =>
            {
                points.Add(target.position);
                points.AddRange(path);
                for (int i = 1; i < points.Count; i++) total += Vector3.Distance(points[i - 1], points[i]);
            }, e =>
            {
                Vector3 p = At(e);
                target.position = p;
                if (tween.lookAhead <= 0) return;
                Vector3 dir = e + tween.lookAhead <= 1 ? At(e + tween.lookAhead) - p : p - At(e - tween.lookAhead);
                if (dir.magnitude < 1e-6f) return;
                if (pathMode == PathMode.TopDown2D)
                    target.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90);
                else target.LookAt(p + dir);
            }, () => total);
            return tween;
        }

    }

    public static class ShortcutExtensionsTk2d
    {
        public static Tweener DOColor(this tk2dBaseSprite target, Color endValue, float duration)
        {
            Color from = default;
            return DOTween.Create(target, duration, () => from = target.color, e => target.color = Color.Lerp(from, endValue, e), null);
        }

        public static Tweener DOScale(this tk2dTextMesh target, Vector3 endValue, float duration) =>
            DOTween.Vector(target, () => target.transform.localScale, v => target.transform.localScale = v, endValue, duration);
    }
}
