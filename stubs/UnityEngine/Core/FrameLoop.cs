// Stand-in for Unity's player loop (no engine here): FrameLoop steps frames with a fixed time step
// (Start, FixedUpdate, Update, coroutines, tick hooks, LateUpdate, end of frame, destroys,
// level loads); also Time, Coroutine, the yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class FrameLoop
    {
        /// <summary>
        /// Every frame lasts this fixed number of seconds, unlike Unity, where frame time follows
        /// the real time the frame took.
        /// </summary>
        public static float step = 1f / 30f;
        public static event Action tick;
        public static event Action resetting;
        static float s_fixedAccum;

        public static void Step()
        {
            float dt = step * Time.timeScale;
            Time.frameCount++;
            Time.unscaledDeltaTime = step;
            Time.unscaledTime += step;
            // This advances by the frame step, not by wall-clock time as in Unity.
            Time.realtimeSinceStartup += step;
            Time.m_deltaTime = dt;
            // This is set to the frame's delta with no smoothing; Unity gives a smoothed average
            // of recent deltas.
            Time.smoothDeltaTime = dt;
            Time.time += dt;
            Time.timeSinceLevelLoad += dt;

            foreach (var mb in Live()) if (!mb.m_started) mb.DoStart();

            s_fixedAccum += dt;
            // At most ten fixed steps run per frame, and the rest stays in the accumulator; Unity
            // bounds catch-up with Time.maximumDeltaTime instead.
            for (int n = 0; Time.fixedDeltaTime > 0 && s_fixedAccum >= Time.fixedDeltaTime && n < 10; n++)
            {
                s_fixedAccum -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.s_inFixed = true;
                Coroutine.s_fixedCount++;
                foreach (var mb in Live()) if (mb.m_started) mb.Call(Lifecycle.Of(mb).FixedUpdate);
                Coroutine.Resume(Coroutine.Phase.Fixed);
                Time.s_inFixed = false;
            }

            foreach (var mb in Live())
            {
                if (!mb.m_started) { mb.DoStart(); if (!mb.m_live) continue; }
                mb.Call(Lifecycle.Of(mb).Update);
            }
            Coroutine.Resume(Coroutine.Phase.Update);
            var t = tick;
            if (t != null)
                foreach (Action a in t.GetInvocationList())
                {
                    try { a(); } catch (Exception e) { Debug.LogException(e); }
                }
            foreach (var mb in Live()) if (mb.m_started) mb.Call(Lifecycle.Of(mb).LateUpdate);
            Coroutine.Resume(Coroutine.Phase.EndOfFrame);
            Object.FlushDestroys();
            Application.ProcessLoads();
            Coroutine.s_running.RemoveAll(c => c.m_done);
        }

        // Behaviours enabled and active now, in creation order; each is re-checked before its call.
        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (var mb in MonoBehaviour.s_behaviours.ToArray())
                if (mb.m_live && !mb.m_destroyed) yield return mb;
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / step - 1e-4);
            for (int i = 0; i < frames; i++) Step();
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            if (done()) return true;
            int frames = Math.Max(1, (int)Math.Ceiling(maxSeconds / step));
            for (int i = 0; i < frames; i++)
            {
                Step();
                if (done()) return true;
            }
            return false;
        }

        public static void Pause(bool paused)
        {
            foreach (var mb in Live()) mb.Call(Lifecycle.Of(mb).OnApplicationPause, new object[] { paused });
            foreach (var mb in Live()) mb.Call(Lifecycle.Of(mb).OnApplicationFocus, new object[] { !paused });
        }

        public static void Quit()
        {
            foreach (var mb in Live()) mb.Call(Lifecycle.Of(mb).OnApplicationQuit);
        }

        internal static void SendLevelLoaded(int index)
        {
            foreach (var mb in Live()) mb.Call(Lifecycle.Of(mb).OnLevelWasLoaded, new object[] { index });
        }

        public static void Reset()
        {
            for (int i = 0; i < 3 && GameObject.s_all.Count > 0; i++)
                foreach (var go in GameObject.s_all.ToArray())
                    if ((object)go.m_transform.m_parent == null || go.m_transform.m_parent.m_destroyed) Object.DestroyNow(go);
            var r = resetting;
            if (r != null)
                foreach (Action a in r.GetInvocationList())
                {
                    try { a(); } catch (Exception e) { Debug.LogException(e); }
                }
            GameObject.s_all.Clear();
            MonoBehaviour.s_behaviours.Clear();
            Coroutine.s_running.Clear();
            Object.s_pendingDestroy.Clear();
            Object.s_timedDestroy.Clear();
            s_fixedAccum = 0;
            Time.ResetAll();
            Application.ResetRecords();
            Resources.ResetAll();
            Random.seed = 12345;
        }
    }

    public static class Time
    {
        internal static float m_deltaTime;
        internal static bool s_inFixed;
        public static float time { get; internal set; }
        public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : m_deltaTime; } }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void ResetAll()
        {
            time = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = smoothDeltaTime = fixedTime = m_deltaTime = 0;
            frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; s_inFixed = false;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Update, Fixed, EndOfFrame }
        internal static readonly List<Coroutine> s_running = new List<Coroutine>();
        internal static int s_fixedCount;
        static Phase s_phase = Phase.Update;
        static bool s_resuming;

        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        internal string m_method;
        internal bool m_done;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        object m_wait;
        int m_readyFrame;
        float m_until;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string method)
        {
            m_owner = owner; m_root = root; m_method = method;
            m_stack.Push(root);
        }

        internal void Stop() { m_done = true; m_stack.Clear(); }

        internal void Advance()
        {
            while (!m_done && m_stack.Count > 0)
            {
                var top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_done) return;
                if (!more) { m_stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { m_stack.Push(nested); continue; }
                m_wait = y;
                int frame = Time.frameCount;
                bool late = s_resuming && s_phase == Phase.EndOfFrame;
                m_readyFrame = y is WaitForEndOfFrame ? (late ? frame + 1 : frame)
                    : y is WaitForFixedUpdate ? s_fixedCount + 1
                    : y is Coroutine || y is AsyncOperation ? frame : frame + 1;
                if (y is WaitForSeconds w) m_until = Time.time + w.m_Seconds;
                return;
            }
            m_done = true;
            if (s_resuming && s_phase == Phase.Update)
                foreach (var w in s_running.ToArray()) if (w.m_wait == this && !w.m_done) w.Advance();
        }

        bool Ready(Phase phase)
        {
            if (m_done) return false;
            var y = m_wait;
            // With no rendering, end-of-frame waits resume right after LateUpdate here; Unity
            // resumes them once the frame has been rendered.
            if (y is WaitForEndOfFrame) return phase == Phase.EndOfFrame && Time.frameCount >= m_readyFrame;
            if (y is WaitForFixedUpdate) return phase == Phase.Fixed && s_fixedCount >= m_readyFrame;
            if (phase != Phase.Update) return false;
            if (y is Coroutine c) return c.m_done;
            if (y is AsyncOperation a) return a.isDone;
            if (Time.frameCount < m_readyFrame) return false;
            return !(y is WaitForSeconds) || Time.time >= m_until;
        }

        internal static void Resume(Phase phase)
        {
            s_phase = phase; s_resuming = true;
            try { foreach (var c in s_running.ToArray()) if (c.Ready(phase)) c.Advance(); }
            finally { s_resuming = false; s_phase = Phase.Update; }
        }
    }
}
