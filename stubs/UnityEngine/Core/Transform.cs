// Stand-in for Unity's Transform (engine API): parent/children hierarchy with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_pos, m_scale = Vector3.one;
        Quaternion m_rot = Quaternion.identity;

        public Vector3 localPosition { get => m_pos; set { m_pos = value; hasChanged = true; } }
        public Quaternion localRotation { get => m_rot; set { m_rot = value; hasChanged = true; } }
        public Vector3 localScale { get => m_scale; set { m_scale = value; hasChanged = true; } }
        /// <summary>
        /// hasChanged is set only by the local setters and the world setters that go through them,
        /// so moving a parent does not flag its children, unlike Unity, which flags every transform
        /// whose matrix changes.
        /// </summary>
        public bool hasChanged { get; set; }
        public Vector3 position { get => m_parent == null ? m_pos : m_parent.TransformPoint(m_pos); set => localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        public Quaternion rotation { get => m_parent == null ? m_rot : m_parent.rotation * m_rot; set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        public Vector3 lossyScale { get { var s = m_scale; if (m_parent != null) { var p = m_parent.lossyScale; s = new Vector3(s.x * p.x, s.y * p.y, s.z * p.z); } return s; } }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => m_rot.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        public Vector3 TransformPoint(Vector3 p) { var v = m_pos + m_rot * Mul(m_scale, p); return m_parent == null ? v : m_parent.TransformPoint(v); }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p) { if (m_parent != null) p = m_parent.InverseTransformPoint(p); return Div(Quaternion.Inverse(m_rot) * (p - m_pos), m_scale); }
        public Vector3 InverseTransformVector(Vector3 v) { if (m_parent != null) v = m_parent.InverseTransformVector(v); return Div(Quaternion.Inverse(m_rot) * v, m_scale); }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(Vector3 t, Space relativeTo) => position += relativeTo == Space.World ? t : TransformDirection(t);
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_rot * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { var d = worldPosition - position; if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, worldUp); }

        // hierarchy
        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            if (ReferenceEquals(p, m_parent)) return;
            Vector3 wp = default, ws = default; Quaternion wr = default;
            if (worldPositionStays) { wp = position; wr = rotation; ws = lossyScale; }
            bool was = m_go.activeInHierarchy;
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
            if (p != null && p.m_go.m_inScene != m_go.m_inScene) Lifecycle.SetInScene(this, p.m_go.m_inScene);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                if (p != null) localScale = Div(ws, p.lossyScale); else localScale = ws;
            }
            bool now = m_go.activeInHierarchy;
            if (was != now) { if (now) Lifecycle.Activate(m_go); else Lifecycle.Deactivate(m_go); }
        }
        public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount => m_children.Count;
        public int GetChildCount() => m_children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException reporting that the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => m_children[index];
        public Transform Find(string name)
        {
            if (name == null) return null;
            var t = this;
            foreach (var part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                foreach (var c in t.m_children) if (c.m_go.name == part && !c.m_destroyed) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);
        public int GetSiblingIndex() => m_parent == null ? EngineLoop.RootIndex(this) : m_parent.m_children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place in this stub, because the call returns at once when
            // there is no parent, unlike Unity, which reorders root objects among the scene's
            // roots.
            if (m_parent == null) return;
            var l = m_parent.m_children; l.Remove(this);
            l.Insert(System.Math.Max(0, System.Math.Min(index, l.Count)), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

        // depth-first self then descendants; without includeInactive, inactive objects and their subtrees are skipped
        internal IEnumerable<Transform> AllDescendants(bool includeInactive)
        {
            if (!includeInactive && !m_go.activeInHierarchy) yield break;
            var stack = new Stack<Transform>(); stack.Push(this);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (t.m_destroyed) continue;
                yield return t;
                for (int i = t.m_children.Count - 1; i >= 0; i--) { var c = t.m_children[i]; if (includeInactive || c.m_go.m_activeSelf) stack.Push(c); }
            }
        }
    }
}
