// Stand-in for Unity's MonoBehaviour (engine API): life-cycle flags, coroutines, Invoke, and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started, m_enableCalled;

        internal void OnEnabledChanged()
        {
            if (m_destroyed || m_go == null || !m_awoken || !m_go.activeInHierarchy || Lifecycle.Suspended) return;
            if (m_enabled && !m_enableCalled) { m_enableCalled = true; Lifecycle.Call(this, "OnEnable"); }
            else if (!m_enabled && m_enableCalled) { m_enableCalled = false; Lifecycle.Call(this, "OnDisable"); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (m_go == null || !m_go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!"); return null; }
            return Coroutine.Start(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Lifecycle.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
            if (r == null) return null;
            if (m_go == null || !m_go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!"); return null; }
            return Coroutine.Start(this, r, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in EngineLoop.s_coroutines) if (c.owner == this && c.routine == routine) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in EngineLoop.s_coroutines) if (c.owner == this && c.methodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in EngineLoop.s_coroutines) if (c.owner == this) c.Stop(); }

        public void Invoke(string methodName, float time) => EngineLoop.s_invokes.Add(new EngineLoop.InvokeEntry { owner = this, method = methodName, due = Time.time + time, repeat = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.s_invokes.Add(new EngineLoop.InvokeEntry { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        public void CancelInvoke() => EngineLoop.s_invokes.RemoveAll(e => e.owner == this);
        public void CancelInvoke(string methodName) => EngineLoop.s_invokes.RemoveAll(e => e.owner == this && e.method == methodName);
        public bool IsInvoking() => EngineLoop.s_invokes.Exists(e => e.owner == this);
        public bool IsInvoking(string methodName) => EngineLoop.s_invokes.Exists(e => e.owner == this && e.method == methodName);
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float m_seconds; public WaitForSeconds(float seconds) { m_seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        public bool isDone => m_done;
        /// <summary>
        /// While loading, progress stays at a fixed 0, or at 0.9 when scene activation is held
        /// back, instead of rising during the load as in Unity.
        /// </summary>
        public float progress => m_done ? 1f : allowSceneActivation ? 0f : 0.9f;
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        object m_wait;          // what the routine last yielded
        float m_until;          // for WaitForSeconds
        int m_frame;            // frame of the last step

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            EngineLoop.s_coroutines.Add(c);
            c.Step();
            return c;
        }
        internal void Stop() { done = true; }

        // phase: 0 = after Update, 1 = end of frame, 2 = fixed update
        internal void Tick(int phase)
        {
            if (done) return;
            if (Object.IsNull(owner) || !owner.m_go.activeInHierarchy) { done = true; return; }
            bool ready;
            switch (m_wait)
            {
                case WaitForEndOfFrame _: ready = phase == 1 && true; break;
                case WaitForFixedUpdate _: ready = phase == 2 && m_frame < Time.frameCount; break;
                default:
                    if (phase != 0) return;
                    switch (m_wait)
                    {
                        case WaitForSeconds _: ready = Time.time >= m_until && m_frame < Time.frameCount; break;
                        case Coroutine c: ready = c.done; break;
                        case AsyncOperation a: ready = a.isDone; break;
                        case CustomYieldInstruction y: ready = !y.keepWaiting; break;
                        default: ready = m_frame < Time.frameCount; break;
                    }
                    break;
            }
            if (ready) Step();
        }

        void Step()
        {
            m_frame = Time.frameCount;
            m_wait = null;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { EngineLoop.ReportException(e); more = false; }
            if (!more) { done = true; return; }
            var cur = routine.Current;
            if (cur is IEnumerator e2 && !(cur is CustomYieldInstruction)) cur = Start(owner, e2, null);
            if (cur is WaitForSeconds w) m_until = Time.time + w.m_seconds;
            m_wait = cur;
        }
    }
}
