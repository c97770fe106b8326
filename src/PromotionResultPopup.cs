/*
 * Plays a promotion result sequence for one unit as a phase machine driven by Update. The caller
 * passes the unit and its rank data through Init. The popup then spawns an effect and waits on
 * stepTimer. Next it plays a sound effect, swaps the card from one rank below to the unit's rank,
 * redraws the stat panel and plays a voice, then waits for the close button. The card sprite and
 * voice are read from the static PromotionResourceManager.Instance. Animation events move the view
 * out of Finish, after which IsClose is raised for the owner to poll.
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

public class PromotionResultPopup : BaseView
{
	/// <summary>
	/// Seconds stepTimer waits in PromotionEffectWait after the effect prefab is spawned, before
	/// the sound, card swap and text animation happen.
	/// </summary>
	public const float TIME_PROMOTION_EFF = 2.5f;		// 出現時演出時間
	/// <summary>
	/// Seconds between the sound effect and the voice, waited out in PromotionSEWait.
	/// </summary>
	public const float TIME_PROMOTION_SE = 0.5f;		// 兵種名表示までの時間

	/// <summary>
	/// Phases run in declared order from PopupIn, and Update makes at most one step per frame; None
	/// stops all processing.
	/// </summary>
	public enum ViewPhase									// フェーズ
	{
		None = -1,
		PopupIn,												// 出現演出
		PromotionEffectStart,			// 演出開始
		PromotionEffectWait,			// 演出完了待ち
		PromotionSEWait,					// SE完了待ち
		PromotionResultPopup,	// リザルトポップアップ
		Finish,												// 終了演出
		FinishWait,											// 終了処理待ち
	};


	public ViewPhase CurrentViewPhase { get { return currentViewPhase; } }	// 現在のビューのフェーズ
	public UODef.SelectedPopUpBtn Select { get { return select; } }		// 選択したボタン
	/// <summary>
	/// Raised on every frame spent in FinishWait; only Start or an outside caller clears it.
	/// </summary>
	public bool IsClose { get { return isClose; } set { isClose = value; } }		// 処理の終了フラグ

	[SerializeField]
	private UGUIMenuButton btnPopupNo;		// ポップアップ処理-No

	[SerializeField]
	private Text prmNewLifeStr;		// 耐久のパラメータ
	[SerializeField]
	private Text prmNewVsSolStr;		// 対人のパラメータ
	[SerializeField]
	private Text prmNewVsArmorStr;		// 対装甲のパラメータ
	[SerializeField]
	private Text prmNewVsFlyStr;		// 対ヘリのパラメータ
	[SerializeField]
	private Text prmNewArmorStr;		// 装甲のパラメータ
	[SerializeField]
	private Text prmNewHitStr;		// 命中のパラメータ
	[SerializeField]
	private Text prmNewEvaStr;			// 回避のパラメータ
	[SerializeField]
	private Text prmNewSearchStr;		// 捜索のパラメータ
	[SerializeField]
	private Text prmNewLuckStr;		// 運のパラメータ
	[SerializeField]
	private Text prmNewMoveStr;		// 移動のパラメータ

	[SerializeField]
	private Image cardImage;		// カードの画像

	GameObject promotionEffectsObj;
	public GameObject promotionEffectsPrefab;			// エフェクトのプレハブ

	private ViewPhase currentViewPhase;		// 現在のビューフェーズ
	private UODef.SelectedPopUpBtn select;			// ボタンの選択

	private bool isClose;					// ビューを閉じるためのフラグ
	/// <summary>
	/// Set by the AnimationEnd_PromotionResultPopupIn animation event and read in the result phase.
	/// </summary>
	private bool isStartAnimationEnd;		// 出現演出終了演出
	/// <summary>
	/// Latched true the first time the result phase sees the appear animation finished, so the
	/// check there takes effect once.
	/// </summary>
	private bool isDispUpParam;				// パラメータアップの処理終了演出

	private Animator animator;				// アニメーター

	private BattalionMember selectedUnit;		// 選択した兵隊
	private Rank_Prm promotionRankData;		// 昇進情報

	private UGUIMenuButton[] uguiButtons;		// ボタンリスト

	/// <summary>
	/// Created in Awake, so the Set and IsEnd calls in Update rely on Awake having run first.
	/// </summary>
	public TimeTrigger stepTimer;				// 時間監視トリガー

	/// <summary>
	/// Rank index passed to GetCardSprite. Init sets it one below selectedUnit.rank and the effect
	/// phase raises it by one, so a unit of rank 4 shows card 3 first and card 4 after the effect.
	/// </summary>
	private int unitRank;					// 昇進のランク

	/// <summary>
	/// MakePromotionedParram applies this colour when a rank bonus is positive; paramNotEnableColor
	/// is applied when a bonus is negative.
	/// </summary>
	private Color32 paramPlusColor = new Color32( 50, 255, 248, 255 );				// パラメータアップ時のテキストカラー
	private Color32 paramNotEnableColor = new Color32( 255, 112, 68, 255 );		// パラメータアップ非対象時のテキストカラー

	#region Getter
	/// <summary>
	/// Rescans child buttons on every access and caches the result in uguiButtons; appending the
	/// empty array leaves the set unchanged.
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

		// 演出終了フラグ初期化
		isStartAnimationEnd = false;
		isDispUpParam = false;

		// 時間監視トリガー
		stepTimer = new TimeTrigger();
	}


	/// <summary>
	/// Asks Unity to unload assets that nothing references any more once the popup is destroyed.
	/// </summary>
	void OnDestroy()
	{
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
	public void Init( BattalionMember selUnit, Rank_Prm rnkPrm )
    {
        // Stores the unit and rank data that MakePromotionInfoPanel reads, both here and again in
        // the effect phase.
        selectedUnit = selUnit;
		promotionRankData = rnkPrm;

		// Starts one rank below the unit's rank so the first panel shows the earlier card; for
		// example, rank 5 gives index 4 here.
		unitRank = selectedUnit.rank - 1;
		MakePromotionInfoPanel();

		// ボタン制御
		SetIsUsedUGUIBtnAll(true);
    }


	// 更新処理
	void Update () 
	{
		// Each case handles one phase per frame and sets the next one for the following Update, so
		// a full run spans several frames plus the two timer waits.
		switch (this.currentViewPhase) 
		{
		case ViewPhase.None:		// 処理を行わない
			break;

		case ViewPhase.PopupIn:		// 昇進演出待機
			// Sets IsUsed to false on every child button on the first frame, undoing the true that
			// Init set.
			currentViewPhase = ViewPhase.PromotionEffectStart;
			SetIsUsedUGUIBtnAll(false);
			break;
		
		case ViewPhase.PromotionEffectStart:		// 昇進演出開始
			// 昇進のエフェクト作成
			promotionEffectsObj = Instantiate(promotionEffectsPrefab);
			// Parenting the effect to this view means it is destroyed along with the popup.
			promotionEffectsObj.transform.SetParent(this.transform);

			// ダイアログを出すまで待つ
			stepTimer.Set(TIME_PROMOTION_EFF);
			currentViewPhase = ViewPhase.PromotionEffectWait;
			break;

		case ViewPhase.PromotionEffectWait:		// 昇進演出完了待ち
			// Polled each frame until TIME_PROMOTION_EFF seconds have passed since the Set call
			// above.
			if (stepTimer.IsEnd())
			{
				// SE再生
				UnitOrganizationSoundManager organizationSoundManager = GameObject.Find("UnitOrganizationSoundManager").gameObject.GetComponent<UnitOrganizationSoundManager>();
				// The sound manager is looked up by scene object name on each pass, and the clip
				// in a fixed slot of its SEClips is played through the base view's soundManager.
				AudioClip se = organizationSoundManager.SEClips[4];
				soundManager.PlaySE(se);

				// カード、パラメータを更新
				unitRank = unitRank + 1;
				// Redraws with unitRank now equal to selectedUnit.rank, so the card changes while
				// the same stat values are shown again.
				MakePromotionInfoPanel();

				// 文字リリース演出
				animator = this.GetComponent<Animator>();
				// The Animator is fetched again from this object before the reveal state is
				// played.
				animator.Play("PromotionEffect");
				
				// ボイスを監視するタイマー
				stepTimer.Set(TIME_PROMOTION_SE);
				currentViewPhase = ViewPhase.PromotionSEWait;
			}
			break;
			
		case ViewPhase.PromotionSEWait:		// 昇進SE処理完了待ち
			if (stepTimer.IsEnd())
			{
				// ボイス再生
				soundManager.PlayVoice(PromotionResourceManager.Instance.GetUnitVoice());

				// From here the view only waits for input.
				currentViewPhase = ViewPhase.PromotionResultPopup;
			}
			break;

		case ViewPhase.PromotionResultPopup:		// 昇進結果ポップアップ

			// パラメータアップ処理（初回のみ）
			if( isStartAnimationEnd &&  isDispUpParam == false)
			{
				isDispUpParam = true;
			}

			// キャンセルボタンで終了
			if (btnPopupNo.ClickAction())
			{
				// Moves to Finish, and the return skips the rest of this frame's work.
				PushPopupYesNo ( UODef.SelectedPopUpBtn.No  );
				return;
			}
			break;

		// Play is issued on every frame spent here; only the AnimationEnd_PromotionResultPopupOut
		// event moves the phase on to FinishWait.
		case ViewPhase.Finish:	// 終了処理演出

			// ダイアログのフェードアウトアニメーション
			animator.Play("PromotionResultPopupOut");

			break;

		// Last phase: IsClose stays raised and no further transition happens here.
		case ViewPhase.FinishWait:	// アニメーション終了待ち

			// 終了処理待ちフラグ
			IsClose = true;

			break;
		}
	}

	// カード、パラメータを更新
	private void MakePromotionInfoPanel()
	{
		// The sprite is chosen by rank index alone, and the Image is switched on so the card shows
		// even if it started disabled.
		cardImage.sprite = PromotionResourceManager.Instance.GetCardSprite( this.unitRank );
		cardImage.GetComponent<Image>().enabled = true;

		// Each stat text shows the unit's current value, tinted by the sign of the matching rank
		// bonus; a zero bonus leaves the text's existing colour.
		this.prmNewLifeStr = MakePromotionedParram( prmNewLifeStr, selectedUnit.hp_max, promotionRankData.up_life);
		this.prmNewVsSolStr = MakePromotionedParram( prmNewVsSolStr, selectedUnit.atk_sol, promotionRankData.up_sol);
		this.prmNewVsArmorStr = MakePromotionedParram( prmNewVsArmorStr, selectedUnit.atk_amr, promotionRankData.up_amr);
		this.prmNewVsFlyStr = MakePromotionedParram( prmNewVsFlyStr, selectedUnit.atk_fly, promotionRankData.up_fly);
		this.prmNewArmorStr = MakePromotionedParram( prmNewArmorStr, selectedUnit.def, promotionRankData.up_def);
		this.prmNewHitStr = MakePromotionedParram( prmNewHitStr, selectedUnit.hit, promotionRankData.up_hit);
		this.prmNewEvaStr = MakePromotionedParram( prmNewEvaStr, selectedUnit.avo, promotionRankData.up_avo);
		this.prmNewSearchStr = MakePromotionedParram( prmNewSearchStr, selectedUnit.search, promotionRankData.up_srch);
		this.prmNewLuckStr = MakePromotionedParram( prmNewLuckStr, selectedUnit.luck, promotionRankData.up_luck);
		this.prmNewMoveStr = MakePromotionedParram( prmNewMoveStr, selectedUnit.move, promotionRankData.up_move);
	}


	// アップ時パラメータ作成
	private Text MakePromotionedParram( Text text, int prmBase,  int prmAdd )
	{
		// Shows the base value only, not base plus bonus. For example, hit 12 with up_hit 3
		// displays 12 in paramPlusColor, and up_hit -2 displays 12 in paramNotEnableColor.
		text.text = prmBase.ToString( );
		if (prmAdd > 0)
		{
			text.color = paramPlusColor;
		}
		if (prmAdd < 0)
		{
			text.color = paramNotEnableColor;
		}

		// Returns the same Text it was given, so the field assignments in MakePromotionInfoPanel
		// keep pointing at the same objects.
		return text;
	}


	// アップ表示を作成
	private void MakeUpParam()
	{
		// Spawns one bonus label beside a stat text for each positive bonus; zero or negative
		// bonuses get none.
		CreateUpParam(prmNewLifeStr, promotionRankData.up_life);
		CreateUpParam(prmNewVsSolStr, promotionRankData.up_sol);
		CreateUpParam(prmNewVsArmorStr, promotionRankData.up_amr);
		CreateUpParam(prmNewVsFlyStr, promotionRankData.up_fly);
		CreateUpParam(prmNewArmorStr, promotionRankData.up_def);
		CreateUpParam(prmNewHitStr, promotionRankData.up_hit);
		CreateUpParam(prmNewEvaStr, promotionRankData.up_avo);
		CreateUpParam(prmNewSearchStr, promotionRankData.up_srch);
		CreateUpParam(prmNewLuckStr, promotionRankData.up_luck);
		CreateUpParam(prmNewMoveStr, promotionRankData.up_move);
	}


	// アップ作成
	private void CreateUpParam( Text text, int prmAdd )
	{
		// 増減しているかを判定
		if (prmAdd > 0)
		{
			// アップをナイズ
			GameObject upObj = GameObject.Instantiate( Resources.Load<GameObject>( "Prefabs/UnitOrganizationView/Organization/UpParam" ) );

			// 親に保持させる
			upObj.transform.SetParent( this.transform.FindChild("popup/statusListPanelNew").gameObject.transform );

			// テキストに転載
			upObj.transform.FindChild( "prmUpVal" ).gameObject.GetComponent<Text>().text = "(" +  prmAdd.ToString() + ")";

			// 摘されたパラメータの横に表示する
			upObj.transform.localPosition = new Vector3( text.transform.localPosition.x + 73.0f, text.transform.localPosition.y, text.transform.localPosition.z );
			// Scale is reset after re-parenting. The label's x sits 73 units right of the stat
			// text, so a text at x 120 puts the label at x 193, with the same y and z.
			upObj.transform.localScale = Vector3.one;
		}

	}

	// ポップアップボタン押下処理
	public void PushPopupYesNo ( UODef.SelectedPopUpBtn sel)
	{
		// Stores which button ended the popup, read back through Select, and starts the closing
		// phase.
		select = sel;
		currentViewPhase = ViewPhase.Finish;
	}

	/*
	 * アニメーションイベント
	 */
	
	// 出現演出終了
	public void AnimationEnd_PromotionResultPopupIn()
	{
		// Animation event fired at the end of the appear clip.
		isStartAnimationEnd = true;
	}

	// 終了演出終了
	public void AnimationEnd_PromotionResultPopupOut()
	{
		// Animation event from the closing clip, and the only path from Finish to FinishWait.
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
			// Applies the flag to every button found under this object at the time of the call.
			button.IsUsed = isUsed;
		}
	}


}
