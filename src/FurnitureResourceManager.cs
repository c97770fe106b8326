/*
 * Loads furniture sprites from asset bundles through the AssetBundlesManager singleton, either one
 * unit sprite or a six-slot room set. Each flow is a start call followed by polling:
 * StartPreloadAssetBundle then IsUnitPreloadSuccess, or StartPreloadAssetBundles then
 * IsPreloadSuccess. The polling method copies sprites out once the load state reads Success.
 * Callers then read GetFurnitureSprite or GetHomeSetting and call Release, and OnDestroy unloads
 * the held textures.
 */
using System;
using Quarotor.Common.Resource;
using Quarotor.Common.Network;
using UnityEngine;
//世界観演出を行います
//家具の部位別に適用していく
public class FurnitureResourceManager : MonoBehaviour
{
    private const string BaseFurnitureDir = "/images/furniture/";

    private AssetBundlesManager bundleManager;
    private Sprite imgFurniture = null;
    private Sprite[] imgHomeSettings = null;
    private string AssetName;
    /// <summary>
    /// Parallel with AssetNames: index i is the bundle path whose asset named AssetNames[i] is
    /// fetched, in wall, floor, desk, window, deco, chest order. StartPreloadAssetBundles
    /// overwrites both arrays in place, so a later null-home call loads the last home's names, not
    /// the f_ defaults.
    /// </summary>
    private string[] BundleNames = new string[]
	{
		BaseFurnitureDir+ "f_101",//WALL
		BaseFurnitureDir+ "f_201",//FLOOR
		BaseFurnitureDir+ "f_301",//DESK
		BaseFurnitureDir+ "f_401",//WINDOW
		BaseFurnitureDir+ "f_501",//DECO
		BaseFurnitureDir+ "f_601",//CHEST
	};
	private string[] AssetNames = new string[]
	{
		"f_101","f_201","f_301","f_401","f_501","f_601",
	};

	
	void OnDestroy()
	{
        if (imgFurniture != null)
        {
            Resources.UnloadAsset(imgFurniture.texture);
        }
        
		if(imgHomeSettings != null && imgHomeSettings.Length > 0)
		{
            foreach (var img in imgHomeSettings )
            {
                Resources.UnloadAsset(img.texture);
            }
            imgHomeSettings = null;
		}
	}

    /// <summary>
    /// 使用しているユニット用の家具読み込み開始
    /// </summary>
    public void StartPreloadAssetBundle(string assetName)
    {
        if (bundleManager == null)
        {
            bundleManager = Quarotor.Foundation.SingletonMonoBehaviour<AssetBundlesManager>.Instance;
        }

        AssetName = assetName;

        bundleManager.LoadAssetBundle(BaseFurnitureDir + assetName, true);
    }

    /// <summary>
    /// ユニットのアセットの読み込みが完了しているか？
    /// </summary>
    public bool IsUnitPreloadSuccess()
    {
        // Needs StartPreloadAssetBundle first, since only the start methods assign bundleManager.
        ABDef.LoadState result = bundleManager.UpdateLoadState();

        if (result == ABDef.LoadState.Success)
        {
            // The loader key is the same path passed to LoadAssetBundle; for assetName f_101 that
            // is /images/furniture/f_101, and the sprite inside is looked up as f_101.
            imgFurniture = bundleManager.LoaderList[BaseFurnitureDir + AssetName].GetAsset<Sprite>(AssetName);
            return true;
        }
        return false;
    }


	public void StartPreloadAssetBundles( HomeFurnitures home )
	{
        if (bundleManager == null)
        {
            bundleManager = Quarotor.Foundation.SingletonMonoBehaviour<AssetBundlesManager>.Instance;
        }

		// A new player's room, before any HomeInfo (after the opening), keeps the default names.
		if (home == null)
		{
			bundleManager.LoadAssetBundles(BundleNames, true);
			return;
		}
		AssetNames[0] = home.wall_img;
		AssetNames[1] = home.floor_img;
		AssetNames[2] = home.desk_img;
		AssetNames[3] = home.window_img;
		AssetNames[4] = home.deco_img;
		AssetNames[5] = home.chest_img;

		BundleNames[0] = BaseFurnitureDir + home.wall_img;
		BundleNames[1] = BaseFurnitureDir + home.floor_img;
		BundleNames[2] = BaseFurnitureDir + home.desk_img;
		BundleNames[3] = BaseFurnitureDir + home.window_img;
		BundleNames[4] = BaseFurnitureDir + home.deco_img;
		BundleNames[5] = BaseFurnitureDir + home.chest_img;
        bundleManager.LoadAssetBundles(BundleNames, true);
	}
	
	
	public bool IsPreloadSuccess()
	{
        ABDef.LoadState state = bundleManager.UpdateLoadState();

		if (state == ABDef.LoadState.Success)
		{
            // Rebuilt on every successful poll, so each true result re-reads all six sprites.
            imgHomeSettings = new Sprite[BundleNames.Length];
			for( int i = 0; i < BundleNames.Length; i++ )
			{
                
                imgHomeSettings[i] = bundleManager.LoaderList[BundleNames[i]].GetAsset<Sprite>(AssetNames[i]);
			}
			return true;
		}
		return false;
	}

    public Sprite GetFurnitureSprite()
    {
        return imgFurniture;
    }

    public Sprite[] GetHomeSetting()
    {
        return imgHomeSettings;
    }
    
    public Sprite GetHomeSetting(int index)
	{
		// Index follows BundleNames order; the array is null until IsPreloadSuccess has returned
		// true.
		return imgHomeSettings[index];
	}

    public void Release()
    {
        bundleManager.ReleaseLoaderList();
    }

    enum Type
    {
        Wall,
        Floor,
        Desk,
        Window,
        Deco,
        Chest,
        Count,
    }
}
