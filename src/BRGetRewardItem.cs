using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 獲得アイテム表示ウィンドウ. One RewardItemPnl row per reward, with the icon that
/// BattleResultView loaded for it.
/// </summary>
public class BRGetRewardItem : MonoBehaviour
{
	#region member
	/// <summary> Parent of the reward rows. </summary>
	[SerializeField]
	private Transform transRewards;

	private BattleResultView refBtlResultView;
	#endregion

	/// <summary>
	/// The result view of the scene.
	/// </summary>
	private BattleResultView BtlResultView
	{
		get
		{
			if (refBtlResultView == null)
			{
				refBtlResultView = Camera.main.GetComponent<BattleResultView>();
			}
			return refBtlResultView;
		}
	}

	/// <summary>
	/// Puts the window under parent at the parent's origin and size.
	/// </summary>
	public void SetTransform(Transform parent)
	{
		transform.SetParent(parent);
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// One row per reward, top down, BRDefine.LeargeRewardItemHeight apart.
	/// </summary>
	public void SetRewards(List<RewardItem> rewards)
	{
		Vector3 pos = BRDefine.BRRwdBasePos;
		foreach (RewardItem item in rewards)
		{
			RewardItemPnl row = Instantiate(Resources.Load<RewardItemPnl>("Prefabs/BattleResult/RewardItem"));
			row.SetTransform(pos, transRewards);
			row.SetReward(item, BtlResultView.GetIconSprite(item));
			pos.y -= BRDefine.LeargeRewardItemHeight;
		}
	}
}
