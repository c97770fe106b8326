using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;

/// <summary>
/// 報酬受け取りリストポップアップ (HomeView mode 2). It asks the server for the rewards it holds
/// (RewardList), loads their icons and lists them, one a row. A row's press reports
/// HOME_POPUP_BTN_GET_REWARD with that reward as GetSelectedData, the take-all button
/// HOME_POPUP_BTN_GET_ALLREWARDS (only when there is something to take); HomeView then opens the
/// result popup. The close button plays the close animation, at whose end HOME_POPUP_BTN_CLOSE is
/// reported and the popup destroys itself.
/// </summary>
public class HMPopupReward : MonoBehaviour
{
	#region Member
	[SerializeField]
	private List<HMRewardDataRow> rowList = null;

	[SerializeField]
	private UGUIMenuButton btnGetAll = null;

	[SerializeField]
	private UGUIMenuButton btnClose = null;

	[SerializeField]
	private Text lblCount = null;

	private List<HMRewardData> rewards = new List<HMRewardData>();
	private HMRewardData selectedData;
	private HMRewardResourceManager resourceManager;
	private WWWManager netManager;
	private HomeView homeView;
	private bool isReady;
	#endregion // Member

	#region Property
	/// <summary>
	/// 選択された報酬.
	/// </summary>
	public HMRewardData GetSelectedData
	{
		get { return selectedData; }
	}
	#endregion // Property

	#region Method
	public int GetRewardsCount()
	{
		return rewards.Count;
	}

	private void Awake()
	{
		netManager = SingletonMonoBehaviour<WWWManager>.Instance;
		resourceManager = GetComponent<HMRewardResourceManager>();
		homeView = GameObject.Find("HomeView").GetComponent<HomeView>();
	}

	private void Start()
	{
		foreach (HMRewardDataRow row in rowList)
		{
			row.Clear();
		}
		lblCount.text = string.Empty;
		StartCoroutine(LoadRewards());
	}

	private IEnumerator LoadRewards()
	{
		netManager.PostRequest(WWWDef.APIType.RewardList);
		while (netManager.WWWState == WWWDef.WWWState.Connecting)
		{
			yield return null;
		}
		if (netManager.Result != WWWDef.Result.Success)
		{
			homeView.hmstat = HomeView.HOME_POPUP_BTN_CLOSE;
			Destroy(gameObject);
			yield break;
		}

		HMRewardResponseRoot res = JsonUtil.Deserialize<HMRewardResponseRoot>(netManager.GetReponsJSON());
		rewards = new List<HMRewardData>(res.rewards ?? new HMRewardData[0]);

		// One bundle per kind of icon: the manager keys its icons by bundle name.
		List<string> bundleNames = new List<string>();
		foreach (HMRewardData data in rewards)
		{
			string bundleName = CommonRes.GetItemIconsBundlePath(data.kind, data.detail);
			if (!bundleNames.Contains(bundleName))
			{
				bundleNames.Add(bundleName);
			}
		}
		if (bundleNames.Count > 0)
		{
			resourceManager.StartPreloadABIcons(bundleNames);
			while (!resourceManager.IsPreloadABIcons())
			{
				yield return null;
			}
			resourceManager.Release();
		}

		for (int i = 0; i < rowList.Count; i++)
		{
			rowList[i].SetValue(i < rewards.Count ? rewards[i] : null);
		}
		lblCount.text = string.Format("{0}件", rewards.Count);
		isReady = true;
	}

	private void Update()
	{
		if (!isReady)
		{
			return;
		}
		for (int i = 0; i < rowList.Count && i < rewards.Count; i++)
		{
			if (rowList[i].ClickAction())
			{
				selectedData = rewards[i];
				isReady = false;
				homeView.hmstat = HomeView.HOME_POPUP_BTN_GET_REWARD;
				return;
			}
		}
		if (btnGetAll.ClickAction())
		{
			btnGetAll.Prepare();
			if (rewards.Count > 0)
			{
				isReady = false;
				homeView.hmstat = HomeView.HOME_POPUP_BTN_GET_ALLREWARDS;
			}
			return;
		}
		if (btnClose.ClickAction())
		{
			isReady = false;
			GetComponent<Animator>().Play("BattalionDissolvePopupOut");
		}
	}

	/// <summary>
	/// 閉じるアニメーションの終了 (animation event).
	/// </summary>
	public void BattalionDissolveAnimationEnd()
	{
		homeView.hmstat = HomeView.HOME_POPUP_BTN_CLOSE;
		Destroy(gameObject);
	}
	#endregion // Method
}
