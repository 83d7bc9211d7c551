// Stand-in for DOTween's static DOTween class (no DOTween here): creates tweens and advances them on FrameLoop.tick.
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        /// <summary>
        /// Takes no settings and returns nothing, unlike DOTween's Init, which takes optional
        /// recycling, safe-mode and logging settings and returns an object for chaining further
        /// setup.
        /// </summary>
        public static void Init() { Hook(); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => Mathf.Abs(b - a));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new ValueTweener<int>(getter, setter, endValue, duration, (a, b, t) => (int)System.Math.Round(a + (b - a) * t), (a, b) => Mathf.Abs(b - a));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => (b - a).magnitude);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new ValueTweener<Color>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t,
                (a, b) => Mathf.Max(Mathf.Max(Mathf.Abs(b.r - a.r), Mathf.Abs(b.g - a.g)), Mathf.Max(Mathf.Abs(b.b - a.b), Mathf.Abs(b.a - a.a))));
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return To(() => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue, duration);
        }

        public static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, float strength, int vibrato)
        {
            return new ShakeTweener(getter, setter, duration, new Vector3(strength, strength, 0f), vibrato);
        }

        public static Sequence Sequence() { return new Sequence(); }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in Matching(targetOrId)) { t.DoKill(complete); n++; }
            return n;
        }

        public static int Restart(object id, bool includeDelay = true)
        {
            int n = 0;
            foreach (var t in Matching(id)) { t.DoRestart(includeDelay); n++; }
            return n;
        }

        internal static List<Tween> Matching(object targetOrId)
        {
            var found = new List<Tween>();
            if (targetOrId == null) return found;
            foreach (var t in tweens)
                if (t.active && (targetOrId.Equals(t.id) || ReferenceEquals(targetOrId, t.target))) found.Add(t);
            return found;
        }

        internal static void Register(Tween t) { Hook(); tweens.Add(t); }
        internal static void Remove(Tween t) { tweens.Remove(t); }

        static void Hook()
        {
            if (hooked) return;
            hooked = true;
            FrameLoop.tick += Tick;
            FrameLoop.resetting += Clear;
        }

        static void Tick()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.owner != null) continue;
                if (t.TargetDestroyed()) { t.DoKill(false); continue; }
                t.Update(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                if (t.killPending && t.active) t.DoKill(false);
            }
        }

        // Drops every tween without callbacks (between tests).
        static void Clear()
        {
            foreach (var t in tweens) { t.active = false; t.playing = false; }
            tweens.Clear();
            FrameLoop.tick -= Tick;
            FrameLoop.resetting -= Clear;
            hooked = false;
        }
    }
}
