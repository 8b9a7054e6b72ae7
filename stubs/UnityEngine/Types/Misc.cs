// Stand-in for the Unity engine's API: LayerMask, ParticleSystem, SystemInfo, QualitySettings, Canvas, AssetBundle, UI.Image and namespace anchors, as held values.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < 32; i++) if (StandIn.Layers.Names[i] == layerName) return i;
            return -1;
        }
    }

    // Held state: a system plays for duration + startLifetime (for ever when looping); nothing is emitted.
    public sealed class ParticleSystem : Component
    {
        bool m_playing;
        float m_time;
        int m_lastFrame = -1;
        public bool loop { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        float duration => 5f;
        float startLifetime => 5f;
        public float time { get { Advance(); return m_time; } set { Advance(); m_time = value; } }
        void Advance()
        {
            int f = Time.frameCount;
            if (m_lastFrame >= 0 && f > m_lastFrame && m_playing) m_time += (f - m_lastFrame) * Time.deltaTime;
            m_lastFrame = f;
            if (!loop && m_time >= duration + startLifetime) { m_playing = false; m_time = 0f; }
            else if (loop && m_time > duration) m_time %= duration;
        }
        public void Play()
        {
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) { p.Advance(); if (!p.m_playing) p.m_time = 0f; p.m_playing = true; }
        }
        // Unity leaves a simulated system paused at the simulated time.
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
            {
                p.Advance();
                p.m_time = (restart ? 0f : p.m_time) + t; p.m_playing = false;
                if (!p.loop && p.m_time >= p.duration + p.startLifetime) p.m_time = 0f;
            }
        }
    }

    public sealed class SystemInfo
    {
        public static bool supportsImageEffects => true;
        public static string deviceModel => "StandIn Device";
        public static string operatingSystem => "Android OS 7.0 / API-24";
        public static int maxTextureSize => 4096;
    }

    public sealed class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static Color ambientLight = Color.gray;
    }

    public sealed class QualitySettings
    {
        static int s_level = 2;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => s_level = index;
    }

    public sealed class Canvas : Behaviour { }

    // No asset bundle is ever loaded by the stand-in (assets come from Resources/), so a bundle holds nothing.
    public sealed class AssetBundle : Object
    {
        public T LoadAsset<T>(string name) where T : Object => null;
    }
}

namespace UnityEngine.StandIn
{
    /// Layer names by number (Unity's built-in ones); the host may add the project's own.
    public static class Layers
    {
        public static readonly string[] Names = BuildNames();
        static string[] BuildNames() { var n = new string[32]; n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI"; return n; }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class Image : EventSystems.UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform { }
}
