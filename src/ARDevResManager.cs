/*
 * Collects the blueprint bundle path of every equipment item in the development tree and starts
 * one load for all of them. Once the shared bundle manager reports success, it copies the first
 * sprite of each bundle into a dictionary keyed by equipment id. Call StartPreloadAssetBundles
 * before polling IsPreloadFinished. GetWeaponPlanSprite returns null for an id until a poll has
 * returned true.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Resource;

/// <summary>
/// 装備開発ツリーの設計図画像をアセットバンドルから読み込み、装備IDで渡す.
/// </summary>
public class ARDevResManager : MonoBehaviour
{
	public static ARDevResManager Instance = null;

	private AssetBundlesManager bundleManager;
	private InvestigationView _InvestigationView;
	private Dictionary<int, Sprite> planSprites = new Dictionary<int, Sprite>();
	private Dictionary<int, string> planPaths = new Dictionary<int, string>();

	void Awake()
	{
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		_InvestigationView = GetComponent<InvestigationView>();
		Instance = this;
	}

	/// <summary>
	/// ツリーに載っている全装備の設計図の読み込みを始める.
	/// </summary>
	public void StartPreloadAssetBundles()
	{
		planPaths.Clear();
		foreach (ARDevTree.Node node in _InvestigationView.arDevTreeData.lists) {
			foreach (ARMakeArmList.Arm arm in node.arms) {
				// Assigning through the indexer means a repeated arm id keeps its last path
				// instead of throwing.
				planPaths[arm.id] = IVResDefine.WeaponPlanBundleRootPath + arm.img;
			}
		}
		// The HashSet removes paths shared by several arms, so each bundle is requested only once.
		bundleManager.LoadAssetBundles(new List<string>(new HashSet<string>(planPaths.Values)).ToArray(), true);
	}

	/// <summary>
	/// 読み込みが終わっていれば画像を取り出して true.
	/// </summary>
	public bool IsPreloadFinished()
	{
		if (bundleManager.UpdateLoadState() != ABDef.LoadState.Success) {
			return false;
		}
		planSprites.Clear();
		foreach (KeyValuePair<int, string> plan in planPaths) {
			planSprites[plan.Key] = bundleManager.LoaderList[plan.Value].GetBundleAssets<Sprite>()[0];
		}
		bundleManager.ReleaseLoaderList();
		return true;
	}

	public Sprite GetWeaponPlanSprite(int armID)
	{
		Sprite sp;
		return planSprites.TryGetValue(armID, out sp) ? sp : null;
	}
}
