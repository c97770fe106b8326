/// <summary>
/// 期間限定の製造情報（PlayerPersonalDat.limited / arms_make_limited, WGMakeLineInfo.limited）
/// </summary>
public class Limited
{
	public int flg { get; set; }					// IVResDefine.WG_MAKE_LIMITED_OPEN / CLOSE
	public MakeArmsGacha[] gacha { get; set; }
}
