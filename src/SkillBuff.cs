/// <summary>
/// スキル効果種別
/// </summary>
public enum SkillBuff
{
	/// <summary>なし</summary>
	None = 0,
	
	/// <summary>バフ</summary>
	Buff,
	
	/// <summary>デバフ</summary>
	Debuff,
	
	/// <summary>戦闘中のみ</summary>
	Battle,
}
