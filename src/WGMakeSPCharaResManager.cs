/*
 * Builds an ordered list of asset-bundle paths from the make-line data held by the
 * InvestigationView on the same object, requests them all from the bundle manager in one batch,
 * and then, once loading succeeds, walks the same data in the same order to take the first Sprite
 * from each bundle. The paths cover an SD and a banner image for each recommended character of
 * each limited gacha, the purchase_make shop icon, each purchase_makesp shop icon, and one banner
 * per gacha. StartPreloadAssetBundles must run before IsPreloadFinished is polled, because both
 * share bundlePathList and a running index. The getters then return sprites by index, and
 * ReleaseImage unloads the character textures.
 */
using System.Collections.Generic;
using Quarotor.Common;
using Quarotor.Common.Def;
using Quarotor.Common.Resource;
using Quarotor.Foundation;
using UnityEngine;

public class WGMakeSPCharaResManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so it points at the component whose Awake ran last.
	/// </summary>
	public static WGMakeSPCharaResManager Instance = null;
    private Quarotor.Common.Resource.AssetBundlesManager bundleManager;
    private InvestigationView _InvestigationView;

    /// <summary>
    /// One entry per recommended character across all limited gachas, in gacha-then-recommend
    /// order; the getters and ReleaseImage index into it with that flat order.
    /// </summary>
    private List<SPChara> spCharas = new List<SPChara>();
    private List<Sprite> makeSpSprites = new List<Sprite>();
    private List<Sprite> sprGachaBanner = new List<Sprite>();
    public Sprite makeFastItemSprite;

	private List<string> assetNamesList = new List<string>();
	/// <summary>
	/// The order of paths here is the only link between a loaded bundle and the list it feeds, so
	/// IsPreloadFinished must read them back in the same order.
	/// </summary>
	private List<string> bundlePathList = new List<string>();
    
	//--------------------------------
    class SPChara
    {

        public Sprite charaSDSprite;
        public Sprite charaBannerSprite;
    }
    
    //--------------------------------				
	private void Awake()
    {
		bundleManager = SingletonMonoBehaviour<Quarotor.Common.Resource.AssetBundlesManager>.Instance;
		_InvestigationView = GetComponent<InvestigationView>();
		Instance = this;
    }
    
    //--------------------------------				
	public void StartPreloadAssetBundles()
    {
		// New lists are built on each call so a repeated preload does not append to the paths or
		// characters of an earlier one.
		assetNamesList = new List<string>();
		bundlePathList = new List<string>();
		spCharas = new List<SPChara>();

		string assetName = string.Empty;
		string bundlePath = string.Empty;
		
		// Character images come first, SD then banner for each entry; with two gachas holding 3
		// and 1 recommends, this adds 8 paths.
		if(!_InvestigationView.wgMakeLineInfoData.limited.gacha.IsNullOrEmpty())
        {
			for (int i = 0; i < _InvestigationView.wgMakeLineInfoData.limited.gacha.Length; ++i)
            {
				for(int j = 0; j < _InvestigationView.wgMakeLineInfoData.limited.gacha[i].recommend.Length; ++j)
                {
					assetName      = _InvestigationView.wgMakeLineInfoData.limited.gacha[i].recommend[j].img;
					assetName     += "_sd";
					bundlePath = "/Images/Character/SD/" + assetName;
					assetNamesList.Add(assetName);
					bundlePathList.Add(bundlePath);
			
					assetName = _InvestigationView.wgMakeLineInfoData.limited.gacha[i].recommend[j].img;
					assetName += "_Banner188x142_N";
					bundlePath = "/Images/Character/Banner188x142/" + assetName;
					assetNamesList.Add(assetName);
					bundlePathList.Add(bundlePath);
				}
			}
		}
		
		//ショップ店舗
		if (_InvestigationView.wgMakeLineInfoData.purchase_make != null)
        {
			// Only the first purchase_make entry is used, so a non-null array must have at least
			// one element.
			assetName      = _InvestigationView.wgMakeLineInfoData.purchase_make[0].gno.ToString();
			bundlePath = CommonRes.GetShopIconBundlePath(_InvestigationView.wgMakeLineInfoData.purchase_make[0].gno);
			assetNamesList.Add(assetName);
			bundlePathList.Add(bundlePath);
		}

		// Iterated without a null check, so purchase_makesp is expected to be non-null.
		foreach (WGAddMakeSPItem makeSPitem in _InvestigationView.wgMakeLineInfoData.purchase_makesp)
        {
			assetName      = "ShopIcon_" + makeSPitem.gno.ToString();
			bundlePath = CommonRes.GetShopIconBundlePath(makeSPitem.gno);
			assetNamesList.Add(assetName);
			bundlePathList.Add(bundlePath);
		}
		
		// Gacha banners are appended last, one per gacha, after all shop icons.
		if(!_InvestigationView.wgMakeLineInfoData.limited.gacha.IsNullOrEmpty())
        {
			for (int i = 0; i < _InvestigationView.wgMakeLineInfoData.limited.gacha.Length; ++i)
            {
				int id = _InvestigationView.wgMakeLineInfoData.limited.gacha[i].id;
				assetName      = "banner_" + id;
				bundlePath = "/Images/Gacha/" + assetName;
				
				assetNamesList.Add(assetName);
				bundlePathList.Add(bundlePath);
			}
		}
		
		// All paths go to the bundle manager together; completion is polled through
		// IsPreloadFinished.
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
    }
    
    //--------------------------------				
	public bool IsPreloadFinished()
    {
		// Any state other than Success returns false, so the caller keeps polling.
		ABDef.LoadState loadState = bundleManager.UpdateLoadState();
		if (loadState == ABDef.LoadState.Success)
        {
			// Cursor into bundlePathList, advanced once per bundle read. With 2 gachas (3 and 1
			// recommends), purchase_make present and 2 makesp items: indices 0–7 are characters, 8
			// is the fast item, 9–10 are makesp icons and 11–12 are gacha banners.
			int bundleCount = 0;

			if (!_InvestigationView.wgMakeLineInfoData.limited.gacha.IsNullOrEmpty())
			{
				for (int i = 0; i < _InvestigationView.wgMakeLineInfoData.limited.gacha.Length; ++i)
				{
					for(int j = 0; j < _InvestigationView.wgMakeLineInfoData.limited.gacha[i].recommend.Length; ++j)
					{
						SPChara _chara = new SPChara();
						// Takes the first Sprite in the bundle, so each bundle must contain at
						// least one.
						_chara.charaSDSprite = bundleManager.LoaderList[bundlePathList[bundleCount]].GetBundleAssets<Sprite>()[0];
						++bundleCount;
					
						_chara.charaBannerSprite = bundleManager.LoaderList[bundlePathList[bundleCount]].GetBundleAssets<Sprite>()[0];
						++bundleCount;
					
						spCharas.Add(_chara);
					}
				}
			}
			
			//ショップ店舗
            if (_InvestigationView.wgMakeLineInfoData.purchase_make != null)
            {
            	// Read only when purchase_make is non-null, matching the condition under which its
            	// path was added.
            	makeFastItemSprite = bundleManager.LoaderList[bundlePathList[bundleCount]].GetBundleAssets<Sprite>()[0];
            	++bundleCount;
            }
			
			// The loop uses the same count as the foreach that added the makesp paths, so the
			// cursor stays aligned.
			for(int i = 0; i < _InvestigationView.wgMakeLineInfoData.purchase_makesp.Length; i++)
			{
				var tex = bundleManager.LoaderList[bundlePathList[bundleCount]].GetBundleAssets<Sprite>()[0];
				Sprite _sprite = tex;
				makeSpSprites.Add(_sprite);
				++bundleCount;
			}
			
			if (!_InvestigationView.wgMakeLineInfoData.limited.gacha.IsNullOrEmpty())
			{
				for (int i = 0; i < _InvestigationView.wgMakeLineInfoData.limited.gacha.Length; ++i)
				{
					Sprite tex = bundleManager.LoaderList[bundlePathList[bundleCount]].GetBundleAssets<Sprite>()[0];
					Sprite texSprite = tex;
					sprGachaBanner.Add(texSprite);
					++bundleCount;
				}
			}
			
			// The loaders are released only after every sprite has been taken, because LoaderList
			// is looked up by path above.
			bundleManager.ReleaseLoaderList();
			return true;
		}
		return false;
    }
    
    //--------------------------------				
	public void ReleaseImage()
    {
		// spCharas is walked using the same nested counts as at load time, so each flat index
		// matches the entry built for it.
		if (!_InvestigationView.wgMakeLineInfoData.limited.gacha.IsNullOrEmpty())
		{
			int sdIndex = 0;
			for (int i = 0; i < _InvestigationView.wgMakeLineInfoData.limited.gacha.Length; i++)
			{
				for(int j = 0; j < _InvestigationView.wgMakeLineInfoData.limited.gacha[i].recommend.Length; ++j)
				{
					if( spCharas[sdIndex].charaSDSprite != null) {
						// The sprite's texture is unloaded, not the Sprite object itself.
						Resources.UnloadAsset( spCharas[sdIndex].charaSDSprite.texture );
					}
					++sdIndex;
				}
			}
			// A second pass does the banner textures with its own index starting at zero.
			int bannerIndex = 0;
			for (int i = 0; i < _InvestigationView.wgMakeLineInfoData.limited.gacha.Length; i++)
			{
				for(int j = 0; j < _InvestigationView.wgMakeLineInfoData.limited.gacha[i].recommend.Length; ++j)
				{
					if( spCharas[bannerIndex].charaBannerSprite != null) {
						Resources.UnloadAsset( spCharas[bannerIndex].charaBannerSprite.texture );
					}
					++bannerIndex;
				}
			}
		}
    }
    
    //--------------------------------				
    public Sprite GetCharaSDSprite(int index)
    {
		// The index is flat across all gachas; with recommends of 3 and 1, index 3 is the first
		// recommend of the second gacha.
		return spCharas[index].charaSDSprite;
    }

    //--------------------------------				
    public Sprite GetCharaBannerSprite(int index)
    {
		return spCharas[index].charaBannerSprite;
    }

    //--------------------------------				
    public Sprite GetMakeSPSprite(int index)
    {
        return makeSpSprites[index];
    }

    //--------------------------------				
    public Sprite GetGachaBannerSprite(int index)
    {
        return sprGachaBanner[index];
    }

}
