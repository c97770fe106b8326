using System.Collections.Generic;

/// <summary>
/// キャラ図鑑一覧(CharaDictionaryList)のレスポンス. Field names follow the server JSON.
/// </summary>
public class ResCDList
{
	/// <summary> 図鑑のキャラ (state が負なら未取得) </summary>
	public List<Chara> charas = new List<Chara>();
	/// <summary> 武器少女の枠数 </summary>
	public int wg_num;
	/// <summary> 駐屯地キャラの枠数 </summary>
	public int bg_num;
	/// <summary> マグマの枠数 </summary>
	public int mg_num;
	/// <summary> 特殊武器少女の枠数 </summary>
	public int ew_num;
}
