using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Reads a data table row (column name to text). TryParse converts the column to the field's type
/// (enums by name or number, numbers in invariant culture, bool also as 0/1) and returns false when
/// the column is missing, empty or does not convert; the out forms then give default(T).
/// </summary>
public static class DictionaryExtensions
{
	public static bool TryParse<T>(this Dictionary<string, string> dic, string key, out T value)
	{
		string text;
		value = default(T);
		return dic.TryGetValue(key, out text) && ParseValue(text, out value);
	}

	public static bool TryParse<TKey, T>(this Dictionary<TKey, string> dic, TKey key, out T value)
	{
		string text;
		value = default(T);
		return dic.TryGetValue(key, out text) && ParseValue(text, out value);
	}

	/// <summary>
	/// The column as a text id localized; see DictionaryRefExtensions.TryParse_Localize.
	/// </summary>
	public static bool TryParse_Localize(this Dictionary<string, string> dic, string key, out string value)
	{
		value = null;
		return dic.TryParse_Localize(key, ref value);
	}

	/// <summary>
	/// The first key that holds value.
	/// </summary>
	public static bool TryGetKey<TKey, TValue>(this Dictionary<TKey, TValue> dic, TValue value, out TKey key)
	{
		foreach (KeyValuePair<TKey, TValue> pair in dic)
		{
			if (EqualityComparer<TValue>.Default.Equals(pair.Value, value))
			{
				key = pair.Key;
				return true;
			}
		}
		key = default(TKey);
		return false;
	}

	public static bool ParseValue<T>(string text, out T value)
	{
		value = default(T);
		if (text == null)
			return false;

		Type type = typeof(T);
		if (type == typeof(string))
		{
			value = (T)(object)text;
			return true;
		}

		text = text.Trim();
		if (text.Length == 0)
			return false;

		try
		{
			int number;
			if (type.IsEnum)
				value = (T)Enum.Parse(type, text, true);
			else if (type == typeof(bool) && int.TryParse(text, out number))
				value = (T)(object)(number != 0);
			else
				value = (T)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			return true;
		}
		catch (Exception)
		{
			value = default(T);
			return false;
		}
	}
}

/// <summary>
/// The ref forms of DictionaryExtensions.TryParse: the field keeps its value when the column is
/// missing or does not convert.
/// </summary>
public static class DictionaryRefExtensions
{
	public static bool TryParse<T>(this Dictionary<string, string> dic, string key, ref T value)
	{
		T parsed;
		if (!dic.TryParse(key, out parsed))
			return false;
		value = parsed;
		return true;
	}

	public static bool TryParse<TKey, T>(this Dictionary<TKey, string> dic, TKey key, ref T value)
	{
		T parsed;
		if (!dic.TryParse(key, out parsed))
			return false;
		value = parsed;
		return true;
	}

	/// <summary>
	/// The column holds a text id (a number or "TID_number"); the field gets that text in the
	/// current language, or the raw column while no text table is loaded.
	/// </summary>
	public static bool TryParse_Localize(this Dictionary<string, string> dic, string key, ref string value)
	{
		string text;
		if (!dic.TryGetValue(key, out text) || string.IsNullOrEmpty(text))
			return false;

		TextDataHandler handler = Singleton<GameDataManager>.Instance.textDataHandler;
		int id;
		if (handler == null)
			value = text;
		else if (int.TryParse(text.Trim(), out id))
			value = handler.GetText(id);
		else
			value = handler.GetText(text.Trim());
		return true;
	}
}
