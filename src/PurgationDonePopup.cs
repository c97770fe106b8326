/*
 * Shows a finished purgation for one unit, using an Update-driven phase sequence. It spawns an
 * effect and waits on stepTimer, then plays a sound effect and reveals the after card. Next it
 * plays the voice and waits for the close button. Both card sprites and the voice are read from
 * the static PurgationResourceManager.Instance, so they reflect whatever that manager last
 * preloaded. Animation events move the view from Finish to FinishWait, where IsClose is raised for
 * the owner.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;
using Quarotor.Common.Audio;
using Quarotor.Common.Save;
using Quarotor.Common.Resource.Extension;

public class PurgationDonePopup : BaseView
{
	/// <summary>
	/// Seconds waited after spawning the effect before the after card is revealed.
	/// </summary>
	public const float TIME_PROMOTION_EFF = 2.5f;		// 出現時演出時間
	/// <summary>
	/// Seconds between the sound effect and the voice.
	/// </summary>
	public const float TIME_PROMOTION_SE = 0.5f;		// 兵種名表示までの時間
	
	public enum ViewPhase                 // フェーズ
	{
		None = -1,
		PopupIn,            // 出現演出
		PurgationEffectStart,            // 演出開始
		PurgationEffectWait,            // 演出完了待ち
		PurgationSEWait,            // SE完了待ち
		PurgationDonePopup,    // リザルトポップアップ
		Finish,                // 終了演出
		FinishWait,            // 終了処理待ち
	};
	
	public ViewPhase CurrentViewPhase { get { return currentViewPhase; } }        // 現在のビューのフェーズ
	public UODef.SelectedPopUpBtn Select { get { return select; } }        // 選択したボタン
	/// <summary>
	/// Raised on every frame in FinishWait; nothing in this class clears it except Start.
	/// </summary>
	public bool IsClose { get { return isClose; } set { isClose = value; } }        // 処理の終了フラグ

	[SerializeField]
	private UGUIMenuButton btnPopupNo;
	[SerializeField]
	private Image cardImageBefore;		// カードの画像
	[SerializeField]
	private Image cardImageAfter;		// カードの画像
	
	GameObject purgationEffectsObj;
	public GameObject purgationEffectsPrefab;            // エフェクトのプレハブ
	
	private ViewPhase currentViewPhase;        // 現在のビューフェーズ
	private UODef.SelectedPopUpBtn select;            // ボタンの選択
	
	private bool isClose;                    // ビューを閉じるためのフラグ
	
	private Animator animator;                // アニメーター
	
	private BattalionMember selectedUnit;        // 選択した兵隊

	private UGUIMenuButton[] uguiButtons;        // ボタンリスト
	
	/// <summary>
	/// Created in Awake, and the timer phases in Update need it to exist.
	/// </summary>
	public TimeTrigger stepTimer;                // 時間監視トリガー

	#region Getter
	/// <summary>
	/// Rescans children on each access; appending the empty array changes nothing.
	/// </summary>
	private UGUIMenuButton[] UguiButtons
	{
		get
		{
			UGUIMenuButton[] selfbuttons = base.GetComponentsInChildren<UGUIMenuButton>();
			UGUIMenuButton[] localedButtons = new UGUIMenuButton[0];
			uguiButtons = selfbuttons.Concat(localedButtons).ToArray();
			return uguiButtons;
		}
	}
	#endregion
	
	
	// スタート前処理・単品初期化
	protected override void Awake()
	{
		base.Awake();

		// 時間監視トリガー
		stepTimer = new TimeTrigger();
	}
	
	
	void OnDestroy()
	{
		// Asks Unity to unload assets that nothing references any more once the popup is
		// destroyed.
		Resources.UnloadUnusedAssets();
	}
	
	
	// 初期化
	void Start () 
	{
		// SEND UA EVENT
		UAEventSender.SendViewCallEvent(GetType().FullName);

		// ビューフェーズ初期化
		currentViewPhase = ViewPhase.PopupIn;
		
		// アニメーター取得
		this.animator = GetComponent<Animator>();
		
		// ビューを閉じるためのフラグ
		IsClose = false;
	}
	
	
	// 他Viewからのデータを受け取るための関数
	public void Init( BattalionMember selUnit )
	{
		// Stored for MakePurgationInfoPanel. The sprites it shows come from what the resource
		// manager loaded, not from this unit directly.
		selectedUnit = selUnit;
		
		// 説明作表示を作成
		MakePurgationInfoPanel();
		
		// ボタン制御
		SetIsUsedUGUIBtnAll(true);
	}
	
	
	// 更新処理
	void Update () 
	{
		switch (this.currentViewPhase) 
		{
		case ViewPhase.None:		// 処理を行わない
			break;
			
		case ViewPhase.PopupIn:		// 昇進演出待機
			currentViewPhase = ViewPhase.PurgationEffectStart;
			// Sets IsUsed to false on every child button on the first frame, undoing the true that
			// Init set.
			SetIsUsedUGUIBtnAll(false);
			break;
			
		case ViewPhase.PurgationEffectStart:		// 昇進演出開始
			// 昇進のエフェクト作成
			purgationEffectsObj = Instantiate(purgationEffectsPrefab);
			// Parented so the effect is destroyed together with the popup.
			purgationEffectsObj.transform.SetParent(this.transform);
			
			// ダイアログを出すまで待つ
			stepTimer.Set(TIME_PROMOTION_EFF);
			currentViewPhase = ViewPhase.PurgationEffectWait;
			break;
			
		case ViewPhase.PurgationEffectWait:		// 昇進演出完了待ち
			// Polled each frame until TIME_PROMOTION_EFF seconds have passed.
			if (stepTimer.IsEnd())
			{
				// SE再生
				UnitOrganizationSoundManager organizationSoundManager = GameObject.Find("UnitOrganizationSoundManager").gameObject.GetComponent<UnitOrganizationSoundManager>();
				// The sound manager is found by scene object name on each pass, and the clip in a
				// fixed slot of its SEClips is played.
				AudioClip se = organizationSoundManager.SEClips[4];
				soundManager.PlaySE(se);
				
				// カード、パラメータを更新
				cardImageAfter.GetComponent<Image>().enabled = true;
				
				
				// 文字リリース演出
				animator = this.GetComponent<Animator>();
				// Plays the promotion reveal animation state on this popup's Animator.
				animator.Play("PromotionEffect");
				
				// ボイスを監視するタイマー
				stepTimer.Set(TIME_PROMOTION_SE);
				currentViewPhase = ViewPhase.PurgationSEWait;
			}
			break;
			
		case ViewPhase.PurgationSEWait:		// 昇進SE処理完了待ち
			if (stepTimer.IsEnd())
			{
				// ボイス再生
				soundManager.PlayVoice(PurgationResourceManager.Instance.GetUnitVoice());
				
				// GetUnitVoice returns null when the manager holds no voice manager; the phase
				// advances either way.
				currentViewPhase = ViewPhase.PurgationDonePopup;
			}
			break;
			
		case ViewPhase.PurgationDonePopup:		// 昇進結果ポップアップ
			
			// キャンセルボタンで終了
			if (btnPopupNo.ClickAction())
			{
				// Moves to Finish, and the return skips the rest of this frame.
				PushPopupYesNo ( UODef.SelectedPopUpBtn.No  );
				return;
			}
			break;
			
		// Play runs each frame here until the closing clip's animation event switches the phase to
		// FinishWait.
		case ViewPhase.Finish:	// 終了処理演出
			
			// ダイアログのフェードアウトアニメーション
			animator.Play("PromotionResultPopupOut");

			break;
			
		case ViewPhase.FinishWait:	// アニメーション終了待ち
			
			// 終了処理待ちフラグ
			IsClose = true;
			
			break;
		}
	}
	
	
	// 表示内容を記入するパネルの作成
	private void MakePurgationInfoPanel()
	{
		// Passing true selects the sprite loaded from the unit's current image and false the one
		// from the after image name. The after card stays hidden until the effect wait ends.
		cardImageBefore.sprite = PurgationResourceManager.Instance.GetCardSprite( selectedUnit, true );
		cardImageBefore.GetComponent<Image>().enabled = true;
		
		cardImageAfter.sprite = PurgationResourceManager.Instance.GetCardSprite( selectedUnit, false );
		cardImageAfter.GetComponent<Image>().enabled = false;
	}

	// ポップアップボタン押下処理
	public void PushPopupYesNo ( UODef.SelectedPopUpBtn sel)
	{
		// Records the button for Select and starts the close phase.
		select = sel;
		currentViewPhase = ViewPhase.Finish;
	}
	
	/*
	 * アニメーションイベント
	 */
	
	// 出現演出終了
	public void AnimationEnd_PromotionResultPopupIn()
	{
	}
	
	// 終了演出終了
	public void AnimationEnd_PromotionResultPopupOut()
	{
		// The only transition out of Finish.
		currentViewPhase = ViewPhase.FinishWait;
	}
	
	/*
	 * ボタン
	 */
	
	// 全てのボタンのUsedオン・オフ
	private void SetIsUsedUGUIBtnAll(bool isUsed)
	{
		foreach (UGUIMenuButton button in UguiButtons)
		{
			button.IsUsed = isUsed;
		}
	}
}
