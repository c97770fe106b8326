using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network;

/// <summary>
/// アビリティ一行 (in PlayerAbilityPanel): the ability's name with its level, and its
/// description, coloured by side.
/// </summary>
public class AbilityContent : MonoBehaviour
{
	#region Member
	[SerializeField]
	private Text lblName;

	[SerializeField]
	private Text lblInfo;
	#endregion // Member

	#region Method
	public void SetAbl(PlayerAbility ability)
	{
		lblName.text = string.Format("{0} Lv.{1}", ability.name, ability.lv);
		lblInfo.text = ability.info;
	}

	public void ChangeColor(PVPDef.PVPColorIndex colorIndex)
	{
		lblName.color = PVPDef.PVPSkillColor[(int)colorIndex];
		lblInfo.color = PVPDef.PVPSkillColor[(int)colorIndex];
	}
	#endregion // Method
}
