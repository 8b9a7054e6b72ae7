// Stand-in for Unity's script attributes (engine API) and UnityEngine.Events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
    [AttributeUsage(AttributeTargets.Field, Inherited = true)] public abstract class PropertyAttribute : Attribute { public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => m_calls.Remove(call);
        public void RemoveAllListeners() => m_calls.Clear();
        // Calls wired in the scene/prefab: a target object and a method taking T0 or nothing.
        [Serializable] public class PersistentCall { public Object m_Target; public string m_MethodName; }
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        public int GetPersistentEventCount() => m_PersistentCalls.Count;
        public void Invoke(T0 arg0)
        {
            foreach (var p in m_PersistentCalls.ToArray())
            {
                var targets = p.m_Target is GameObject go ? go.GetComponents<Component>() : new Object[] { p.m_Target };
                foreach (var t in targets)
                {
                    if (t == null) continue;
                    var m = t.GetType().GetMethod(p.m_MethodName, new[] { typeof(T0) });
                    if (m != null) { m.Invoke(t, new object[] { arg0 }); break; }
                    m = t.GetType().GetMethod(p.m_MethodName, Type.EmptyTypes);
                    if (m != null) { m.Invoke(t, null); break; }
                }
            }
            foreach (var c in m_calls.ToArray()) c(arg0);
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; } public string oldName { get; } }
}
