using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

/// <summary>
/// Helpers of the network test screen (TestNetworkUI / TestNetworkController).
/// </summary>
public static class TedUtil
{
	/// <summary>
	/// 0 when the text is not a number.
	/// </summary>
	public static int ToInt(string text)
	{
		int value;
		return int.TryParse(text, out value) ? value : 0;
	}

	/// <summary>
	/// The numbers of a comma separated list ("2001,5"); an empty list when any piece is not a number.
	/// </summary>
	public static List<int> CheckArray(string text)
	{
		List<int> result = new List<int>();
		if (string.IsNullOrEmpty(text))
			return result;

		foreach (string piece in text.Split(','))
		{
			int value;
			if (!int.TryParse(piece.Trim(), out value))
				return new List<int>();
			result.Add(value);
		}
		return result;
	}

	/// <summary>
	/// The JSON indented; text that is not JSON comes back unchanged.
	/// </summary>
	public static string ToJSonPrettyString(string json)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
					doc.WriteTo(writer);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}
		catch (Exception)
		{
			return json;
		}
	}

	/// <summary>
	/// "Type[field=value, ...]" from the public fields; MULTILINE puts each field on its own line.
	/// </summary>
	public static string ReflectionToStringBuilder(object obj, ToStringStyle style)
	{
		if (obj == null)
			return "null";

		string separator = (style == ToStringStyle.MULTILINE) ? Environment.NewLine : ", ";
		List<string> fields = new List<string>();
		foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			fields.Add(field.Name + "=" + field.GetValue(obj));

		return obj.GetType().Name + "[" + string.Join(separator, fields.ToArray()) + "]";
	}
}
