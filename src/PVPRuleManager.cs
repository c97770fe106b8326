/*
 * Shows the PvP rule pages: one asset bundle of sprites is loaded while input is locked, and page
 * i shows the i-th sprite returned. The page count comes from the pager radio buttons in btnList,
 * whose TagNo gives the page index. Prev and Next step the index and force the matching radio
 * selection. PageUpdate redraws the image and disables Prev on the first page and Next on the
 * last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Quarotor.Common.GUI;
using Quarotor.Common.Resource;

/// <summary>PvPの遊び方</summary>
public class PVPRuleManager : BaseModal {
	private PVPView refPvPView;

	#region シリアライズ変数
	
	[Header("Buttons")]
	[SerializeField] private RadioButtonConrtoller radioCtrl;
	[SerializeField] private UGUIMenuButton btnPrev;
	[SerializeField] private UGUIMenuButton btnNext;
	[SerializeField]
	private List<RadioButtonObj> btnList = new List<RadioButtonObj>();

	[Header("Rule Image")]
	[SerializeField] private Image imgRule;
	#endregion

	#region プロパティ
	/// <summary>
	/// Looked up through the MainCamera tag on first use and cached afterwards.
	/// </summary>
	public PVPView PvPView{
		get{
			if(refPvPView == null){
				refPvPView = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PVPView>();
			}
			return refPvPView;
		}
	}
	#endregion

	#region プライベート変数
	/// <summary>
	/// Filled by WaitForLoadRuleImg; it is empty after a failed load.
	/// </summary>
	private Sprite[] ruleImgList;

	private int pageIndex = 0;
	private int pageMaxIndex = 0;
	#endregion

	#region UnityMessage

	// Use this for initialization
	protected override void Start () {
		base.Start();

		Init();

		StartCoroutine(WaitForShowRule());
	}

	/// <summary>初期化処理</summary>
	private void Init()
	{
		// Page count comes from the pager buttons; a page with no loaded sprite shows no image.
		pageMaxIndex = btnList.Count - 1;
		for(int index = 0; index < btnList.Count; index++) {
			btnList[index].onClick = OnClickPager;
		}
		btnNext.onClick = OnClickNext;
		btnPrev.onClick = OnClickPrev;

		// The first page's button is marked and selected before the images arrive.
		btnList[pageIndex].IsUsed = true;
		radioCtrl.SetForceSelect(btnList[pageIndex]);
	}

	/// <summary>ルール説明表示までを待つ</summary>
	private IEnumerator WaitForShowRule() {
		LockClick();
		loadPanel.ShowUp();
		
		yield return WaitForLoadRuleImg();

		imgRule.enabled = true;
		PageUpdate();
		
		loadPanel.Hide();
		UnlockClick();
	}

	/// <summary>ページャのボタンを押したときの処理</summary>
	/// <param name="sender">送信者</param>
	private void OnClickPager(ClickableObj sender) {
		RadioButtonObj pager = sender as RadioButtonObj;
		// ページ数更新
		pageIndex = pager.TagNo;
		PageUpdate();
	}

	/// <summary>前ページへ戻るボタンを押したときの処理</summary>
	/// <param name="sender">送信者</param>
	private void OnClickPrev(ClickableObj sender) {
		// PageUpdate disables Prev on page 0 and Next on the last page, which keeps these steps
		// within btnList.
		pageIndex--;
		// ページ数更新
		radioCtrl.SetForceSelect(btnList[pageIndex]);
		PageUpdate();
	}
	/// <summary>次ページへ進むボタンを押したときの処理</summary>
	/// <param name="sender">送信者</param>
	private void OnClickNext(ClickableObj sender) {
		pageIndex++;
		// ページ数更新
		radioCtrl.SetForceSelect(btnList[pageIndex]);
		PageUpdate();
	}

	
	/// <summary>物が消えようとするときにコールバックされる</summary>
	private void OnDestroy() {
		foreach(var sp in ruleImgList) {
			if(sp != null) {
				Resources.UnloadAsset(sp.texture);
			}
		}
	}
	#endregion

	/// <summary>更新</summary>
	private void PageUpdate() {
		imgRule.enabled = true;
		imgRule.sprite = (pageIndex < ruleImgList.Length) ? ruleImgList[pageIndex] : null;
		if(pageIndex <= 0) {
			btnPrev.IsEnable = false;
			btnPrev.IsUsed = true;
		}
		else {
			btnPrev.IsEnable = true;
			btnPrev.IsUsed = false;
		}
		// With four pager buttons pageMaxIndex is 3, so Next is disabled on page 3.
		if(pageIndex >= pageMaxIndex) {
			btnNext.IsEnable = false;
			btnNext.IsUsed = true;
		}
		else {
			btnNext.IsEnable = true;
			btnNext.IsUsed = false;
		}
	}

	/// <summary>ルール説明画像読み込みまで待つ</summary>
	private IEnumerator WaitForLoadRuleImg() {
		// キャラクターの文字列
		List<string> bundles = new List<string>();
		// バンドル名
		string bundlePath = "/Images/pvp/pvptutorial";
		bundles.Add(bundlePath);
		
		// リソースリストからリソースをダウンロード
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		ABDef.LoadState loadState;
		// Waits until the state is Success or Error, so any other state keeps polling.
		do {
			yield return null;
			//ダウンロード終了まで待つ
			loadState = bundleManager.UpdateLoadState();
		} while (loadState != ABDef.LoadState.Success && loadState != ABDef.LoadState.Error);
		
		// アセットのロード; a failed load leaves no pages, so the rule image stays blank
		ruleImgList = (loadState == ABDef.LoadState.Success) ? bundleManager.LoaderList[bundlePath].GetBundleAssets<Sprite>() : new Sprite[0];
		
		// 読み込みリスト破棄
		bundleManager.ReleaseLoaderList();
	}
}
