/// <summary>
/// 受け取った武器娘 (InvWeaponGirlGet の chara, 10連製造の結果).
/// </summary>
public class WGMakeGetChara
{
	public int cid { get; set; }
	public string img { get; set; }
	public string name { get; set; }
	public string voice { get; set; }
	public int is_pickup { get; set; }		// 0以外: ピックアップ武器娘
}
