// Stand-in for Unity's MonoBehaviour (no engine here): lifecycle methods found by reflection
// and coroutines, all driven by FrameLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal bool m_awoken, m_live, m_started;

        internal void Call(MethodInfo m, object[] args = null)
        {
            if (m == null) return;
            try { m.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal void Activate()
        {
            if (!m_awoken) { m_awoken = true; Call(Lifecycle.Of(this).Awake); }
            if (m_enabled && !m_live && !m_destroyed && m_go.m_live)
            {
                m_live = true;
                Call(Lifecycle.Of(this).OnEnable);
            }
        }

        internal void Deactivate(bool stopCoroutines)
        {
            if (m_live) { m_live = false; Call(Lifecycle.Of(this).OnDisable); }
            if (stopCoroutines) StopAllCoroutines();
        }

        internal void DoStart()
        {
            m_started = true;
            var m = Lifecycle.Of(this).Start;
            if (m == null) return;
            object r = null;
            try { r = m.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            if (r is IEnumerator e2) StartCoroutine(e2);
        }

        internal void CancelAll() { StopAllCoroutines(); }

        internal override void DestroyComponent()
        {
            if (m_destroyed) return;
            Deactivate(true);
            if (m_awoken) { m_awoken = false; Call(Lifecycle.Of(this).OnDestroy); }
            CancelAll();
            s_behaviours.RemoveRef(this);
            base.DestroyComponent();
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null || m_destroyed) return null;
            if ((object)m_go == null || !m_go.m_live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, null);
            Coroutine.s_running.Add(c);
            c.Advance();
            return c;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Lifecycle.FindMessage(GetType(), methodName, value);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object r;
            try { r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            var c = StartCoroutine(r as IEnumerator);
            if (c != null) c.m_method = methodName;
            return c;
        }
        public void StopAllCoroutines()
        {
            foreach (var c in Coroutine.s_running.ToArray()) if (c.m_owner == this) c.Stop();
        }
    }

    // Per-type cache of the lifecycle methods (any access level, inherited ones too).
    internal sealed class Lifecycle
    {
        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy,
            OnApplicationPause, OnApplicationFocus, OnApplicationQuit, OnLevelWasLoaded;
        static readonly Dictionary<Type, Lifecycle> s_cache = new Dictionary<Type, Lifecycle>();
        static readonly Dictionary<string, MethodInfo[]> s_methods = new Dictionary<string, MethodInfo[]>();

        public static Lifecycle Of(MonoBehaviour mb)
        {
            Type t = mb.GetType();
            if (s_cache.TryGetValue(t, out var l)) return l;
            l = new Lifecycle
            {
                Awake = FindMethod(t, "Awake", 0), OnEnable = FindMethod(t, "OnEnable", 0), Start = FindMethod(t, "Start", 0),
                Update = FindMethod(t, "Update", 0), LateUpdate = FindMethod(t, "LateUpdate", 0), FixedUpdate = FindMethod(t, "FixedUpdate", 0),
                OnDisable = FindMethod(t, "OnDisable", 0), OnDestroy = FindMethod(t, "OnDestroy", 0),
                OnApplicationPause = FindMethod(t, "OnApplicationPause", 1), OnApplicationFocus = FindMethod(t, "OnApplicationFocus", 1),
                OnApplicationQuit = FindMethod(t, "OnApplicationQuit", 0), OnLevelWasLoaded = FindMethod(t, "OnLevelWasLoaded", 1)
            };
            s_cache[t] = l;
            return l;
        }

        // All methods of that name with at most one parameter, most derived first.
        static MethodInfo[] Candidates(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + "|" + name;
            if (s_methods.TryGetValue(key, out var r)) return r;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
            return s_methods[key] = list.ToArray();
        }

        public static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            foreach (var m in Candidates(type, name)) if (m.GetParameters().Length == paramCount) return m;
            return null;
        }

        // SendMessage / StartCoroutine(string): prefer the overload that fits the value.
        public static MethodInfo FindMessage(Type type, string name, object value)
        {
            var c = Candidates(type, name);
            if (value != null)
                foreach (var m in c) { var p = m.GetParameters(); if (p.Length == 1 && p[0].ParameterType.IsInstanceOfType(value)) return m; }
            foreach (var m in c) if (m.GetParameters().Length == 0) return m;
            return c.Length > 0 ? c[0] : null;
        }
    }
}
