// Stand-in for Unity's GameObject, Component and Behaviour (no engine here): component lists,
// activation with Awake/OnEnable/OnDisable, tags, Find, SendMessage by reflection, prefab assets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class GameObject : Object
    {
        internal static readonly List<GameObject> s_all = new List<GameObject>();
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true, m_isAsset, m_live, m_dontDestroy, m_dying;
        internal string m_tag = "Untagged";
        internal int m_layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            m_name = name ?? "";
            m_isAsset = asset;
            m_transform = new Transform();
            AttachComponent(m_transform);
            s_all.Add(this);
            m_live = !asset;
        }

        // Stand-in only: an asset (prefab) object: not in the scene, no lifecycle calls, not found by Find.
        public static GameObject CreatePrefab(string name) { return new GameObject(name, true); }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_transform; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; (object)t != null; t = t.m_parent) if (!t.m_go.m_activeSelf) return false;
                return true;
            }
        }
        public void SetActive(bool value)
        {
            // A destroyed object ignores SetActive here; Unity throws MissingReferenceException
            // when a destroyed object is used.
            if (m_activeSelf == value || m_destroyed) return;
            m_activeSelf = value;
            RefreshLive(this);
        }
        /// <summary>
        /// Any string is kept as a tag here; Unity raises an error when the tag is not defined in
        /// the Tag Manager.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value; } }
        /// <summary>
        /// Any number is kept as the layer here; Unity accepts only layers 0 to 31 and logs an
        /// error otherwise.
        /// </summary>
        public int layer { get { return m_layer; } set { m_layer = value; } }

        // ---- lifecycle plumbing ----
        internal static void RefreshLive(GameObject go)
        {
            if (go.m_destroyed) return;
            bool now = !go.m_isAsset && go.activeInHierarchy;
            if (now != go.m_live)
            {
                go.m_live = now;
                foreach (var c in go.m_components.ToArray())
                {
                    if (go.m_live != now || go.m_destroyed) break;
                    if (c is MonoBehaviour mb && !mb.m_destroyed) { if (now) mb.Activate(); else mb.Deactivate(true); }
                }
            }
            foreach (var ch in go.m_transform.m_children.ToArray()) RefreshLive(ch.m_go);
        }

        internal static void SetAssetTree(GameObject go, bool asset)
        {
            go.m_isAsset = asset;
            foreach (var ch in go.m_transform.m_children) SetAssetTree(ch.m_go, asset);
        }

        internal static void DestroyTree(GameObject go)
        {
            if (go.m_destroyed || go.m_dying) return;
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (var g in all) g.m_dying = true;
            foreach (var g in all)
                foreach (var c in g.m_components.ToArray())
                    if (c is MonoBehaviour mb) mb.Deactivate(true);
            foreach (var g in all)
                foreach (var c in g.m_components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_awoken) { mb.m_awoken = false; mb.Call(Lifecycle.Of(mb).OnDestroy); }
            if ((object)go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.RemoveRef(go.m_transform);
            go.m_transform.m_parent = null;
            foreach (var g in all)
            {
                g.m_destroyed = true; g.m_live = false;
                foreach (var c in g.m_components)
                {
                    c.m_destroyed = true;
                    if (c is MonoBehaviour mb) { MonoBehaviour.s_behaviours.RemoveRef(mb); mb.CancelAll(); }
                }
                s_all.RemoveRef(g);
            }
        }
        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var ch in go.m_transform.m_children) Collect(ch.m_go, list);
        }

        internal static Component CreateComponent(Type t)
        {
            try { return (Component)Activator.CreateInstance(t, true); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
        }
        internal void AttachComponent(Component c)
        {
            c.m_go = this;
            m_components.Add(c);
            if (c is MonoBehaviour mb) MonoBehaviour.s_behaviours.Add(mb);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_transform;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: cannot add " + type); return null; }
            for (Type t = type; t != null; t = t.BaseType)
                foreach (var a in t.GetCustomAttributesData())
                    if (a.AttributeType.Name.StartsWith("RequireComponent"))
                        foreach (var arg in a.ConstructorArguments)
                            if (arg.Value is Type rt && rt != type && !rt.IsAbstract && GetComponent(rt) == null) AddComponent(rt);
            var c = CreateComponent(type);
            AttachComponent(c);
            if (m_live && c is MonoBehaviour mb) mb.Activate();
            return c;
        }

        public T GetComponent<T>() { foreach (var c in m_components) if (c is T t) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (var c in m_components) if (type.IsInstanceOfType(c)) return c; return null; }
        public Component GetComponent(string type)
        {
            foreach (var c in m_components) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            return null;
        }
        public T[] GetComponents<T>() { return m_components.OfType<T>().ToArray(); }

        IEnumerable<Component> InChildren(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in m_components.ToArray()) yield return c;
            foreach (var ch in m_transform.m_children.ToArray())
                foreach (var c in ch.m_go.InChildren(includeInactive)) yield return c;
        }
        IEnumerable<Component> InParent(bool includeInactive)
        {
            for (Transform t = m_transform; (object)t != null; t = t.m_parent)
                if (includeInactive || t.m_go.activeInHierarchy)
                    foreach (var c in t.m_go.m_components.ToArray()) yield return c;
        }
        public T GetComponentInChildren<T>() { return InChildren(false).OfType<T>().FirstOrDefault(); }
        public Component GetComponentInChildren(Type type) { return InChildren(false).FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponentsInChildren<T>() { return InChildren(false).OfType<T>().ToArray(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return InChildren(includeInactive).OfType<T>().ToArray(); }
        public T GetComponentInParent<T>() { return InParent(false).OfType<T>().FirstOrDefault(); }

        // ---- find ----
        static IEnumerable<GameObject> Live() { return s_all.ToArray().Where(g => !g.m_destroyed && !g.m_isAsset && g.activeInHierarchy); }
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var g in Live())
            {
                if (g.m_name != parts[0] || (rooted && (object)g.m_transform.m_parent != null)) continue;
                if (parts.Length == 1) return g;
                var t = g.m_transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                if (t != null && t.m_go.activeInHierarchy) return t.m_go;
            }
            return null;
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Broadcast(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        bool Broadcast(string methodName, object value)
        {
            bool any = Deliver(methodName, value);
            foreach (var ch in m_transform.m_children.ToArray()) any |= ch.m_go.Broadcast(methodName, value);
            return any;
        }
        bool Deliver(string methodName, object value)
        {
            if (m_destroyed || !activeInHierarchy) return false;
            bool any = false;
            foreach (var c in m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
                var m = Lifecycle.FindMessage(mb.GetType(), methodName, value);
                if (m == null) continue;
                any = true;
                var ps = m.GetParameters();
                object arg = value;
                if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
                mb.Call(m, ps.Length == 0 ? null : new[] { arg });
            }
            return any;
        }
    }

    public partial class Component : Object
    {
        internal GameObject m_go;
        public GameObject gameObject { get { return m_go; } }
        public Transform transform { get { return m_go == null ? null : m_go.m_transform; } }

        internal virtual void DestroyComponent()
        {
            m_destroyed = true;
            if ((object)m_go != null) m_go.m_components.RemoveRef(this);
        }

        public T GetComponent<T>() { return m_go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_go.GetComponent(type); }
        public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_go.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { m_go.SendMessage(methodName); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_go.SendMessage(methodName, options); }
        public void BroadcastMessage(string methodName) { m_go.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_go.BroadcastMessage(methodName, options); }
    }

    public partial class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                var mb = this as MonoBehaviour;
                if (mb == null || m_destroyed || (object)m_go == null || !m_go.m_live) return;
                if (value) mb.Activate(); else mb.Deactivate(false);
            }
        }
    }

    internal static class ListExtensions
    {
        // Removes by reference: Unity-style == treats every destroyed object as equal to null.
        public static void RemoveRef<T>(this List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }
    }
}
