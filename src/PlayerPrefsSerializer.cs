using UnityEngine;

/// <summary>
/// オブジェクトをJSONにしてPlayerPrefsに保存する.
/// </summary>
public static class PlayerPrefsSerializer
{
	#region Method
	/// <summary>
	/// 保存.
	/// </summary>
	public static void SaveObj<T>(T obj, string key)
	{
		PlayerPrefs.SetString(key, JsonUtil.Serialize(obj));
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
		return JsonUtil.Deserialize<T>(PlayerPrefs.GetString(key));
	}
	#endregion // Method
}
