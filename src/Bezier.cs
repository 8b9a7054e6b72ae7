using UnityEngine;

/// <summary>
/// Cubic Bezier curve from p0 to p3 with control points p1 and p2.
/// </summary>
public class Bezier
{
	Vector3 _p0;
	Vector3 _p1;
	Vector3 _p2;
	Vector3 _p3;

	public Bezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
	{
		_p0 = p0;
		_p1 = p1;
		_p2 = p2;
		_p3 = p3;
	}

	/// <summary>
	/// t runs from 0 (p0) to 1 (p3).
	/// </summary>
	public Vector3 GetPointAtTime(float t)
	{
		float u = 1f - t;
		return (u * u * u) * _p0 + (3f * u * u * t) * _p1 + (3f * u * t * t) * _p2 + (t * t * t) * _p3;
	}
}
