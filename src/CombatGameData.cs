using System.Collections.Generic;
using Quarotor.Common.Network;

/// <summary>
/// State of the battle in progress, saved by AppData so that a suspended battle can be resumed
/// or reported after a restart. It goes through JsonUtil (LitJson) both ways, so members are
/// public properties of plain types and the class has a parameterless constructor.
/// </summary>
public class CombatGameData
{
	#region member
	public CombatDef.CombatMode combatType { get; set; }
	/// <summary> Battle token from the sortie start; a result is posted with it. </summary>
	public int token { get; set; }
	public int token_rbid { get; set; }
	public int token_rbdid { get; set; }
	public int sortieid { get; set; }
	public int randomMapID { get; set; }
	public int turnCount { get; set; }
	public string playerUnitName { get; set; }
	public string enemyUnitName { get; set; }
	/// <summary> idx of the enemy leader. </summary>
	public int enemyLeader { get; set; }
	public CombatUnitData playerHQData { get; set; }
	public CombatUnitData enemyHQData { get; set; }
	public List<CombatUnitData> playerUnitList { get; set; }
	public List<CombatUnitData> enemyUnitList { get; set; }
	/// <summary> Boost items taken into the battle; useNum is how many were used. </summary>
	public List<UseItemInfo> boostItem { get; set; }
	public int scout_type { get; set; }
	public bool isUsedReconnaissance { get; set; }
	public bool isSuccessReconnaissance { get; set; }
	public bool isUsedSupportBombing { get; set; }
	/// <summary> The start data the battle was built from, kept so that a resumed battle's result has it. </summary>
	public SortieStart sortieStart { get; set; }
	#endregion

	public CombatGameData()
	{
		Clear();
	}

	/// <summary>
	/// Forgets the battle: every member back to its default, with empty headquarters data and
	/// empty unit and item lists.
	/// </summary>
	public void Clear()
	{
		combatType = CombatDef.CombatMode.normal;
		token = 0;
		token_rbid = 0;
		token_rbdid = 0;
		sortieid = 0;
		randomMapID = 0;
		turnCount = 0;
		playerUnitName = string.Empty;
		enemyUnitName = string.Empty;
		enemyLeader = 0;
		playerHQData = new CombatUnitData();
		enemyHQData = new CombatUnitData();
		playerUnitList = new List<CombatUnitData>();
		enemyUnitList = new List<CombatUnitData>();
		boostItem = new List<UseItemInfo>();
		scout_type = 0;
		isUsedReconnaissance = false;
		isSuccessReconnaissance = false;
		isUsedSupportBombing = false;
		sortieStart = null;
	}
}
