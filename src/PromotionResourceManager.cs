/*
 * Loads three bundles for a promotion: the member's normal card at the current rank, the card at
 * rank + 1, and the usual-voice bundle. StartPreloadAssetBundles records the paths in that order
 * and starts the load. IsPreloadFinished is polled each frame and, on success, stores the first
 * sprite of each card bundle by rank, builds the voice dictionary from the third bundle and
 * releases the loaders. GetCardSprite and GetUnitVoice then serve the results.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Resource;
using Quarotor.Common.Audio;

/// <summary>
/// 昇進の前後のカードとボイスを読む. PromotionPopupと同じGameObjectに付き, Instanceは最後にAwakeしたもの.
/// 昇進結果ポップアップ(PromotionResultPopup)はPromotionPopupが閉じた後もInstanceから読む.
/// </summary>
public class PromotionResourceManager : MonoBehaviour
{
	#region Member
	public static PromotionResourceManager Instance = null;

	private AssetBundlesManager bundleManager;		// バンドル読み込み
	/// <summary>
	/// Entries 0 and 1 are the cards and entry 2 is the voice; IsPreloadFinished depends on this
	/// order.
	/// </summary>
	private List<string> bundlePathList = new List<string>();	// 読み込むパス(昇進前, 昇進後, ボイス)
	/// <summary>
	/// Keyed by baseRank and baseRank + 1; entries from an earlier load are kept.
	/// </summary>
	private Dictionary<int, Sprite> cardSprites = new Dictionary<int, Sprite>();	// ランクごとのカード
	private UnitVoiceManager voiceManager;			// ボイス
	private int baseRank;							// 昇進前のランク
	#endregion // Member

	#region Unity
	void Awake()
	{
		bundleManager = AssetBundlesManager.Instance;
		Instance = this;
	}
	#endregion // Unity

	#region Method
	/// <summary>
	/// 昇進前と昇進後のカード, ボイスの読み込み開始.
	/// </summary>
	public void StartPreloadAssetBundles(BattalionMember mem)
	{
		baseRank = mem.rank;
		bundlePathList = new List<string>();
		bundlePathList.Add(UnitDef.GetNormalCardPath((UnitDef.UnitRank)mem.rank, mem.img));
		bundlePathList.Add(UnitDef.GetNormalCardPath((UnitDef.UnitRank)(mem.rank + 1), mem.img));
		string assetBaseName = VoiceDef.GetVoiceAssetBaseName(mem.voice) + VoiceDef.VoiceClass._usualy_voice;
		assetBaseName = VoiceDef.ConvertAssetBaseName(assetBaseName, mem.mrg);
		bundlePathList.Add(VoiceDef.GetVoiceRootPath(mem.voice) + assetBaseName);
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}

	/// <summary>
	/// 読み込み終了判定. 毎フレーム呼ぶ.
	/// </summary>
	public bool IsPreloadFinished(BattalionMember mem)
	{
		// Any state other than Success, failure included, returns false, so a failed load is never
		// reported as finished.
		if (bundleManager.UpdateLoadState() != ABDef.LoadState.Success) return false;
		for (int i = 0; i < 2; i++) {
			Sprite[] sprites = bundleManager.LoaderList[bundlePathList[i]].GetBundleAssets<Sprite>();
			// A card bundle with no sprite leaves null for that rank.
			cardSprites[baseRank + i] = sprites.Length > 0 ? sprites[0] : null;
		}
		voiceManager = new UnitVoiceManager();
		voiceManager.CreateVoiceDict(bundleManager.LoaderList[bundlePathList[2]].Bundle, VoiceDef.VoiceClass._usualy_voice, mem.voice, mem.mrg);
		bundleManager.ReleaseLoaderList();
		return true;
	}

	/// <summary>
	/// ランクのカード画像. 読んでいないランクはnull.
	/// </summary>
	public Sprite GetCardSprite(int rank)
	{
		Sprite spr;
		return cardSprites.TryGetValue(rank, out spr) ? spr : null;
	}

	/// <summary>
	/// 昇進時のボイス. 読み込み前はnull.
	/// </summary>
	public AudioClip GetUnitVoice()
	{
		// The _remodeling voice is taken from the usual-voice dictionary built in
		// IsPreloadFinished.
		return voiceManager != null ? voiceManager.GetVoiceClip(VoiceDef.VoiceType._remodeling) : null;
	}
	#endregion // Method
}
