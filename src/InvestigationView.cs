/*
 * Runs the research headquarters scene. After base info loads, it opens the portal or the function
 * that sceneLoader.ivStartFunction names. Each function screen is one prefab instance held in
 * dispObj under root, and at most one popup is held in popupObj under transPopupCanvas. Screen
 * buttons write a code into ivstat; Update takes it when nothing is busy, clears it and dispatches
 * it by the current function. Every server call goes through Request, which shares the isBusy flag
 * with asset preloads, so calls and stat handling queue behind each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 技術研究本部 (InvestigationView シーン) のメイン処理.
/// ポータルから武器娘製造・装備製造・装備開発・装備破棄の各画面を開き、
/// 各画面のボタンが ivstat に書いた操作をUpdateで処理して通信する.
/// </summary>
public class InvestigationView : BaseView
{
	#region const
	/// <summary>
	/// 確認ポップアップの「開始」(IVPopupStartBtn).
	/// </summary>
	public const int IV_BTN_POPUP_START = 10;
	/// <summary>
	/// 製造材購入の確認ポップアップ表示中の_ivstep.
	/// </summary>
	private const int IV_STEP_BUY_CONFIRM = 36;

	private const string PopupPrefabPath = "Prefabs/InvestigationView/";
	private const string GeneralInfoPopupPath = "Prefabs/Common/Popup/GeneralInfoPopup";

	/// <summary>
	/// 表示中の機能.
	/// </summary>
	private enum Func
	{
		Portal,
		WeaponGirlMake,
		/// <summary>
		/// ArmsMake and Portal have no case in Update, so an ivstat code written while either one
		/// is showing is cleared without effect.
		/// </summary>
		ArmsMake,
		ArmsDevelop,
		ArmsDiscard,
	}
	#endregion

	#region 画面からの操作
	/// <summary>
	/// 各画面のボタンが書く操作 (0: なし). 次のUpdateで処理され0に戻る.
	/// </summary>
	public int ivstat;
	/// <summary>
	/// 処理中のステップ.
	/// </summary>
	public int _ivstep;
	/// <summary>
	/// 購入する製造材 (WGBuyMaterialBtn.itemNum, 0: なし).
	/// </summary>
	public int buyItemId;
	/// <summary>
	/// 交換所など別ウィンドウが開いている間 true.
	/// </summary>
	public bool IsOtherWindowConnect;
	/// <summary>
	/// ポップアップの親.
	/// </summary>
	public Transform transPopupCanvas;
	#endregion

	#region 通信データ
	/// <summary>
	/// Response fields read by the function screens; each Request callback overwrites its field
	/// only on success.
	/// </summary>
	public InvestBaseInfo investBaseInfoData;
	public WGMakeLineInfo wgMakeLineInfoData;
	public WGMakeCharaList wgMakeCharaListData;
	public WGMakeChara10ShotResult wgMake10ShowResult;
	public ARMakeArmList arMakeArmListData;
	public ARMakeOutput arMakeOutputData;
	public ARDevTree arDevTreeData;
	public ARDisOwnList arDisOwnListData;

	/// <summary>
	/// 技術研究部レベル.
	/// </summary>
	public int techLevel {
		// Stays 0 until the first base info response arrives.
		get { return investBaseInfoData == null ? 0 : investBaseInfoData.lv; }
	}
	#endregion

	#region 画面
	private Transform transCanvas;
	private Transform transRoot;
	private GameObject commonUI;
	private InvestigationBackGUIBtn backBtn;
	private Func func = Func.Portal;
	/// <summary>
	/// Set only when the scene opened on the portal; then the back button returns from a function
	/// to the portal instead of leaving the scene.
	/// </summary>
	private bool isStartFromPortal;
	private GameObject dispObj;			// 表示中の機能画面
	private GameObject popupObj;			// 表示中のポップアップ
	private CharacterInfoPopup charaDetailPopup;
	/// <summary>
	/// Held during requests, preloads and payment. Update, the back button and new requests all
	/// wait on it.
	/// </summary>
	private bool isBusy;					// 通信・読み込み中
	#endregion

	#region Unity
	/// <summary>
	/// Caches the canvas, the root that function screens are parented to, and the back button under
	/// CommonUI.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		transCanvas = transform.FindChild("Canvas");
		transRoot = transform.FindChild("root");
		commonUI = transCanvas.FindChild("CommonUI").gameObject;
		backBtn = commonUI.transform.FindChild("btnBack").GetComponent<InvestigationBackGUIBtn>();
	}

	private void Start()
	{
		soundManager.PlayBGM(GenAudioRes.BGMClips.Remodel);
		mainFunction.HideMenuList();
		// Base info is fetched before any screen is built, so techLevel and the material counts
		// are ready.
		StartCoroutine(StartRoutine());
	}

	private void Update()
	{
		// A code is not dropped while busy. It is handled on the first frame that busy clears,
		// unless another button overwrites it first.
		if (ivstat == 0 || isBusy) {
			return;
		}
		// Cleared before dispatch, so a handler that opens a popup does not see the same code
		// again next frame.
		int stat = ivstat;
		ivstat = 0;
		switch (func) {
		case Func.WeaponGirlMake:	OnWGMakeStat(stat);		break;
		case Func.ArmsDevelop:		OnArmsDevelopStat(stat);	break;
		case Func.ArmsDiscard:		OnArmsDiscardStat(stat);	break;
		}
		// Releases the locks a pressed button placed on all clickables once its code is handled.
		UnlockAllClickable();
	}
	#endregion

	#region 開始・終了
	private IEnumerator StartRoutine()
	{
		yield return StartCoroutine(RequestBaseInfo());
		// The loader closes after the base info request, whether or not that request succeeded.
		sceneLoader.CloseLoader();
		switch (sceneLoader.ivStartFunction) {
		case IVDefine.InvestigationStartFunction.WeaponGirlMake:
			OpenFunction(Func.WeaponGirlMake, IVResDefine.WG_MAKE_MODE_NORMAL);
			break;
		case IVDefine.InvestigationStartFunction.SpecialGirlMake:
			OpenFunction(Func.WeaponGirlMake, IVResDefine.WG_MAKE_MODE_SPECIAL_SEL1);
			break;
		case IVDefine.InvestigationStartFunction.SPEquipMake:
			OpenFunction(Func.ArmsMake, IVResDefine.AR_MAKE_MODE_SPECIAL);
			break;
		default:
			isStartFromPortal = true;
			OpenFunction(Func.Portal, 0);
			break;
		}
		// Reset so that a later entry to the scene with no request opens the portal.
		sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.none;
	}

	/// <summary>
	/// 戻るボタン: 機能画面からはポータルへ、ポータル (または直接開いた機能) からはホームへ.
	/// </summary>
	public void DoBackViewEff()
	{
		// 戻るボタンは何度でも使う
		backBtn.Prepare();
		// Ignored while busy. The button was re-armed just above, so it can be pressed again
		// afterwards.
		if (isBusy) {
			return;
		}
		// Back closes the nearest layer first: a popup, then another open window, then a function
		// screen opened from the portal, and only then the scene.
		if (popupObj != null) {
			ClosePopup();
			return;
		}
		if (IsOtherWindowConnect) {
			// 交換の確認が開いていればそれを先に閉じる
			IVExchangeConfPopup confirm = FindObjectOfType<IVExchangeConfPopup>();
			if (confirm != null) {
				confirm.Hide();
			} else {
				// With no exchange confirm open, the open window is taken to be the
				// PointCardWindow under the popup canvas.
				transPopupCanvas.GetComponentInChildren<PointCardWindow>().Hide();
			}
			return;
		}
		if (func != Func.Portal && isStartFromPortal) {
			OpenFunction(Func.Portal, 0);
			return;
		}
		CloseFunction();
		// Busy is left set while the scene fades out, so no further code or request runs.
		isBusy = true;
		sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.Fade, 0.1f);
	}

	/// <summary>
	/// 機能画面を作り直して開く.
	/// </summary>
	private void OpenFunction(Func next, int mode)
	{
		// The old screen and any popup are torn down first, so only one function screen exists at
		// a time.
		CloseFunction();
		func = next;
		switch (next) {
		case Func.Portal:			OpenPortal();						break;
		// These functions build their screen only after their requests finish. If a request fails,
		// func has already changed but no screen appears.
		case Func.WeaponGirlMake:	StartCoroutine(OpenWGMake(mode));	break;
		case Func.ArmsMake:			OpenArmsMake(mode);					break;
		case Func.ArmsDevelop:		StartCoroutine(OpenArmsDevelop());	break;
		case Func.ArmsDiscard:		StartCoroutine(OpenArmsDiscard());	break;
		}
	}

	private void CloseFunction()
	{
		ClosePopup();
		if (dispObj != null) {
			IVBaseView view = dispObj.GetComponent<IVBaseView>();
			if (view != null) {
				view.Close();
			}
			Destroy(dispObj);
			dispObj = null;
		}
	}

	private GameObject CreateDisp(string prefabPath, string name)
	{
		// Overwrites dispObj; OpenFunction calls CloseFunction before reaching here.
		dispObj = Instantiate(Resources.Load<GameObject>(prefabPath));
		dispObj.name = name;
		dispObj.transform.SetParent(transRoot, false);
		return dispObj;
	}
	#endregion

	#region ポータル
	private void OpenPortal()
	{
		GameObject portal = CreateDisp(IVResDefine.InvestigationPortalPrefabPath, "InvestigationPortal");
		portal.transform.FindChild("lblLevel").GetComponent<Text>().text = "Lv." + techLevel;
		SetButton(portal.transform, "btnWeaponGirlMake", s => OpenFunction(Func.WeaponGirlMake, IVResDefine.WG_MAKE_MODE_NORMAL));
		SetButton(portal.transform, "btnArmsMake", s => OpenFunction(Func.ArmsMake, IVResDefine.AR_MAKE_MODE_NORMAL));
		SetButton(portal.transform, "btnArmsDevelop", s => OpenFunction(Func.ArmsDevelop, 0));
		SetButton(portal.transform, "btnArmsDiscard", s => OpenFunction(Func.ArmsDiscard, 0));
		// A level-up reuses the base info response shape and then rebuilds the portal to show the
		// new level.
		SetButton(portal.transform, "btnLevelUp", s => StartCoroutine(TechLevelUp()));
	}

	private IEnumerator TechLevelUp()
	{
		yield return StartCoroutine(Request<InvestBaseInfo>(WWWDef.APIType.InvResearchTechLevelUpdate, null, r => investBaseInfoData = r));
		// Rebuilt only if the portal is still showing, since the player may have moved on during
		// the request.
		if (func == Func.Portal) {
			OpenFunction(Func.Portal, 0);
		}
	}
	#endregion

	#region 武器娘製造
	private IEnumerator OpenWGMake(int mode)
	{
		yield return StartCoroutine(RequestWGLineInfo());
		// Stops only when no line info has ever arrived. A failed request after an earlier success
		// keeps the old data.
		if (wgMakeLineInfoData == null) {
			yield break;
		}
		WeaponGirlMake wgMake = CreateDisp(IVResDefine.WeaponGirlMakeDispPrefabPath, "WeaponGirlMakeDisp").GetComponent<WeaponGirlMake>();
		WGMakeSPCharaResManager.Instance.StartPreloadAssetBundles();
		// Busy is held during the preload so that queued requests and codes wait for the images.
		isBusy = true;
		while (!WGMakeSPCharaResManager.Instance.IsPreloadFinished()) {
			yield return null;
		}
		isBusy = false;
		wgMake.Prepare(this, mode);
		// 10連モードで開いたとき (製造後の再表示) もラインの状態とボタンを表示する
		wgMake.RefreshLines();
	}

	private WeaponGirlMake WGMake {
		get { return dispObj == null ? null : dispObj.GetComponent<WeaponGirlMake>(); }
	}

	/// <summary>
	/// 製造ライン情報を取り直して画面へ反映する.
	/// </summary>
	public IEnumerator RequestWGLineInfo()
	{
		// Line info is fetched first, then base info, and then the open screen redraws its lines
		// from both.
		yield return StartCoroutine(Request<WGMakeLineInfo>(WWWDef.APIType.InvWeaponGirlLineInfo, null, r => wgMakeLineInfoData = r));
		yield return StartCoroutine(RequestBaseInfo());
		if (WGMake != null) {
			WGMake.RefreshLines();
		}
	}

	/// <summary>
	/// 武器娘製造の通信を送り、成功したら onSuccess を呼んでラインを更新する.
	/// </summary>
	public void RequestWGMake<T>(WWWDef.APIType api, object param, Action<T> onSuccess)
	{
		StartCoroutine(RequestWGMakeRoutine(api, param, onSuccess));
	}

	private IEnumerator RequestWGMakeRoutine<T>(WWWDef.APIType api, object param, Action<T> onSuccess)
	{
		bool ok = false;
		// ok is set only inside the success callback, so line info is refreshed only after a
		// successful make.
		yield return StartCoroutine(Request<T>(api, param, r => { ok = true; if (onSuccess != null) onSuccess(r); }));
		if (ok) {
			yield return StartCoroutine(RequestWGLineInfo());
		}
	}

	/// <summary>
	/// 製造リストを取得してポップアップで表示する.
	/// </summary>
	public IEnumerator ShowWGMakeList(WWWDef.APIType api, object param)
	{
		// Cleared first so that a failed request leaves null and stops before any popup is shown.
		wgMakeCharaListData = null;
		yield return StartCoroutine(Request<WGMakeCharaList>(api, param, r => wgMakeCharaListData = r));
		if (wgMakeCharaListData == null || wgMakeCharaListData.chara == null) {
			yield break;
		}
		isBusy = true;
		WGMakeListResManager.Instance.StartPreloadAssetBundles();
		while (!WGMakeListResManager.Instance.IsPreloadFinished()) {
			yield return null;
		}
		isBusy = false;
		WGMakePopupPlanList list = CreatePopup<WGMakePopupPlanList>(PopupPrefabPath + "WeaponGirlMakeDisp/PopupWGMakeList", "PopupWGMakeList");
		// Closing the list also releases the list's images.
		SetButton(list.transform, "popupPanel/btnClose", s => { ClosePopup(); WGMakeListResManager.Instance.ReleaseImage(); });
		list.PreparePlanData(wgMakeCharaListData);
	}

	private void OnWGMakeStat(int stat)
	{
		WeaponGirlMake wgMake = WGMake;
		switch (stat) {
		// HOME acts as the "yes" of whatever confirm is open. It is ignored while the buy confirm
		// is up, since that confirm's own buttons handle it. Otherwise it becomes a purchase when
		// buyItemId is set, or a 10-shot make.
		case (int)STAT.HOME:
			if (_ivstep == IV_STEP_BUY_CONFIRM) {
				break;
			}
			// Copied before ClosePopup, which resets buyItemId to 0.
			int buy = buyItemId;
			ClosePopup();
			if (buy > 0) {
				// 製造材の購入確認: はいで陸貨で買う、いいえで閉じる
				WGMakeConfirmPopup confirm = CreatePopup<WGMakeConfirmPopup>(PopupPrefabPath + "WeaponGirlMakeDisp/PopupWGMakeConfirm", "PopupWGMakeConfirm");
				// Set after CreatePopup, because ShowPopup calls ClosePopup, which zeroes _ivstep
				// and buyItemId.
				_ivstep = IV_STEP_BUY_CONFIRM;
				buyItemId = buy;
				confirm.Show(a => ClosePopup());
				SetButton(confirm.transform, "btnOK", s => StartCoroutine(BuyMaterial(buy)));
				SetButton(confirm.transform, "btnCancel", s => ClosePopup());
			} else if (wgMake != null && wgMake.Selected10Shot != null) {
				// 10連製造の確認で「はい」
				StartCoroutine(Make10Shot(wgMake.Selected10Shot));
			}
			break;
		case (int)STAT.MAKE_START:
			if (wgMake != null && wgMake.Selected10Shot != null) {
				WGConfirm10ShotPopup confirm = CreatePopup<WGConfirm10ShotPopup>(PopupPrefabPath + "WeaponGirlMakeDisp/PopupWGConfirm10Shot", "PopupWGConfirm10Shot");
				confirm.Prepare(this, wgMake.Selected10Shot);
			}
			break;
		case (int)STAT.MAKE10_POPUP:
			ClosePopup();
			break;
		case (int)STAT.MAKE_FINISH:
			ClosePopup();
			// Reopens the make screen in the mode it had, or in SPECIAL_SEL2 when no screen
			// exists.
			OpenFunction(Func.WeaponGirlMake, wgMake == null ? IVResDefine.WG_MAKE_MODE_SPECIAL_SEL2 : wgMake.wgMakeMode);
			break;
		}
	}

	/// <summary>
	/// 製造材 (buy 1: purchase_make, 2～: purchase_makesp) を陸貨で買う、ショップの購入と同じ要求で.
	/// 買えたら所持数を読み直して表示する.
	/// </summary>
	private IEnumerator BuyMaterial(int buy)
	{
		// buy 1 takes purchase_make[0], and buy n ≥ 2 takes purchase_makesp[n - 2]; for example,
		// buy 3 takes purchase_makesp[1].
		WGAddMakeSPItem goods = buy == 1 ? wgMakeLineInfoData.purchase_make[0] : wgMakeLineInfoData.purchase_makesp[buy - 2];
		ClosePopup();
		Quarotor.Common.Purchase.StoreItem payItem = new Quarotor.Common.Purchase.StoreItem();
		payItem.sku = goods.sku;
		payItem.type = Quarotor.Common.Purchase.StoreProductType.Consumable;
		payItem.gno = goods.gno;
		payItem.num = 1;
		payItem.price = goods.price;
		payItem.name = goods.name;
		Quarotor.Common.Purchase.ResultPayment result = null;
		// Busy is held until the payment callback delivers a non-null result.
		isBusy = true;
		ShowLoadCircle();
		Quarotor.Foundation.SingletonMonoBehaviour<Purchase>.Instance.RequestVMtoItemPayment(payItem, r => result = r);
		while (result == null) {
			yield return null;
		}
		HideLoadCircle();
		isBusy = false;
		if (result.status != Quarotor.Common.Purchase.ResultPayment.Status.Success) {
			ShowMessage(IVResDefine.IV_SCENE_NAME_WG_MAKE, "購入できませんでした");
			yield break;
		}
		// On success, the held counts are read again and shown on the lines.
		yield return StartCoroutine(RequestBaseInfo());
		if (WGMake != null) {
			WGMake.RefreshLines();
		}
	}

	private IEnumerator Make10Shot(MakeArmsGacha gacha)
	{
		wgMake10ShowResult = null;
		Dictionary<string, object> param = new Dictionary<string, object> { { "id", gacha.id } };
		yield return StartCoroutine(Request<WGMakeChara10ShotResult>(WWWDef.APIType.InvWeaponGirlMake10Limited, param, r => wgMake10ShowResult = r));
		// Stops if the request failed, the response has no chara, or the screen has closed in the
		// meantime.
		if (wgMake10ShowResult == null || wgMake10ShowResult.chara == null || WGMake == null) {
			yield break;
		}
		WGMake.Start10ShotAnimation();
	}

	/// <summary>
	/// 10連製造の演出が終わった: 結果を一覧で見せる.
	/// </summary>
	public void OnFinish10ShotEffect()
	{
		// Restores the common UI that InvisibleCommonUI hid during the effect.
		commonUI.SetActive(true);
		WG10ShotResultPopup result = CreatePopup<WG10ShotResultPopup>(PopupPrefabPath + "WeaponGirlMakeDisp/PopupWG10ShotResult", "PopupWG10ShotResult");
		result.Prepare(this);
	}

	/// <summary>
	/// 演出中は共通UIを隠す.
	/// </summary>
	public void InvisibleCommonUI()
	{
		commonUI.SetActive(false);
	}

	/// <summary>
	/// 武器娘の詳細を開く.
	/// </summary>
	public void OpenCharaDetailPopup(int charaID)
	{
		// Any earlier detail popup is destroyed first, so at most one exists.
		CloseCharaDetailPopup();
		charaDetailPopup = Instantiate(Resources.Load<CharacterInfoPopup>("Prefabs/Common/Popup/CharacterInfoPopup"));
		charaDetailPopup.transform.SetParent(transPopupCanvas, false);
		charaDetailPopup.Init(charaID);
	}

	public void CloseCharaDetailPopup()
	{
		if (charaDetailPopup != null) {
			Destroy(charaDetailPopup.gameObject);
			charaDetailPopup = null;
		}
	}

	/// <summary>
	/// 製造材購入のポップアップ.
	/// </summary>
	public void OpenAddMaterialPopup()
	{
		// Cleared so that a HOME code from this popup buys nothing until a material button sets
		// buyItemId.
		buyItemId = 0;
		CreatePopup<Transform>(PopupPrefabPath + "WeaponGirlMakeDisp/PopupWGAddMaterial", "PopupWGAddMaterial");
	}
	#endregion

	#region 装備製造
	private void OpenArmsMake(int mode)
	{
		ArmsMake arMake = CreateDisp(IVResDefine.ArmsMakeDispPrefabPath, "ArmsMakeDisp").GetComponent<ArmsMake>();
		arMake.Prepare(this, mode);
	}

	/// <summary>
	/// 製造できる装備の一覧を取得してポップアップで表示する.
	/// </summary>
	public IEnumerator ShowArmsMakeList(WWWDef.APIType api, object param)
	{
		arMakeArmListData = null;
		yield return StartCoroutine(Request<ARMakeArmList>(api, param, r => arMakeArmListData = r));
		if (arMakeArmListData == null || arMakeArmListData.arms == null) {
			yield break;
		}
		isBusy = true;
		ARMakeListResManager.Instance.StartPreloadAssetBundles();
		while (!ARMakeListResManager.Instance.IsPreloadFinished()) {
			yield return null;
		}
		isBusy = false;
		ARMakePopupPlanList list = CreatePopup<ARMakePopupPlanList>(PopupPrefabPath + "ArmsMakeDisp/PopupARMakeList", "PopupARMakeList");
		SetButton(list.transform, "popupPanel/btnClose", s => { ClosePopup(); ARMakeListResManager.Instance.ReleaseImage(); });
		list.PreparePlanData(arMakeArmListData);
	}

	/// <summary>
	/// 装備を製造して結果を表示する.
	/// </summary>
	public IEnumerator MakeArms(WWWDef.APIType api, object param)
	{
		arMakeOutputData = null;
		yield return StartCoroutine(Request<ARMakeOutput>(api, param, r => arMakeOutputData = r));
		if (arMakeOutputData == null) {
			yield break;
		}
		yield return StartCoroutine(RequestBaseInfo());
		Sprite plan = null;
		// An aid of 0 or less means the make failed. No plan image is loaded, the KPI event is
		// skipped, and the message reports the failure.
		if (arMakeOutputData.aid > 0) {
			isBusy = true;
			ARMakeResManager resManager = GetComponent<ARMakeResManager>();
			resManager.StartPreloadAssetBundles();
			while (!resManager.IsPreloadFinished()) {
				yield return null;
			}
			isBusy = false;
			plan = resManager.GetWeaponPlanSprite();
			UAEventSender.SendViewCallEvent(IVResDefine.KPI_IV_POPUP_AR_MAKE_DONE);
		}
		Transform done = CreatePopup<Transform>(PopupPrefabPath + "ArmsMakeDisp/PopupARMakeDone", "PopupARMakeDone");
		done.FindChild("popupPanel/image").GetComponent<Image>().sprite = plan;
		done.FindChild("popupPanel/msg").GetComponent<Text>().text = arMakeOutputData.aid > 0 ? arMakeOutputData.name + "を製造しました" : "製造に失敗しました";
		SetButton(done, "popupPanel/popupOKBtn", s => ClosePopup());
		// Material counts are refreshed only if the arms make screen is still the one showing.
		if (dispObj != null && dispObj.GetComponent<ArmsMake>() != null) {
			dispObj.GetComponent<ArmsMake>().RefreshMaterial();
		}
	}
	#endregion

	#region 装備開発
	private IEnumerator OpenArmsDevelop()
	{
		yield return StartCoroutine(RequestDevTree());
		if (arDevTreeData == null) {
			yield break;
		}
		ArmsDevelop arDevelop = CreateDisp(IVResDefine.ArmsDevelopDispPrefabPath, "ArmsDevelopDisp").GetComponent<ArmsDevelop>();
		arDevelop.Open();
		arDevelop.PrepareListPanel(true);
	}

	private IEnumerator RequestDevTree()
	{
		arDevTreeData = null;
		yield return StartCoroutine(Request<ARDevTree>(WWWDef.APIType.InvArmsDevTree, null, r => arDevTreeData = r));
		if (arDevTreeData == null) {
			yield break;
		}
		isBusy = true;
		ARDevResManager.Instance.StartPreloadAssetBundles();
		while (!ARDevResManager.Instance.IsPreloadFinished()) {
			yield return null;
		}
		isBusy = false;
	}

	private void OnArmsDevelopStat(int stat)
	{
		ArmsDevelop arDevelop = dispObj.GetComponent<ArmsDevelop>();
		switch (stat) {
		// Selecting an icon opens its info popup; the start button of that popup arrives as
		// IV_BTN_POPUP_START and unlocks the tree.
		case ArmsDevelop.IV_AR_DEV_BTN_ARMS_SEL:
			ShowPopup(arDevelop.CreatePopupDevArmsInfo());
			SetButton(popupObj.transform, "popupPanel/popupCancelBtn", s => ClosePopup());
			break;
		case IV_BTN_POPUP_START:
			StartCoroutine(UnlockDevTree(arDevelop));
			break;
		}
	}

	private IEnumerator UnlockDevTree(ArmsDevelop arDevelop)
	{
		bool ok = false;
		Dictionary<string, object> param = new Dictionary<string, object> { { "id", arDevelop.SelectedIconID } };
		// The response body is not kept; ok only records that the unlock succeeded.
		yield return StartCoroutine(Request<ARDevTree>(WWWDef.APIType.InvArmsTreeUnlock, param, r => ok = true));
		// The confirm popup closes whether the request succeeded or failed.
		ClosePopup();
		if (!ok) {
			yield break;
		}
		// 完了ポップアップは開発前のツリーで作る
		GameObject done = arDevelop.CreatePopupDevDone();
		// The done popup is filled in before RequestDevTree replaces arDevTreeData, so it still
		// reflects the tree as it was before the unlock.
		ShowPopup(done);
		arDevelop.ChangePopupDevDone(done);
		SetButton(done.transform, "popupPanel/popupOKBtn", s => ClosePopup());
		yield return StartCoroutine(RequestBaseInfo());
		// Base info and the tree are fetched again, then the icons are rebuilt from the new tree.
		yield return StartCoroutine(RequestDevTree());
		if (arDevTreeData != null) {
			arDevelop.DeleteIconBtn();
			arDevelop.PrepareListPanel(false);
		}
	}
	#endregion

	#region 装備破棄
	private IEnumerator OpenArmsDiscard()
	{
		yield return StartCoroutine(RequestOwnList());
		if (arDisOwnListData == null) {
			yield break;
		}
		ArmsDiscard arDiscard = CreateDisp(IVResDefine.ArmsDiscardDispPrefabPath, "ArmsDiscardDisp").GetComponent<ArmsDiscard>();
		arDiscard.Open();
		arDiscard.CreatePanel();
		arDiscard.SwitchTab(arDiscard.SelDispTab);
	}

	private IEnumerator RequestOwnList()
	{
		arDisOwnListData = null;
		yield return StartCoroutine(Request<ARDisOwnList>(WWWDef.APIType.InvArmsOwnList, null, r => arDisOwnListData = r));
	}

	private void OnArmsDiscardStat(int stat)
	{
		ArmsDiscard arDiscard = dispObj.GetComponent<ArmsDiscard>();
		switch (stat) {
		case ArmsDiscard.IV_AR_DIS_BTN_START:
			// The confirm is shown only when the screen reports a selection.
			if (arDiscard.GetSelArmsList() == null) {
				break;
			}
			ShowPopup(arDiscard.CreatePopupDisArmsConf());
			SetButton(popupObj.transform, "popupPanel/popupCancelBtn", s => ClosePopup());
			break;
		case IV_BTN_POPUP_START:
			StartCoroutine(DiscardArms(arDiscard));
			break;
		}
	}

	private IEnumerator DiscardArms(ArmsDiscard arDiscard)
	{
		bool ok = false;
		// Sends the current tab as type and the selected uids.
		Dictionary<string, object> param = new Dictionary<string, object> {
			{ "type", arDiscard.SelDispTab },
			{ "uids", arDiscard.GetSelArmsList() },
		};
		yield return StartCoroutine(Request<InvestBaseInfo>(WWWDef.APIType.InvArmsDestroy, param, r => ok = true));
		ClosePopup();
		if (!ok) {
			yield break;
		}
		soundManager.PlaySE(Resources.Load<AudioClip>(IVResDefine.IvSeAssetNames[IVResDefine.IV_SE_DISCARD_WEAPON]));
		ShowPopup(arDiscard.CreatePopupDisArmsDone());
		SetButton(popupObj.transform, "popupPanel/popupOKBtn", s => ClosePopup());
		yield return StartCoroutine(RequestBaseInfo());
		yield return StartCoroutine(RequestOwnList());
		// Redraws the current tab from the reloaded owned list.
		if (arDisOwnListData != null) {
			arDiscard.SwitchTab(arDiscard.SelDispTab);
		}
	}
	#endregion

	#region 通信
	private IEnumerator RequestBaseInfo()
	{
		yield return StartCoroutine(Request<InvestBaseInfo>(WWWDef.APIType.InvResearchBaseInfo, null, r => investBaseInfoData = r));
	}

	/// <summary>
	/// 通信して、成功したら応答を T として onSuccess へ渡す. 失敗時の表示は WWWManager が行う.
	/// </summary>
	private IEnumerator Request<T>(WWWDef.APIType api, object param, Action<T> onSuccess)
	{
		// isBusy is a single flag, so a request waits here behind another request, a preload or a
		// payment.
		while (isBusy) {
			yield return null;
		}
		isBusy = true;
		ShowLoadCircle();
		// PostRequest reports whether the call was sent; if it was not, there is no wait and no
		// callback.
		bool isSent = param == null ? netManager.PostRequest(api) : netManager.PostRequest(api, param);
		if (isSent) {
			while (netManager.WWWState == WWWDef.WWWState.Connecting) {
				yield return null;
			}
		}
		HideLoadCircle();
		isBusy = false;
		// onSuccess runs only when the call was sent and succeeded. Callers detect failure through
		// a field left null or a flag left false.
		if (isSent && netManager.Result == WWWDef.Result.Success) {
			onSuccess(JsonUtil.Deserialize<T>(netManager.GetReponsJSON()));
		}
	}

	public void ShowLoadCircle()
	{
		loadPanel.ShowUp();
	}

	public void HideLoadCircle()
	{
		loadPanel.Hide();
	}

	/// <summary>
	/// 通信しつつ実行するコルーチンを動かす (各機能画面用).
	/// </summary>
	public void Run(IEnumerator routine)
	{
		// Lets screens run their coroutines on this component, where they share isBusy with
		// Request.
		StartCoroutine(routine);
	}
	#endregion

	#region ポップアップ
	private T CreatePopup<T>(string path, string name) where T : Component
	{
		T popup = Instantiate(Resources.Load<T>(path));
		popup.name = name;
		ShowPopup(popup.gameObject);
		return popup;
	}

	private void ShowPopup(GameObject popup)
	{
		// Any current popup is closed first, which also resets _ivstep and buyItemId. This is why
		// callers set those fields after creating a popup.
		ClosePopup();
		popupObj = popup;
		popup.transform.SetParent(transPopupCanvas, false);
	}

	private void ClosePopup()
	{
		_ivstep = 0;
		buyItemId = 0;
		if (popupObj != null) {
			Destroy(popupObj);
			popupObj = null;
		}
	}

	/// <summary>
	/// 結果などを伝えるだけのポップアップ.
	/// </summary>
	public void ShowMessage(string title, string message)
	{
		GeneralInfoPopup info = CreatePopup<GeneralInfoPopup>(GeneralInfoPopupPath, "GeneralInfoPopup");
		info.SetTitleAndMessage(title, message);
		// The popup's callback closes it through ClosePopup, so popupObj is cleared too.
		info.Show(a => ClosePopup());
	}
	#endregion

	#region 部品
	/// <summary>
	/// 押されたボタンが掛けた全クリック可能オブジェクトのロックを、処理を受け付けたところで外す.
	/// </summary>
	public static void UnlockAllClickable()
	{
		foreach (ClickableObj clickable in FindObjectsOfType<ClickableObj>()) {
			clickable.SetLock(false);
		}
	}

	/// <summary>
	/// path のボタンに押下時処理を設定する.
	/// </summary>
	public static UGUIMenuButton SetButton(Transform parent, string path, UGUIMenuButton.OnClickEvent onClick)
	{
		// path may name a nested child with '/', for example popupPanel/btnClose. Setting onClick
		// replaces any earlier handler.
		UGUIMenuButton btn = parent.FindChild(path).GetComponent<UGUIMenuButton>();
		btn.onClick = onClick;
		return btn;
	}
	#endregion
}
