using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PvPポイント表示ウィンドウ: the PvP leader's image and the point panel (BRSetPoint), whose
/// count-up sets the view's brstat to next when it ends.
/// </summary>
public class BRGetPointDisp : MonoBehaviour
{
	#region member
	[SerializeField]
	private Image imgLeader;		// MVP (leader) image
	[SerializeField]
	private Text lblLeader;			// MVP (leader) name

	private BattleResultView main;
	private BRSetPoint setPoint;
	#endregion

	private BattleResultView Main {
		get {
			if (main == null) {
				main = Camera.main.GetComponent<BattleResultView>();
			}
			return main;
		}
	}

	/// <summary>
	/// Makes the point panel under this window with the PvP result.
	/// </summary>
	public void Init()
	{
		DestoroyPointDisp();
		setPoint = Instantiate(Resources.Load<BRSetPoint>("Prefabs/BattleResult/PointGet"));
		setPoint.transform.SetParent(transform);
		setPoint.transform.localScale = Vector3.one;
		setPoint.transform.localPosition = Vector3.zero;
		setPoint.SetData(Main.pvpResultData);
	}

	/// <summary>
	/// Shows the MVP: the image the view loaded and the member's name.
	/// </summary>
	public void CreateMVPChara()
	{
		imgLeader.sprite = Main.LeaderImage;
		lblLeader.text = Main.pvpResultData.member[Main.mvpCharaIdx].nickName;
	}

	/// <summary>
	/// Starts the point count-up.
	/// </summary>
	public void StartPointGet()
	{
		setPoint.StartPointUp();
	}

	/// <summary>
	/// Starts the class-up effect.
	/// </summary>
	public void StartClassPerform()
	{
		setPoint.StartClassUp();
	}

	/// <summary>
	/// Removes the point panel (before the enemy's units are shown).
	/// </summary>
	public void DestoroyPointDisp()
	{
		if (setPoint != null) {
			Destroy(setPoint.gameObject);
			setPoint = null;
		}
	}
}
