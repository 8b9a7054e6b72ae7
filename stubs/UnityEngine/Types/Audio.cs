// Stand-in for the Unity engine's API: AudioSource and AudioClip as held state (no sound); playback position follows unscaled time.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Play records a start time, and isPlaying and time then follow from elapsed unscaled time and
    /// the clip length.
    /// </summary>
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

    public sealed class AudioClip : Object
    {
        [SerializeField] float m_Length = 1f;
        public AudioClip() { }
        public float length => m_Length;
        public bool preloadAudioData { get; set; } = true;
        public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Loaded;
        public bool UnloadAudioData() { loadState = AudioDataLoadState.Unloaded; return true; }
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_playing;
        float m_start, m_startAt;
        AudioClip m_clip;
        public AudioClip clip { get => m_clip; set { if (!ReferenceEquals(m_clip, value)) { m_playing = false; m_startAt = 0f; } m_clip = value; } }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public int priority { get; set; } = 128;

        static float Now => Time.unscaledTime;
        float Len => clip != null ? clip.length : 0f;
        public bool isPlaying
        {
            get
            {
                if (!m_playing) return false;
                if (loop && Len > 0f) return true;
                if (Now - m_start >= Len) m_playing = false;
                return m_playing;
            }
        }
        public float time
        {
            get { if (!isPlaying) return 0f; float t = Now - m_start; return loop ? t % Len : Math.Min(t, Len); }
            set { if (m_playing) m_start = Now - value; else m_startAt = value; }
        }
        public void Play() { if (clip == null) return; m_playing = true; m_start = Now - m_startAt; m_startAt = 0f; }
        public void Stop() { m_playing = false; }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
