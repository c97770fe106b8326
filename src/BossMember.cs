/// <summary>
/// レイドボス（RaidEnemyInfo.boss）
/// </summary>
public class BossMember
{
}
