/*
 * Preloads the SD character sprites for the make character list and hands them out by image id.
 * Awake records this object in the static Instance and gets the asset bundle manager and the
 * InvestigationView on the same object. StartPreloadAssetBundles queues the bundles, and
 * IsPreloadFinished is polled until loading succeeds, then builds the sprite cache.
 * GetSDCharaSprite reads from that cache, and ReleaseImage unloads the cached textures.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;
using Quarotor.Common;
using Quarotor.Foundation;

public class WGMakeListResManager : MonoBehaviour {

	private class CharaList{
		public	string	cid;
		public	Sprite			charaSprite;
	}
	public static WGMakeListResManager Instance = null;

	private AssetBundlesManager bundleManager;
	private InvestigationView	_InvestigationView;
	private List<CharaList>	charaList = new List<CharaList>();

	private	List<string>	assetNamesList = new List<string>();		//　アセットバンドル名リスト
	private List<string>	bundlePathList = new List<string>();		//　アセットバンドルパスリスト
	

	void Awake() {
		//リソースマネージャへの参照取得
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		_InvestigationView = GetComponent<InvestigationView> ();
		Instance	= this;
	}
	
	public void StartPreloadAssetBundles ()
	{
			//アセットバンドル名リスト作成
			//　リストのクリア
			assetNamesList = new List<string> ();
			bundlePathList = new List<string> ();
			charaList		 = new List<CharaList>();

			string				path		= string.Empty;
			string				temp		= string.Empty;
			//武器娘Makeリストデータから対象キャラのリスト作成
			int listNum = _InvestigationView.wgMakeCharaListData.chara.Length;
		// Each non-null chara entry with img "abc" gives asset name "abc_sd" and bundle path
		// "/Images/Character/SD/abc_sd".
		for (int i=0; i < listNum; i++) {
			if(_InvestigationView.wgMakeCharaListData.chara [i] != null){
				path = _InvestigationView.wgMakeCharaListData.chara [i].img;
				path += "_sd";
				temp = "/Images/Character/SD/" + path;
				assetNamesList.Add(path);
				bundlePathList.Add(temp);
			}
		}
		// Pickup entries use the same naming and are added through AddWithoutOverlap after all
		// chara entries.
		if(! CommonDef.IsNullOrEmpty(_InvestigationView.wgMakeCharaListData.pickup)) {
			int pickupCount = 0;
			pickupCount = _InvestigationView.wgMakeCharaListData.pickup.Length;
			for(int iPickup=0; iPickup<pickupCount; iPickup++) {
				path = _InvestigationView.wgMakeCharaListData.pickup[iPickup].img;
				path += "_sd";
				temp = "/Images/Character/SD/" + path;
				assetNamesList.AddWithoutOverlap(path);
				bundlePathList.AddWithoutOverlap(temp);
			}
		}
			
			//ロード開始
			// キャラリスト全て画像保持すると重いためロード・使用完了後に、アンロード
		bundleManager.LoadAssetBundles (bundlePathList.ToArray (), true);
	}

	public bool IsPreloadFinished ()
	{
		//ロード完了判定
		ABDef.LoadState loadState = bundleManager.UpdateLoadState ();
		if (loadState == ABDef.LoadState.Success) {
			//キャラリストデータ作成
			int listNum = _InvestigationView.wgMakeCharaListData.chara.Length;
			int cnt = 0;

			// Entry i pairs chara[i].img with the first sprite of bundlePathList[i], so the bundle
			// list order must match the chara array.
			for (int i = 0; i < listNum; i++) {
				CharaList tmpList = new CharaList();
				tmpList.cid       = _InvestigationView.wgMakeCharaListData.chara[i].img;
				tmpList.charaSprite	  = bundleManager.LoaderList[bundlePathList [cnt]].GetBundleAssets<Sprite> () [0];
				charaList.Add(tmpList);
				cnt++;
			}
			//　使用後に自身のリストを解放
			bundleManager.ReleaseLoaderList ();
			return true;
		} else {
			// Any state other than Success returns false and builds nothing.
			return false;
		}
	}
	
	//　画像解放　武器娘リスト作成完了後
	public void		ReleaseImage(){
		ReleaseImage (charaList);
	}

	void ReleaseImage (List<CharaList> imgList)
	{
		foreach (CharaList tmpList in imgList) {
			if(tmpList.charaSprite != null) {
				// Unloads the texture behind each cached sprite; the entries stay in charaList.
				Resources.UnloadAsset(tmpList.charaSprite.texture);
			} 
		}
	}
	//　キャラSPアイコン取得
	public Sprite GetSDCharaSprite( string imgID ){
		Sprite retSprite=null;
		// The first entry whose cid equals imgID wins; imgID must be one that IsPreloadFinished
		// cached.
		List<CharaList> tmpList = charaList.FindAll(b => b.cid == imgID);
		
		retSprite = tmpList[0].charaSprite;
		
		return retSprite;
	}
}
