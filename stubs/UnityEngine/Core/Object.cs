// Stand-in for Unity's object model (engine API): Object, Component, Behaviour, ScriptableObject, TextAsset and small enums.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

    public class Object
    {
        static int s_nextId;
        internal int m_id = ++s_nextId;
        internal static int NextId() => ++s_nextId;
        internal bool m_destroyed, m_destroyQueued;
        string m_name = "";
        public virtual string name { get => m_name; set => m_name = value ?? ""; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => m_id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => m_id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        internal static bool IsNull(Object o) => o is null || o.m_destroyed;
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineLoop.QueueDestroy(obj, t); }
        public static void DestroyObject(Object obj) => Destroy(obj, 0f);
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (!IsNull(obj)) EngineLoop.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else go.m_dontDestroy = true;
        }

        public static Object Instantiate(Object original) => StandIn.Serializer.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => StandIn.Serializer.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => StandIn.Serializer.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

        public static Object FindObjectOfType(Type type) { foreach (var o in EngineLoop.FindObjects(type)) return o; return null; }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type) => new List<Object>(EngineLoop.FindObjects(type)).ToArray();
        public static T[] FindObjectsOfType<T>() where T : Object { var l = new List<T>(); foreach (var o in EngineLoop.FindObjects(typeof(T))) l.Add((T)o); return l.ToArray(); }
    }

    public class Component : Object
    {
        internal GameObject m_go;
        public GameObject gameObject => m_go;
        public Transform transform => m_go?.transform;
        public override string name { get => m_go != null ? m_go.name : base.name; set { if (m_go != null) m_go.name = value; else base.name = value; } }
        public string tag { get => m_go.tag; set => m_go.tag = value; }
        public bool CompareTag(string tag) => m_go.CompareTag(tag);
        public T GetComponent<T>() => m_go.GetComponent<T>();
        public T[] GetComponents<T>() => m_go.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();
        public void SendMessage(string methodName) => m_go.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set { if (m_enabled == value) return; m_enabled = value; (this as MonoBehaviour)?.OnEnabledChanged(); }
        }
        public bool isActiveAndEnabled => m_enabled && m_go != null && m_go.activeInHierarchy;
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { var so = (ScriptableObject)Activator.CreateInstance(type, true); Lifecycle.Call(so, "Awake"); Lifecycle.Call(so, "OnEnable"); return so; }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class TextAsset : Object
    {
        internal byte[] m_bytes = Array.Empty<byte>();
        internal string m_text;
        public TextAsset() { }
        public string text => m_text ??= System.Text.Encoding.UTF8.GetString(m_bytes);
        public byte[] bytes => m_bytes;
        public override string ToString() => text;
    }
}
