// Stand-in for the Unify wiki "Interpolate" script: easing functions and Bezier paths, computed for real.
using System;
using UnityEngine;

public class Interpolate
{
    // (start, distance, elapsedTime, duration) -> start + distance * eased fraction of time.
    public delegate float Function(float start, float distance, float elapsedTime, float duration);

    public enum EaseType
    {
        Linear, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutCubic, EaseInOutCubic,
        EaseInQuart, EaseOutQuart, EaseInOutQuart, EaseInQuint, EaseOutQuint, EaseInOutQuint,
        EaseInSine, EaseOutSine, EaseInOutSine, EaseInExpo, EaseOutExpo, EaseInOutExpo, EaseInCirc, EaseOutCirc, EaseInOutCirc
    }

    public static Function Ease(EaseType type)
    {
        // Here elapsed/duration is clamped to [0,1], and a duration of zero or less counts as
        // finished, giving a fraction of 1. The wiki script's functions only cap time past the
        // end, so they do not clamp negative time.
        return (start, distance, elapsed, duration) =>
            start + distance * Normalized(type, duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration));
    }

    public static Vector3 Ease(Function ease, Vector3 start, Vector3 distance, float elapsedTime, float duration)
    {
        return new Vector3(ease(start.x, distance.x, elapsedTime, duration), ease(start.y, distance.y, elapsedTime, duration), ease(start.z, distance.z, elapsedTime, duration));
    }

    // Point on the Bezier curve with these control points (first and last are the ends) at the eased time.
    public static Vector3 Bezier(Function ease, Vector3[] points, float elapsedTime, float duration)
    {
        if (points == null || points.Length == 0) return Vector3.zero;
        float t = ease(0f, 1f, elapsedTime, duration);
        var p = (Vector3[])points.Clone();
        for (int n = p.Length - 1; n > 0; n--)
            for (int i = 0; i < n; i++) p[i] = p[i] + (p[i + 1] - p[i]) * t;
        return p[0];
    }

    // Eased fraction for t in [0,1].
    internal static float Normalized(EaseType type, float t)
    {
        int k = (int)type;
        if (k == 0) return t;
        int kind = (k - 1) / 3, mode = (k - 1) % 3;   // mode 0 in, 1 out, 2 in-out
        if (kind <= 3)
        {
            int pw = kind + 2;
            if (mode == 0) return Mathf.Pow(t, pw);
            if (mode == 1) return 1f - Mathf.Pow(1f - t, pw);
            return t < 0.5f ? Mathf.Pow(2f, pw - 1) * Mathf.Pow(t, pw) : 1f - Mathf.Pow(-2f * t + 2f, pw) / 2f;
        }
        if (kind == 4)   // sine
            return mode == 0 ? 1f - Mathf.Cos(t * Mathf.PI / 2f) : mode == 1 ? Mathf.Sin(t * Mathf.PI / 2f) : -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
        if (kind == 5)   // expo
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            if (mode == 0) return Mathf.Pow(2f, 10f * t - 10f);
            if (mode == 1) return 1f - Mathf.Pow(2f, -10f * t);
            return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
        }
        // circ
        if (mode == 0) return 1f - Mathf.Sqrt(1f - t * t);
        if (mode == 1) return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
        return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - (-2f * t + 2f) * (-2f * t + 2f)) + 1f) / 2f;
    }
}
