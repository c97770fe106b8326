/*
 * Preloads and holds the assets for a purgation. The PurgationPopup on the same object supplies
 * the unit, the after image name and the voice name. StartPreloadAssetBundles queues three bundle
 * paths in a fixed order. IsPreloadFinished is polled each frame and, once loading succeeds, pulls
 * out the two card sprites and builds a voice manager. The static Instance lets the popups read
 * the cards and voice afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Quarotor.Common.Resource;
using Quarotor.Common.Audio;
using Quarotor.Common.Save;

public class PurgationResourceManager : MonoBehaviour
{
	/// <summary>
	/// Overwritten by each manager's Awake, so the latest one wins.
	/// </summary>
	public static PurgationResourceManager Instance = null;
	
	private AssetBundlesManager bundleManager;		// アニメと画像・ボイスファイルを読み込むクラス
	
	private PurgationPopup PurgationPopupView;		// 退化処理
	
	private Sprite normalCard;		// 通常時のカード画像
	private Sprite evilCard;		// 退化時のカード画像
	
	// 生成したボイスのマネージャをリストとして管理する
	private List<UnitVoiceManager> playerUnitVoiceList = new List<UnitVoiceManager>();
	
	// バンドルの絶対パス
	private List<string> assetNamesList = new List<string>();
	/// <summary>
	/// Order matters: index 0 is the before card, 1 the after card and 2 the voice bundle, matched
	/// by position in IsPreloadFinished.
	/// </summary>
	private List<string> bundlePathList = new List<string>();
	
	// Unityメソッド
	private void Awake()
	{
		this.bundleManager = AssetBundlesManager.Instance;
		PurgationPopupView = GetComponent<PurgationPopup>();
		
		Instance = this;
	}
	
	// 情報取得時に画像を事前に読み込んでおく
	// 読み込み処理・進化
	public void StartPreloadAssetBundles( BattalionMember mem, string afterImgName )
	{
		string bundlePath = string.Empty;
		string assetBaseName = string.Empty;
		// Clears all three lists so that repeated preloads do not pile up entries.
		bundlePathList.Clear();
		assetNamesList.Clear();
		playerUnitVoiceList.Clear();
		
		// 退化前
		int useRank = mem.rank;
		// Both cards use the unit's current rank; only the image name differs.
		bundlePath = UnitDef.GetNormalCardPath( (UnitDef.UnitRank)useRank, mem.img);
		bundlePathList.Add( bundlePath );
		
		// 退化後
		bundlePath = UnitDef.GetNormalCardPath( (UnitDef.UnitRank)useRank, afterImgName);
		bundlePathList.Add( bundlePath );
		
		// 退化後ボイス
		assetBaseName = VoiceDef.GetVoiceAssetBaseName( PurgationPopupView.UnitVoice ) + VoiceDef.VoiceClass._combat_voice;
		// The voice name and the mrg value come from the popup, so its response must already be
		// parsed.
		assetBaseName = VoiceDef.ConvertAssetBaseName( assetBaseName,  PurgationPopupView.SelectedUnit.mrg);
		bundlePath = VoiceDef.GetVoiceRootPath( PurgationPopupView.UnitVoice ) + assetBaseName;
		
		// アセットと読み込みパスを取得・リストに入れる
		assetNamesList.Add( assetBaseName );
		// The voice bundle is the third path; only the voice's asset name is recorded.
		bundlePathList.Add( bundlePath );
		
		// リストをまとめて読み込む
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}	
	
	// 進化ビュー・事前読み込み終了判定
	public bool IsPreloadFinished(BattalionMember mem )
	{
		// 状態取得
		ABDef.LoadState state = bundleManager.UpdateLoadState();
		
		// 成功した場合、バンドル読み込みが成功したので処理を進める
		if (state == ABDef.LoadState.Success)
		{
			int count = 0;		// 画像・ボイスはbundleManager.AssetBundleLoadersに順番に追加される
			
			// AssetBundleLoadersからAssetBundleのロードされているアセットを取得
			// 通常画像
			normalCard = this.bundleManager.LoaderList[bundlePathList[count]].GetBundleAssets<Sprite>()[0];
			++count;
			
			// 退化画像
			evilCard = this.bundleManager.LoaderList[bundlePathList[count]].GetBundleAssets<Sprite>()[0];
			++count;
			
			// ボイスAssetBundleの設定
			UnitVoiceManager voiceManager = new UnitVoiceManager();
			// Takes the first Sprite of each card bundle. The voice bundle is handed whole to a
			// new UnitVoiceManager together with the unit's mrg value.
			voiceManager.CreateVoiceDict( this.bundleManager.LoaderList[bundlePathList[count]].Bundle, VoiceDef.VoiceClass._combat_voice,PurgationPopupView.UnitVoice, mem.mrg);
			this.playerUnitVoiceList.Add(voiceManager);
			++count;

			// 情報取得時に保存したリストをクリアする
			bundleManager.ReleaseLoaderList();
			
			// True only on the call where loading succeeds; any other load state returns false.
			return true;
		}
		
		// この時点ではfalse
		return false;
	}
	
	// カード画像・進化/退化先ユニットの画像切り替え
	public Sprite GetCardSprite(BattalionMember unit, bool isAfter )
	{
		// The unit argument is not used. True returns the sprite from the unit's own image and
		// false the one from the after image name; both are null until a preload first succeeds.
		return isAfter?normalCard:evilCard;
	}
	
	// 退化先ユニットのボイスデータ取得
	public AudioClip GetUnitVoice()
	{
		// Uses the single manager built by the last preload; returns null if none exists yet.
		if (this.playerUnitVoiceList.Count > 0)
		{
			return this.playerUnitVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._release);
		}
		return null;
	}
}
