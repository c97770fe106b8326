/// <summary>
/// 製造リストの武器娘1人 (InvWeaponGirlList の chara / pickup, 限定ガチャの recommend).
/// </summary>
public class WGMakeChara
{
	public int cid { get; set; }
	public string img { get; set; }
	public string name { get; set; }
	public int rate { get; set; }			// 製造確率(%)
}
