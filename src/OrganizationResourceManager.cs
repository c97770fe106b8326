/*
 * Builds and holds the formation screen's unit banner thumbnails, which are loaded from asset
 * bundles. StartPreloadAssetBundles turns the members into bundle paths and requests only the
 * paths it has no entry for yet. The caller then polls IsPreloadFinished until it returns true,
 * which places the first Sprite of each loaded bundle into its entry. GetBannerSprite and
 * GetTutorialStandSprite read from the same dictionary. Textures of loaded thumbnails that the
 * current entry list no longer names are unloaded when a preload finishes and when the object is
 * destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Resource;
using Quarotor.Utility;
using Quarotor.Foundation;

/// <summary>
/// 編成画面内で使用するリソースの管理
/// </summary>
public class OrganizationResourceManager : MonoBehaviour
{
	/// <summary>
	/// アセットバンドルマネージャ
	/// </summary>
	AssetBundlesManager bundleManager;

	/// <summary>
	/// 編成画面管理
	/// </summary>
	Organization OrganizationView;

	/// <summary>
	/// Assigned in Awake. UnitInformationObj.MakePanel fetches banners through this reference.
	/// </summary>
	public static OrganizationResourceManager Instance = null;

	/// <summary>
	/// 読み込んでいるバンドルのパスリスト
	/// </summary>
	List<string> bundlePathList = new List<string>();

	/// <summary>
	/// 使用するキャラのアイコンのサムネイル
	/// </summary>
	class CharaTumbnail
	{
		public string	key;
		public Sprite	sprite;
	}
	

	/// <summary>
	/// エントリーしているキャラリスト
	/// </summary>
	List<string>	entryUnitList = new List<string>();

	//チュートリアルで使用する立ち絵
	public Sprite	tutorialStand;
	
	/// <summary>
	/// サムネイルの辞書
	/// </summary>
	Dictionary<string, CharaTumbnail> dictBundles = new Dictionary<string, CharaTumbnail>();
	
	void Awake()
	{
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		// Expects an Organization component on the same GameObject. StartPreloadAssetBundles reads
		// its IsTutorial flag.
		OrganizationView = gameObject.GetComponent<Organization>();
		Instance = this;
	}

	void OnDestroy()
	{
		if( tutorialStand != null )
		{
			Resources.UnloadAsset( tutorialStand.texture );
		}
		// Clearing the entry list before ReleaseBundles makes every loaded thumbnail count as
		// unused, so all of their textures are unloaded.
		entryUnitList.Clear();
		ReleaseBundles();
		dictBundles.Clear();
	}

	/// <summary>
	/// バンドルの解放(使ってないもの)
	/// </summary>
	void ReleaseBundles()
	{
		if( dictBundles.Count > 0 )
		{
			// Keys are gathered first and removed after the loop, because removing from a
			// Dictionary while enumerating its Values throws.
			List<string>	removeKeys = new List<string>();
			foreach( CharaTumbnail t in dictBundles.Values )
			{
				if( entryUnitList.Contains( t.key ) )
				{
					continue;
				}
				// An entry with no sprite yet, such as one just requested by a preload, is neither
				// unloaded nor removed.
				if( t.sprite != null )
				{
					Resources.UnloadAsset( t.sprite.texture );
					t.sprite = null;
					removeKeys.Add( t.key );
				}
			}
			for( int i = 0; i < removeKeys.Count; i++ )
			{
				dictBundles.Remove( removeKeys[i] );
			}
		}
	}

	/// <summary>
	/// アセットバンドルの読み込みリクエスト開始
	/// </summary>
	public void StartPreloadAssetBundles( List<BattalionMember> loadMems )
	{
		// Both lists are replaced here but dictBundles is not. Thumbnails from an earlier preload
		// stay cached until ReleaseBundles drops the ones missing from the new entry list.
		bundlePathList = new List<string>();
		entryUnitList = new List<string>();

		string	assetPath = string.Empty;
		string	assetName = string.Empty;
		for( int i = 0; i < loadMems.Count; i++ )
		{
			if( loadMems[i] == null )
			{
				continue;
			}
			
			UnitDef.UnitState	state = UnitDef.GetCurrentStateWithOnlyHP( loadMems[i].hp, loadMems[i].hp_max );
			
			assetPath = UnitDef.Get158BannerIconPath( state, loadMems[i].img );
			// Two members with the same img and HP state map to one path, so they get one entry
			// and one request.
			if( ! entryUnitList.Contains( assetPath ) )
			{
				entryUnitList.Add( assetPath );
			}
			// A path that already has an entry is not requested again, so a reused thumbnail keeps
			// its loaded sprite.
			if( ! dictBundles.ContainsKey( assetPath ) )
			{
				CharaTumbnail	charaTumbnail = new CharaTumbnail();
				charaTumbnail.key = string.Copy( assetPath );
				dictBundles[charaTumbnail.key] = charaTumbnail;
				bundlePathList.Add( charaTumbnail.key );
			}
		}

		// チュートリアル中なら、主人公立ち絵も加える
		if( OrganizationView.IsTutorial )
		{
			assetName = CommonRes.GetOperatorImagePath( CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Smile );
			// The tutorial stand image always gets a fresh entry and is always requested, even if
			// it was cached before.
			entryUnitList.Add( assetName );
			CharaTumbnail	charaTumbnail = new CharaTumbnail();
			charaTumbnail.key = string.Copy( assetName );
			dictBundles[charaTumbnail.key] = charaTumbnail;
			bundlePathList.Add( assetName );
		}

		bundleManager.LoadAssetBundles( bundlePathList.ToArray(), true );
	}
	
	/// <summary>
	/// プリロード終了報告
	/// </summary>
	public bool IsPreloadFinished()
	{
		ABDef.LoadState	result = bundleManager.UpdateLoadState();
		if( result == ABDef.LoadState.Success )
		{
			ReleaseBundles();
			for( int i = 0; i < bundlePathList.Count; i++ )
			{
				// Only the first Sprite in each bundle is used.
				dictBundles[ bundlePathList[i] ].sprite = bundleManager.LoaderList[ bundlePathList[ i ] ].GetBundleAssets<Sprite>()[0];
			}
			bundleManager.ReleaseLoaderList();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// キャラの格納したサムネイルスプライトを返す
	/// </summary>
	/// <param name="mem">ユニットのデータ</param>
	public Sprite GetBannerSprite( BattalionMember mem )
	{
		UnitDef.UnitState	state = UnitDef.GetCurrentStateWithOnlyHP( mem.hp, mem.hp_max );
		if( ! dictBundles.ContainsKey( UnitDef.Get158BannerIconPath( state, mem.img ) ) )
		{
			return null;
		}
		// Returns null when no preload has produced an entry for this member's current HP state
		// and image.
		return dictBundles[ UnitDef.Get158BannerIconPath( state, mem.img ) ].sprite;
	}
	
	/// <summary>
	/// The entry exists only after a preload run while IsTutorial was true. Otherwise the
	/// Dictionary indexer throws KeyNotFoundException.
	/// </summary>
	public Sprite GetTutorialStandSprite()
	{
		return dictBundles[ CommonRes.GetOperatorImagePath( CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Smile ) ].sprite;
	}
}
