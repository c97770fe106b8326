using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Resource;

/// <summary>
/// Loads the operator picture that a view's tutorial panel shows, and unloads it on destroy.
/// </summary>
public class TutorialResManager : MonoBehaviour
{
	#region フィールド
	private AssetBundlesManager bundleManager;
	private Sprite operatorSprite;

	private static string OperatorBundlePath
	{
		get { return CommonRes.GetOperatorImagePath(CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Normal); }
	}
	#endregion

	#region MonoBehaviour
	void Awake()
	{
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
	}

	void OnDestroy()
	{
		if (operatorSprite != null)
		{
			Resources.UnloadAsset(operatorSprite.texture);
			operatorSprite = null;
		}
	}
	#endregion

	#region パブリックメソッド
	public void StartPreloadAssetBundles()
	{
		bundleManager.LoadAssetBundles(new string[] { OperatorBundlePath }, true);
	}

	/// <summary>
	/// Poll each frame after StartPreloadAssetBundles; true once the picture is loaded.
	/// </summary>
	public bool IsPreloadFinished()
	{
		if (bundleManager.UpdateLoadState() != ABDef.LoadState.Success)
		{
			return false;
		}
		operatorSprite = bundleManager.LoaderList[OperatorBundlePath].GetBundleAssets<Sprite>()[0];
		bundleManager.ReleaseLoaderList();
		return true;
	}

	/// <summary>
	/// The loaded picture, or null before IsPreloadFinished has returned true.
	/// </summary>
	public Sprite GetOperatorSprite()
	{
		return operatorSprite;
	}
	#endregion
}
