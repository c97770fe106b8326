/// <summary>
/// 武器娘製造画面のボタン種別定義.
/// </summary>
public static class CircleMemberDef
{
	/// <summary>
	/// 製造ラインのボタン (WeaponGirlMake.ActionSelBtn).
	/// </summary>
	public static class WEAPON_GIRL_LINEUP
	{
		public const int COMP_SELECTED = 2;		// 完成した武器娘の受け取り
		public const int FAST = 3;				// 高速製造
		public const int ADD = 4;				// ライン追加
		public const int LIST = 5;				// 製造リスト
	}

	/// <summary>
	/// 資材まわりのボタン (WeaponGirlMake.AddMaterial).
	/// </summary>
	public static class WEAPON_GIRL_INVEST
	{
		public const int ADD_MATERIAL = 1;		// 製造材の購入
		public const int CHARA_DETAIL = 2;		// ピックアップ武器娘の詳細
	}
}
