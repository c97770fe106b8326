/*
 * Shows one PvP story image. Start wires the close button and loads the image bundle behind a
 * locked load overlay, then assigns the bundle's first sprite. Closing goes through PVPView's back
 * navigation, found by the MainCamera tag, rather than through this panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;
/// <summary>PvPストーリーを読むためのパネル</summary>
public class PVPStoryPanel : BaseModal {
	private PVPView refPvPView;

	#region シリアライズ変数
	
	[Header("Buttons")]
	[SerializeField] private UGUIMenuButton btnClose;

	[Header("Rule Image")]
	[SerializeField] private UnityEngine.UI.Image imgStory;
	private Sprite storyBoadImg;
	#endregion
	#region プロパティ
	public PVPView PvPView{
		get{
			if(refPvPView == null){
				refPvPView = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PVPView>();
			}
			return refPvPView;
		}
	}
	#endregion

	#region UnityMessage

	// Use this for initialization
	protected override void Start () {
		base.Start();

		Init();

		StartCoroutine(WaitForShowStory());
	}

	/// <summary>初期化処理</summary>
	private void Init()
	{
		btnClose.onClick = OnClickClose;
	}
	/// <summary>閉じるボタン処理</summary>
	/// <param name="sender">送信者</param>
	private void OnClickClose(ClickableObj sender) {
		PvPView.DoBackView();
	}

	/// <summary>ルール説明表示までを待つ</summary>
	private IEnumerator WaitForShowStory() {
		LockClick();
		loadPanel.ShowUp();
		
		yield return WaitForLoadStoryImg();

		imgStory.enabled = true;
		// storyBoadImg is still null here if the load failed.
		imgStory.sprite = storyBoadImg;

		loadPanel.Hide();
		UnlockClick();
	}

	/// <summary>ルール説明画像読み込みまで待つ</summary>
	private IEnumerator WaitForLoadStoryImg() {
		// キャラクターの文字列
		List<string> bundles = new List<string>();
		// バンドル名
		string bundlePath = "/Images/pvp/story/storyboad_senkyou";
		bundles.Add(bundlePath);
		
		// リソースリストからリソースをダウンロード
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		ABDef.LoadState loadState;
		// Polls once per frame until the state is Success or Error.
		do {
			yield return null;
			//ダウンロード終了まで待つ
			loadState = bundleManager.UpdateLoadState();
		} while (loadState != ABDef.LoadState.Success && loadState != ABDef.LoadState.Error);
		
		// アセットのロード; after a failed load the story image stays blank
		if (loadState == ABDef.LoadState.Success) {
			storyBoadImg = bundleManager.LoaderList[bundlePath].GetBundleAssets<Sprite>()[0];
		}
		
		bundleManager.ReleaseLoaderList();
	}
	
	
	/// <summary>物が消えようとするときにコールバックされる</summary>
	private void OnDestroy() {
		// 画像の後片付け
		if(storyBoadImg != null){
			// Only a texture that was actually loaded is unloaded.
			Resources.UnloadAsset(storyBoadImg.texture);
		}
	}
	#endregion
}
