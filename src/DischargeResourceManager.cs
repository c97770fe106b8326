/*
 * Caches banner sprites for battalion members, each loaded from an asset bundle whose path comes
 * from the member's image and HP-derived state. Callers first call StartPreloadAssetBundles, then
 * poll IsPreloadFinished until it returns true, and then call GetBannerSprite. The dictionary is
 * kept across requests, so only new paths are loaded. Sprites that the latest request does not use
 * are unloaded when its bundles finish loading, and all sprites are unloaded on destroy.
 */
using UnityEngine;
using Quarotor.Common.Resource;
using System.Collections.Generic;

public class DischargeResourceManager : MonoBehaviour
{

	AssetBundlesManager bundleManager;

	/// <summary>
	/// Holds only the paths first added by the latest preload; IsPreloadFinished assigns sprites to
	/// exactly these.
	/// </summary>
	List<string> bundlePathList = new List<string>();

	/// <summary>
	/// Holds the paths used by the latest request; ReleaseBundles keeps these entries.
	/// </summary>
	List<string> entryUnitList = new List<string>();
	
	private class CharaTumbnail
	{
		public string key;
		public Sprite sprite;
	}
	Dictionary<string, CharaTumbnail> dictBundles = new Dictionary<string, CharaTumbnail>();

	public static DischargeResourceManager Instance = null;

	void Awake()
	{
		bundleManager = Quarotor.Foundation.SingletonMonoBehaviour<AssetBundlesManager>.Instance;
      
		Instance = this;
	}

	void OnDestroy()
	{
		// Clearing this first means ReleaseBundles keeps nothing and unloads every loaded sprite.
		entryUnitList.Clear();
		ReleaseBundles();
		dictBundles.Clear();
	}

	void ReleaseBundles()
	{
		if (dictBundles.Count > 0)
		{
			List<string> removeKeyList = new List<string>();
			foreach (var ctum in dictBundles.Values)
			{
				if (entryUnitList.Contains(ctum.key))continue;
				
				// Entries that are still waiting for a sprite are left in the dictionary.
				if (ctum.sprite != null)
				{
					Resources.UnloadAsset(ctum.sprite.texture);
					ctum.sprite = null;
					removeKeyList.Add(ctum.key);
				}
			}
			// Keys are removed after the loop, because removing them during the foreach would
			// invalidate the enumerator.
			for (int i=0; i<removeKeyList.Count; i++)
			{
				dictBundles.Remove(removeKeyList[i]);
			}
		}
	}

	public void StartPreloadAssetBundles(List<BattalionMember> loadMem)
	{
		bundlePathList = new List<string>();
		entryUnitList = new List<string>();
		
		string path = string.Empty;
        for(int i = 0; i < loadMem.Count; i++)
		{
			UnitDef.UnitState currentState = UnitDef.GetCurrentStateWithOnlyHP(loadMem[i].hp, loadMem[i].hp_max);
			path = UnitDef.Get158BannerIconPath(currentState, loadMem[i].img);
			// Members that share a path add a single entry.
			if (!entryUnitList.Contains(path))entryUnitList.Add(path);
			if (!dictBundles.ContainsKey(path))
			{
				CharaTumbnail chara = new CharaTumbnail();
				chara.key = string.Copy(path);
				dictBundles[chara.key] = chara;
				bundlePathList.Add(chara.key);
			}
		}
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}

	public bool IsPreloadFinished()
	{
		ABDef.LoadState s = bundleManager.UpdateLoadState();
		if (s == ABDef.LoadState.Success)
		{
			ReleaseBundles();
			for (int i = 0; i < bundlePathList.Count; i++)
			{
				// Takes the first Sprite in each bundle.
				dictBundles[bundlePathList[i]].sprite = bundleManager.LoaderList[bundlePathList[i]].GetBundleAssets<Sprite>()[0];
			}
			bundleManager.ReleaseLoaderList();
			return true;
		}

		return false;
	}

	public Sprite GetBannerSprite(BattalionMember mem)
	{
		UnitDef.UnitState currentState = UnitDef.GetCurrentStateWithOnlyHP(mem.hp, mem.hp_max);
		// The path is recomputed from the member's current HP, so an HP state change since the
		// preload gives null.
		if (!dictBundles.ContainsKey(UnitDef.Get158BannerIconPath(currentState, mem.img)))
		{
			return null;
		}
		return dictBundles[UnitDef.Get158BannerIconPath(currentState, mem.img)].sprite;
	}
}
