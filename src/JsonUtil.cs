using LitJson;

/// <summary>
/// JSON変換 (LitJson: public fields and properties by name).
/// </summary>
public static class JsonUtil
{
	#region Method
	/// <summary>
	/// オブジェクトをJSON文字列にする.
	/// </summary>
	public static string Serialize<T>(T obj)
	{
		return JsonMapper.ToJson(obj);
	}

	/// <summary>
	/// JSON文字列からオブジェクトを作る. Keys without a member are skipped.
	/// </summary>
	public static T Deserialize<T>(string json)
	{
		return JsonMapper.ToObject<T>(json);
	}
	#endregion // Method
}
