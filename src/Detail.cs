/// <summary>
/// キャラ図鑑詳細(CharaDictionaryDetail)のキャラ情報. Field names follow the server JSON.
/// </summary>
public class Detail
{
	public int chid;
	public string nickname;
	/// <summary> 紹介文 </summary>
	public string profile;
	/// <summary> 画像リソース名 </summary>
	public string img;
	/// <summary> ボイスリソース名 </summary>
	public string voice;
	/// <summary> カードランク (UnitDef.UnitRank) </summary>
	public int rank_comp;
	/// <summary> 解放済みの限界突破段階 (立ち絵の枚数 - 1) </summary>
	public int state;
}
