/*
 * Loads the single weapon plan sprite for the InvestigationView's output data from an asset bundle
 * and hands it out. Awake publishes the instance. StartPreloadAssetBundles releases any earlier
 * sprite and queues at most one bundle path. IsPreloadFinished is polled until the load succeeds
 * and then keeps the bundle's first sprite. GetWeaponPlanSprite returns that sprite, or null when
 * none was loaded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
#pragma warning restore 0219
using Quarotor.Foundation;
using Quarotor.Common.Resource;

public class ARMakeResManager : MonoBehaviour {

	public static ARMakeResManager Instance = null;
	
	private AssetBundlesManager bundleManager;
	
	private InvestigationView _InvestigationView;
	
	// アセット保存用
	private Sprite armsSprite;
	
	// ビューの画像をロードした際に取得したアセット名（resource.load の path）を格納
	private List<string> assetNamesList = new List<string>(); // bundle name
	
	// ビューの画像をロードした際に取得した AssetBundle のパスを格納
	private List<string> bundlePathList = new List<string>(); // asset path
	 
	void Awake () {
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		_InvestigationView = GetComponent<InvestigationView>();
		
		Instance = this;
	}
	
	public void StartPreloadAssetBundles () {

		// バンドルのアセットパスを取得する、通常はバンドルの名前と同じ
		assetNamesList = new List<string> ();
		bundlePathList = new List<string> ();
		// Unloading the previous texture here keeps a repeated preload from leaving the old
		// sprite's texture loaded.
		ReleaseImage ();
		string bundleName = string.Empty;
		string assetName = string.Empty;
		
		
		// An aid of zero or less queues no bundle, and IsPreloadFinished then loads
		// no sprite.
		if (_InvestigationView.arMakeOutputData.aid > 0) {
			bundleName = "/Images/WeaponPlan/" + _InvestigationView.arMakeOutputData.img;
			assetName = bundleName;
			
			// リストに保存する
			assetNamesList.Add(bundleName);
			bundlePathList.Add(assetName);	

		}

		// アセットバンドルのロードを開始
		bundleManager.LoadAssetBundles (bundlePathList.ToArray (), true);
	}
	 
	public bool IsPreloadFinished () {

		// ロードの状態を更新する
		ABDef.LoadState state = bundleManager.UpdateLoadState ();
		if (state == ABDef.LoadState.Success) {
			
			//アセットを取得 N:ここからロードしたアセットを取得
			if (bundlePathList.Count > 0) {
				// Guarded because an aid of zero or less queued no path.
				armsSprite = bundleManager.LoaderList [bundlePathList [0]].GetBundleAssets<Sprite> () [0];
			}
			
			// BundleLoader の破棄
			bundleManager.ReleaseLoaderList ();
			
			return true;
		}
	
		return false;
	}
	 
	public void ReleaseImage () {
		ReleaseImage (armsSprite);
	}
	 
	private void ReleaseImage (Sprite sp) {
		if (sp != null) {
			Resources.UnloadAsset(sp.texture);
			// Clearing the field makes later release calls do nothing until another sprite is
			// loaded.
			armsSprite = null;
		}
	}
	
	public Sprite GetWeaponPlanSprite(){
		return armsSprite;
	}
}
