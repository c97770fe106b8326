/*
 * Preloads banner sprites for battalion members, and the usual-voice bundle for the unit being
 * replaced, through the shared AssetBundlesManager, then hands them to the popup. Each load is a
 * start call followed by polling until the poll returns true; on success the loaded assets are
 * copied out and the manager's loader list is released. Banner sprites are cached in dictBundles
 * across preloads, and entryUnitList marks which keys the latest preload needs. Both flows share
 * bundlePathList and the manager's load state, so one load should finish before the other starts.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarotor.Common.Resource;
using Quarotor.Foundation;

public class ReplacementResourceManager :  CustomBehaviour
{
	#region Instance

	/// <summary>
	/// Set in Awake, so it points at the most recently awakened instance.
	/// </summary>
	public static ReplacementResourceManager Instance = null;
	private AssetBundlesManager bundleManager;

	ReplacementPopup ReplacementPopupView;
	private void Awake()
	{
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		// The ReplacementPopup must sit on the same GameObject; the voice methods read its unit
		// data without a null check.
		ReplacementPopupView = this.GetComponent<ReplacementPopup>();
		            Instance = this;
	}

	private void OnDestroy()
	{

		// Clearing entryUnitList first means ReleaseBundles treats no key as in use, so every
		// cached sprite's texture is unloaded.
		entryUnitList.Clear();
		ReleaseBundles();
		dictBundles.Clear();

		if (playerUnitVoiceList != null && playerUnitVoiceList.Count > 0)
		{
			foreach( UnitVoiceManager voice in playerUnitVoiceList )
			{
				if ( voice != null ) voice.UnloadAllVoices();
			}
		}
	}
	#endregion

	private class CharaTumbnail
	{
		public string key;
		public Sprite sprite;
	}


	List<string> assetNamesList = new List<string>();
	List<string> bundlePathList = new List<string>();
	List<string> entryUnitList = new List<string>();
	Dictionary<string, CharaTumbnail> dictBundles = new Dictionary<string, CharaTumbnail>();
	List<UnitVoiceManager> playerUnitVoiceList = new List<UnitVoiceManager>();


	/// <summary>
	/// Unloads the textures of cached thumbnails that the current entry list does not need, and
	/// drops them from the cache. Entries whose sprite is still null are kept. Keys are collected
	/// first because removing from the dictionary while enumerating its Values would throw.
	/// </summary>
	private void ReleaseBundles()
	{
		if (dictBundles.Count <= 0)
			return;
		
		List<string> removeKey = new List<string>();
		foreach(var thumb in dictBundles.Values)
		{
			if (entryUnitList.Contains(thumb.key))
				continue;

			if (thumb.sprite == null)
				continue;
			
			Resources.UnloadAsset(thumb.sprite.texture);

			thumb.sprite = null;
			removeKey.Add(thumb.key);
		}
		
		for (int i = 0; i < removeKey.Count; i++) 
		{
			dictBundles.Remove(removeKey[i]);
		}
	}
	
	public void StartPreloadAssetBundles(List<BattalionMember> loadMem)
	{
		// Only keys not yet cached go into bundlePathList, so sprites kept from an earlier preload
		// are not loaded again.
		bundlePathList = new List<string>();
		entryUnitList = new List<string>();
		
		string bundleKey = string.Empty;
		for( int idx = 0; idx < loadMem.Count; ++idx )
		{
			// The key depends on the HP-derived state as well as img, so one unit can map to
			// different banners; members sharing a key add one entry.
			UnitDef.UnitState status = UnitDef.GetCurrentStateWithOnlyHP ( loadMem[idx].hp, loadMem[idx].hp_max);
			bundleKey = UnitDef.Get158BannerIconPath(status, loadMem[idx].img);
			if (!entryUnitList.Contains(bundleKey))
				entryUnitList.Add(bundleKey);

			if( !dictBundles.ContainsKey( bundleKey ) )
			{
				var thum = new CharaTumbnail();
				thum.key = string.Copy(bundleKey);
				dictBundles[thum.key] = thum;
				bundlePathList.Add(thum.key);
			}
		}
		
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}
	
	
	public bool IsPreloadFinished()
	{
		var state = bundleManager.UpdateLoadState();
		if (state == ABDef.LoadState.Success) 
		{
			// Entries added by this preload still have null sprites, so they survive the release;
			// cached keys no longer listed are unloaded.
			ReleaseBundles();
			for( int idx = 0; idx < bundlePathList.Count; ++idx )
			{
				// Takes the first Sprite asset of each newly loaded bundle.
				dictBundles[bundlePathList[idx]].sprite = bundleManager.LoaderList[bundlePathList[idx]].GetBundleAssets<Sprite>()[0];
			}

			bundleManager.ReleaseLoaderList();
			return true;
		}
		return false;
	}

	public void StartPreloadVoiceAssetBundles()
	{
		assetNamesList = new List<string>();
		bundlePathList = new List<string>();
		string bundleKey = string.Empty;
		string bundlePath = string.Empty;

		// Both branches build the asset name as voice base name plus the usual-voice class,
		// converted with mrg, and the path as voice root plus that name.
		if (ReplacementPopupView.IsPvPReplacement) {
			bundleKey = VoiceDef.GetVoiceAssetBaseName(ReplacementPopupView.PvPFixingUnit.Data.voice);
			bundleKey += VoiceDef.VoiceClass._usualy_voice;
			bundleKey = VoiceDef.ConvertAssetBaseName(bundleKey, ReplacementPopupView.PvPFixingUnit.Data.mrg);

			bundlePath = VoiceDef.GetVoiceRootPath(ReplacementPopupView.PvPFixingUnit.Data.voice) + bundleKey;
			assetNamesList.Add(bundleKey);
			bundlePathList.Add(bundlePath);
		} else {
			bundleKey = VoiceDef.GetVoiceAssetBaseName(ReplacementPopupView.FixingUnit.Data.voice);
			bundleKey += VoiceDef.VoiceClass._usualy_voice;
			bundleKey = VoiceDef.ConvertAssetBaseName(bundleKey, ReplacementPopupView.FixingUnit.Data.mrg);

			bundlePath = VoiceDef.GetVoiceRootPath(ReplacementPopupView.FixingUnit.Data.voice) + bundleKey;
			assetNamesList.Add(bundleKey);
			bundlePathList.Add(bundlePath);
		}
		
		
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}

	public bool IsPreloadVoiceFinished()
	{
		var state = bundleManager.UpdateLoadState();
		if (state == ABDef.LoadState.Success) 
		{
			int play_index = 0;
			if (ReplacementPopupView.IsPvPReplacement) {
				UnitVoiceManager unitVoice = new UnitVoiceManager();
				// Strips the voice-class suffix back off, giving the base name CreateVoiceDict
				// expects.
				string bundlePath = assetNamesList[play_index].Replace(VoiceDef.VoiceClass._usualy_voice.ToString(),string.Empty);
				unitVoice.CreateVoiceDict(bundleManager.LoaderList[bundlePathList[play_index]].Bundle,VoiceDef.VoiceClass._usualy_voice,bundlePath,ReplacementPopupView.PvPFixingUnit.Data.mrg);
				playerUnitVoiceList.Add(unitVoice);
				play_index++;
			} else {
				UnitVoiceManager unitVoice = new UnitVoiceManager();
				string bundlePath = assetNamesList[play_index].Replace(VoiceDef.VoiceClass._usualy_voice.ToString(),string.Empty);
				unitVoice.CreateVoiceDict(bundleManager.LoaderList[bundlePathList[play_index]].Bundle,VoiceDef.VoiceClass._usualy_voice,bundlePath,ReplacementPopupView.FixingUnit.Data.mrg);
				playerUnitVoiceList.Add(unitVoice);
				play_index++;
			}

			bundleManager.ReleaseLoaderList();
			return true;
		}
		return false;
	}

	/// <summary>
	/// The key is recomputed from current HP, so if the unit's state changed since preload this
	/// returns null.
	/// </summary>
	public Sprite GetBannerSprite(BattalionMember mem)
	{
		UnitDef.UnitState status = UnitDef.GetCurrentStateWithOnlyHP ( mem.hp, mem.hp_max );
		if ( !dictBundles.ContainsKey( UnitDef.Get158BannerIconPath( status, mem.img ) ) )
		{
			return null;
		}
		return dictBundles[UnitDef.Get158BannerIconPath( status, mem.img )].sprite;	
	}

	/// <summary>
	/// Only the first loaded voice manager is used; returns null when no voice has been loaded.
	/// </summary>
	public AudioClip GetUnitVoice()
	{
		AudioClip clip = null;
		if (playerUnitVoiceList.Count > 0) {
			return playerUnitVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._belong);
		}
		return clip;
	}
}
