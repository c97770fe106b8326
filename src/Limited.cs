/// <summary>
/// 限定製造の開催情報.
/// </summary>
public class Limited
{
	public int flg { get; set; }					// IVResDefine.WG_MAKE_LIMITED_OPEN / CLOSE
	public MakeArmsGacha[] gacha { get; set; }
}
