/*
 * Confirms a purgation for one unit. After Init supplies the unit, Update fetches purgation data
 * from the server. It then preloads the two card bundles and a voice bundle through
 * PurgationResourceManager. Finally it fills in the required item and material costs and enables
 * Yes only if every cost is covered. Loading runs as two step machines, each polled once per
 * frame; unitAfterImg and unitVoice must be set from the response before the preload starts. A Yes
 * or No press, or a failed request, records Select and plays the close animation; the animation
 * event then lets IsClose rise.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;
using Quarotor.Common.Audio;
using Quarotor.Common.Save;
using Quarotor.Common.Resource.Extension;

public class PurgationPopup : BaseView
{
	/// <summary>
	/// API kind for the request, set just before posting.
	/// </summary>
	private WWWDef.APIType api;   
	
	/// <summary>
	/// Advanced by Update; LoadData and PreLoadImageData each wait until their step machine reports
	/// completion.
	/// </summary>
	public enum ViewPhase                 // フェーズ
	{
		None = -1,
		PopupIn,            // 出現演出
		LoadData,                // データ取得
		PreLoadImageData,            // 画像の事前取得
		PrepareData,            // 演出開始
		PurgationPopup,            // 被害者選択画面
		Finish,                // 終了演出
		FinishWait,            // 終了処理待ち
	};



	/// <summary>
	/// Steps of UpdateLoadingPhase. End keeps returning true and is not reset after success, while
	/// a failed request resets to GetData.
	/// </summary>
	enum LoadStep            // 読み込みステップの種類
	{
		GetData = 0,            // 進化情報の取得
		WaitResponce,            // 進化情報の応答待ち
		CreateUnitData,            // 進化情報のデータ作成
		End,                // 読み込み完了
	};
	
	/// <summary>
	/// Steps of UpdateResourceLoadingPhase. End resets to GetData as it reports success, so a later
	/// call starts a new preload.
	/// </summary>
	enum ResourceLoadStep            // 画像読み込みステップの種類
	{
		GetData,            // 事前準備用画像取得
		WaitResponce,            // 事前準備用画像応答待ち
		End,                // 画像読み込み完了
	};

	private UnitOrganizationBtnLockManager btnLockManager;
	/// <summary>
	/// Looked up from this object on first use and then cached.
	/// </summary>
	private UnitOrganizationBtnLockManager BtnLockManager
	{
		get 
		{
			if (btnLockManager == null)
			{
				btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
			}
			return btnLockManager;
		}
	}
	
	public ViewPhase CurrentViewPhase { get { return currentViewPhase; } }        // 現在のビューのフェーズ
	public UODef.SelectedPopUpBtn Select { get { return select; } }        // 選択したボタン
	public bool IsClose { get { return isClose; } set { isClose = value; } }        // 処理の終了フラグ
	public BattalionMember SelectedUnit { get { return selectedUnit; } }        // 選択した兵隊
	/// <summary>
	/// After image name copied from the server response; StartPreloadAssetBundles receives it.
	/// </summary>
	public string UnitAfterImg { get { return unitAfterImg; } }        // 退化後ユニットの画像
	/// <summary>
	/// Voice name from the response; the resource manager reads it to build the voice bundle path
	/// and voice dictionary.
	/// </summary>
	public string UnitVoice { get { return unitVoice; } }        // 退化後ユニットのボイス
	public PurgationInfo PurgationJSONData { get { return purgationJSONData; } }        // 退化情報

	/// <summary>
	/// Cached component from this object. PurgationResourceManager.Instance, used in
	/// MakePurgationInfoPanel, is set by each manager's Awake instead.
	/// </summary>
	public PurgationResourceManager PurgationResources
	{ 
		get 
		{ 
			if (purgationResources == null)
			{
				purgationResources = GetComponent<PurgationResourceManager>();
			}
			return purgationResources; 
		} 
	}        // 退化リソース管理
	
	[SerializeField]
	private UGUIMenuButton btnPopupYes;        // ポップアップ処理-Yes
	[SerializeField]
	private UGUIMenuButton btnPopupNo;        // ポップアップ処理-No
	
	[SerializeField]
	private Text needItemStr;		// 必要なアイテム作成数
	[SerializeField]
	private Text needFuelStr;		// 必要な石油
	[SerializeField]
	private Text needBulletStr;        // 必要な弾薬
	[SerializeField]
	private Text needSteelStr;        // 必要な鋼材

	[SerializeField]
	private Image cardImageBefore;		// カードの画像
	[SerializeField]
	private Image cardImageAfter;		// カードの画像
	
	/// <summary>
	/// Applied to a cost the player cannot cover.
	/// </summary>
	private Color32 paramNotEnableColor = new Color32( 255, 112, 68, 255 );        // パラメータアップ非対象時のテキストカラー
	
	private ViewPhase currentViewPhase;        // 現在のビューフェーズ
	private UODef.SelectedPopUpBtn select;            // ボタンの選択
	
	private bool isClose;                    // ビューを閉じるためのフラグ
	/// <summary>
	/// Recomputed by MakePurgationInfoPanel; it starts false, so Yes stays off until the data is
	/// shown.
	/// </summary>
	private bool isEnableYesBtn;            // YesBtnが押せるかどうか
	
	private Animator animator;                // アニメーター
	
	private BattalionMember selectedUnit;        // 選択した兵隊
	private string unitAfterImg;        // 退化後ユニットのイメージ
	private string unitVoice;        // 退化後ユニットのボイス
	
	private PurgationInfo purgationJSONData;    // 退化情報（json格納用）
	private PurgationResourceManager purgationResources;    // 退化リソース管理
		
	// 退化の状態
	private PurgationPopup.ResourceLoadStep resourceLoadStep;
	/// <summary>
	/// Request body; its single field carries the unit's uid.
	/// </summary>
	private PurgationPopup.PurgationUnit purgationUnit;        // 退化ユニット送信用クラス
	
	// 読み込み処理の状態
	private PurgationPopup.LoadStep loadStep;
	
	// Awake
	protected override void Awake()
	{
		base.Awake();      
		isEnableYesBtn = false;
	}
	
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
	public void Init( BattalionMember selUnit )
	{
		// Yes is forced off and all local buttons are marked IsUsed during loading; PrepareData
		// releases them.
		selectedUnit = selUnit;      
		// ポップアップ決定ボタンの制御
		SetPopupYesEnable(false);
		BtnLockManager.SetIsUsedUGUILocalBtnAll( true );
	}
	
	
	// 更新処理
	void Update () 
	{
		switch (this.currentViewPhase) 
		{
		case ViewPhase.None:		// 処理を行わない
			break;
			
		case ViewPhase.PopupIn:		// 退化
			// Goes straight to loading on the first frame.
			currentViewPhase = ViewPhase.LoadData;
			break;
			
		case ViewPhase.LoadData:        // データ取得 
			
			// データを取得終わったら次に進む
			if(UpdateLoadingPhase())
			{
				// Reached only when UpdateLoadingPhase returns true. A failed request has already
				// set Finish and returned false, so this line does not overwrite it.
				currentViewPhase = ViewPhase.PreLoadImageData;
			}
			
			break;
			
		case ViewPhase.PreLoadImageData:       // 画像の事前取得 
			if(UpdateResourceLoadingPhase())
			{
				// The preload has finished, so the resource manager now holds the sprites and the
				// voice.
				currentViewPhase = ViewPhase.PrepareData;
			}
			break;
			
		case ViewPhase.PrepareData:       // 退化情報の表示 
			// Finds the organization view by name to hide the spinner shown at GetData.
			GameObject.Find ("UnitOrganizationView").GetComponent<UnitOrganizationView>().HideLoadCircle();
			BtnLockManager.SetIsUsedUGUILocalBtnAll( false );
			// Runs once and recomputes isEnableYesBtn, which the next line applies.
			MakePurgationInfoPanel ();
			
			SetPopupYesEnable(isEnableYesBtn);
			currentViewPhase = ViewPhase.PurgationPopup;
			break;
			
		case ViewPhase.PurgationPopup:		// 退化ポップアップ
			// Called every frame while the popup waits for input.
			BtnLockManager.CheckIsBlink();
			// 決定ボタンで退化
			if (btnPopupYes.ClickAction())
			{
				
				// Yes sets Finish first, then reports the unit's cid. The return prevents the No
				// check in the same frame.
				PushPopupYesNo ( UODef.SelectedPopUpBtn.Yes  );

				UAEventSender.SendPurgationUseEvent(SelectedUnit.cid.ToString());

				return;
			}
			
			// キャンセルボタンで終了
			if (btnPopupNo.ClickAction())
			{
				PushPopupYesNo ( UODef.SelectedPopUpBtn.No  );
				return;
			}
			break;
			
			
		// Play is issued each frame here until the AnimationEnd_PromotionPopupOut event sets
		// FinishWait.
		case ViewPhase.Finish:	// 終了処理演出
			
			// ダイアログのフェードアウトアニメーション
			animator.Play("PromotionPopupOut");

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
		// Starts true; missing data or any uncovered cost in MakeNeedParam turns it off. For
		// example, a fuel need of 500 with 300 held shows 500 in paramNotEnableColor and leaves
		// Yes disabled.
		isEnableYesBtn = true;
		
		// 情報取得出来たらそのまま表示させる
		if (purgationJSONData != null)
		{
			// 書き込み必要情報
			this.needItemStr = MakeNeedParam( needItemStr, purgationJSONData.itm.need, purgationJSONData.itm.have);
			// The item line also shows how many are held, appended after the required count.
			needItemStr.text += " (所持数 " + purgationJSONData.itm.have.ToString() + ")";
			
			this.needFuelStr = MakeNeedParam( needFuelStr, purgationJSONData.need_mat.fuel, purgationJSONData.mat.fuel);
			this.needBulletStr = MakeNeedParam( needBulletStr, purgationJSONData.need_mat.amm, purgationJSONData.mat.amm);
			this.needSteelStr = MakeNeedParam( needSteelStr, purgationJSONData.need_mat.steel, purgationJSONData.mat.steel);
		
            // カードと話す画像の作成
            cardImageBefore.sprite = PurgationResourceManager.Instance.GetCardSprite( SelectedUnit, true);
            cardImageBefore.GetComponent<Image>().enabled = true;

            // Passing false selects the sprite loaded from the after image name, and true (above)
            // the one from the unit's current image; both cards are shown.
            cardImageAfter.sprite = PurgationResourceManager.Instance.GetCardSprite( SelectedUnit, false);
            cardImageAfter.GetComponent<Image>().enabled = true;
		}
		else
		{
			// 取得出来てないのでYesボタンを押下不可状態にする
			isEnableYesBtn = false;
		}

		
	}
	
	
	// 入力の指定・必要作成数詳細の文字色
	private Text MakeNeedParam( Text text, int prmNeed,  int prmNow )
	{
		// Shows the required amount only. The colour changes only when the held amount is below
		// the need; otherwise it is left as it was.
		text.text = prmNeed.ToString( );
		
		if (prmNow < prmNeed)
		{
			text.color = paramNotEnableColor;
			
			// A single shortfall disables Yes for the whole panel.
			isEnableYesBtn = false;
		}
		
		return text;
	}
	
	// ポップアップYesBtnの有効・無効の制御
	public void SetPopupYesEnable(bool isEnable)
	{
		// IsUsed is set to the opposite of IsEnable.
		btnPopupYes.IsEnable = isEnable;
		btnPopupYes.IsUsed = isEnable == false;
	}
	
	// ポップアップボタン押下処理
	public void PushPopupYesNo ( UODef.SelectedPopUpBtn sel)
	{
		// Records the choice read through Select and starts the close phase.
		select = sel;
		currentViewPhase = ViewPhase.Finish;
	}
	
	/*
	 * アニメーションイベント
	 */
	
	// 出現演出終了
	public void AnimationEnd_PromotionPopupIn()
	{
	}
	
	// 終了演出終了
	public void AnimationEnd_PromotionPopupOut()
	{
		// The only way from Finish to FinishWait.
		currentViewPhase = ViewPhase.FinishWait;
	}

	// 兵隊画像の事前読み込み
	private bool UpdateResourceLoadingPhase()
	{
		// Takes at least three calls: one to start, at least one poll, then End, which resets the
		// step and returns true.
		switch (resourceLoadStep) 
		{
		case ResourceLoadStep.GetData:		// 退化先ユニットの画像読み込み
			// 退化画像のAssetBundle
			PurgationResources.StartPreloadAssetBundles( this.SelectedUnit, UnitAfterImg );
			resourceLoadStep = ResourceLoadStep.WaitResponce;
			break;
			
		case ResourceLoadStep.WaitResponce:		// 応答待ち
			// 終了検出
			if (PurgationResources.IsPreloadFinished( this.SelectedUnit ) )
			{
				resourceLoadStep = ResourceLoadStep.End;
			}
			break;
			
		case ResourceLoadStep.End:		// 読み込み終了
			resourceLoadStep = ResourceLoadStep.GetData;
			return true;
		}

		// この処理では常にfalse
		return false;
	}

	// レスポンスはあるが処理は一切ない
	private void callback(){}
	
	// 退化ユニット情報取得
	private bool UpdateLoadingPhase()
	{
		switch (loadStep) 
		{
		case LoadStep.GetData:		// 退化情報の取得
			
			// The spinner stays until PrepareData or a failed response hides it.
			GameObject.Find ("UnitOrganizationView").GetComponent<UnitOrganizationView>().ShowLoadCircle();
			// API送信・退化情報
			api = WWWDef.APIType.OrganizationCharaPurgation;
			
			// ベースクラス
			purgationUnit = new PurgationPopup.PurgationUnit();
			// The unit's uid is sent in the field named ucid.
			purgationUnit.ucid = selectedUnit.uid;        // 編成したユニットのUCID
			// Sent once; later frames poll netManager's state in WaitResponce.
			netManager.PostRequest<PurgationPopup.PurgationUnit>(api, purgationUnit); 
			
			loadStep = LoadStep.WaitResponce;
			break;
			
		case LoadStep.WaitResponce:
			if (netManager.WWWState == WWWDef.WWWState.Finish)		// 合成結果待ち
			{
				// 合成失敗時
				if (netManager.Result != WWWDef.Result.Success)		// 合成終了待ち
				{
					// レスポンス受信完了待ちを終了したので、ロードサークルを消す
					GameObject.Find ("UnitOrganizationView").GetComponent<UnitOrganizationView>().HideLoadCircle();
					
					// 各ボタンを表示させる
					BtnLockManager.SetIsUsedUGUIBtnAll( false );
					// Closes the popup with No. Resetting loadStep means a new request if this
					// step machine runs again.
					PushPopupYesNo ( UODef.SelectedPopUpBtn.No  );
					
					// 情報取得処理をリトライ
					loadStep = LoadStep.GetData;
					return false;
				}
				
				// 進化ユニットデータ取得
				LoadPurgationUnitData(netManager.GetReponsJSON());
				
				// 次のフェーズからInstantiate実行 (Jsonの変更反映後に実行)
				unitAfterImg = this.purgationJSONData.purgation.img;
				unitVoice = this.PurgationJSONData.purgation.voice;
				
				// Both names above are now set, which the preload phase depends on.
				loadStep = LoadStep.CreateUnitData;
			}
			break;
			
		case LoadStep.CreateUnitData:
		{
			// Passes through to End one frame later.
			loadStep = LoadStep.End;
			break;
		}
			
		case LoadStep.End:	// 終了条件
			
			// Keeps returning true on later calls, since loadStep is not reset after success.
			return true;
		}
		return false;
	}

	// 退化ユニットの情報（サーバーJSONをcs用に加工）
	private void LoadPurgationUnitData(string jsonStr)
	{
		// Replaces any earlier data; the panel and the copied names read from this object.
		this.purgationJSONData = JsonUtil.Deserialize<PurgationInfo>(jsonStr);
	}
	
	/// <summary>
	/// 退化ユニット送信用クラス
	/// </summary>
	private class PurgationUnit
	{
		/// <summary>
		/// Serialized as the request payload by PostRequest.
		/// </summary>
		public int ucid; 
	}
}
