using UnityEngine;

/// <summary>
/// キャラ図鑑の定数・列挙型定義
/// </summary>
public class CDDefine
{
	#region tab
	/// <summary> 選択中タブ表示の位置: 全て </summary>
	public static readonly Vector3 CDTabAllPos = new Vector3(-240f, 0f, 0f);
	/// <summary> 選択中タブ表示の位置: 武器少女 </summary>
	public static readonly Vector3 CDTabWGPos = new Vector3(-120f, 0f, 0f);
	/// <summary> 選択中タブ表示の位置: 駐屯地 </summary>
	public static readonly Vector3 CDTabBGPos = new Vector3(0f, 0f, 0f);
	/// <summary> 選択中タブ表示の位置: 特殊武器少女 </summary>
	public static readonly Vector3 CDTabEWGPos = new Vector3(120f, 0f, 0f);
	/// <summary> 選択中タブ表示の位置: マグマ </summary>
	public static readonly Vector3 CDTabMGPos = new Vector3(240f, 0f, 0f);
	#endregion

	#region enum
	/// <summary>
	/// リソース読み込みの段階 (1フレーム1段階)
	/// </summary>
	public enum CDResourceLoadStep
	{
		initData,
		getData,
		waitResponce,
		receiveData,
	}
	#endregion
}
