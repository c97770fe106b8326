/// <summary>
/// WeaponGirlMakeに渡すボタン種別: Startはライン用、それ以外は製造モード.
/// </summary>
public enum WeaponGirlMakeMode
{
	Start = 1,															// 製造開始
	Normal = IVResDefine.WG_MAKE_MODE_NORMAL,							// 通常
	SpecialMake = IVResDefine.WG_MAKE_MODE_SPECIAL_SEL1,				// 限定開発
	SpecialGacha = IVResDefine.WG_MAKE_MODE_SPECIAL_SEL2,				// 限定開発10連
	SpecialMakeSp = IVResDefine.WG_MAKE_MODE_SPECIAL_SEL3,				// テーマ
}
