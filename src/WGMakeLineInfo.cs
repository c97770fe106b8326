/// <summary>
/// 武器娘製造ラインの情報 (InvWeaponGirlLineInfo の応答).
/// </summary>
public class WGMakeLineInfo
{
	public Line[] line { get; set; }						// 製造ライン
	public int pt { get; set; }							// 限定製造Pt
	public Limited limited { get; set; }					// 限定製造
	public WGAddMakeSPItem[] purchase_make { get; set; }	// 購入できる開発素材（通常）
	public WGAddMakeSPItem[] purchase_makesp { get; set; }	// 購入できる開発素材（特殊）

	/// <summary>
	/// 製造ライン1本.
	/// </summary>
	public class Line
	{
		public int idx { get; set; }
		public int stat { get; set; }			// IVResDefine.WG_MAKE_STAT_*
		public int remain { get; set; }		// 残り秒数
	}
}
