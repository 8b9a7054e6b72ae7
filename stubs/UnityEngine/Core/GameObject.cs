// Stand-in for Unity's GameObject (engine API): components, activity, lookup by name/path/tag, SendMessage.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true, m_inScene, m_dontDestroy;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) { this.name = name; Lifecycle.InitGameObject(this); }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here, and null or empty becomes "Untagged", whereas Unity throws
        /// when the tag is not defined in the project's tag list.
        /// </summary>
        public string tag { get => m_tag; set => m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        public bool CompareTag(string tag) => m_tag == tag;
        public bool isStatic { get; set; }
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy
        {
            get { if (!m_inScene) return false; for (var t = m_transform; t != null; t = t.m_parent) if (!t.m_go.m_activeSelf) return false; return true; }
        }
        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            bool now = activeInHierarchy;
            if (was != now) { if (now) Lifecycle.Activate(this); else Lifecycle.Deactivate(this); }
        }

        // components
        public Component AddComponent(Type componentType) => Lifecycle.AddComponent(this, componentType);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) { foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c; return null; }
        public T GetComponent<T>() { var c = GetComponent(typeof(T)); return c == null ? default : (T)(object)c; }
        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); foreach (var c in m_components) if (!c.m_destroyed && c is T t) results.Add(t); }

        IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            foreach (var t in m_transform.AllDescendants(includeInactive))
                foreach (var c in t.m_go.m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
        }
        public Component GetComponentInChildren(Type type, bool includeInactive) { foreach (var c in InChildren(type, includeInactive)) return c; return null; }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { var c = GetComponentInChildren(typeof(T), includeInactive); return c == null ? default : (T)(object)c; }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); foreach (var c in InChildren(typeof(T), includeInactive)) results.Add((T)(object)c); }

        /// <summary>
        /// Every ancestor is searched whatever its activity, whereas Unity's overload without
        /// includeInactive skips components on inactive objects.
        /// </summary>
        public Component GetComponentInParent(Type type) { for (var t = m_transform; t != null; t = t.m_parent) { var c = t.m_go.GetComponent(type); if (c != null) return c; } return null; }
        public T GetComponentInParent<T>() { var c = GetComponentInParent(typeof(T)); return c == null ? default : (T)(object)c; }

        // messages
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool got = activeInHierarchy && Lifecycle.Send(this, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // lookup
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') < 0) { foreach (var go in EngineLoop.SceneObjects()) if (go.name == name && go.activeInHierarchy) return go; return null; }
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/');
            int i = parts.IndexOf('/');
            string first = i < 0 ? parts : parts.Substring(0, i), rest = i < 0 ? null : parts.Substring(i + 1);
            foreach (var go in EngineLoop.SceneObjects())
            {
                if (go.name != first || (rooted && go.m_transform.m_parent != null) || !go.activeInHierarchy) continue;
                var t = rest == null ? go.m_transform : Active(go.m_transform, rest.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries), 0);
                if (t != null) return t.m_go;
            }
            return null;
        }
        // The first path below t whose objects are all active (an inactive one of the same name is passed over).
        static Transform Active(Transform t, string[] parts, int i)
        {
            if (i == parts.Length) return t;
            foreach (var c in t.m_children)
                if (c.m_go.name == parts[i] && !c.m_destroyed && c.m_go.m_activeSelf && Active(c, parts, i + 1) is Transform f) return f;
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) { foreach (var go in EngineLoop.SceneObjects()) if (go.m_tag == tag && go.activeInHierarchy) return go; return null; }
        public static GameObject[] FindGameObjectsWithTag(string tag) { var l = new List<GameObject>(); foreach (var go in EngineLoop.SceneObjects()) if (go.m_tag == tag && go.activeInHierarchy) l.Add(go); return l.ToArray(); }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Only a sphere or capsule gets its own collider and every other shape gets a
            // BoxCollider, whereas Unity gives a cylinder a CapsuleCollider and a plane or quad a
            // MeshCollider; a component type that cannot be found is skipped.
            foreach (var n in new[] { "MeshFilter", "MeshRenderer", type == PrimitiveType.Sphere ? "SphereCollider" : type == PrimitiveType.Capsule ? "CapsuleCollider" : "BoxCollider" })
            { var t = Lifecycle.FindType("UnityEngine." + n, false); if (t != null) go.AddComponent(t); }
            return go;
        }
    }
}
