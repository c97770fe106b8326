using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes nine stats of a unit into labels, each prefixed with a colon; for example, hit 12 shows
/// as ":12".
/// </summary>
public class StatusAreaPanel : CustomBehaviour {
	[SerializeField]
	private Text lblAtkSol;
	[SerializeField]
	private Text lblAtkAmr;
	[SerializeField]
	private Text lblAtkFly;
	[SerializeField]
	private Text lblArmor;
	[SerializeField]
	private Text lblHit;
	[SerializeField]
	private Text lblAvoid;
	[SerializeField]
	private Text lblSearch;
	[SerializeField]
	private Text lblLuck;
	[SerializeField]
	private Text lblMove;

	/// <summary>
	/// mem must not be null; every label is overwritten on each call.
	/// </summary>
	public void SetStatus( BattalionMember mem ){
		lblAtkSol.text = ":" + mem.atk_sol;
		lblAtkAmr.text = ":" + mem.atk_amr;
		lblAtkFly.text = ":" + mem.atk_fly;
		lblArmor.text  = ":" + mem.def;
		lblHit.text    = ":" + mem.hit;
		lblAvoid.text  = ":" + mem.avo;
		lblSearch.text = ":" + mem.search;
		lblLuck.text   = ":" + mem.luck;
		lblMove.text   = ":" + mem.move;
	}
}
