using System.Text.Json;
using UnityEngine;

/// <summary>
/// Keeps an object in PlayerPrefs as JSON (public fields). GetClass gives null when nothing is stored
/// under the key or the text does not read back.
/// </summary>
public static class PlayerPrefsExtension
{
	static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };

	public static T GetClass<T>(string key) where T : class
	{
		string json = PlayerPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(json))
			return null;

		try
		{
			return JsonSerializer.Deserialize<T>(json, _options);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	public static void SetClass<T>(string key, T value) where T : class
	{
		PlayerPrefs.SetString(key, JsonSerializer.Serialize(value, _options));
		PlayerPrefs.Save();
	}
}
