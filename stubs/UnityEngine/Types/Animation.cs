// Stand-in for the Unity engine's API: legacy Animation/AnimationState/AnimationClip and Animator as held state; playback time follows Time.time, nothing is posed;
// clip events are sent to the animated object when the playback time reaches them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum AnimatorControllerParameterType { Int = 3, Bool = 4, Trigger = 9 }

    public class Motion : Object { }

    [Serializable] public sealed class AnimationEvent { public float time; public string functionName = ""; }

    public sealed class AnimationClip : Motion
    {
        [SerializeField] float m_Length = 1f;
        [SerializeField] AnimationEvent[] m_Events = new AnimationEvent[0];
        public AnimationClip() { }
        public float length => m_Length;
        public AnimationEvent[] events => m_Events ?? new AnimationEvent[0];
        public WrapMode wrapMode { get; set; }
        /// <summary>
        /// Nothing is posed here, unlike Unity, which sets the object's animated properties to the
        /// clip's values at that time.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    public sealed class AnimationState
    {
        float m_time, m_stamp, m_speed = 1f, m_sent;
        bool m_enabled, m_fresh;
        internal Animation owner;
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float weight { get; set; } = 1f;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 0f;
        static float Now => Time.time;
        void Fold() { m_time = time; m_stamp = Now; }
        public float time { get => m_enabled ? m_time + (Now - m_stamp) * m_speed : m_time; set { m_time = m_sent = value; m_stamp = Now; m_fresh = true; } }
        public float normalizedTime { get => length > 0 ? time / length : 0f; set => time = value * length; }
        public float speed { get => m_speed; set { Fold(); m_speed = value; } }
        public float normalizedSpeed { get => length > 0 ? m_speed / length : 0f; set => speed = value * length; }
        public bool enabled { get => m_enabled; set { if (m_enabled == value) return; Fold(); m_enabled = value; } }
        internal WrapMode EffectiveWrap => wrapMode != WrapMode.Default ? wrapMode : owner != null && owner.wrapMode != WrapMode.Default ? owner.wrapMode : clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : WrapMode.Once;
        internal bool Running
        {
            get
            {
                if (!m_enabled) return false;
                var w = EffectiveWrap;
                if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
                float t = time;
                if (m_speed >= 0 ? t < length : t > 0) return true;
                enabled = false; m_time = 0f;
                return false;
            }
        }
        // Sends the clip events the time passed since the last call (one at the time it started from too), in the
        // direction of play, then stops a clip that is not looped at its end.
        internal bool Tick(GameObject go)
        {
            var w = EffectiveWrap;
            // For Loop and PingPong the time is not wrapped to the clip, so once it passes the
            // length no event lies between from and to again and events fire on the first pass
            // only, while Unity sends them again on each loop.
            float from = m_sent, to = w == WrapMode.Loop || w == WrapMode.PingPong ? time : Mathf.Clamp(time, 0f, length);
            bool fresh = m_fresh; m_sent = to; m_fresh = false;
            if (clip != null) foreach (var ev in clip.events)
                if ((fresh && ev.time == from || (m_speed >= 0 ? ev.time > from : ev.time < from)) && (m_speed >= 0 ? ev.time <= to : ev.time >= to))
                    go.SendMessage(ev.functionName, SendMessageOptions.DontRequireReceiver);
            return Running;
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] AnimationClip[] m_Animations;
        List<AnimationState> m_states;
        public WrapMode wrapMode { get; set; }
        public AnimationClip clip { get => m_Animation; set => m_Animation = value; }

        List<AnimationState> States
        {
            get
            {
                if (m_states != null)
                {
                    // a cloned Animation starts with fresh states of its own
                    for (int i = 0; i < m_states.Count; i++)
                        if (m_states[i].owner != this) m_states[i] = new AnimationState { name = m_states[i].name, clip = m_states[i].clip, owner = this, wrapMode = m_states[i].wrapMode };
                    return m_states;
                }
                m_states = new List<AnimationState>();
                if (m_Animations != null) foreach (var c in m_Animations) if (c != null) AddClip(c, c.name);
                if (m_Animation != null && Find(m_Animation.name) == null) AddClip(m_Animation, m_Animation.name);
                return m_states;
            }
        }
        AnimationState Find(string name) { foreach (var s in States) if (s.name == name) return s; return null; }
        public AnimationState this[string name] => Find(name);
        public IEnumerator GetEnumerator() => States.ToArray().GetEnumerator();

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) throw new NullReferenceException("AddClip: clip is null");
            var s = Find(newName);
            if (s == null) { s = new AnimationState { name = newName, owner = this }; States.Add(s); }
            s.clip = clip;
        }

        public bool isPlaying { get { foreach (var s in States) if (s.Running) return true; return false; } }
        public bool IsPlaying(string name) => Find(name)?.Running ?? false;

        public bool Play() => clip != null && Play(clip.name);
        public bool Play(string name) => Play(name, PlayMode.StopSameLayer);
        public bool Play(string name, PlayMode mode)
        {
            var st = Find(name);
            if (st == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
            foreach (var s in States) if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) { s.enabled = false; s.time = 0f; }
            if (!st.Running) st.time = st.speed < 0 ? st.length : 0f;
            st.enabled = true; st.weight = 1f;
            if (!s_playing.Contains(this)) s_playing.Add(this);
            return true;
        }
        // Each frame a playing state sends its clip's events to this object, and stops at the clip's end.
        static readonly List<Animation> s_playing = new List<Animation>();
        internal static void Tick()
        {
            foreach (var a in s_playing.ToArray())
            {
                bool on = false;
                if (!IsNull(a)) foreach (var s in a.States) if (s.enabled) on |= a.isActiveAndEnabled ? s.Tick(a.gameObject) : s.Running;
                if (!on) s_playing.Remove(a);
            }
        }
        public void Stop() { foreach (var s in States) { s.enabled = false; s.time = 0f; } }
        /// <summary>
        /// Sample does nothing here, while Unity poses the object with the current states at once.
        /// </summary>
        public void Sample() { }
    }

    public class RuntimeAnimatorController : Object
    {
        [SerializeField] AnimationClip[] m_AnimationClips = new AnimationClip[0];
        public RuntimeAnimatorController() { }
        public AnimationClip[] animationClips => m_AnimationClips ?? new AnimationClip[0];
    }

    public sealed class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash => Animator.StringToHash(name);
        public AnimatorControllerParameterType type { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal int m_full, m_short;
        internal float m_norm;
        public int fullPathHash => m_full;
        public int shortNameHash => m_short;
        public float normalizedTime => m_norm;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_full || h == m_short; }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // The controller's state graph is not available: a state is entered by Play/CrossFade, and a trigger
    // enters the state of the same name. Its time runs on Time.time; its length is the controller clip of
    // that name, else 1 second.
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, (string name, AnimatorControllerParameterType type, float value)> m_params = new Dictionary<int, (string, AnimatorControllerParameterType, float)>();
        string m_stateName = "";
        int m_stateHash, m_stateFull;
        float m_stateStart = float.NaN, m_stateNorm, m_offset, m_speed = 1f;
        [SerializeField] RuntimeAnimatorController m_Controller;
        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }
        public bool applyRootMotion { get; set; }
        public bool logWarnings { get; set; } = true;
        public float speed { get => m_speed; set { Fold(); m_speed = value; } }

        static readonly uint[] s_crc = BuildCrc();
        static uint[] BuildCrc() { var t = new uint[256]; for (uint i = 0; i < 256; i++) { uint c = i; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[i] = c; } return t; }
        public static int StringToHash(string name)
        {
            uint c = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? "")) c = s_crc[(c ^ b) & 0xFF] ^ (c >> 8);
            return (int)(c ^ 0xFFFFFFFFu);
        }

        float Now => Time.time + m_offset;
        float StateLength()
        {
            if (m_Controller != null) foreach (var c in m_Controller.animationClips) if (c != null && (c.name == m_stateName || StringToHash(c.name) == m_stateHash)) return c.length > 0 ? c.length : 1f;
            return 1f;
        }
        float Norm => float.IsNaN(m_stateStart) ? 0f : m_stateNorm + (Now - m_stateStart) * m_speed / StateLength();
        void Fold() { if (float.IsNaN(m_stateStart)) m_stateStart = Now; m_stateNorm = Norm; m_stateStart = Now; }
        // Clip events of the entered state are sent to this object (SendMessage) when the state's time reaches them.
        static readonly List<(Animator a, float due, string fn)> s_events = new List<(Animator, float, string)>();
        internal static void FireDueEvents()
        {
            foreach (var e in s_events.ToArray())
                if (IsNull(e.a)) s_events.Remove(e);
                else if (e.a.Now >= e.due) { s_events.Remove(e); if (e.a.isActiveAndEnabled) e.a.gameObject.SendMessage(e.fn, SendMessageOptions.DontRequireReceiver); }
        }
        void Enter(string name, int hash, float normalizedTime)
        {
            s_events.RemoveAll(e => e.a == this);
            if (m_Controller != null && name != null) foreach (var c in m_Controller.animationClips)
                if (c != null && c.name == name) foreach (var ev in c.events) s_events.Add((this, Now + (ev.time - (float.IsNaN(normalizedTime) || float.IsInfinity(normalizedTime) ? 0f : normalizedTime * StateLength())) / Math.Max(m_speed, 0.0001f), ev.functionName));
            m_stateName = name ?? "";
            m_stateHash = name != null ? StringToHash(name) : hash;
            m_stateFull = name != null ? StringToHash("Base Layer." + name) : hash;
            m_stateNorm = float.IsNegativeInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime;
            m_stateStart = Now;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (float.IsNaN(m_stateStart)) m_stateStart = Now;
            return new AnimatorStateInfo { m_full = m_stateFull, m_short = m_stateHash, m_norm = Norm };
        }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        /// <summary>
        /// The layer is ignored and the animator holds one state for all layers, and
        /// GetCurrentAnimatorStateInfo reports it for any layerIndex, unlike Unity, which keeps a
        /// current state per layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => Enter(stateName, 0, normalizedTime);
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            if (stateNameHash == m_stateHash || stateNameHash == m_stateFull) Enter(m_stateName.Length > 0 ? m_stateName : null, stateNameHash, normalizedTime);
            else Enter(null, stateNameHash, normalizedTime);
        }
        /// <summary>
        /// The cross-fade is a jump: duration is ignored and the state is entered at once at
        /// fixedTime seconds, while Unity blends from the old state over that time.
        /// </summary>
        public void CrossFadeInFixedTime(int stateNameHash, float duration, int layer, float fixedTime) { Play(stateNameHash, layer, 0f); m_stateNorm = fixedTime / StateLength(); }

        public void Update(float deltaTime) { m_offset += deltaTime; }
        /// <summary>
        /// StopPlayback does nothing here, unlike Unity, which ends the animator's recorder
        /// playback mode.
        /// </summary>
        public void StopPlayback() { }

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var l = new List<AnimatorControllerParameter>();
                foreach (var p in m_params.Values) l.Add(new AnimatorControllerParameter { name = p.name, type = p.type });
                return l.ToArray();
            }
        }
        /// <summary>
        /// Any name or hash is accepted and stored as a new parameter, unlike Unity, where a
        /// parameter the controller does not define is not set and a warning is logged.
        /// </summary>
        void Set(string name, int id, AnimatorControllerParameterType t, float v)
        {
            string n = name ?? (m_params.TryGetValue(id, out var old) ? old.name : id.ToString());
            m_params[id] = (n, t, v);
        }
        float Get(int id) => m_params.TryGetValue(id, out var p) ? p.value : 0f;
        // As for triggers, a bool turned on enters the state of its name when the controller has a clip of that name.
        public void SetBool(string name, bool v)
        {
            bool was = GetBool(name);
            Set(name, StringToHash(name), AnimatorControllerParameterType.Bool, v ? 1 : 0);
            if (v && !was && m_Controller != null && Array.Exists(m_Controller.animationClips, c => c != null && c.name == name)) Enter(name, 0, 0f);
        }
        public bool GetBool(string name) => Get(StringToHash(name)) != 0;
        public void SetInteger(string name, int v) => Set(name, StringToHash(name), AnimatorControllerParameterType.Int, v);
        public int GetInteger(string name) => (int)Get(StringToHash(name));
        /// <summary>
        /// The trigger is stored as 0 at once, so its stored value never shows it set, unlike
        /// Unity, which holds a trigger on until a transition consumes it or ResetTrigger clears
        /// it.
        /// </summary>
        public void SetTrigger(string name) { Set(name, StringToHash(name), AnimatorControllerParameterType.Trigger, 0); Enter(name, 0, 0f); }
        public void ResetTrigger(string name) => Set(name, StringToHash(name), AnimatorControllerParameterType.Trigger, 0);
    }
}
