/*
 * Loads weapon plan sprites from asset bundles for the entries of the InvestigationView's list
 * data whose kind is non-zero, then serves them by arm id. Awake publishes the instance through
 * Instance. StartPreloadAssetBundles queues one bundle path per such entry. IsPreloadFinished is
 * polled until the load succeeds and then pairs each id with its sprite. After that,
 * GetWeaponPlanSprite looks sprites up and ReleaseImage unloads their textures.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
#pragma warning restore 0219
using Quarotor.Foundation;
using Quarotor.Common.Resource;

public class ARMakeListResManager : MonoBehaviour {

	public static ARMakeListResManager Instance = null;
	
	private AssetBundlesManager bundleManager;
	
	private InvestigationView _InvestigationView;
	
	/// <summary>
	/// Reset by StartPreloadAssetBundles and filled by IsPreloadFinished with the id and sprite
	/// pairs that GetWeaponPlanSprite searches.
	/// </summary>
	private List<ArmsList> armsList = new List<ArmsList> ();
	
	// bundle name
	private List<string> assetNamesList = new List<string>(); 
	
	// asset path
	private List<string> bundlePathList = new List<string>();
	 
	void Awake () {
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		_InvestigationView = GetComponent<InvestigationView>();

		Instance = this;
	}
	
	public void StartPreloadAssetBundles () {
	
		// バンドルのアセットパスを取得する、通常はバンドルの名前と同じ
		assetNamesList = new List<string> ();
		bundlePathList = new List<string> ();
		armsList = new List<ArmsList> ();
	 
		string bundleName = string.Empty;
		string assetName = string.Empty;
		
		int count = _InvestigationView.arMakeArmListData.arms.Length;
		for (int i = 0; i < count; i++) {
			
			if (_InvestigationView.arMakeArmListData.arms[i] != null) {
				
				// Entries of kind zero get no bundle, so bundlePathList holds one path per
				// non-zero entry, in array order.
				if ( _InvestigationView.arMakeArmListData.arms[i].kind != 0 ) {
					bundleName = "/Images/WeaponPlan/" + _InvestigationView.arMakeArmListData.arms[i].img;
					assetName = bundleName;
					
					// リストに保存する
					assetNamesList.Add(bundleName);
					bundlePathList.Add(assetName);					
				}

			}
			
		}
	
		// アセットバンドルのロードを開始
		bundleManager.LoadAssetBundles (bundlePathList.ToArray (), true);
	}
	 
	public bool IsPreloadFinished () {

		// ロードの状態を更新する
		ABDef.LoadState state = bundleManager.UpdateLoadState ();
		if (state == ABDef.LoadState.Success) {
			
			int countSrc = _InvestigationView.arMakeArmListData.arms.Length;
			
			int dispCount = 0;
			// dispCount indexes bundlePathList, and it stays aligned because this loop applies the
			// same kind filter in the same order as StartPreloadAssetBundles.
			for (int i = 0; i < countSrc; i++) {
				
				if (_InvestigationView.arMakeArmListData.arms[i].kind != 0) {

					ArmsList item = new ArmsList ();
					item.aid = _InvestigationView.arMakeArmListData.arms[i].id;
					// Takes the first Sprite in the bundle loaded for this entry's path.
					item.armsSprite = bundleManager.LoaderList [bundlePathList [dispCount]].GetBundleAssets<Sprite> () [0];
					
					// リストに追加する
					armsList.Add (item);

					dispCount++;
				}
				
			}
			
			// BundleLoader の破棄
			bundleManager.ReleaseLoaderList ();
			
			return true;
		}
	
		return false;
	}
	 
	public void ReleaseImage () {
		ReleaseImage (armsList);
	}
	 
	private void ReleaseImage (List<ArmsList> imgList) {
		foreach (ArmsList item in imgList) {
			if (item.armsSprite != null) {
				Resources.UnloadAsset (item.armsSprite.texture);
			}
		}
	}
	
	public Sprite GetWeaponPlanSprite (int armID){
		Sprite sp = null;
		
		// Returns the first matching entry's sprite; with no match, indexing the empty result
		// throws, so the id must belong to a loaded non-zero entry.
		List<ArmsList> spList = armsList.FindAll ((ArmsList w) => w.aid == armID);
		
		sp = spList[0].armsSprite;
		
		return sp;
	}

	private class ArmsList {

		public int aid;
		public Sprite armsSprite;
	}
}
