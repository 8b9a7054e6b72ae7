using System.Collections.Generic;

/// <summary>
/// Null-safe helpers for arrays and lists: an index out of range or an empty list gives
/// default(T) instead of an exception.
/// </summary>
public static class ListExtensions
{
	public static bool IsNullOrEmpty<T>(this ICollection<T> list)
	{
		return list == null || list.Count == 0;
	}

	/// <summary>
	/// For a component or object field: true when it is unset or destroyed.
	/// </summary>
	public static bool IsNullOrEmpty(this UnityEngine.Object obj)
	{
		return obj == null;
	}

	public static bool IsValidIndex<T>(this IList<T> list, int index)
	{
		return list != null && index >= 0 && index < list.Count;
	}

	public static T FindItem_Index<T>(this IList<T> list, int index)
	{
		return list.IsValidIndex(index) ? list[index] : default(T);
	}

	public static T FindItem_Random<T>(this IList<T> list)
	{
		if (list.IsNullOrEmpty())
			return default(T);
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	public static T First<T>(this IList<T> list)
	{
		return list.FindItem_Index(0);
	}

	public static T Last<T>(this IList<T> list)
	{
		return (list == null) ? default(T) : list.FindItem_Index(list.Count - 1);
	}
}
