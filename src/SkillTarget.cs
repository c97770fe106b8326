/// <summary>
/// スキル対象
/// </summary>
public enum SkillTarget
{
	/// <summary>無し</summary>
	None		= 0,
	
	/// <summary>自軍全体</summary>
	PlayerAll,
	
	/// <summary>自軍[隊長]のみ</summary>
	PlayerLeader,
	
	/// <summary>自軍[自分]</summary>
	PlayerSelf,
	
	/// <summary>自軍[基地]のみ</summary>
	PlayerBase,
	
	/// <summary>自軍[武器部隊]</summary>
	PlayerWeapon,
	
	/// <summary>自軍[陸</summary>
	PlayerSol,
	
	/// <summary>自軍[装</summary>
	PlayerAmr,
	
	/// <summary>自軍[空</summary>
	PlayerFly,
	
	/// <summary>自軍[本部</summary>
	PlayerHQ,
	
	/// <summary>敵全体</summary>
	EnemyAll,
	
	/// <summary>敵[隊長]のみ</summary>
	EnemyLeader,
	
	/// <summary>敵[自分]</summary>
	EnemySelf,
	
	/// <summary>敵[基地]のみ</summary>
	EnemyBase,
	
	/// <summary>敵[武器部隊]</summary>
	EnemyWeapon,
	
	/// <summary>敵[陸</summary>
	EnemySol,
	
	/// <summary>敵[装</summary>
	EnemyAmr,
	
	/// <summary>敵[空</summary>
	EnemyFly,
	
	/// <summary>敵[本部</summary>
	EnemyHQ,
}
