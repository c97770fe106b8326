/// <summary>
/// 出撃先のマス（HexMapGrid.grid、AreaSelectData.grid）
/// </summary>
public class Grid
{
	#region マス
	/// <summary>
	/// 出撃ID（sortieid）
	/// </summary>
	public int id { get; set; }

	/// <summary>
	/// 作戦名
	/// </summary>
	public string name { get; set; }

	/// <summary>
	/// マップチップの種類（AreaSelectData.selMapChipType）
	/// </summary>
	public int type { get; set; }

	/// <summary>
	/// ボスゲージを表示するマスなら1
	/// </summary>
	public int boss { get; set; }
	#endregion
}
