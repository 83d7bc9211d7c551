// Stand-in for Unity's Object (no engine here): identity, Unity-style null for destroyed objects,
// Destroy (end of frame) / DestroyImmediate, DontDestroyOnLoad, Instantiate (deep clone), FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050 // [Serializable]/[NonSerialized] flags mirror Unity's serializer rules here

namespace UnityEngine
{
    public partial class Object
    {
        static int s_nextId;
        internal int m_id;
        internal bool m_destroyed;
        internal string m_name = "";

        /// <summary>
        /// IDs count up from 1 for every object made, including at run time, where Unity gives
        /// objects created at run time negative IDs.
        /// </summary>
        public Object() { m_id = ++s_nextId; }

        public string name
        {
            get { var c = this as Component; return c != null && (object)c.m_go != null ? c.m_go.m_name : m_name; }
            set { var c = this as Component; if (c != null && (object)c.m_go != null) c.m_go.m_name = value; else m_name = value; }
        }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return m_id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && !this; }
        public override int GetHashCode() { return m_id; }

        static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        // ---- destruction ----
        internal static readonly List<Object> s_pendingDestroy = new List<Object>();
        internal static readonly List<KeyValuePair<Object, float>> s_timedDestroy = new List<KeyValuePair<Object, float>>();

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0) s_timedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            else if (!s_pendingDestroy.Exists(x => ReferenceEquals(x, obj))) s_pendingDestroy.Add(obj);
        }
        public static void DestroyImmediate(Object obj) { DestroyNow(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) GameObject.DestroyTree(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c) c.DestroyComponent();
            else obj.m_destroyed = true;
        }

        // Runs the queued destroys (called by the frame loop at the end of a frame).
        internal static void FlushDestroys()
        {
            for (int i = s_timedDestroy.Count - 1; i >= 0; i--)
                if (s_timedDestroy[i].Value <= Time.time) { Destroy(s_timedDestroy[i].Key); s_timedDestroy.RemoveAt(i); }
            while (s_pendingDestroy.Count > 0)
            {
                var o = s_pendingDestroy[0];
                s_pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
            // For a child GameObject, or a component on one, the root is marked instead, where
            // Unity applies this only to root GameObjects and their components and warns
            // otherwise.
            if (go != null) go.transform.root.gameObject.m_dontDestroy = true;
        }

        // ---- find ----
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var res = new List<Object>();
            foreach (var go in GameObject.s_all.ToArray())
            {
                if (go.m_destroyed || go.m_isAsset || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) res.Add(go);
                foreach (var c in go.m_components) if (type.IsInstanceOfType(c)) res.Add(c);
            }
            return res.ToArray();
        }

        // ---- instantiate ----
        public static Object Instantiate(Object original) { return Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, false, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

        static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // Objects that are neither GameObjects nor components get a shallow
                // MemberwiseClone, so arrays, lists and other reference fields are shared with the
                // original, where Unity copies their serialized data.
                var copy = (Object)original.MemberwiseClone();
                copy.m_id = ++s_nextId;
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(srcGo, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, sc.GetType(), map, 0);
            root.m_name = srcGo.m_name + "(Clone)";
            Transform st = srcGo.transform, rt = root.transform;
            if (parent != null)
            {
                rt.SetParentRaw(parent);
                if (worldSpace) { rt.position = st.position; rt.rotation = st.rotation; }
            }
            else { rt.localPosition = st.position; rt.localRotation = st.rotation; }
            if (pos.HasValue) rt.position = pos.Value;
            if (rot.HasValue) rt.rotation = rot.Value;
            GameObject.SetAssetTree(root, parent != null && parent.gameObject.m_isAsset);
            GameObject.RefreshLive(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.m_name, true);
            go.m_activeSelf = src.m_activeSelf; go.m_tag = src.m_tag; go.m_layer = src.m_layer; go.hideFlags = src.hideFlags;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform s = src.transform, d = go.transform;
            d.m_localPosition = s.m_localPosition; d.m_localRotation = s.m_localRotation; d.m_localScale = s.m_localScale;
            foreach (var c in src.m_components)
            {
                if (c is Transform) continue;
                var nc = GameObject.CreateComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)nc).m_enabled = b.m_enabled;
                go.AttachComponent(nc);
                map[c] = nc;
            }
            foreach (var ch in s.m_children)
            {
                var cg = CloneTree(ch.gameObject, map);
                cg.transform.SetParentRaw(d);
            }
            return go;
        }

        // Game types copy what Unity would serialize (public or [SerializeField] fields of serializable
        // types); the stand-ins' own types copy every field. Core bookkeeping fields are never copied.
        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
                bool stub = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || (!stub && !UnitySerialized(f))) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
                }
            }
        }

        static bool UnitySerialized(FieldInfo f)
        {
            if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
            if (!f.IsPublic && !f.CustomAttributes.Any(a => a.AttributeType.Name.StartsWith("SerializeField"))) return false;
            return SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            // Any value type counts here, and a list or array may nest inside another; Unity needs
            // [Serializable] on custom structs and skips nested containers such as List<List<T>>,
            // so the stub copies fields that Unity would leave at their defaults.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            return PlainSerializableClass(t);
        }

        static bool PlainSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a && t.GetArrayRank() == 1)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CloneValue(e, map, depth + 1));
                return nl;
            }
            // Unity's serializer nests up to ten levels; here a plain class is copied only while
            // depth is below 7, and deeper ones, like every other reference type not handled
            // above, are shared with the source.
            if (depth < 7 && PlainSerializableClass(t))
            {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, t, map, depth + 1);
                return n;
            }
            return v;
        }
    }

    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
        DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
    }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum Space { World = 0, Self = 1 }
}
