/// <summary>
/// 破棄できる所持装備の一覧 (InvArmsOwnList の応答).
/// </summary>
public class ARDisOwnList
{
	public Weapon[] weapons { get; set; }
	public Vehicle[] vehicles { get; set; }
	public Tank[] tanks { get; set; }
	public Carring[] items { get; set; }
}
