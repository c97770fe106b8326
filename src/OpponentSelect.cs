/*
 * Opponent list window. CreateOpponentList instantiates the scroll view under Canvas. It then adds
 * up to OPPONENT_NODE_NUM_MAX nodes from ManeuverView's sorted opponent data, telling each node
 * its position and the view. ActionSelBtn passes a button result into ManeuverView, and Close
 * destroys the list.
 */
using UnityEngine;

public class OpponentSelect : MNVBaseView
{
	public const int OPP_SEL_BTN_NONE = 0;
	public const int OPP_SEL_BTN_DECIDE = 1;

	protected GameObject env;
	
	private ManeuverView refManueverView;
	/// <summary>
	/// ManeuverView is looked up on the MainCamera object on first use and cached.
	/// </summary>
	private ManeuverView manueverView
	{
		get{
			if (refManueverView == null) {
				env = GameObject.Find("MainCamera");
				if (env != null) {
					refManueverView = env.GetComponent<ManeuverView>();
				}
			}
			return refManueverView;
		}
	}
		
	public GameObject maneuverListViewPrefab;
	public GameObject opponentNodePrefab;
	
	private GameObject maneuverListViewObj;
	
	public void CreateOpponentList()
	{
		GameObject canvas = GameObject.Find("Canvas");
		if(canvas != null) {
			maneuverListViewObj = Instantiate(maneuverListViewPrefab);
			maneuverListViewObj.transform.SetParent(canvas.transform);
			maneuverListViewObj.transform.localScale = Vector3.one;
			// Divides the prefab's x and y by 100 and sets z to 0 after reparenting; for example,
			// an x of 200 becomes 2.
			maneuverListViewObj.transform.localPosition = new Vector3(maneuverListViewObj.transform.localPosition.x/100, maneuverListViewObj.transform.localPosition.y/100, 0);
			// A normalized position of 1 puts the scroll at the top; clamped movement stops it at
			// the content edges.
			maneuverListViewObj.GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition = 1.0f;
			maneuverListViewObj.GetComponent<UnityEngine.UI.ScrollRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Clamped;
			//リストの生成
			CreateListView();
		}
	}
	
	public void DeleteOpponentList()
	{
		if (maneuverListViewObj != null) {
			Destroy(maneuverListViewObj);
		}
	}

	public void CreateListView()
	{
		// Caps the row count, so entries past the maximum are not shown. cnt is both the list
		// index and the node's selection index.
		int max = manueverView.opponentListData.opponents.Count;
		if (max > MNVResDefine.OPPONENT_NODE_NUM_MAX) {
			max = MNVResDefine.OPPONENT_NODE_NUM_MAX;
		}
		
		//一行つくる
		for (int cnt = 0; cnt < max; cnt++) {
			Transform newNode = Instantiate(opponentNodePrefab).transform;
			newNode.SetParent(maneuverListViewObj.transform.FindChild("Content"));
			newNode.localScale = Vector3.one;
			
			OpponentNode opponentNode = newNode.FindChild("opponentNodeBody").GetComponent<OpponentNode>();
			opponentNode.SetInfo(cnt, manueverView.opponentListData.opponents[cnt]);
			opponentNode.nodeManeuverView = manueverView;
		}
	}

	public void ActionSelBtn(int selBtn, int selOppID)
	{
		// DoOpponentSelect acts on OPP_SEL_BTN_DECIDE in its waiting step.
		manueverView.mnvstat = selBtn;
		manueverView.selOpponentID = selOppID;
	}

	public override void Open()
	{
		base.Open();
	}
	
	/// <summary>
	/// Destroys the list after the base close; DoOpponentSelect's MNVGS_OPP_SEL_INIT step builds a
	/// new one.
	/// </summary>
	public override void Close()
	{
		base.Close();
		DeleteOpponentList();
	}
}
