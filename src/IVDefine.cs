/// <summary>
/// 調査区画の定義
/// </summary>
public static class IVDefine
{
	/// <summary>
	/// Function the investigation view opens first; set on SceneLoader.ivStartFunction before the
	/// scene is loaded. none opens the portal.
	/// </summary>
	public enum InvestigationStartFunction
	{
		none = 0,
		WeaponGirlMake,		// 武器娘製造
		SPEquipMake,		// 特殊装備製造
		SpecialGirlMake,	// 特殊武器娘製造
	}
}
