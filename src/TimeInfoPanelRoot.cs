using UnityEngine;

/// <summary>
/// HOMEシーンの情報アイコンのParent.
/// </summary>
public class TimeInfoPanelRoot : MonoBehaviour
{
	/// <summary>
	/// 時間情報マネージャー.
	/// </summary>
	TimeInfomationPanel timeInfoPanel;

	/// <summary>
	/// 親のView.
	/// </summary>
	HomeView rootView;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		timeInfoPanel = transform.FindChild("timeInfoPanel").GetComponent<TimeInfomationPanel>();
		rootView = transform.root.GetComponent<HomeView>();
	}

	/// <summary>
	/// 表示アニメーションが終了したときのコールバック.
	/// </summary>
	public void FinishShowAnimation()
	{
		timeInfoPanel.SetChildPanelShow();
	}

	/// <summary>
	/// 隠すアニメーションが終了したときのコールバック.
	/// </summary>
	public void FinishHideAnimation()
	{
		// The panel is marked unused after hiding. It is disabled as well only when no child icon
		// is still active.
		timeInfoPanel.IsUsed = false;
		if (timeInfoPanel.GetActiveCount() <= 0)
		{
			timeInfoPanel.IsEnable = false;
		}
		// The home view is notified last, after the panel flags are updated.
		rootView.FinishHideInfoPanel();
	}
}
