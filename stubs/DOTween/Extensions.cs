// Stand-in for DOTween's settings, control and shortcut extension methods (no DOTween here), as the game calls them.
using UnityEngine;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; t.delayDone = delay <= 0f; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        /// <summary>
        /// The updateType argument is ignored in this stub, so only the unscaled-time flag is
        /// stored. In DOTween it chooses whether the tween runs in Update, LateUpdate or
        /// FixedUpdate.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }

        // Path tweens only (DOPath): axes kept fixed while moving / while looking ahead.
        public static T SetOptions<T>(this T t, AxisConstraint lockPosition, AxisConstraint lockRotation = AxisConstraint.None) where T : Tweener
        {
            var p = t as PathTweener;
            if (p != null) { p.options.lockPositionAxis = lockPosition; p.options.lockRotationAxis = lockRotation; }
            return t;
        }

        public static T SetLookAt<T>(this T t, float lookAhead) where T : Tweener
        {
            var p = t as PathTweener;
            if (p != null) { p.options.hasLookAt = true; p.options.lookAhead = Mathf.Clamp01(lookAhead); }
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { if (t.active && !t.complete) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static void TogglePause(this Tween t) { if (t.active) t.playing = !t.playing; }
        public static void Kill(this Tween t, bool complete = false) { t.DoKill(complete); }
        public static void Complete(this Tween t) { t.DoComplete(); }
        public static void Restart(this Tween t, bool includeDelay = true) { t.DoRestart(includeDelay); }
        public static bool IsActive(this Tween t) { return t.active; }
        public static bool IsPlaying(this Tween t) { return t.active && t.playing && !t.complete; }
        public static float Delay(this Tween t) { return t.delay; }

        // Jumps to a time (delay skipped) without callbacks.
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (!t.active) return;
            t.delayDone = true;
            t.GotoPos(to, UpdateMode.Goto);
            t.playing = andPlay && !t.complete;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Targeted(Tweener t, object target) { t.target = target; return t; }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Targeted(DOTween.To(() => target.position, x => target.position = Snap(x, snapping), endValue, duration), target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Targeted(DOTween.To(() => target.localPosition, x => target.localPosition = Snap(x, snapping), endValue, duration), target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Targeted(DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration), target);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.FastBeyond360)
                return Targeted(DOTween.To(() => target.eulerAngles, x => target.eulerAngles = x, endValue, duration), target);
            return Targeted(new ValueTweener<Quaternion>(() => target.rotation, x => target.rotation = x, Quaternion.Euler(endValue), duration,
                (a, b, t) => Quaternion.Slerp(a, b, t), (a, b) => Quaternion.Angle(a, b)), target);
        }

        /// <summary>
        /// The pathMode argument is not used in this stub. In DOTween it sets how SetLookAt orients
        /// the target along the path.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            return Targeted(new PathTweener(target, path, duration, pathType, resolution), target);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10)
        {
            return Targeted(new ShakeTweener(() => target.localPosition, x => target.localPosition = x, duration, strength, vibrato), target);
        }

        // randomness (degrees) is accepted but the stand-in's shake directions are simply random.
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato, float randomness)
        {
            return Targeted(new ShakeTweener(() => target.localScale, x => target.localScale = x, duration, strength, vibrato), target);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return Targeted(DOTween.To(() => target.volume, x => target.volume = x, Mathf.Clamp01(endValue), duration), target);
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }
    }

    // Moves a transform along the path from its position at start through the waypoints.
    internal sealed class PathTweener : Tweener
    {
        readonly Transform transform;
        readonly Vector3[] waypoints;
        readonly PathType pathType;
        readonly int resolution;
        internal PathOptions options;
        Path path;
        Vector3 startPos;

        internal PathTweener(Transform transform, Vector3[] waypoints, float duration, PathType pathType, int resolution)
        {
            this.transform = transform; this.waypoints = waypoints; this.duration = duration;
            this.pathType = pathType; this.resolution = resolution;
            DOTween.Register(this);
        }

        internal override void Startup()
        {
            startPos = transform.position;
            var pts = new Vector3[waypoints.Length + 1];
            pts[0] = startPos;
            waypoints.CopyTo(pts, 1);
            path = new Path(pathType, pts, resolution);
            if (speedBased) duration = duration > 0f ? path.length / duration : 0f;
        }

        internal override void Set(float eased, int increments)
        {
            Vector3 p = path.GetPoint(eased);
            AxisConstraint lp = options.lockPositionAxis;
            if ((lp & AxisConstraint.X) != 0) p.x = startPos.x;
            if ((lp & AxisConstraint.Y) != 0) p.y = startPos.y;
            if ((lp & AxisConstraint.Z) != 0) p.z = startPos.z;
            transform.position = p;
            if (!options.hasLookAt) return;
            Vector3 dir = path.GetPoint(Mathf.Min(1f, eased + Mathf.Max(options.lookAhead, 0.01f))) - p;
            if (dir.sqrMagnitude < 1e-8f) return;
            Vector3 euler = Quaternion.LookRotation(dir).eulerAngles, cur = transform.eulerAngles;
            AxisConstraint lr = options.lockRotationAxis;
            if ((lr & AxisConstraint.X) != 0) euler.x = cur.x;
            if ((lr & AxisConstraint.Y) != 0) euler.y = cur.y;
            if ((lr & AxisConstraint.Z) != 0) euler.z = cur.z;
            transform.eulerAngles = euler;
        }
    }
}
