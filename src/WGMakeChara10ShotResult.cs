/// <summary>
/// 10連限定製造の結果 (InvWeaponGirlMake10Limited の応答).
/// </summary>
public class WGMakeChara10ShotResult
{
	public WGMakeGetChara[] chara { get; set; }
}
