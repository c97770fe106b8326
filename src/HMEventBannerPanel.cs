using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;

/// <summary>
/// HOMEシーンのイベントバナー. It shows one banner per event of HomeInfo (the image of bundle
/// "/Images/Event/" + url), switching to the next every few seconds; the arrow buttons switch by
/// hand. Its buttons are menu buttons of HomeView: UpdateButtonEvent handles a press of one of
/// them, and IsBannerAction tells whether it was the banner itself (which opens the event).
/// </summary>
public class HMEventBannerPanel : MonoBehaviour
{
	#region Definition
	private const string BannerBundleDir = "/Images/Event/";

	/// <summary>
	/// 自動切替の間隔 (秒).
	/// </summary>
	private const float SwitchInterval = 5f;
	#endregion // Definition

	#region Member
	private UGUIMenuButton btnBanner;
	private UGUIMenuButton btnPrev;
	private UGUIMenuButton btnNext;
	private List<EventInfo> events = new List<EventInfo>();
	private List<Sprite> bannerSprites = new List<Sprite>();
	private Coroutine switchTimer;
	#endregion // Member

	#region Property
	/// <summary>
	/// 表示中のバナー (index into the events given to StartPreloadBanner).
	/// </summary>
	public int selectedBanner { get; private set; }

	/// <summary>
	/// バナー画像の読み込み完了.
	/// </summary>
	public bool IsBannerLoaded { get; private set; }

	public bool IsVisible
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	/// <summary>
	/// ボタンの有効/無効.
	/// </summary>
	public bool IsEnable
	{
		set
		{
			GetButtons();
			btnBanner.IsEnable = value;
			btnPrev.IsEnable = value;
			btnNext.IsEnable = value;
		}
	}
	#endregion // Property

	#region Method
	private void Awake()
	{
		GetButtons();
	}

	/// <summary>
	/// バナー画像の読み込みを始める; IsBannerLoaded turns true when it ends.
	/// </summary>
	public void StartPreloadBanner(List<EventInfo> eventInfos)
	{
		GetButtons();
		events = eventInfos;
		selectedBanner = 0;
		IsBannerLoaded = false;
		bool isSwitchable = events.Count > 1;
		btnPrev.gameObject.SetActive(isSwitchable);
		btnNext.gameObject.SetActive(isSwitchable);
		StartCoroutine(LoadBanners());
	}

	public void StopSwitchBannerTimer()
	{
		if (switchTimer != null)
		{
			StopCoroutine(switchTimer);
			switchTimer = null;
		}
	}

	/// <summary>
	/// パネルのボタンが押されたときの処理: true when btn is one of them. An arrow switches the
	/// banner and is made pressable again.
	/// </summary>
	public bool UpdateButtonEvent(UGUIMenuButton btn)
	{
		GetButtons();
		if (btn == btnPrev || btn == btnNext)
		{
			ShowBanner(selectedBanner + (btn == btnNext ? 1 : events.Count - 1));
			btn.Prepare();
			return true;
		}
		return btn == btnBanner;
	}

	/// <summary>
	/// バナー自体が押されたか.
	/// </summary>
	public bool IsBannerAction(UGUIMenuButton btn)
	{
		GetButtons();
		return btn == btnBanner;
	}

	private void GetButtons()
	{
		if (btnBanner != null)
		{
			return;
		}
		btnBanner = transform.FindChild("btnBanner").GetComponent<UGUIMenuButton>();
		btnPrev = transform.FindChild("btnPrev").GetComponent<UGUIMenuButton>();
		btnNext = transform.FindChild("btnNext").GetComponent<UGUIMenuButton>();
	}

	private IEnumerator LoadBanners()
	{
		AssetBundlesManager bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		List<string> paths = new List<string>();
		foreach (EventInfo info in events)
		{
			paths.Add(BannerBundleDir + info.url);
		}
		bundleManager.LoadAssetBundles(paths.ToArray(), true);

		ABDef.LoadState state;
		while ((state = bundleManager.UpdateLoadState()) == ABDef.LoadState.Connecting)
		{
			yield return null;
		}

		bannerSprites.Clear();
		foreach (string path in paths)
		{
			Sprite[] sprites = state == ABDef.LoadState.Success ? bundleManager.LoaderList[path].GetBundleAssets<Sprite>() : null;
			bannerSprites.Add(sprites != null && sprites.Length > 0 ? sprites[0] : null);
		}
		bundleManager.ReleaseLoaderList();

		ShowBanner(0);
		IsBannerLoaded = true;
		if (events.Count > 1)
		{
			switchTimer = StartCoroutine(SwitchBanner());
		}
	}

	private IEnumerator SwitchBanner()
	{
		while (true)
		{
			yield return new WaitForSeconds(SwitchInterval);
			ShowBanner(selectedBanner + 1);
		}
	}

	private void ShowBanner(int index)
	{
		if (events.Count == 0)
		{
			return;
		}
		selectedBanner = index % events.Count;
		btnBanner.ButtonImage.sprite = bannerSprites.Count > selectedBanner ? bannerSprites[selectedBanner] : null;
		btnBanner.Text = events[selectedBanner].name;
	}
	#endregion // Method
}
