// Stand-in for Unity's Transform (no engine here): hierarchy and maths only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        internal Vector3 m_localPosition = Vector3.zero, m_localScale = Vector3.one;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; hasChanged = true; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = Quaternion.Normalize(value); hasChanged = true; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public bool hasChanged { get; set; }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var m = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
                return (object)m_parent == null ? m : m_parent.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 position
        {
            get { return (object)m_parent == null ? m_localPosition : m_parent.localToWorldMatrix.MultiplyPoint3x4(m_localPosition); }
            set { localPosition = (object)m_parent == null ? value : m_parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }
        public Quaternion rotation
        {
            get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        public Vector3 lossyScale { get { return (object)m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        // ---- hierarchy ----
        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while ((object)t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_children.Count) throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
            return m_children[index];
        }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == null) p = null;
            if (ReferenceEquals(p, m_parent)) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot parent " + name + " under its own child."); return; }
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x != 0 ? ws.x / ps.x : ws.x, ps.y != 0 ? ws.y / ps.y : ws.y, ps.z != 0 ? ws.z / ps.z : ws.z);
            }
            if ((object)p != null && p.m_go.m_isAsset != m_go.m_isAsset) GameObject.SetAssetTree(m_go, p.m_go.m_isAsset);
            GameObject.RefreshLive(m_go);
        }
        internal void SetParentRaw(Transform p)
        {
            if ((object)m_parent != null) m_parent.m_children.RemoveRef(this);
            m_parent = p;
            if ((object)p != null) p.m_children.Add(this);
            hasChanged = true;
        }

        public Transform Find(string name)
        {
            // A null name returns null in this stub, unlike Unity, which throws
            // ArgumentNullException.
            if (name == null) return null;
            Transform t = this;
            foreach (var part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.m_children.FirstOrDefault(c => c.m_go.m_name == part);
                if ((object)t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }
        public bool IsChildOf(Transform p)
        {
            if (p == null) return false;
            for (var t = this; (object)t != null; t = t.m_parent) if (ReferenceEquals(t, p)) return true;
            return false;
        }
        List<Transform> Siblings()
        {
            return (object)m_parent != null ? m_parent.m_children
                : GameObject.s_all.Where(g => (object)g.m_transform.m_parent == null && g.m_isAsset == m_go.m_isAsset).Select(g => g.m_transform).ToList();
        }
        public int GetSiblingIndex() { return Siblings().IndexOf(this); }
        /// <summary>
        /// The stub enumerates a copy of the child list taken when the loop starts, so children
        /// added or reparented during a foreach are not seen and none are skipped, unlike Unity,
        /// whose enumerator reads childCount and GetChild live on each step.
        /// </summary>
        public IEnumerator GetEnumerator() { return m_children.ToList().GetEnumerator(); }

        // ---- space conversions ----
        public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
        public void Rotate(Vector3 euler, Space relativeTo)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRotation = m_localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
    }
}
