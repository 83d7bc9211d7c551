// Stand-in for DOTween's Tween, Tweener and Sequence (no DOTween here): a small tween engine run by the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, InOutQuad, OutBack }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum UpdateType { Normal, Late, Fixed }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D }
    public enum RotateMode { Fast, FastBeyond360 }
    [Flags] public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8 }

    public abstract class Tween
    {
        public float timeScale = 1f;
        internal object id, target;
        internal float delay, duration, position, elapsedDelay;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool unscaled, autoKill = true, speedBased;
        internal bool active = true, playing = true, started, complete, delayDone, killPending;
        internal Sequence owner;
        internal TweenCallback onUpdate, onStepComplete, onComplete, onKill;

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        internal virtual void Startup() { }
        internal abstract void Apply(int loopIndex, float loopTime, UpdateMode mode);

        // Advances a top-level tween by one frame.
        internal void Update(float dt)
        {
            if (!active || !playing || complete) return;
            dt *= timeScale;
            if (!delayDone)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                delayDone = true;
            }
            GotoPos(position + dt, UpdateMode.Update);
        }

        // Moves to a position on the timeline (delay excluded); callbacks only in Update mode.
        internal void GotoPos(float pos, UpdateMode mode)
        {
            if (!active) return;
            if (!started) { started = true; Startup(); if (!active) return; }
            float full = FullDuration;
            pos = Mathf.Clamp(pos, 0f, full);
            int prev = completedLoops, idx;
            float t;
            bool done;
            position = pos;
            if (duration <= 0f)
            {
                completedLoops = loops < 0 ? 1 : loops;
                idx = completedLoops - 1; t = 0f; done = true;
            }
            else
            {
                completedLoops = (int)(pos / duration);
                done = loops >= 0 && pos >= full;
                if (done) { completedLoops = loops; idx = loops - 1; t = duration; }
                else { idx = completedLoops; t = pos - idx * duration; }
            }
            Apply(idx, t, mode);
            if (!active) return;
            if (mode != UpdateMode.Update) { complete = done; return; }
            Fire(onUpdate);
            for (int i = prev; i < completedLoops && active; i++) Fire(onStepComplete);
            if (done && active && !complete && position >= full)
            {
                complete = true;
                playing = false;
                Fire(onComplete);
                if (complete && autoKill && owner == null) killPending = true;
            }
        }

        internal float Eased(int loopIndex, float loopTime)
        {
            float p = duration > 0f ? loopTime / duration : 1f;
            if (loopType == LoopType.Yoyo && (loopIndex & 1) == 1) p = 1f - p;
            if (curve != null) return curve.Evaluate(p);
            return Easing.Evaluate(ease, p);
        }

        internal void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was caught: " + e); }
        }

        internal void DoKill(bool completeFirst)
        {
            if (!active) return;
            if (completeFirst) DoComplete();
            if (!active) return;
            active = false;
            playing = false;
            DOTween.Remove(this);
            Fire(onKill);
            KillChildren();
        }

        internal virtual void KillChildren() { }

        internal void DoComplete()
        {
            if (!active || complete || loops < 0) return;
            delayDone = true;
            GotoPos(FullDuration, UpdateMode.Update);
        }

        internal void DoRestart(bool includeDelay)
        {
            if (!active) return;
            if (started) GotoPos(0f, UpdateMode.Goto);
            position = 0f; completedLoops = 0; complete = false; killPending = false;
            elapsedDelay = 0f;
            delayDone = !includeDelay || delay <= 0f;
            playing = true;
        }

        internal bool TargetDestroyed()
        {
            var o = target as UnityEngine.Object;
            return target != null && o == null;
        }
    }

    public abstract class Tweener : Tween
    {
        internal override void Apply(int loopIndex, float loopTime, UpdateMode mode)
        {
            float e = Eased(loopIndex, loopTime);
            try { Set(e, loopType == LoopType.Incremental ? loopIndex : 0); }
            catch (Exception ex)
            {
                Debug.LogWarning("DOTween: target missing or setter failed, tween killed: " + ex.Message);
                DoKill(false);
            }
        }

        internal abstract void Set(float eased, int increments);
    }

    // A value tween from the getter's value at start to an end value.
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, float> distance;
        T start, end;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, float> distance)
        {
            this.getter = getter; this.setter = setter; this.end = end; this.duration = duration;
            this.lerp = lerp; this.distance = distance;
            DOTween.Register(this);
        }

        internal override void Startup()
        {
            try { start = getter(); }
            catch (Exception ex) { Debug.LogWarning("DOTween: getter failed, tween killed: " + ex.Message); DoKill(false); return; }
            if (speedBased && distance != null) duration = duration > 0f ? distance(start, end) / duration : 0f;
        }

        internal override void Set(float eased, int increments)
        {
            setter(lerp(start, end, increments + eased));
        }
    }

    // Shakes a Vector3 around its start value and comes back to it.
    internal sealed class ShakeTweener : Tweener
    {
        /// <summary>
        /// Every shake draws from one generator with a fixed seed, so the offsets repeat the same
        /// sequence on each run of the program, unlike DOTween's shakes, which vary from run to
        /// run.
        /// </summary>
        static readonly System.Random rng = new System.Random(1234);
        readonly DOGetter<Vector3> getter;
        readonly DOSetter<Vector3> setter;
        readonly Vector3 strength;
        readonly int vibrato;
        Vector3 start;
        Vector3[] points;

        internal ShakeTweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Vector3 strength, int vibrato)
        {
            this.getter = getter; this.setter = setter; this.duration = duration;
            this.strength = strength; this.vibrato = Math.Max(1, vibrato);
            ease = Ease.Linear;
            DOTween.Register(this);
        }

        internal override void Startup()
        {
            start = getter();
            int n = Math.Max(2, (int)(vibrato * duration));
            points = new Vector3[n + 1];
            for (int i = 1; i < n; i++)
            {
                float fade = 1f - (float)i / n, sign = (i & 1) == 0 ? 1f : -1f;
                points[i] = new Vector3(strength.x * R(), strength.y * R(), strength.z * R()) * (fade * sign);
            }
        }

        static float R() { return (float)(rng.NextDouble() * 1.5 - 0.25); }

        internal override void Set(float eased, int increments)
        {
            float f = Mathf.Clamp01(eased) * (points.Length - 1);
            int i = Math.Min((int)f, points.Length - 2);
            setter(start + Vector3.Lerp(points[i], points[i + 1], f - i));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        readonly List<float> starts = new List<float>();
        float lastStart, lastLocal;

        internal Sequence() { ease = Ease.Linear; DOTween.Register(this); }

        public Sequence Append(Tween t) { Add(t, duration); return this; }
        public Sequence Join(Tween t) { Add(t, lastStart); return this; }

        void Add(Tween t, float at)
        {
            if (t == null || !t.active) return;
            DOTween.Remove(t);
            t.owner = this;
            t.playing = true;
            children.Add(t);
            starts.Add(at);
            lastStart = at;
            duration = Mathf.Max(duration, at + t.delay + t.FullDuration);
        }

        internal override void Apply(int loopIndex, float loopTime, UpdateMode mode)
        {
            float local = loopType == LoopType.Yoyo && (loopIndex & 1) == 1 ? duration - loopTime : loopTime;
            bool back = local < lastLocal;
            lastLocal = local;
            for (int k = 0; k < children.Count; k++)
            {
                int i = back ? children.Count - 1 - k : k;
                Tween c = children[i];
                float p = local - starts[i] - c.delay;
                if (!c.active || (p < 0f && !c.started)) continue;
                if (!back && c.complete && p >= c.FullDuration) continue;
                c.GotoPos(Mathf.Max(0f, p), mode);
            }
        }

        internal override void KillChildren()
        {
            foreach (var c in children.ToArray()) c.DoKill(false);
        }
    }

    internal static class Easing
    {
        internal static float Evaluate(Ease e, float p)
        {
            switch (e)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return 1f - Mathf.Cos(p * Mathf.PI / 2f);
                case Ease.OutSine: return Mathf.Sin(p * Mathf.PI / 2f);
                case Ease.InOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * p) - 1f);
                case Ease.InOutQuad: return p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
                case Ease.OutBack:
                    const float s = 1.70158f;
                    float q = p - 1f;
                    return q * q * ((s + 1f) * q + s) + 1f;
                default: return 1f - (1f - p) * (1f - p); // OutQuad
            }
        }
    }
}
