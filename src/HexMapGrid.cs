/// <summary>
/// ヘックスマップデータ（SortieAreaGlidList の応答。AreaSelectView.hexData）
/// </summary>
public class HexMapGrid
{
	#region マップ
	/// <summary>
	/// 選択した都道府県の出撃先
	/// </summary>
	public Grid[] grid { get; set; } = new Grid[0];

	/// <summary>
	/// 1ならボスチュートリアル対象
	/// </summary>
	public int tuto { get; set; }
	#endregion
}
