/// <summary>
/// 装備製造で作れる装備のリスト (InvArmsList / InvArmsListLimited の応答).
/// </summary>
public class ARMakeArmList
{
	public Arm[] arms { get; set; }

	/// <summary>
	/// 装備1つ. kind 0 は製造失敗の枠.
	/// </summary>
	public class Arm
	{
		public int id { get; set; }
		public int kind { get; set; }
		public string img { get; set; }
		public string name { get; set; }
		public int rate { get; set; }			// 製造確率(%)
	}
}
