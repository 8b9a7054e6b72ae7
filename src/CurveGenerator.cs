/*
 * Samples an easing function over normalized time into an AnimationCurve with evenly spaced keys
 * and smoothed tangents.
 */
using UnityEngine;

public class CurveGenerator : MonoBehaviour
{
    public delegate double EasingFunction(double time, double min, double max, double duration);
    public AnimationCurve curve;

    public static AnimationCurve GenerateCurve(EasingFunction easingFunction, int resolution)
    {
        AnimationCurve curve = new AnimationCurve();

        for (int i = 0; i < resolution; i++)
        {
            // Keys are spread evenly over 0 to 1: a resolution of 5 gives times 0, 0.25, 0.5, 0.75
            // and 1.
            float time = i / ((float)resolution - 1);
            float result = (float)easingFunction(time, 0, 1, 1);
            Keyframe keyFrame = new Keyframe(time, result);
            curve.AddKey(keyFrame);
        }

        for (int i = 0; i < resolution; i++)
        {
            // Each key's tangents are smoothed with weight 0.
            curve.SmoothTangents(i, 0);
        }

        return curve;
    }
}
