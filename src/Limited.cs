/// <summary>
/// 期間限定の製造情報（PlayerPersonalDat.limited / arms_make_limited）
/// </summary>
public class Limited
{
}
