/*
 * Runs the shop screen as a per-frame state machine. Update either runs the tutorial, the asset
 * load phase or the exit wait, or leaves an open popup alone; otherwise it calls DoShopMode, which
 * branches on shpmode, then shpstep, then shpstat. Start locks the buttons and, over several
 * frames, preloads clerk voices, clerk images and tutorial assets. It then posts the shop-list
 * request in a coroutine. Its response sets isLoadPhase, and UpdateLoadPhase preloads item icons
 * and banners before setting isEnterScene, which lets the list open. A purchase passes through a
 * confirm popup, a payment request and OnPaymentResult, then a get effect and, for unit items, a
 * reveal prefab; the virtual-money and retry popups hand control back by resetting mode and step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Purchase;
using Quarotor.Foundation;
using UnityEngine;
using UnityEngine.UI;

public class ShopView : BaseView {
	#region const
	/// <summary>
	/// Used in the list-display step: bannerTimer gains Time.deltaTime each frame, and when it
	/// reaches this value it resets to 0 and the next banner is shown.
	/// </summary>
	private const float BannerChangeSeconds = 5.0f;
	/// <summary>
	/// shpstat is reset to this after every handled transition, so any non-zero value is a pending
	/// signal that the current step reacts to.
	/// </summary>
	public const int SHOP_VIEW_STAT_NONE = 0;

	/// <summary>
	/// Wait before loading HomeView after the farewell voice; after a purchase the longer
	/// ExitPurchasedSceneTime is used instead.
	/// </summary>
	private const float ExitSceneTime = 2.5f;
	private const float ExitPurchasedSceneTime = 6.0f;
	#endregion

	#region enum
	/**
	 * 商品状態定義
	 */
	public enum ShopStatus {
		/// 購入不可
		UnableBuying,
		/// 購入可
		EnableBuying
	};

	/// <summary>
	/// 店員音声
	/// </summary>
	private enum Voice {
		/// <summary>
		/// The members are used as indexes into voiceSalesClerk, so their order must match the clip
		/// array returned by GetVoicesSalesClerk.
		/// </summary>
		Hello,
		Bye,
		ByePurchased,
		Purchase1,
		Purchase2,
		Purchase3
	}

	#endregion

	#region SerializedFields
	[SerializeField]
	private UGUIMenuButton btnVMBuy;
	[SerializeField]
	private GameObject goNotice;
	#endregion

	#region list
	[SerializeField]
	private ShopListDisp winShopListDisp;

	[SerializeField]
	private Image clerk = null;				// 店員立ち絵

	/// <summary>
	/// Taken from the clerk Image in GetComponentRefs, so the clerk object must carry an Animator.
	/// </summary>
	private Animator animClerk = null;		// 店員Animator
	/// <summary>
	/// Created by WaitDelayGetEffect after a successful payment and destroyed when step 16 runs.
	/// </summary>
	private GameObject goEffect = null;     // Shop獲得時エフェクト

	/// <summary>
	/// The unit-acquisition prefab built in step 16 and destroyed in step 18 once IsUnitGetBtnOK is
	/// true.
	/// </summary>
	private GameObject refPfbMain;          // Shop獲得時演出用
	/// <summary>
	/// Found by name in GetComponentRefs and hidden while the unit reveal is on screen.
	/// </summary>
	private GameObject goCommonUI;          // Shop獲得時演出中は非表示に

	/// <summary>
	/// Top-level mode; shpstep is the sub-step within it, and shpstat carries signals such as 1 for
	/// a buy request during list display and 10 for a confirmed purchase in step 14.
	/// </summary>
	private int shpmode = SHPDefine.SHPGM_INIT;
	private int shpstep;

	/// <summary>
	/// Public so other components can signal list actions; each step that reads it sets it back to
	/// SHOP_VIEW_STAT_NONE after acting.
	/// </summary>
	public int shpstat = SHOP_VIEW_STAT_NONE;
	/// <summary>
	/// Step 18 waits for this to become true, then restores the screen and sets it back to false.
	/// </summary>
	public bool IsUnitGetBtnOK = false;
	#endregion

	/// <summary>
	/// While set, Update skips DoShopMode. Unity's overloaded equality treats a destroyed object as
	/// null, so after DeletePopup the following frames fall through to DoShopMode again.
	/// </summary>
	private GameObject popupObj = null;         // ポップアップ検知用
	/// <summary>
	/// Holds the hidden buy-confirm popup while the virtual-money shortage popup is open;
	/// CloseVMListMode restores it.
	/// </summary>
	private GameObject storedPopupObj = null;

	#region Request state
	private WWWDef.APIType api;
	/// <summary>
	/// True until the first load phase ends. The first SetPage does a full list and banner reload;
	/// later ones, after a purchase, reload the list without arguments and update the material
	/// numbers.
	/// </summary>
	private bool isStartupAPI = true;
	#endregion

	public float bannerTimer;
	/// <summary>
	/// Set when the load phase reaches End; the list-init step waits on it before showing the
	/// clerk.
	/// </summary>
	private bool isEnterScene;         // 移動完了フラグ
	private float waitTime;

	#region Datas
	private List<SHPItem> itemList = null;
	public List<SHPItem> ItemList {
		get { return itemList; }
	}
	private SHPResponseBaseInfo responseBaseInfo;
	public SHPResponseBaseInfo ResponseBaseInfo {
		get { return responseBaseInfo; }
	}
	private VMOwnRes responseVMOwn;
	public VMOwnRes ResponseVMOwn {
		get { return responseVMOwn; }
		set { responseVMOwn = value; }
	}
	#endregion

	#region exit_scene
	/// <summary>
	/// Set by DoBackView; from then on Update only polls for a touch that skips the remaining exit
	/// wait.
	/// </summary>
	private bool isExitSceneLock = false;// 退場演出中にリザルト移動を防ぐ

	#endregion

	#region tutorial
	/// <summary>
	/// Set in list init when responseBaseInfo.tuto &gt; 0; Update then runs only UpdateTutorial
	/// until its last line clears it.
	/// </summary>
	private bool isTutorial = false;// false:通常実行 true:チュートリアル
	private TutorialBase tutorialPanel;        // TUTORIAL相当を表示するためのパネル
	#endregion

	private bool isRegisterBirth = false;   // true:誕生アニメーション中
	[SerializeField]
	private UGUIMenuButton btnBack;

    /// <summary>
    /// Set on a successful payment; it picks the ByePurchased voice and the longer exit delay.
    /// </summary>
    private bool hasPurchased;             // アイテム購入後フラグ

	#region Voices
	/// <summary>
	/// Filled in list init; SwitchView checks it for null before playing a farewell.
	/// </summary>
	private AudioClip[] voiceSalesClerk = null;
    #endregion

    #region LoadManager
    private SHPResourceManager resourceManager;
    /// <summary>
    /// resLoadType and resLoadState track the sequential preloads in the resource-init step.
    /// resLoadState is also shared with UpdateLoadPhase and with the unit-reveal loads in step 16.
    /// </summary>
    private InitLoadType resLoadType;
    private enum InitLoadType {
		None,
		ClerkVoices,
		ClerkImages,
		BannerImages,
		ItemImages,
		TutoImages
	}

    private enum ABLoadState {
		Start,
		Loading,
		End
    }
	private ABLoadState resLoadState;
		
	private Transform transCanvasPopup = null;
	/// <summary>
	/// Looks up the GameObject named "Canvas" once and caches it; the virtual-money, error and
	/// retry popups are parented under it.
	/// </summary>
	private Transform TransCanvasPopup {
		get {
			if (transCanvasPopup == null) {
				transCanvasPopup = GameObject.Find("Canvas").transform;
			}
			return transCanvasPopup;
		}
	}

	// UnitABType
	private enum UnitABType {
		None,
		UnitImage,
		UnitVoice
	}
	/// <summary>
	/// Step 16 loads the unit stand image first (UnitImage), then its voice (UnitVoice), and goes
	/// back to None when both are done.
	/// </summary>
	private UnitABType typeAB;

	/// <summary>
	/// Set by OnResponseBaseInfo, including when buying is unavailable; while true, Update runs
	/// UpdateLoadPhase in place of the shop modes.
	/// </summary>
	private bool isLoadPhase;

	private enum LoadStep {
		Init,
		ResourcesLoad,
		ResourcesLoadEnd,
		BannersLoad,
		BannersLoadEnd,
        SetPage,
        End,
	}
	/// <summary>
	/// Goes back to Init at End, so each later shop-list response runs the whole load sequence
	/// again.
	/// </summary>
	private LoadStep loadPhase;

	#endregion

	#region PayRetry on Shop
	/// <summary>
	/// Kept so that, when a payment retry finishes, the virtual-money popup can reopen in the mode
	/// it had before.
	/// </summary>
	private PopupVMList.Mode prevVMPopMode;
	/// <summary>
	/// Shared by the store-error, retry-start and retry-result popups; each close handler destroys
	/// it and sets it to null, so only one of them is meant to be open at a time.
	/// </summary>
	private GeneralInfoPopup storeErrorPopup;
	#endregion

	#region Property
	public Quarotor.Common.GUI.UGUIMenuButton ButtonVMBuy {
		get { return this.btnVMBuy; }
	}
	public ShopListDisp WinShopListDisp {
		get { 
			return this.winShopListDisp; 
		}
	}
	/// <summary>
	/// Reflects only popupObj; the virtual-money list and error popups are not counted.
	/// </summary>
	public bool IsPopup {
		get {
			return popupObj != null;
		}
	}
	public SHPResourceManager ResourceManager {
		get {
			return this.resourceManager;
		}
	}

	#endregion

	#region private method

	/**
	 * シーン内に配置されているコンポーネントの参照を取得
	 */
	private void GetComponentRefs()
	{
		animClerk = clerk.GetComponent<Animator>();

		goCommonUI = GameObject.Find("CommonUI");
		resourceManager = GetComponent<SHPResourceManager>();

		// BackButton
		btnBack.onClick = OnBackClicked;
	}

	/// <summary>
	/// Shows the balance and purchase button unconditionally and wires the click handler.
	/// </summary>
	private void CheckDispVirtualMoneyUI() {
		this.btnVMBuy.gameObject.SetActive(true);	// 残高表示・[陸貨購入]ボタンの表示
		this.btnVMBuy.onClick = this.OnClickVMPurchase;// [陸貨購入]クリック時の処理
	}

	/**
	 * 画面遷移処理の初期化(Start時に動かす)
	 */
	private void InitShopMode()
	{
		// Sets mode and step to their initial values; the first DoShopMode pass moves to list
		// mode.
		shpmode = SHPDefine.SHPGM_INIT;
		// Mode 0 in DoShopMode sets this step again before showing the list.
		shpstep = SHPDefine.SHPGS_SHP_RESOURCE_INIT;
		shpstat = SHOP_VIEW_STAT_NONE;   // カテゴリの選択状態
	}

	private void Initialize()
	{
		GetComponentRefs();
		CheckDispVirtualMoneyUI();
		// Buttons stay locked until the load phase ends or the tutorial reaches its last line.
		LockButtons(true);
		InitShopMode();
		soundManager.PlayBGM(GenAudioRes.BGMClips.Remodel);
		mainFunction.HideMenuList();
	}
	#endregion

	private void Start()
	{
		Initialize();
	}
	/// <summary>
	/// update function
	/// </summary>
	private void Update()
	{
		// チュートリアル
		if (isTutorial) {
			// The tutorial takes the whole frame, so no loading or shop step advances while it is
			// active.
			UpdateTutorial();
			return;
		}
		// 誕生演出中は処理を実行しない
		if (isRegisterBirth) {
			return;
		}

		// One load step runs per frame; the shop modes stay frozen until LoadStep.End clears
		// isLoadPhase.
		if (isLoadPhase) {
			UpdateLoadPhase();
			return;
		}

		// exit-scene時の入力検知
		if (this.isExitSceneLock) {
			this.UpdateExitScene();
			return;
		}
		// ポップアップを破棄
		if (popupObj != null) {
			// 取引が終了したら削除
			if (shpstat != SHOP_VIEW_STAT_NONE) {
				// A non-zero shpstat is taken as the end of the popup's transaction, so the popup
				// is destroyed and DoShopMode resumes on a later frame.
				DeletePopup();
			}

			return;
		}

		// 画面遷移の処理
		this.DoShopMode();

	}

	/// <summary>
	/// Moves forward on a click once the current message is fully shown. On the last line it plays
	/// the same entry animation and Hello voice that the non-tutorial path plays in list init.
	/// </summary>
	private void UpdateTutorial()
	{
		if (tutorialPanel.UpdateMessage()) {
			if (tutorialPanel.ClickAction()) {
				if (tutorialPanel.IsLastLine()) {
					LockButtons(false);		// ボタンロックの解除
					this.winShopListDisp.PlayEnterAnim();
					this.animClerk.Play("ShopClerk@SlideIn");
					soundManager.PlayVoice(voiceSalesClerk[(int)Voice.Hello]);
					isTutorial = false;
					tutorialPanel.Hide(true);
				} else {
					tutorialPanel.ShowNext();
				}
			}
		}
	}

    private void UpdateLoadPhase() {

		// Steps through icons, then banners, then the page refresh, advancing one case per frame
		// or per completed preload.
		switch (loadPhase) {
			case LoadStep.Init:
				isLoadPhase = true;

				LockButtons(true);
				loadPanel.ShowUp();

				// When buying is unavailable, OnResponseBaseInfo has set goods to null, so icon
				// loading is skipped.
				if (responseBaseInfo.state != (int)ShopStatus.UnableBuying) {

					// One path per shop good plus one per pl_goods entry. For example, 3 goods and
					// 2 pl_goods give 5 slots, and Distinct removes any bundle path shared by
					// several items.
					var icons = new string[responseBaseInfo.goods.Length + responseBaseInfo.pl_goods.Length];
					int counter = 0;
					foreach (var item in responseBaseInfo.goods) {
						icons[counter++] = CommonRes.GetShopIconBundlePath(item);
					}
					foreach (var item in responseBaseInfo.pl_goods) {
						icons[counter++] = CommonRes.GetItemIconsBundlePath(item.kind, item.id);
					}

					var iconABUniqueNames = icons.Distinct().ToList();
					if (iconABUniqueNames == null) {
						loadPhase = LoadStep.ResourcesLoadEnd;
					}

					resourceManager.StartPreloadIcons(iconABUniqueNames);
					resLoadState = ABLoadState.Loading;
					loadPhase = LoadStep.ResourcesLoad;
				} else {
					loadPhase = LoadStep.ResourcesLoadEnd;
				}
				break;

			case LoadStep.ResourcesLoad:
				if (resourceManager.IsPreloadIcons()) {
					// Bundles are released once the icons have finished preloading.
					resourceManager.Release();
					loadPhase = LoadStep.ResourcesLoadEnd;
				}
				break;

			case LoadStep.ResourcesLoadEnd:
                // Banner keys come from the response's serialized banner data.
                var banners = new List<string>(responseBaseInfo.DeserializeBanners().Keys);
                resourceManager.StartPreloadBanners(banners);
				loadPhase = LoadStep.BannersLoad;
				break;

			case LoadStep.BannersLoad:
				if (resourceManager.IsPreloadBanners()) {
					loadPhase = LoadStep.BannersLoadEnd;
				}
				break;

			case LoadStep.BannersLoadEnd:
				loadPhase = LoadStep.SetPage;
				break;
			
			case LoadStep.SetPage:

				//	最初のリスト表示用の情報はJSONから情報を得る
				//
				if (isStartupAPI) {
					// 画面の更新
					// ※キャラ購入が存在しているかの判断では何もしない
					winShopListDisp.ReloadKindOfItemList(1);
					winShopListDisp.ReloadBannerStat(0);
				}
				else
				{
					//	チャート変更や購入後は手持ち分の
					//	画像のみを更新する
					//
					winShopListDisp.ReloadKindOfItemList();
					// Refreshes the fuel, ammo and steel numbers after a purchase, using the
					// materials in the new response.
					UpdateMaterialInfoPanel (responseBaseInfo.mat);
				}

				loadPhase = LoadStep.End;
				break;
				
			case LoadStep.End:
				isEnterScene = true;
				isLoadPhase = false;
				isStartupAPI = false;

				LockButtons(false);
				loadPanel.Hide(0f);

				// Reset here so the next shop-list response starts loading from the first step.
				loadPhase = LoadStep.Init;
				break;
		}
	}
    /// <summary>
    /// A touch during the exit wait loads HomeView at once with a 0.1 fade, after stopping the
    /// voice, hiding the clerk and clearing resource memory.
    /// </summary>
    private void UpdateExitScene() {
		if (inputManager.GetTouchUp(0)) {
			if (hasPurchased) {
				StopCoroutine(WaitForExitShop(ExitPurchasedSceneTime));
				soundManager.StopVoice();
				clerk.gameObject.SetActive (false);
				this.resourceManager.ClearMemory();
				sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.Fade, 0.1f);
			} else {
				StopCoroutine(WaitForExitShop(ExitSceneTime));
				soundManager.StopVoice();
				clerk.gameObject.SetActive (false);
				this.resourceManager.ClearMemory();
				sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.Fade, 0.1f);
			}
        }
    }
    #region callback
    /// <summary>
    /// ショップ情報取得のコールバック<br />
    /// 表示用のデータ設定
    /// </summary>
    private void OnResponseBaseInfo() {
		DebugEx.Log("基本情報取得");
		// The response is deserialized into responseBaseInfo, which the load phase and list init
		// read afterwards.
		string jsonStr = netManager.GetReponsJSON();
		responseBaseInfo = JsonUtil.Deserialize<SHPResponseBaseInfo>(jsonStr);
		if (responseBaseInfo.state == (int)ShopStatus.UnableBuying) {
			responseBaseInfo.goods = null;
			itemList = null;
			// When buying is unavailable, the notice is shown and the method returns, but it still
			// sets isLoadPhase so the loading panel closes through UpdateLoadPhase.
			goNotice.SetActive(true);
			isLoadPhase = true;
			DebugEx.Log("現在購買は利用不可能です。");
			return;
		}

		// Copies goods into a fresh List so that itemList does not share the response array.
		List<SHPItem> itemConvertList = new List<SHPItem>();
		foreach (SHPItem item in responseBaseInfo.goods) {
			itemConvertList.Add(item);
		}
		itemList = itemConvertList;

		if (WWWDef.IsVMPaymentOnBuyItem) {
			btnVMBuy.transform.parent.gameObject.SetActive (true);
			btnVMBuy.Label.text = responseBaseInfo.vm_now.ToString ();
		}

		isLoadPhase = true;
	}

	/// <summary>
	/// Refreshes the balance label from vm_now when items are bought with virtual money.
	/// </summary>
	private void OnResponseVmoneyInfo() {
		DebugEx.Log("仮想通貨情報取得");
		string jsonTGlpResult = netManager.GetReponsJSON();
		responseVMOwn = JsonUtil.Deserialize<VMOwnRes>(jsonTGlpResult);

		if (WWWDef.IsVMPaymentOnBuyItem) {
			btnVMBuy.transform.parent.gameObject.SetActive (true);
			btnVMBuy.Label.text = responseVMOwn.vm_now.ToString ();
		}
	}
	#endregion

	/// <summary>
	/// A null mat leaves the panel unchanged; otherwise each number label is found by its child
	/// path under the panel.
	/// </summary>
	private void UpdateMaterialInfoPanel(Materials mat)
	{
		if (mat == null) {
			return;
		}
		MaterialPanelSet infoPanel = mainFunction.MaterialInfoPanel;
		infoPanel.transform.Find("FuelInfoPanel/lblNum").GetComponent<Text>().text = mat.fuel.ToString();
		infoPanel.transform.Find("AmmoInfoPanel/lblNum").GetComponent<Text>().text = mat.amm.ToString();
		infoPanel.transform.Find("SteelInfoPanel/lblNum").GetComponent<Text>().text = mat.steel.ToString();
	}


	#region shopMode
	/// <summary>
	/// 画面遷移の処理<br />
	/// ShopModeに応じて処理を分ける
	/// </summary>
	private void DoShopMode()
	{
		// INIT switches to list mode once; mode 4 is the virtual-money list mode set by
		// ChangeVMListShopViewMode.
		switch (shpmode) {
		// 初期化状態
		case SHPDefine.SHPGM_INIT:
			// 表示シーンの切り替え
			shpmode = SHPDefine.SHPGM_SHOP_LIST;
			shpstep = SHPDefine.SHPGS_SHP_RESOURCE_INIT;
			SwitchView (shpmode);
			break;
		// ショップリスト表示
		case SHPDefine.SHPGM_SHOP_LIST:
			this.DoShopListDisp ();
			break;
		// 仮想通貨リスト表示
		case 4:
			this.DoVMListDisp ();
			break;
		}
	}

	/// <summary>
	/// ショップリスト表示<br />
	/// リスト表示の資源毎に処理を切り分ける
	/// </summary>
	private void DoShopListDisp()
	{
		switch (shpstep) {
		// 情報ロード
		case SHPDefine.SHPGS_SHP_RESOURCE_INIT:
			// Loads in the order ClerkVoices, ClerkImages, TutoImages, each stage going Start,
			// Loading, End. A break while loading keeps this step for the next frame. When a stage
			// reaches End, control falls through to the next stage in the same frame. For example,
			// the frame that sees the voices done only marks them End; the next frame starts the
			// clerk images.
			if (this.resLoadType == InitLoadType.None) {
				resLoadType = InitLoadType.ClerkVoices;
			}

			if (resLoadType == InitLoadType.ClerkVoices) {
					// 売り子音声データの逐次ロード
					if (resLoadState == ABLoadState.Start) {
				resourceManager.StartPreloadClerkVoice();
					resLoadState = ABLoadState.Loading;
				}
				if (resLoadState == ABLoadState.Loading) {
					if (resourceManager.IsPreloadClerkVoice()) {
						resLoadState = ABLoadState.End;
					}
					break;
				} else if (resLoadState == ABLoadState.End) {
					resLoadType = InitLoadType.ClerkImages;
					resLoadState = ABLoadState.Start;
				}
			}
			if (resLoadType == InitLoadType.ClerkImages) {
				if (resLoadType == InitLoadType.ClerkImages) {
					// 売り子画像データの逐次ロード
					if (resLoadState == ABLoadState.Start) {
						resourceManager.StartPreloadClerkImages();
						resLoadState = ABLoadState.Loading;
					}
					if (resLoadState == ABLoadState.Loading) {
						if (resourceManager.IsPreloadClerkImages()) {
							resLoadState = ABLoadState.End;
						}
						break;
					} else if (resLoadState == ABLoadState.End) {
						DebugEx.Log("店員画像：ロード完了");
						// The default clerk sprite is assigned only after the image bundle has
						// finished loading.
						clerk.sprite = resourceManager.GetSpriteDefaultSalesClerk();
						resLoadType = InitLoadType.TutoImages;
						resLoadState = ABLoadState.Start;
					}
				}
			}

			if (resLoadType == InitLoadType.TutoImages) {
				// チュートリアルデータの逐次ロード
				if (resLoadState == ABLoadState.Start) {
					resourceManager.StartPreloadTuto();
					resLoadState = ABLoadState.Loading;
				}
				if (resLoadState == ABLoadState.Loading) {
					if (resourceManager.IsPreloadTuto()) {
						resourceManager.Release();
						resLoadState = ABLoadState.End;
					}
					break;
				} else if (resLoadState == ABLoadState.End) {
					// Puts the tracker back to None/Start so a later run of this step would load
					// everything again.
					resLoadType = InitLoadType.None;
					resLoadState = ABLoadState.Start;
				}
			}

			// 通常動作
			shpstep = SHPDefine.SHPGS_SHP_WWW_INIT;
			// All stages are done, so the next frame sends the shop-list request.
			shpstat = SHOP_VIEW_STAT_NONE;
			break;

		// 画面の更新
		case SHPDefine.SHPGS_SHP_WWW_INIT:
			// The coroutine runs alongside; the step moves on at once, and list init waits for
			// isEnterScene, which the load phase sets.
			StartPostShopInfoSequence ();
			shpstep = SHPDefine.SHPGS_SHP_LIST_INIT;
			shpstat = SHOP_VIEW_STAT_NONE;
			break;

		//	通常動作シーケンス
		case SHPDefine.SHPGS_SHP_LIST_INIT:

			if (!isEnterScene) {
				return;
			}

			// A positive tuto value in the response starts the shop tutorial.
			if (responseBaseInfo.tuto > 0) {
				isTutorial = true;
			}

			// チュートリアル
			if (isTutorial) {
				LockButtons(true);
				// The tutorial panel is loaded from Resources and attached to the global canvas
				// root at unit scale and zero position.
				tutorialPanel = Instantiate(Resources.Load<TutorialBase>("Prefabs/Tutorial/TutorialShop"));
				tutorialPanel.transform.SetParent(GlobalBox.Instance.GlobalCanvasUIRoot);
				tutorialPanel.transform.localScale = Vector3.one;
				tutorialPanel.transform.localPosition = Vector3.zero;
				tutorialPanel.ShowAndInit(TutorialDef.Section.Shop, resourceManager.GetTutoStandCharaSprite());

			} else {
				// The LockButtons(isTutorial) call that follows settles the final lock state
				// either way: locked during the tutorial, unlocked otherwise.
				LockButtons(false);		// ※ チュートリアルの場合はここに来ない
			}

			// ボタンロック
			LockButtons(isTutorial);

			// 売り子データの取得
			voiceSalesClerk = resourceManager.GetVoicesSalesClerk();

			// 通常動作 -> 入場演出
			if (!isTutorial) {
				// The clips are fetched just above, so Voice.Hello can be indexed; UpdateTutorial
				// depends on the same fetch later.
				animClerk.Play("ShopClerk@SlideIn");
				winShopListDisp.PlayEnterAnim();
				soundManager.PlayVoice(voiceSalesClerk[(int)Voice.Hello]);
			}

			// 初期化ステップに移動する
			shpstep = SHPDefine.SHPGS_SHP_SHOPGIRL_EFF;
			shpstat = SHOP_VIEW_STAT_NONE;
			break;

		case SHPDefine.SHPGS_SHP_SHOPGIRL_EFF:
			// Hides the loading panel and releases loaded bundles, then moves straight to list
			// display.
			loadPanel.Hide(0f);
			this.resourceManager.Release ();

			// 基本的に待機しているだけのny堂
			shpstep = SHPDefine.SHPGS_SHP_LIST_DISP;
			shpstat = SHOP_VIEW_STAT_NONE;
			break;

		case SHPDefine.SHPGS_SHP_LIST_DISP:

			// バナー切り替えの確認
			if ((this.bannerTimer += Time.deltaTime) >= ShopView.BannerChangeSeconds) {
				// At 60 frames per second, deltaTime is about 0.0167, so the banner changes
				// roughly every 300 frames.
				this.bannerTimer = 0f;
				this.winShopListDisp.ReloadNextBannerTimer ();
			}

			// リストのステータスに応じて、画面の操作を変更する
			switch (shpstat) {
			// 購入
			case 1:

				//	メニューのアクティブボタンを非表示に
				mainFunction.HideAllFunction();

				//ゲーム内のボタンやモーダルを操作不能に
				winShopListDisp.LockAll(true);
				LockButtons(true);

				// Step 14 waits for the confirm popup; Update does not call DoShopMode while the
				// popup exists, so step 14 runs only after shpstat changes and the popup is
				// deleted.
				shpstep = 14;
				shpstat = SHOP_VIEW_STAT_NONE;

				CreatePopup (winShopListDisp.GetPrefabPopupItemBuyConf ());
				break;
			// Opens the owned-item view; DoBackView brings it back to list init.
			case ShopListDisp.SHOP_LIST_BTN_MOVE_ITEM_LIST:
				shpmode = SHPDefine.SHPGM_HAVING_ITEM_DISP;
				shpstep = SHPDefine.SHPGS_ITM_LIST_INIT;
				shpstat = SHOP_VIEW_STAT_NONE;
				SwitchView (shpmode);
				break;
			}
			break;
		// 購入
		case 14:
			// 10 means the purchase was confirmed and the flow goes to payment (step 15); any
			// other value goes back to step 12 with the UI unlocked.
			if (shpstat == 10) {
				mainFunction.DispMaterialInfo();
				mainFunction.DispTopInfo();

				LockButtons(false);
				winShopListDisp.LockAll(false);

				shpstep = 15;
				shpstat = SHOP_VIEW_STAT_NONE;
			}
			else {
				// ※ここにくるのは「いいえ」選択時のみ
				mainFunction.DispMaterialInfo();
				mainFunction.DispTopInfo();

				LockButtons(false);
				winShopListDisp.LockAll(false);

				shpstep = 12;
				shpstat = 0;
			}
			break;
		// 支払処理
		case 15:
			//売り子表示、ボタンを非表示に
			clerk.gameObject.SetActive (false);
			// Hides the clerk, balance button and list during payment, and keeps the buttons
			// locked until the result callback.
			btnVMBuy.gameObject.SetActive (false);

			winShopListDisp.Close ();
			// ボタンをロックする
			LockButtons (true);

			try {
				// アイテム情報の生成
				var item = winShopListDisp.GetSelectedItem();
				// Builds a single consumable (num 1) from the selected item's sku, number, price
				// and name. The virtual-money or store request reports back through
				// OnPaymentResult.
				var payItem = new Quarotor.Common.Purchase.StoreItem ();
				payItem.sku = item.sku;
				payItem.type = StoreProductType.Consumable;
				payItem.gno = item.no;
				payItem.num = 1;
				payItem.price = item.price;
				payItem.name = item.name;

				// 購入前に通知
				// ※購入アイテムの処理を分けないためにここに書く
				if (WWWDef.IsVMPaymentOnBuyItem) {
					Quarotor.Foundation.SingletonMonoBehaviour<Purchase>.Instance.RequestVMtoItemPayment (payItem, OnPaymentResult);
				} else {
					Quarotor.Foundation.SingletonMonoBehaviour<Purchase>.Instance.RequestPayment (payItem, OnPaymentResult);
				}

				// wait end payment
				shpstep = 21;
			} catch (Exception e) {
				// An exception while building or sending the request restores the list UI through
				// OnResponseError.
				OnResponseError ();
				DebugEx.Log (e.Message);
			}
			break;

		// 支払処理終了待機
		case 21:
			// Idle; OnPaymentResult moves the step on when the payment finishes.
			break;

		// 獲得演出表示
		case 16:
			//支払完了画面を消す
			StopCoroutine(WaitDelayGetEffect());
			// Entered after a successful payment and once the done popup is gone. Kind 5 items
			// load the unit stand image and voice over several frames; each break returns with the
			// step still at 16, so the effect cleanup and item lookup repeat on every frame. Both
			// branches end by showing the smiling clerk and requesting the shop info again, so the
			// load phase reruns with isStartupAPI false.
			Destroy(goEffect);
			var selectedItem = winShopListDisp.GetSelectedItem();

			//ユニットは演出を別に行う
			if (selectedItem.detail[0].kind == 5) {
				#region unit_show_effect_load_dependency
				// unit-item-show用のリソース(ロード完了)

				if (typeAB == UnitABType.None) {
					typeAB = UnitABType.UnitImage;
					resLoadState = ABLoadState.Start;
				}

				if (typeAB == UnitABType.UnitImage) {
					// 立ち絵データの逐次ロード
					if (resLoadState == ABLoadState.Start) {
						// The stand-image asset name is img_cid with "_standl_n" appended; the
						// same string is passed to the completion check.
						resourceManager.StartPreloadStandCharacter(selectedItem.detail[0].img_cid+"_standl_n");
						resLoadState = ABLoadState.Loading;
						break;
					}
					if (resLoadState == ABLoadState.Loading) {
						if (resourceManager.IsPreloadStandCharacter(selectedItem.detail[0].img_cid+"_standl_n")) {
							resLoadState = ABLoadState.End;
						}
						break;
					} else if (resLoadState == ABLoadState.End) {
						typeAB = UnitABType.UnitVoice;
						resLoadState = ABLoadState.Start;
						break;
					}
				} else if (typeAB == UnitABType.UnitVoice) {
					// 音声データの逐次ロード
					if (resLoadState == ABLoadState.Start) {
						// Once the voice has loaded, typeAB goes back to None and the reveal is
						// built in the same frame.
						resourceManager.StartPreloadUnitVoice(selectedItem.detail[0].voice_cid);
						resLoadState = ABLoadState.Loading;
						break;
					}
					if (resLoadState == ABLoadState.Loading) {
						if (resourceManager.IsPreloadUnitVoice(selectedItem.detail[0].voice_cid)) {
							resLoadState = ABLoadState.End;
						}
						break;
					} else if (resLoadState == ABLoadState.End) {
						typeAB = UnitABType.None;
						resLoadState = ABLoadState.Start;
					}
				}
				#endregion

				//	メニューのアクティブボタンを非表示に
				mainFunction.HideMenuList();

				//	ジングルの再生
				soundManager.PlaySE(Resources.Load<AudioClip>("Sounds/JINGLE/jingle_getunit"));

				//	ユニットの音声再生(1回目)
				StartCoroutine(WaitDelayPlayVoice(resourceManager.GetUnitVoice()));

				// 演出プレハブの生成
				refPfbMain = Instantiate(Resources.Load<GameObject>("Prefabs/ShopView/Effect/obtainSHPCharaAnim"));
				// The silhouette and the character image both use the loaded stand sprite.
				refPfbMain.transform.Find("images/chara/silhouetteImg").GetComponent<SpriteRenderer>().sprite = resourceManager.GetStandCharacterSprite();
				refPfbMain.transform.Find("images/chara/charaImg").GetComponent<SpriteRenderer>().sprite = resourceManager.GetStandCharacterSprite();
				// The message starts with the item name and is replaced by the first detail entry
				// that has a non-empty name_cid.
				refPfbMain.transform.Find("images/messageCanvas/imgPanelBack/Text").GetComponent<Text>().text = selectedItem.name+"を獲得しました！";
				foreach (var _det in selectedItem.detail) {
					if (!string.IsNullOrEmpty(_det.name_cid)) {
						refPfbMain.transform.Find("images/messageCanvas/imgPanelBack/Text").GetComponent<Text>().text = _det.name_cid+"を獲得しました！";
						break;
					}
				}
				resourceManager.Release();
				
				//	ボタンの操作ロック
				btnVMBuy.gameObject.SetActive (false);
				// Every shop control and the common UI are hidden so that only the reveal prefab
				// can take input.
				btnBack.gameObject.SetActive (false);
				clerk.gameObject.SetActive (false);
				winShopListDisp.gameObject.SetActive (false);
				
				//	共通UIをオフ
				goCommonUI.SetActive (false);
				
				//	所感の演出に移行する
				shpstep = 18;
				shpstat = SHOP_VIEW_STAT_NONE;
				// waitTime is reset so that step 18 counts its 5-second delay from zero.
				waitTime = 0;
			} else {
				// Non-unit items get no reveal: the list UI comes back at once and the flow
				// returns to step 12.
				mainFunction.DispTopInfo ();
				btnVMBuy.gameObject.SetActive (true);
				clerk.gameObject.SetActive (true);
				winShopListDisp.gameObject.SetActive (true);

				shpstep = 12;
				shpstat = SHOP_VIEW_STAT_NONE;
				waitTime = 0;
			}
			//販売員の笑顔表示
			clerk.sprite = resourceManager.GetSpriteSmileSalesClerk();

			//購入データを再取得する
			StartPostShopInfoSequence();
			break;

		case 18:
			// After 5 seconds without confirmation, the OK button on the reveal prefab is made
			// visible.
			waitTime += Time.deltaTime;

			//演出の終了を行う
			if (!IsUnitGetBtnOK && waitTime > 5.0f) {

				//表示状態更新
				refPfbMain.transform.Find("images/messageCanvas/btnOK").gameObject.SetActive (true);
			}
			// Restores every control hidden for the reveal, destroys the prefab and returns to
			// step 12.
			if (IsUnitGetBtnOK) {

				mainFunction.DispTopInfo();

				//演出の終了処理
				btnBack.gameObject.SetActive (true);
				btnVMBuy.gameObject.SetActive (true);
				clerk.gameObject.SetActive (true);
				winShopListDisp.gameObject.SetActive (true);
				Destroy(refPfbMain);
				soundManager.StopVoice();
				// Stops the delayed unit voice if it has not played yet, along with any other
				// coroutine running on this component.
				StopAllCoroutines();//二重再生防止

				//共通UIをオン
				goCommonUI.SetActive (true);

				shpstep = 12;
				shpstat = SHOP_VIEW_STAT_NONE;
				waitTime = 0;
				IsUnitGetBtnOK = false;
			}
			break;
		}
	}

	/// <summary>
	/// 仮想通貨リスト表示<br />
	/// 仮想通貨リスト表示の資源毎に処理を切り分ける
	/// </summary>
	private void DoVMListDisp()
	{
		// Step 41 hides the menu once, then step 42 idles until CloseVMListMode sets a new mode.
		switch (shpstep) {
		// 初回処理
		case 41:
			// メニュー一覧を非表示にする
			mainFunction.HideAllFunction();
			// statusを待機に変更
			this.shpstep = 42;
			break;

		// 待機状態
		case 42:
			break;
		}
	}

	// バックボタン or Android端末のバックボタンが押された
	public void DoBackView() {
		// From the list, back starts the exit sequence. From the owned-item view, it returns to
		// list init, which replays the entry animation and greeting. Other modes ignore it.
		switch (shpmode) {
		case SHPDefine.SHPGM_SHOP_LIST:
			shpmode = SHPDefine.SHPGM_CHANGE_SCENE_HOME;
			SwitchView(shpmode);
			btnVMBuy.gameObject.SetActive (false);
			this.isExitSceneLock = true;
			break;
		case SHPDefine.SHPGM_HAVING_ITEM_DISP:
			shpmode = SHPDefine.SHPGM_SHOP_LIST;
			shpstep = SHPDefine.SHPGS_SHP_LIST_INIT;
			shpstat = SHOP_VIEW_STAT_NONE;
			SwitchView (shpmode);
			break;
		}
	}

	#region private mehod
	/// <summary>
	/// ポップアップ表示
	/// </summary>
	/// <param name="_popupObj">Popup prefab.</param>
	private void CreatePopup(GameObject _popupObj) {
		// Does nothing if a popup is already open or no object named Canvas exists.
		if (popupObj == null) {
			GameObject canvas = GameObject.Find("Canvas");
			if (canvas != null) {
				popupObj = Instantiate(_popupObj);
				popupObj.transform.SetParent(canvas.transform, false);
			}
		}
	}

	/// <summary>
	/// ポップアップを破棄
	/// </summary>
	private void DeletePopup() {
		if (popupObj != null) {
			Destroy(popupObj);
		}
	}

	/// <summary>
	/// 画面を切り替える
	/// </summary>
	/// <param name="changeView">Change view mode.</param>
	private void SwitchView(int changeView) {
		// 退場演出
		if (changeView == SHPDefine.SHPGM_CHANGE_SCENE_HOME) {
			// 音声の再生(推奨画面への遷移前)
			if (voiceSalesClerk != null) {
				if (hasPurchased) {
					soundManager.PlayVoice(voiceSalesClerk[(int)Voice.ByePurchased]);
					StartCoroutine(WaitForExitShop(ExitPurchasedSceneTime));
				} else {
					soundManager.PlayVoice(voiceSalesClerk[(int)Voice.Bye]);
					StartCoroutine(WaitForExitShop(ExitSceneTime));
				}
			}
			// If the voices were never loaded, no farewell plays and no exit timer starts; the
			// touch check in UpdateExitScene can still load HomeView.
			return;
		}

		// Showing the list and the balance button go together; any other view hides both.
		if (changeView == SHPDefine.SHPGM_SHOP_LIST) {
			// ショップ一覧
			winShopListDisp.Open();
			btnVMBuy.gameObject.SetActive(true);

		} else {
			winShopListDisp.Close();
			btnVMBuy.gameObject.SetActive(false);
		}
	}
		
	/// <summary>
	/// 仮想通貨購入画面に遷移する時に呼ばれる
	/// </summary>
	private void OnClickVMPurchase(ClickableObj click) {
		DebugEx.Log("仮想通貨購入");
		LockButtons(true);

		// GooglePlay時のサービス状態確認
		var errorMessage = Quarotor.Foundation.SingletonMonoBehaviour<PurchaseVirtualMoney>.Instance.CheckStoreError();
		// A non-empty store error opens an error popup instead, and its close handler unlocks the
		// buttons.
		if (!string.IsNullOrEmpty(errorMessage)) {
			ShowStoreErrorPopup(errorMessage);
			return;
		}

		// 仮想通貨ショップ画面に遷移する処理
		ChangeVMListShopViewMode();

		// 仮想通貨購入ポップアップを表示する
		CreateVMListPopup(PopupVMList.Mode.Default);

	}
	#endregion

	#region ModeVM
	/// <summary>
	/// [リスト購入]で陸貨不足が検出されたときに呼び出される
	/// </summary>
	public void NotifyShortageVmoney() {
		// 現在の画面一式を片付ける
		popupObj.gameObject.SetActive (false);
		// Requires an open confirm popup. It is hidden and stored, and popupObj is cleared so
		// Update resumes DoShopMode in mode 4.
		storedPopupObj = popupObj;
		popupObj = null;
		LockButtons (true);
		// 陸貨購入ポップアップを表示する
		CreateVMListPopup(PopupVMList.Mode.Shortage);

		// 仮想通貨ショップ画面に遷移する処理
		ChangeVMListShopViewMode();
	}

	/// <summary>
	/// 陸貨購入ポップアップを作成
	/// </summary>
	/// <param name="mode">Mode.</param>
	private void CreateVMListPopup(PopupVMList.Mode mode) {
		// Recorded so that OnFinishRetryPaymentPhase can reopen the same kind of popup.
		prevVMPopMode = mode;

		// 仮想通貨画面の表示
		PopupVMList popupVMList = Instantiate(Resources.Load<PopupVMList>("Prefabs/ShopView/Popup/PopupVMList"));
		popupVMList.transform.SetParent(TransCanvasPopup);
		popupVMList.transform.localPosition = Vector3.zero;
		popupVMList.transform.localScale = Vector3.one;
		popupVMList.Init(mode);
	}

	/// <summary>
	/// 仮想通貨ポップアップを閉じる時に呼び出す
	/// </summary>
	public void NotifiedCloseVMListPopup(PopupVMList.Mode mode) {
		// ポップアップの削除
		var popup = this.TransCanvasPopup.GetComponentInChildren<PopupVMList>();
		// Destroys the first PopupVMList found under the canvas. In Default mode the top info is
		// also refreshed.
		Destroy(popup.gameObject);

		// Topの更新
		if (mode == PopupVMList.Mode.Default) {
			mainFunction.DispTopInfo();
		}
		LockButtons(false);
		this.CloseVMListMode(mode);
	}

	/// <summary>
	/// ローディングサークルを表示する
	/// </summary>
	public void ShowLoadCircle() {
		loadPanel.ShowUp();
	}

	/// <summary>
	/// ローディングサークルを非表示にする
	/// </summary>
	public void HideLoadCircle() {
		loadPanel.Hide();
	}

	/// <summary>
	/// 陸貨購入モードへシーンを更新する
	/// </summary>
	private void ChangeVMListShopViewMode() {
		// Mode 4 step 41 makes DoShopMode run DoVMListDisp on the next frame.
		shpmode = 4;
		// 仮想通貨ショップ画面に遷移する処理
		shpstep = 41;
		shpstat = SHOP_VIEW_STAT_NONE;
	}
	#endregion

	#region private_method
	/// <summary>
	/// 陸貨購入ポップアップを閉じた後に呼び出す
	/// </summary>
	/// <param name="mode">Mode.</param>
	private void CloseVMListMode(PopupVMList.Mode mode) {
		// 陸貨ポップアップから遷移した場合
		switch(mode) {
		// 商品購入
		case PopupVMList.Mode.Shortage:
			// For Shortage, the stored confirm popup is shown again and control returns to step
			// 14, which handles its outcome as before.
			shpmode = 1;
			shpstep = 14;
			shpstat = SHOP_VIEW_STAT_NONE;
			popupObj = storedPopupObj;
			popupObj.gameObject.SetActive(true);
			storedPopupObj = null;
			LockButtons(true);
			// 商品購入ポップアップに制御を移す
			SHPConfirmPopup sHPConfirmPopup = popupObj.GetComponent<SHPConfirmPopup>();
			sHPConfirmPopup.UnlockOnStored();
			break;
		// リトライによる支払情報の確認
		case PopupVMList.Mode.Retry:
			ShowRetryPaymentInfoPopup();
			shpmode = 1;
			shpstep = 12;
			shpstat = SHOP_VIEW_STAT_NONE;
			break;

		// 通常
		default:
			shpmode = 1;
			shpstep = 12;
			shpstat = SHOP_VIEW_STAT_NONE;
			break;
		}
	}
	#endregion

	#region error
	/// <summary>
	/// Builds the shared info popup under the canvas with a fixed title and the store's message.
	/// </summary>
	private void ShowStoreErrorPopup(string error) {
		this.storeErrorPopup = Instantiate(Resources.Load<GeneralInfoPopup>("Prefabs/Common/Popup/GeneralInfoPopup"));
		this.storeErrorPopup.transform.SetParent(TransCanvasPopup);
		this.storeErrorPopup.transform.localScale = Vector3.one;
		this.storeErrorPopup.transform.localPosition = Vector3.zero;
		this.storeErrorPopup.SetTitleAndMessage("エラー", error);
		this.storeErrorPopup.Show(OnCloseStoreError);
	}

	/// <summary>
	/// The button code in act is ignored; closing always unlocks the buttons and destroys the
	/// popup.
	/// </summary>
	private void OnCloseStoreError(int act) {
		LockButtons(false);
		Destroy(storeErrorPopup.gameObject);
		storeErrorPopup = null;
	}
	#endregion

	#region Retry Purchase

	/// <summary>
	/// チェックレシートの返却時に呼ばれる
	/// </summary>
	private void OnCheckReceiptResult(ResultPayment result) {
		// The result argument is not read; the outcome comes from RetryResultList on the
		// virtual-money singleton.
		this.HideLoadCircle();
		this.ShowRetryPaymentResultPopup();
	}

	/// <summary>
	/// リトライの開始をユーザーに伝える
	/// </summary>
	private void ShowRetryPaymentInfoPopup() {
		// Buttons stay locked until the retry phase ends. Closing this popup starts the receipt
		// check.
		LockButtons(true);
		this.storeErrorPopup = Instantiate(Resources.Load<GeneralInfoPopup>("Prefabs/Common/Popup/GeneralInfoPopup"));
		this.storeErrorPopup.LabelTitle.text = "確認";
		this.storeErrorPopup.LabelMessage.text = "購入が完了していない陸貨があります。\nリトライします。";
		this.storeErrorPopup.ButtonDecide.Text = "OK";
		this.storeErrorPopup.transform.SetParent(TransCanvasPopup);
		this.storeErrorPopup.transform.localPosition = Vector3.zero;
		this.storeErrorPopup.transform.localScale = Vector3.one;
		this.storeErrorPopup.Show(OnClosePurchaseRetryStartInfo);
	}

	/// <summary>
	/// リトライ開始ダイアログが閉じた後
	/// </summary>
	/// <param name="act">Act.</param>
	private void OnClosePurchaseRetryStartInfo(int act) {
		// 仮表示削除
		Destroy(storeErrorPopup.gameObject);
		storeErrorPopup = null;

		// リトライ処理開始
		this.ShowLoadCircle();
		// The loading circle stays up until OnCheckReceiptResult hides it.
		Quarotor.Foundation.SingletonMonoBehaviour<PurchaseVirtualMoney>.Instance.CheckReceipt(OnCheckReceiptResult);

	}

	/// <summary>
	/// An empty result list ends the phase without a popup.
	/// </summary>
	private void ShowRetryPaymentResultPopup() {
		if (Quarotor.Foundation.SingletonMonoBehaviour<PurchaseVirtualMoney>.Instance.RetryResultList.Count == 0) {
			this.OnFinishRetryPaymentPhase();
			return;
		}

		bool hasErrorOccurred = false;
		bool needNotice = false;
		string itemList = string.Empty;

		foreach (var result in Quarotor.Foundation.SingletonMonoBehaviour<PurchaseVirtualMoney>.Instance.RetryResultList) {
			// Any state other than Success or None counts as an error. For example, one Success
			// result with needNotice true and one failed result give hasErrorOccurred true and
			// needNotice true, so the error popup is shown.
			var isError = result.state != PurchaseVMDef.RetryState.Success && result.state != PurchaseVMDef.RetryState.None;
			var isNotice = result.needNotice;

			if (!isError && isNotice) {
				itemList = itemList + result.itemName + "\n";
			}
			hasErrorOccurred |= isError;
			needNotice |= isNotice;
		}

		// If no result needs a notice, the retry phase finishes here without showing a popup.
		if (!needNotice) {
			this.OnFinishRetryPaymentPhase();
			return;
		}

		var msgTitle = string.Empty;;
		var msgBody = string.Empty;
		// The success message names LastItemName from the singleton, not the names collected in
		// the loop.
		if (!hasErrorOccurred) {
			msgTitle = "完了";
			msgBody = string.Format("{0}\nが追加されました。", Quarotor.Foundation.SingletonMonoBehaviour<PurchaseVirtualMoney>.Instance.LastItemName);
		} else {
			msgTitle = "エラー";
			msgBody = "陸貨購入のリトライに失敗しました。\n恐れ入りますが、時間をおいてから\n再度お試しください。";
		}

		this.storeErrorPopup = Instantiate(Resources.Load<GeneralInfoPopup>("Prefabs/Common/Popup/GeneralInfoPopup"));
		this.storeErrorPopup.transform.SetParent(TransCanvasPopup);
		this.storeErrorPopup.transform.localPosition = Vector3.zero;
		this.storeErrorPopup.transform.localScale = Vector3.one;
		this.storeErrorPopup.LabelTitle.text = msgTitle;
		this.storeErrorPopup.LabelMessage.text = msgBody;
		this.storeErrorPopup.Show(OnCloseRestoreResultPopup);
	}

	/// <summary>
	/// Closing the result popup always leads to OnFinishRetryPaymentPhase.
	/// </summary>
	private void OnCloseRestoreResultPopup(int act) {
		Destroy(storeErrorPopup.gameObject);
		storeErrorPopup = null;
		this.OnFinishRetryPaymentPhase();
	}

	/// <summary>
	/// リトライ処理終了
	/// </summary>
	private void OnFinishRetryPaymentPhase() {
		// すべて終わった時には陸貨購入画面を再表示する
		if (!Quarotor.Foundation.SingletonMonoBehaviour<PurchaseVirtualMoney>.Instance.HasRetryProduct()) {
			// With no retry products left, the virtual-money list reopens in its previous mode;
			// otherwise the buttons are simply unlocked.
			LockButtons(true);
			this.ChangeVMListShopViewMode();
			this.CreateVMListPopup(this.prevVMPopMode);
		} else {
			LockButtons(false);
		}
	}


	#endregion

	#region 各アイテムに対するリクエスト処理
	/// <summary>
	/// Called by the Purchase singleton when the payment requested in step 15 finishes.
	/// </summary>
	private void OnPaymentResult(ResultPayment result) {
		HideLoadCircle();

		var resultCode = result.status;
		// The log text is only written out on failure.
		string log = string.Format("status:{0}\nphase:{1}\ndetail:{2}\nmsg:{3}", result.status, result.phase, result.statDetail, result.msg);
		DebugEx.Log("購入コールバック");
		if (resultCode == ResultPayment.Status.Success) {
			// 購入成功
			hasPurchased = true;

			// コイン取得時エフェクト
			shpstep = 16;
			// Step 16 cannot run while the done popup exists, because Update skips DoShopMode
			// until the popup is deleted.
			shpstat = SHOP_VIEW_STAT_NONE;

			// 獲得ウィンドウを表示表示
			CreatePopup (winShopListDisp.GetPrefabPopupItemBuyDone ());
			mainFunction.HideAllFunction();
			soundManager.PlayVoice(voiceSalesClerk[(int)Voice.Purchase1]);

			btnVMBuy.gameObject.SetActive (false);
			clerk.gameObject.SetActive (false);
			winShopListDisp.Close();

			// The get effect is created by the coroutine and destroyed by step 16.
			StartCoroutine(WaitDelayGetEffect());
		} 
		else {
			// 購入失敗
			winShopListDisp.Open();
			// On failure, the list, balance button and clerk come back, and the flow returns to
			// step 12 unlocked.
			btnVMBuy.gameObject.SetActive(true);
			clerk.gameObject.SetActive (true);
			LockButtons(false);
			DebugEx.Log(log);
			shpstep = 12;
			shpstat = SHOP_VIEW_STAT_NONE;
		}
	}

	/// <summary>
	/// response error
	/// </summary>
	private void OnResponseError() {
		// Restores the full list UI and jumps straight to list display, skipping list init.
		mainFunction.DispTopInfo();
		winShopListDisp.Open();
		clerk.gameObject.SetActive (true);
		btnVMBuy.gameObject.SetActive(true);
		loadPanel.Hide();
		LockButtons(false);
		shpmode = SHPDefine.SHPGM_SHOP_LIST;
		shpstep = SHPDefine.SHPGS_SHP_LIST_DISP;
		shpstat = SHOP_VIEW_STAT_NONE;
	}

	/// <summary>
	/// 効果終了時に呼ばれる
	/// </summary>
	public void EndOfTheGetEffect() {
		// Public entry point that sends the flow back to list display.
		shpstep = SHPDefine.SHPGS_SHP_LIST_DISP;
		shpstat = SHOP_VIEW_STAT_NONE;
	}
	#endregion

	#endregion

	#region coroutine
	/// <summary>
	/// Started by SwitchView; UpdateExitScene can load HomeView sooner on a touch.
	/// </summary>
	private IEnumerator WaitForExitShop(float exitTime) {
		LockButtons (true);
		this.winShopListDisp.ExitAnimation ();

		yield return new WaitForSeconds(exitTime);

		btnVMBuy.gameObject.SetActive(false);
		clerk.gameObject.SetActive(false);
		this.resourceManager.ClearMemory ();

		// Waits one frame after clearing memory before starting the fade to HomeView.
		yield return new WaitForEndOfFrame ();
		sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.Fade, 0.1f);
	}

	/// <summary>
	/// エフェクトの生成を遅延させる
	/// </summary>
	/// <returns>The delay get effect.</returns>
	private IEnumerator WaitDelayGetEffect() {
		WWWDef.MarketType DefTargetMarket = WWWDef.MarketType.GooglePlay;
		if (DefTargetMarket == WWWDef.MarketType.Yabage) {
			yield return new WaitForSeconds(1.0f);
		}

		// The effect prefab comes from Resources; its reference is kept in goEffect so step 16 can
		// destroy it.
		goEffect = Instantiate(Resources.Load<GameObject>("Prefabs/ShopView/Popup/Eff_Item_Get"));

		yield return null;
	}

	/// <summary>
	/// Delays the unit voice by 3 seconds so it follows the acquisition jingle.
	/// </summary>
	private IEnumerator WaitDelayPlayVoice(AudioClip voice) {
		yield return new WaitForSeconds(3);
		soundManager.PlayVoice(voice);
	}
	/// <summary>
	/// 指定した時間、処理を行わない
	/// </summary>
	/// <returns>The delay action.</returns>
	/// <param name="seconds">Seconds.</param>
	/// <param name="action">Action.</param>
	private IEnumerator WaitDelayAction(float seconds, Action action) {
		yield return new WaitForSeconds(seconds);
		action();
	}
	#endregion

	#region private method
	/// <summary>
	/// ボタンロック
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	private void LockButtons(bool flag) {
		// IsEnable and IsUsed are always set opposite to each other on both buttons.
		btnBack.IsEnable = !flag;
		btnVMBuy.IsEnable = !flag;

		btnBack.IsUsed = flag;
		btnVMBuy.IsUsed = flag;

		// Unity's implicit bool conversion skips the list when it is unassigned or destroyed.
		if (winShopListDisp) {
			winShopListDisp.LockAll(flag);
		}
	}
	#endregion

	#region callback
	/// <summary>
	/// 通常終了のリスナー
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void OnBackClicked(ClickableObj sender) {
		DoBackView();
	}
	#endregion

	#region post shop information
	/// <summary>
	/// ショップ情報の取得通信 + 受信ルーチン
	/// </summary>
	private void StartPostShopInfoSequence() {
		// Called from the WWW-init step and again after each purchase to refresh the shop data.
		StartCoroutine(WaitForGetShopBaseInfo());
	}
	#endregion


	#region shop postCoroutine
	/// <summary>
	/// 送受信用 ロード・ハンドリング Coroutine
	/// </summary>
	private IEnumerator WaitForGetShopBaseInfo() {
		loadPanel.ShowUp();
		netManager.PostRequest(WWWDef.APIType.ShopList);

		//	受信中
		while (netManager.WWWState == WWWDef.WWWState.Connecting) {
			// Polls the connection state once per frame until it leaves Connecting.
			yield return null;
		}

		// Success starts the load phase through OnResponseBaseInfo; TimeOut and SurverError
		// restore the list; other results only hide the loading panel.
		switch (netManager.Result) {
		case WWWDef.Result.Success:
			this.OnResponseBaseInfo();
			break;

		case WWWDef.Result.TimeOut:
		case WWWDef.Result.SurverError:
			OnResponseError();
			break;
		}
		loadPanel.Hide();
	}
	#endregion
}
