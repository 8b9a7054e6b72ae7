/*
 * Extension helpers for Unity vectors and delegates. Vector2, Vector3 and Vector4 are value types,
 * so each Set and Add helper changes its own copy and returns it. The caller's vector stays
 * untouched unless the result is assigned, as in pos = pos.SetX(0). The ToStringDev helpers format
 * every component to four decimals for debug output. ActionExtentions gives null-safe invocation
 * for Action delegates of zero to four arguments.
 */
using UnityEngine;

//-----------------------------------------------------
public static class VectorExtentions
{
	#region Vector2
    //-----------------------------------------------------
    public static Vector2 SetX(this Vector2 vector, float value)
    {
        // Assigns to the by-value parameter, not the caller's variable.
        vector.x = value;
        return vector;
    }
    //-----------------------------------------------------
    public static Vector2 SetY(this Vector2 vector, float value)
    {
        vector.y = value;
        return vector;
    }

    //-----------------------------------------------------
    public static Vector2 AddX(this Vector2 vector, float value)
    {
        // Adds to the current value; for example, (1,2).AddX(3) returns (4,2).
        vector.x += value;
        return vector;
    }
    //-----------------------------------------------------
    public static Vector2 AddY(this Vector2 vector, float value)
    {
        vector.y += value;
        return vector;
    }
    //-----------------------------------------------------
    public static string ToStringDev(this Vector2 vector)
    {
        // The 0.0000 format rounds to four decimals; for example, x 1.23456 prints as 1.2346.
        return string.Format("X:{0:0.0000}  Y:{1:0.0000}", vector.x, vector.y);
    }
	#endregion
	//-----------------------------------------------------
	#region Vector3
	//-----------------------------------------------------
    public static Vector3 SetX(this Vector3 vector, float value)
    {
        vector.x = value;
        return vector;
    }
    //-----------------------------------------------------
    public static Vector3 SetY(this Vector3 vector, float value)
    {
        vector.y = value;
        return vector;
    }
    //-----------------------------------------------------
    public static Vector3 SetZ(this Vector3 vector, float value)
    {
        // Chaining works because each call returns the new copy, as in v.SetX(1).SetZ(2).
        vector.z = value;
        return vector;
    }
    //-----------------------------------------------------
    public static Vector3 AddX(this Vector3 vector, float value)
    {
        vector.x += value;
        return vector;
    }
    //-----------------------------------------------------
    public static Vector3 AddY(this Vector3 vector, float value)
    {
        vector.y += value;
        return vector;
    }
    //-----------------------------------------------------
    public static Vector3 AddZ(this Vector3 vector, float value)
    {
        vector.z += value;
        return vector;
    }
    //-----------------------------------------------------
    public static Vector3 Add(this Vector3 vector, float x, float y, float z)
    {
        // Offsets all three components at once; (1,1,1).Add(1,2,3) gives (2,3,4).
        vector.x += x;
        vector.y += y;
        vector.z += z;
        return vector;
    }
    //-----------------------------------------------------
	public static bool IsZero(this Vector3 vector)
	{
		// Unity's Vector3 equality is approximate, so vectors within a tiny tolerance of zero also
		// count as zero.
		return Vector3.zero == vector;
	}
    //-----------------------------------------------------
    public static string ToStringDev(this Vector3 vector)
    {
        return string.Format("X:{0:0.0000}  Y:{1:0.0000}  Z:{2:0.0000}", vector.x, vector.y, vector.z);
    }
	#endregion
	//-----------------------------------------------------
	#region Vector4
    //-----------------------------------------------------
    public static Vector4 SetX(this Vector4 vector, float value)
    {
        vector.x = value;
        return vector;
    }
    //-----------------------------------------------------
    public static Vector4 SetY(this Vector4 vector, float value)
    {
        vector.y = value;
        return vector;
    }
    //-----------------------------------------------------
    public static Vector4 SetZ(this Vector4 vector, float value)
    {
        vector.z = value;
        return vector;
    }
    //-----------------------------------------------------
    public static Vector4 SetW(this Vector4 vector, float value)
    {
        // w is the fourth component and follows the same copy-and-return rule.
        vector.w = value;
        return vector;
    }
    //-----------------------------------------------------
    public static Vector4 AddX(this Vector4 vector, float value)
    {
        vector.x += value;
        return vector;
    }
    //-----------------------------------------------------
    public static Vector4 AddY(this Vector4 vector, float value)
    {
        vector.y += value;
        return vector;
    }
    //-----------------------------------------------------
    public static Vector4 AddZ(this Vector4 vector, float value)
    {
        vector.z += value;
        return vector;
    }
    //-----------------------------------------------------
    public static Vector4 AddW(this Vector4 vector, float value)
    {
        vector.w += value;
        return vector;
    }
    //-----------------------------------------------------
    public static float Width(this Vector4 vector)
    {
        // Sum of x and z; for example, (2,3,4,5) gives a width of 6.
        return vector.x + vector.z;
    }
    //-----------------------------------------------------
    public static float Height(this Vector4 vector)
    {
        // Sum of y and w; the same (2,3,4,5) gives a height of 8.
        return vector.y + vector.w;
    }
    //-----------------------------------------------------
    public static string ToStringDev(this Vector4 vector)
    {
        return string.Format("X:{0:0.0000}  Y:{1:0.0000}  Z:{2:0.0000}  W:{3:0.0000}", vector.x, vector.y, vector.z, vector.w);
    }
	#endregion
}

/// <summary>
/// Each Dispatch checks for null and skips an unset Action instead of throwing.
/// </summary>
public static class ActionExtentions
{
    //-----------------------------------------------------
    public static void Dispatch(this System.Action action)
    {
        if(null == action)
            return;

        // The delegate arrives as a parameter, so a listener change elsewhere between the check
        // and the call cannot make it null here.
        action();
    }
    //-----------------------------------------------------
	public static void Dispatch<T1>(this System.Action<T1> action, T1 val1)
	{
        if(null == action)
            return;

		action(val1);
	}
    //-----------------------------------------------------
	public static void Dispatch<T1, T2>(this System.Action<T1, T2> action, T1 val1, T2 val2)
	{
        if(null == action)
            return;

		// Arguments pass through unchanged and in the same order.
		action(val1, val2);
	}
    //-----------------------------------------------------
	public static void Dispatch<T1, T2, T3>(this System.Action<T1, T2, T3> action, T1 val1, T2 val2, T3 val3)
	{
        if(null == action)
            return;

		action(val1, val2, val3);
	}
    //-----------------------------------------------------
	public static void Dispatch<T1, T2, T3, T4>(this System.Action<T1, T2, T3, T4> action, T1 val1, T2 val2, T3 val3, T4 val4)
	{
        if(null == action)
            return;

		action(val1, val2, val3, val4);
	}
}
