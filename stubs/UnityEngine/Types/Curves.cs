// Stand-in for the Unity engine's API: AnimationCurve (Hermite-evaluated keys), Keyframe, WrapMode, Gradient.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// AnimationCurve keeps its keys sorted by time. Evaluate first wraps an out-of-range time with
    /// the pre or post wrap mode, then returns the end value if the time still lies outside the
    /// keys. Otherwise it applies cubic Hermite interpolation between the enclosing pair of keys,
    /// with tangents scaled by that pair's time span, and an infinite tangent holds the left key's
    /// value. Gradient sorts a copy of its color keys and of its alpha keys on every call and
    /// blends linearly between the two keys around the time.
    /// </summary>
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0; outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;
        [SerializeField] WrapMode m_PreWrapMode, m_PostWrapMode;

        public AnimationCurve(params Keyframe[] keys) { m_Keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone(); Sort(); }
        public AnimationCurve() { m_Keys = new Keyframe[0]; }

        void Sort() => Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
        Keyframe[] K => m_Keys ??= new Keyframe[0];
        public Keyframe[] keys { get => (Keyframe[])K.Clone(); set { m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone(); Sort(); } }
        public int length => K.Length;
        public Keyframe this[int index] => K[index];
        public WrapMode postWrapMode { get => m_PostWrapMode; set => m_PostWrapMode = value; }

        public int AddKey(Keyframe key)
        {
            var l = new List<Keyframe>(K);
            foreach (var k in l) if (k.time == key.time) return -1;
            int i = 0;
            while (i < l.Count && l[i].time < key.time) i++;
            l.Insert(i, key);
            m_Keys = l.ToArray();
            return i;
        }

        public void SmoothTangents(int index, float weight)
        {
            var k = K;
            if (index < 0 || index >= k.Length || k.Length < 2) return;
            float t;
            if (index == 0) t = Slope(k[0], k[1]);
            else if (index == k.Length - 1) t = Slope(k[index - 1], k[index]);
            else
            {
                float dl = Slope(k[index - 1], k[index]), dr = Slope(k[index], k[index + 1]);
                float w = Mathf.Clamp(weight, -1f, 1f);
                t = 0.5f * (1f + w) * dl + 0.5f * (1f - w) * dr;
            }
            k[index].inTangent = t; k[index].outTangent = t;
        }
        static float Slope(Keyframe a, Keyframe b) => b.time != a.time ? (b.value - a.value) / (b.time - a.time) : 0f;

        public float Evaluate(float time)
        {
            var k = K;
            if (k.Length == 0) return 0f;
            if (k.Length == 1) return k[0].value;
            float t0 = k[0].time, t1 = k[k.Length - 1].time, len = t1 - t0;
            if (time < t0) time = Wrap(time, t0, len, m_PreWrapMode);
            else if (time > t1) time = Wrap(time, t0, len, m_PostWrapMode);
            if (time <= t0) return k[0].value;
            if (time >= t1) return k[k.Length - 1].value;
            int i = 0;
            while (i < k.Length - 2 && time >= k[i + 1].time) i++;
            var a = k[i]; var b = k[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            float h00 = 2 * s3 - 3 * s2 + 1, h10 = s3 - 2 * s2 + s, h01 = -2 * s3 + 3 * s2, h11 = s3 - s2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }
        static float Wrap(float time, float t0, float len, WrapMode mode)
        {
            if (len <= 0f) return t0;
            if (mode == WrapMode.Loop) return t0 + Mathf.Repeat(time - t0, len);
            if (mode == WrapMode.PingPong) return t0 + Mathf.PingPong(time - t0, len);
            return time;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float s = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
        }
    }

    [Serializable]
    public struct GradientColorKey { public Color color; public float time; }

    [Serializable]
    public struct GradientAlphaKey { public float alpha, time; }

    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey { color = Color.white, time = 0f }, new GradientColorKey { color = Color.white, time = 1f } };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey { alpha = 1f, time = 0f }, new GradientAlphaKey { alpha = 1f, time = 1f } };

        public Color Evaluate(float time)
        {
            var c = Sample(m_ColorKeys, time, k => k.time, k => (Vector4)k.color);
            var a = Sample(m_AlphaKeys, time, k => k.time, k => new Vector4(k.alpha, 0, 0, 0));
            return new Color(c.x, c.y, c.z, a.x);
        }
        static Vector4 Sample<T>(T[] keys, float t, Func<T, float> time, Func<T, Vector4> val)
        {
            if (keys == null || keys.Length == 0) return Vector4.one;
            var s = (T[])keys.Clone(); Array.Sort(s, (p, q) => time(p).CompareTo(time(q)));
            if (t <= time(s[0])) return val(s[0]);
            for (int i = 1; i < s.Length; i++)
            {
                if (t > time(s[i])) continue;
                float span = time(s[i]) - time(s[i - 1]);
                return Vector4.LerpUnclamped(val(s[i - 1]), val(s[i]), span > 0 ? (t - time(s[i - 1])) / span : 1f);
            }
            return val(s[s.Length - 1]);
        }
    }
}
