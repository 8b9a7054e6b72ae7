using System;

/// <summary>
/// Converts a data table column to an enum by name (case ignored) or number; anything else gives
/// default(T), the enum's 0 value.
/// </summary>
public static class EnumHelpers<T> where T : struct
{
	public static T Convert(string value)
	{
		T result;
		if (value != null && Enum.TryParse<T>(value.Trim(), true, out result))
			return result;
		return default(T);
	}
}
