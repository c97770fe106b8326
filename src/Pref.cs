/// <summary>
/// 都道府県1件（Jurisdiction.Area.pref）
/// </summary>
public class Pref
{
	#region 都道府県
	/// <summary>
	/// 都道府県ID
	/// </summary>
	public int id { get; set; }

	/// <summary>
	/// 表示順
	/// </summary>
	public int idx { get; set; }

	/// <summary>
	/// 都道府県名
	/// </summary>
	public string name { get; set; }
	#endregion
}
