// Stand-in for Camera Path 3's CameraPath: a polyline of points (local to this transform) with optional rotations (euler) and fields of view.
using UnityEngine;

public class CameraPath : MonoBehaviour
{
    public Vector3[] points = new Vector3[0];
    public Vector3[] rotations = new Vector3[0];
    public float[] fovs = new float[0];

    // Segment index and fraction for a path percentage, by distance along the points.
    void Locate(float percent, out int i, out float t)
    {
        i = 0; t = 0f;
        if (points.Length < 2) return;
        float total = 0f;
        for (int k = 1; k < points.Length; k++) total += (points[k] - points[k - 1]).magnitude;
        float want = Mathf.Clamp01(percent) * total;
        for (i = 0; i < points.Length - 2; i++)
        {
            float len = (points[i + 1] - points[i]).magnitude;
            if (want <= len) break;
            want -= len;
        }
        float seg = (points[i + 1] - points[i]).magnitude;
        t = seg <= 0f ? 1f : Mathf.Clamp01(want / seg);
    }

    public Vector3 GetPathPosition(float percentage)
    {
        if (points.Length == 0) return transform.position;
        Locate(percentage, out int i, out float t);
        // Positions run in straight lines between points. Camera Path 3 can also curve between its
        // points, for example with Bezier or Hermite interpolation.
        return transform.TransformPoint(points.Length == 1 ? points[0] : Vector3.Lerp(points[i], points[i + 1], t));
    }

    public Quaternion GetPathRotation(float percentage)
    {
        if (rotations.Length == 0) return transform.rotation;
        if (rotations.Length != points.Length || rotations.Length == 1) return transform.rotation * Quaternion.Euler(rotations[0]);
        Locate(percentage, out int i, out float t);
        return transform.rotation * Quaternion.Slerp(Quaternion.Euler(rotations[i]), Quaternion.Euler(rotations[i + 1]), t);
    }

    public float GetPathFOV(float percentage)
    {
        if (fovs.Length == 0) return 60f;
        if (fovs.Length != points.Length || fovs.Length == 1) return fovs[0];
        Locate(percentage, out int i, out float t);
        return Mathf.Lerp(fovs[i], fovs[i + 1], t);
    }
}
