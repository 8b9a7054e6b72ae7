using UnityEngine;


/// <summary>
/// localPosition returns a copy, so each helper edits the copy and assigns it back. Changing a
/// field alone would not move the transform.
/// </summary>
public static class  TransformExtentions
{
	public static void SetLocalX(this Transform trans, float value)
	{
		Vector3 vec = trans.localPosition;
		vec.x = value;
		trans.localPosition = vec;
	}
	public static void SetLocalY(this Transform trans, float value)
	{
		Vector3 vec = trans.localPosition;
		vec.y = value;
		trans.localPosition = vec;
	}
	public static void SetLocalZ(this Transform trans, float value)
	{
		Vector3 vec = trans.localPosition;
		vec.z = value;
		trans.localPosition = vec;
	}

	public static void AddLocalX(this Transform trans, float value)
	{
		Vector3 vec = trans.localPosition;
		vec.x += value;
		trans.localPosition = vec;
	}
	public static void AddLocalY(this Transform trans, float value)
	{
		Vector3 vec = trans.localPosition;
		vec.y += value;
		trans.localPosition = vec;
	}
	public static void AddLocalZ(this Transform trans, float value)
	{
		Vector3 vec = trans.localPosition;
		vec.z += value;
		trans.localPosition = vec;
	}

	public static void AddLocal(this Transform trans, float x, float y, float z)
	{
		Vector3 vec = trans.localPosition;
		vec.x += x;
		vec.y += y;
		vec.z += z;
		trans.localPosition = vec;
	}
}
