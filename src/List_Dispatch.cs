/// <summary>
/// 遠征先1件の情報（Dispatch.list_dispatch）
/// </summary>
public class List_Dispatch
{
	#region 遠征先
	/// <summary>
	/// 遠征先ID
	/// </summary>
	public int did { get; set; }

	/// <summary>
	/// 表示順
	/// </summary>
	public int idx { get; set; }

	/// <summary>
	/// 遠征先名
	/// </summary>
	public string name { get; set; }
	#endregion

	#region 出発条件
	/// <summary>
	/// 旗艦に必要なcid（カンマ区切り。空なら条件なし）
	/// </summary>
	public string need { get; set; } = string.Empty;

	/// <summary>
	/// 必要な人数
	/// </summary>
	public int num_all { get; set; }

	/// <summary>
	/// 必要な歩兵の数
	/// </summary>
	public int num_sol { get; set; }

	/// <summary>
	/// 必要な機甲の数
	/// </summary>
	public int num_amr { get; set; }
	#endregion
}
