using UnityEngine;

/// <summary>
/// オブジェクトをPlayerPrefsに保存する: a string as it is, any other object as its JSON.
/// </summary>
public static class PlayerPrefsSerializer
{
	#region Method
	/// <summary>
	/// 保存.
	/// </summary>
	public static void SaveObj<T>(T obj, string key)
	{
		string text = (obj is string) ? (string)(object)obj : JsonUtil.Serialize(obj);
		PlayerPrefs.SetString(key, text);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 読み込み. The type's default (null) when the key is missing.
	/// </summary>
	public static T LoadObj<T>(string key)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return default(T);
		}
		string text = PlayerPrefs.GetString(key);
		return (typeof(T) == typeof(string)) ? (T)(object)text : JsonUtil.Deserialize<T>(text);
	}
	#endregion // Method
}
