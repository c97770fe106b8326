/*
 * Static configuration for asset bundle downloads: load and error states, server paths,
 * per-platform folder names and the bundles fetched on first launch. GetRelativePath and
 * GetPlatformFolderForAssetBundles build the URL prefix that AssetBundleLoader joins with a bundle
 * name. MakeFirstLoadAssetPathList expands the fixed lists into concrete asset paths for
 * operators, clerk, characters and furniture, plus tutorial bundles while no post is selected.
 */
using System.Collections.Generic;
using Quarotor.Common;
using Quarotor.Foundation;
using UnityEngine;

namespace Quarotor.Common.Resource
{
public class ABDef 
{
	/// <summary>
	/// AssetBundleLoader moves from Ready to Connecting when a load starts, then to Success or
	/// Error, and back to Ready when closed.
	/// </summary>
	public enum LoadState
	{
		Ready,
		Connecting,
		Error,
		Success,
	}

	public enum ErrorType
	{
		None,
		NoConnect,
		Critical,
		TimeOut,
	}

	public enum FirstDLTargetBundle
	{
		StandImage,
		Voice,
	}

	// AssetBundle的な保存領域設定情報
	public const string bundlesOutputPath = "AssetBundles";
	public const string bundlesInputPath = "AssetBundles";
	public const string BaseURL = "https://assets.example/assetbundles/";

	// AssetBundleのVersion。こちらのほうがCRCよりも優先される
	public const int BundleVersion = 1;

	// プラットフォーム識別
	public const string PlatformWindows = "Windows";
	public const string PlatformMacOSX = "MacOSX";
	public const string PlatformiOS = "AppStore";
	public const string PlatformGooglePlay = "GooglePlay"; // GooglePlay.Android 3rdで分ける時のマクロ
	public const string PlatformAndroid3rd = "Android";
	/// <summary>
	/// Same value as PlatformGooglePlay, so Android and Google Play share one folder; the platform
	/// switch below never returns PlatformAndroid3rd.
	/// </summary>
	public const string PlatformAndroid = "GooglePlay";
	public const string PlatformWebGL = "WebGL";
	public const string PlatformWebPlayer = "WebPlayer";

	// 初回通信用Bundle・リストデータ
	public static readonly string[] FirstDLTargetBundles = new string[] { "images/character/stand/", "voices/" };
	/// <summary>
	/// Each enum name is appended as text to a non-mg_ character ID to form its first-load voice
	/// paths.
	/// </summary>
	public static readonly VoiceDef.VoiceClass[] FirstLoadVoices = new VoiceDef.VoiceClass[] { VoiceDef.VoiceClass._combat_voice, VoiceDef.VoiceClass._leader_voice, VoiceDef.VoiceClass._usualy_voice, VoiceDef.VoiceClass._introduction };
	private static readonly string[] FirstDLCharaList = new string[]
	{
		"bg_20027",
		"bg_20030",
		"bg_20031",
		"bg_20032",
		"wg_10005",
		"wg_10014",
		"mg_50017",
	};
	public static readonly string[] FirstDLFurnitureList = new string[]
	{
		"Images/Furniture/f_101",
		"Images/Furniture/f_201",
		"Images/Furniture/f_301",
		"Images/Furniture/f_401",
		"Images/Furniture/f_501",
		"Images/Furniture/f_601"
	};

	private static readonly string[] FirstDLBundles = new string[]
	{
		"Prefabs/CombatView/ReconnaissanceCutin",
		"Prefabs/CombatView/SuportBombingAnimation",
		"Prefabs/CombatView/UnitDeployAnim",
		"Images/PvP/PvPTutorial",
		"Images/PvP/Story/storyboad_senkyou",
		"Images/Raid/RaidTutorial",
		"Images/Tutorial/lifecycle",
		"Images/Character/Stand/bg_20034_StandL_B",
	};

	private static readonly string[] TutorialBundles = new string[]
	{
		"Prefabs/TitleView/PrologueBack"
	};


	public const string CRCDataAssetName = "crc_list";		// AssetBundle名
	public const string CRCDataPath = "/crc_list";				// AssetBundle上のパス

	public static string GetRelativePath()
	{
        // BaseURL goes to WWWDef.GetServerURL along with the /assetbundles/ path; the result is
        // the prefix placed before the platform folder.
        return Quarotor.Common.Network.WWWDef.GetServerURL("/assetbundles/", BaseURL);
	}

	//サーバーがそれぞれ分かれている場合、プラットフォームに応じたフォルダを引き当てるために
	public static string GetPlatformFolderForAssetBundles()
	{
		// Mac and Windows editors both map to the Windows folder; any unlisted platform returns
		// null, which string concatenation turns into an empty segment.
		switch ( Application.platform ) {
			case RuntimePlatform.Android: {
					return ABDef.PlatformGooglePlay;
				}

			case RuntimePlatform.OSXPlayer: {
					return ABDef.PlatformMacOSX;
				}

			case RuntimePlatform.IPhonePlayer:
				return ABDef.PlatformiOS;

			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.WindowsPlayer: {
					return ABDef.PlatformWindows;
				}

			case RuntimePlatform.WebGLPlayer:
				return ABDef.PlatformWebGL;

			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.WindowsWebPlayer: {
					return ABDef.PlatformWebPlayer;
				}

			default:
				break;
		}

		return null;
	}

	public static List<string> MakeFirstLoadAssetPathList()
	{
		var data = SingletonMonoBehaviour<AppData>.Instance.savedata;

		List<string> assetList = new List<string>();

		// インゲームのオペレータ
		assetList.AddRange(new List<string>(CommonRes.GetOperatorAllImagePath()));

		// クラークの立ち絵・ボイス
		for ( int i = 0; i < CommonRes.ClerkImageBundlePaths.Length; i++ ) {
			// At most three clerk images are queued: with five paths, indices 0, 1 and 2 are added
			// and the loop stops at 3.
			if ( i == 3 ) {
				break;
			}
			assetList.Add(CommonRes.ClerkImageBundlePaths[i]);
		}
		assetList.Add(CommonRes.ClerkVoiceBundlePath);

		//各Pathの設定
		for ( int i = 0; i < FirstDLBundles.Length; i++ ) {
			assetList.Add(FirstDLBundles[i]);
		}

		//各キャラ
		for ( int i = 0; i < FirstDLCharaList.Length; i++ ) {
			// Per character: stand image and two banner sizes for every state, then the SD image,
			// the combat banner and the voices.
			string charaID = FirstDLCharaList[i];
			// UnitState values from None up to HURT are covered, so each character adds stand and
			// banner paths for every state.
			for ( var state = UnitDef.UnitState.None; (int)state <= (int)UnitDef.CharacterStateWithOnlyHP.HURT; state++ ) {
				assetList.Add(UnitDef.GetStandImagePath(state, charaID));
				assetList.Add(UnitDef.Get158BannerIconPath(state, charaID));
				assetList.Add(UnitDef.Get188BannerIconPath(state, charaID));
			}
			assetList.Add(UnitDef.GetSDImagePath(charaID));

			assetList.Add("/Images/Character/CombatBannerIcon/" + charaID + "_Combat");

			//Voiceの設定
			string rootPath = VoiceDef.GetVoiceRootPath(charaID);
			if ( rootPath.StartsWith("/") ) {
				rootPath.Remove(0);
			}
			// An mg_ character gets one voice asset; each of the six other listed IDs adds four
			// paths, one per FirstLoadVoices entry, e.g. rootPath + charaID + "_combat_voice".
			if ( charaID.StartsWith("mg_") ) {
				assetList.Add(rootPath + VoiceDef.GetVoiceAssetBaseName(charaID));
			}
			else {
				for ( int j = 0; j < FirstLoadVoices.Length; j++ ) {
					assetList.Add(rootPath + charaID + FirstLoadVoices[j].ToString());
				}
			}
		}

		//ルームオブジェクト
		for ( int i = 0; i < FirstDLFurnitureList.Length; i++ ) {
			assetList.Add(FirstDLFurnitureList[i]);
		}

		//Tutorial
		if ( !data.isPostSelected ) {
			for ( int i = 0; i < TutorialBundles.Length; i++ ) {
				assetList.Add(TutorialBundles[i]);
			}
		}

		return assetList;
	}
}
}
