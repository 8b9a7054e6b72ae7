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

	/// <summary>
	/// The T on the child at index, or null when there is no such child.
	/// </summary>
	public static T FindChild_Component<T>(this Transform trans, int index) where T : Component
	{
		return (index >= 0 && index < trans.childCount) ? trans.GetChild(index).GetComponent<T>() : null;
	}

	/// <summary>
	/// Destroys every child of trans (at the end of the frame, as Object.Destroy does).
	/// </summary>
	public static void DestroyChilds(this Transform trans)
	{
		for (int i = trans.childCount - 1; i >= 0; --i)
			ProjectA.Util.Destroy(trans.GetChild(i).gameObject);
	}
}
