using UnityEngine;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

/// <summary>
/// Keeps an object's public fields (as Unity serializes them; properties are left out) in a
/// PlayerPrefs string as JSON.
/// </summary>
public class PlayerPrefsExtend
{
	static JsonSerializerOptions options = new JsonSerializerOptions
	{
		IncludeFields = true,
		TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
	};

	static void FieldsOnly(JsonTypeInfo info)
	{
		for (int i = info.Properties.Count - 1; i >= 0; i--)
		{
			if (info.Properties[i].AttributeProvider is PropertyInfo)
			{
				info.Properties.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// A key never saved gives default(T).
	/// </summary>
	public static T GetValue<T>(string key)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return default(T);
		}
		return JsonSerializer.Deserialize<T>(PlayerPrefs.GetString(key), options);
	}

	public static void Save<T>(string key, T value)
	{
		PlayerPrefs.SetString(key, JsonSerializer.Serialize(value, options));
	}
}
