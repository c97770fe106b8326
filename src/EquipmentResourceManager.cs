/*
 * Preloads banner sprites of the units wearing listed equipment. StartPreloadAssetBundles gathers
 * banner paths not yet cached or queued and starts one bundle load; IsPreloadFinished, polled
 * until true, copies the first sprite of each loaded bundle into dictBanner and releases the
 * loaders.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Resource;

/// <summary>
/// 装備変更ポップアップの画像の先行読み込み. 装備中の品について, 装備している隊員のバナーを読む.
/// EquipmentPopupと同じGameObjectに付く.
/// </summary>
public class EquipmentResourceManager : MonoBehaviour
{
	#region Member
	private AssetBundlesManager bundleManager;		// バンドル読み込み
	private List<string> bundlePathList = new List<string>();	// 読み込み中のパス
	private Dictionary<string, Sprite> dictBanner = new Dictionary<string, Sprite>();	// 読み込んだバナー
	#endregion // Member

	#region Unity
	void Awake()
	{
		bundleManager = AssetBundlesManager.Instance;
	}
	#endregion // Unity

	#region Method
	/// <summary>
	/// 読み込み開始. 読み込み済みのバナーは読み直さない.
	/// </summary>
	public void StartPreloadAssetBundles(List<BattalionUnit_Equip_Arms> equipList)
	{
		// Replaced on each call, so IsPreloadFinished reads back only this call's paths.
		bundlePathList = new List<string>();
		foreach (BattalionUnit_Equip_Arms equip in equipList) {
			if (equip.eq_flg == 0 || string.IsNullOrEmpty(equip.eq_chr_img)) continue;
			string path = UnitDef.Get158BannerIconPath(UnitDef.UnitState.None, equip.eq_chr_img);
			// Checking the queue as well as the cache keeps two items worn by the same unit from
			// loading its banner twice.
			if (dictBanner.ContainsKey(path) || bundlePathList.Contains(path)) continue;
			bundlePathList.Add(path);
		}
		if (bundlePathList.Count > 0) {
			bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
		}
	}

	/// <summary>
	/// 読み込み終了判定. 毎フレーム呼ぶ. 読むものが無ければすぐ終わる.
	/// </summary>
	public bool IsPreloadFinished()
	{
		if (bundleManager.UpdateLoadState() != ABDef.LoadState.Success) return false;
		foreach (string path in bundlePathList) {
			Sprite[] sprites = bundleManager.LoaderList[path].GetBundleAssets<Sprite>();
			// A bundle without sprites stores null, so the path still counts as cached and isn't
			// requested again.
			dictBanner[path] = sprites.Length > 0 ? sprites[0] : null;
		}
		bundleManager.ReleaseLoaderList();
		bundlePathList.Clear();
		return true;
	}
	#endregion // Method
}
