/// <summary>
/// 製造された装備 (InvArmsMake / InvArmsMakeLimited の応答). aid 0 は製造失敗.
/// </summary>
public class ARMakeOutput
{
	public int aid { get; set; }
	public int kind { get; set; }
	public string img { get; set; }
	public string name { get; set; }
	public Materials mat { get; set; }		// 製造後の所持資材
}
