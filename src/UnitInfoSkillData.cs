/*
 * One skill entry; UnitBannerInfo matches cls against its SkillClass values.
 */
using UnityEngine;

public class UnitInfoSkillData
{
	public UnitInfoSkillData () {}
	
	public string	title ;
    public int      lv;	
	public string	info	;
	public int		cls		;	// クラス（0:入っていない、1:ジョブ、2:合体、3:ストライカー）
}
