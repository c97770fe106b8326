using UnityEngine;

/// <summary>
/// A unit on the combat field: its side, its combat data, its SD image and the weapon it used
/// last.
/// </summary>
public class CombatUnitObj : MonoBehaviour
{
	#region 定義
	public enum Position {
		Player,
		Enemy,
	}
	#endregion

	#region member
	[SerializeField]
	SpriteRenderer imageSD;

	public Position position;

	/// <summary> Combat data of the unit, kept in CombatGameData while a battle is suspended. </summary>
	public CombatUnitData Data { get; set; }

	public SpriteRenderer ImageSD {
		get {
			return imageSD;
		}
	}

	/// <summary> Weapon of the unit's last attack; null until it attacks. </summary>
	public CombatWeaponObj LastUseWeapon { get; set; }

	/// <summary> True for a leader-only unit; its banner shows the leader star. </summary>
	public bool LeaderFlag { get; set; }
	#endregion

	/// <summary>
	/// Current state as held in the data, so it also gives the states HP alone cannot tell
	/// (Captured, Evacuated).
	/// </summary>
	public UnitDef.UnitState GetCurrentUnitState()
	{
		return Data.state;
	}
}
