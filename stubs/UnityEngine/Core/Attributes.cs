// Stand-in for Unity's script attributes (engine API) and UnityEngine.Events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Marker attributes here carry no engine behavior; only UnityEvent does work.
    /// </summary>
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Field, Inherited = true)] public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
        // Calls wired in the scene/prefab: a target object and a method taking T0 or nothing.
        [Serializable] public class PersistentCall { public Object m_Target; public string m_MethodName; }
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        public void Invoke(T0 arg0)
        {
            foreach (var p in m_PersistentCalls.ToArray())
            {
                // A GameObject target stands for its components: the first with a matching method
                // gets the call, trying a T0 parameter before none.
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
    // src only imports this namespace.
    public class FormerlySerializedAsAttribute : Attribute { }
}
