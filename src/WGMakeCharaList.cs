/// <summary>
/// 製造できる武器娘のリスト (InvWeaponGirlList / InvWeaponGirlLimitedList の応答).
/// </summary>
public class WGMakeCharaList
{
	public WGMakeChara[] chara { get; set; }
	public WGMakeChara[] pickup { get; set; }
}
