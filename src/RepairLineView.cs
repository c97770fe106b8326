/*
 * Drives a repair screen: a fixed number of repair lines with their remaining time, plus a list of
 * injured or lost units that can be picked and sent to free lines. Every server call goes through
 * PostRequest, and Update polls it through UpdateConnect. Each successful reply replaces rlJSON
 * and calls Refresh, which rebuilds the line labels, buttons and unit list from it. rlstep gates
 * input: nothing is handled before the first reply or during payment, and while the add-line popup
 * is open Update only waits for popupAct. Buying a line goes through the Purchase singleton and
 * reloads the repair info on success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Purchase;

/// <summary>
/// 修理ラインメインクラス
/// 修理ライン(実行中の修理と残り時間)と負傷/喪失ユニットを表示し、選んだユニットの修理(RepairDo)、
/// 実行中ラインの高速修理(RepairRapid)、ラインの追加購入(RLItemBuyPopup)を行う.
/// 各部品は "MainCamera" という名前のオブジェクトからこのクラスを探す.
/// </summary>
public class RepairLineView : BaseView
{
	#region const
	/// <summary> ポップアップの決定 </summary>
	public const int PopupActYes = 1;
	/// <summary> ポップアップの取り消し </summary>
	public const int PopupActNo = 2;
	#endregion

	#region field
	/// <summary> 選択中タブ (RLDefine.SwitchTabNumRepair / SwitchTabNumRevival) </summary>
	[HideInInspector]
	public int currentTabNo;
	/// <summary> チュートリアル中 </summary>
	[HideInInspector]
	public bool tutorialFlag;
	/// <summary> 表示中ポップアップの結果 (PopupActYes / PopupActNo) </summary>
	[HideInInspector]
	public int popupAct;

	/// <summary> 高速修理チェックボックス (受信後に開始) </summary>
	[SerializeField]
	private RLCheckBoxBtn checkBox;
	/// <summary> ホームへ戻るボタン </summary>
	[SerializeField]
	private RLGUIBackHomeBtn backHomeBtn;
	/// <summary> 修理開始ボタン </summary>
	[SerializeField]
	private UGUIMenuButton startBtn;
	/// <summary> 修理 / 復活タブ </summary>
	[SerializeField]
	private UGUIMenuButton repairTabBtn;
	/// <summary>
	/// SwitchTab prepares both tab buttons so either can be pressed again.
	/// </summary>
	[SerializeField]
	private UGUIMenuButton revivalTabBtn;
	/// <summary> 高速修理材の所持数 </summary>
	[SerializeField]
	private Text lblItemNum;
	/// <summary> メッセージ </summary>
	[SerializeField]
	private Text lblMessage;

	/// <summary>
	/// Starts empty; Update does not read it before the first reply, because rlstep stays RLGS_INIT
	/// until then.
	/// </summary>
	private RLJSON rlJSON = new RLJSON();
	/// <summary>
	/// RLGS_INIT until the first reply, RLGS_REPAIR_BUY_CONF while the add-line popup waits,
	/// RLGS_REPAIR_BUY_DONE during payment, RLGS_CHARA_DISP otherwise.
	/// </summary>
	private int rlstep = RLDefine.RLGS_INIT;
	private bool isConnecting;
	/// <summary>
	/// Lets UpdateConnect tell a plain info reload apart from an action reply.
	/// </summary>
	private WWWDef.APIType connectingApi;
	/// <summary>
	/// Time.time at the last Refresh; UpdateLineTime adds the local seconds since then to the
	/// server's elapsed time.
	/// </summary>
	private float responseTime;
	/// <summary>
	/// Pruned in Refresh to uids still listed, and cleared on a tab switch or when a repair is
	/// sent.
	/// </summary>
	private List<int> selectedUids = new List<int>();
	/// <summary>
	/// Found by name as Units/Unit0, Unit1 and so on, added on demand and kept for reuse; index i
	/// pairs with unitUids[i].
	/// </summary>
	private List<UGUIMenuButton> unitBtns = new List<UGUIMenuButton>();
	private List<int> unitUids = new List<int>();
	private RLItemBuyPopup buyPopup;
	#endregion

	#region unity
	protected override void Awake()
	{
		base.Awake();
		// Hidden until the first reply; UpdateConnect shows them.
		checkBox.gameObject.SetActive(false);
		backHomeBtn.gameObject.SetActive(false);
	}

	void Start()
	{
		UAEventSender.SendViewCallEvent(GetType().FullName);
		SingletonMonoBehaviour<MainFunction>.Instance.HideMaterialInfo();
		// No body is sent; the type argument only picks the generic method.
		PostRequest<ReqRepairDo>(WWWDef.APIType.RepairInfo, null);
	}

	void Update()
	{
		if (isConnecting)
		{
			UpdateConnect();
			return;
		}
		// The line timers also stop updating in these states.
		if (rlstep == RLDefine.RLGS_INIT || rlstep == RLDefine.RLGS_REPAIR_BUY_DONE)
		{
			return;
		}
		UpdateLineTime();

		// ライン追加の確認
		if (rlstep == RLDefine.RLGS_REPAIR_BUY_CONF)
		{
			// Any other value, including 0, keeps waiting; it is reset each frame so an answer is
			// taken once.
			if (popupAct == PopupActYes)
			{
				BuyLine();
			}
			else if (popupAct == PopupActNo)
			{
				rlstep = RLDefine.RLGS_CHARA_DISP;
			}
			popupAct = 0;
			return;
		}

		if (repairTabBtn.ClickAction())
		{
			SwitchTab(RLDefine.SwitchTabNumRepair);
		}
		if (revivalTabBtn.ClickAction())
		{
			SwitchTab(RLDefine.SwitchTabNumRevival);
		}
		// Loops over unitUids, not unitBtns, because buttons left over from a longer list are
		// hidden.
		for (int i = 0; i < unitUids.Count; i++)
		{
			if (unitBtns[i].ClickAction())
			{
				ToggleUnit(i);
				unitBtns[i].Prepare();
			}
		}
		for (int i = 0; i < RLDefine.RepairLineNum; i++)
		{
			if (LineButton(i, "btnFast").ClickAction())
			{
				ReqRepairRapid req = new ReqRepairRapid();
				// Sends the server's line idx, not the screen slot i.
				req.idx = rlJSON.repair_info.lines[i].idx;
				PostRequest(WWWDef.APIType.RepairRapid, req);
				// Returning stops any other input from being handled in the frame the request
				// starts.
				return;
			}
			if (LineButton(i, "btnAddLine").ClickAction())
			{
				OpenBuyPopup();
				return;
			}
		}
		if (startBtn.ClickAction())
		{
			StartRepair();
		}
	}
	#endregion

	#region public
	/// <summary>
	/// 修理情報のJSON
	/// </summary>
	public RLJSON ReadWriteJSON()
	{
		return rlJSON;
	}
	#endregion

	#region display
	private void Refresh()
	{
		RLJSONData info = rlJSON.repair_info;
		responseTime = Time.time;
		lblItemNum.text = info.items.rapidrepair.ToString();
		lblMessage.text = currentTabNo == RLDefine.SwitchTabNumRepair ? RLDefine.RepairMsg : RLDefine.ReviveMsg;

		// ライン
		for (int i = 0; i < RLDefine.RepairLineNum; i++)
		{
			// Slots beyond the lines the server sent count as not purchased.
			Lines line = i < info.lines.Count ? info.lines[i] : null;
			int state = line != null ? line.state : RLDefine.NotpurchasedLine;
			bool running = state == RLDefine.RunningRepairLine || state == RLDefine.RunningLostLine;
			Text name = transform.FindChild("Lines/Line" + i + "/lblName").GetComponent<Text>();
			name.text = running ? line.repair_mem.nickname : state == RLDefine.FreeLine ? "空き" : "未購入";
			// Fast repair needs a running line and at least one rapid-repair item.
			SetButton(LineButton(i, "btnFast"), running && info.items.rapidrepair > 0);
			SetButton(LineButton(i, "btnAddLine"), state == RLDefine.NotpurchasedLine);
			LineButton(i, "btnFast").gameObject.SetActive(running);
			LineButton(i, "btnAddLine").gameObject.SetActive(state == RLDefine.NotpurchasedLine);
		}
		UpdateLineTime();

		// ユニット一覧 (修理タブは負傷、復活タブは喪失)
		unitUids.Clear();
		List<string> labels = new List<string>();
		if (currentTabNo == RLDefine.SwitchTabNumRepair)
		{
			foreach (Injured u in info.injured)
			{
				unitUids.Add(u.uid);
				labels.Add(u.nickname + " HP " + u.hp + "/" + u.hp_max + " " + RLDefine.RepairTimeLabel + TimeText(u.need_tim));
			}
		}
		else
		{
			foreach (Lost u in info.lost)
			{
				unitUids.Add(u.uid);
				labels.Add(u.nickname + " " + RLDefine.ReviveTimeLabel + TimeText(u.need_tim));
			}
		}
		// Drops selections that no longer appear in the rebuilt list, so a repair never sends a
		// uid that is not shown.
		selectedUids.RemoveAll(uid => !unitUids.Contains(uid));
		// Runs to the longer of the two lists so that new rows get buttons and surplus ones are
		// hidden; e.g. 3 units with 5 buttons hides Unit3 and Unit4.
		for (int i = 0; i < Math.Max(unitUids.Count, unitBtns.Count); i++)
		{
			// Buttons are added in order, so a new one is needed exactly when i reaches the count.
			if (i == unitBtns.Count)
			{
				unitBtns.Add(transform.FindChild("Units/Unit" + i).GetComponent<UGUIMenuButton>());
			}
			unitBtns[i].gameObject.SetActive(i < unitUids.Count);
			if (i < unitUids.Count)
			{
				unitBtns[i].Text = labels[i];
				unitBtns[i].transform.FindChild("CheckImage").GetComponent<Image>().enabled = selectedUids.Contains(unitUids[i]);
			}
		}
		SetButton(startBtn, selectedUids.Count > 0);
	}

	/// <summary>
	/// 実行中ラインの残り時間 (受信時の now からの経過で減らす)
	/// </summary>
	private void UpdateLineTime()
	{
		RLJSONData info = rlJSON.repair_info;
		for (int i = 0; i < info.lines.Count && i < RLDefine.RepairLineNum; i++)
		{
			Lines line = info.lines[i];
			Text time = transform.FindChild("Lines/Line" + i + "/lblTime").GetComponent<Text>();
			if (line.state != RLDefine.RunningRepairLine && line.state != RLDefine.RunningLostLine)
			{
				time.text = string.Empty;
				continue;
			}
			// Elapsed time is the server now minus the line start, plus local seconds since
			// Refresh; e.g. now 10:00:30, start 10:00:00 and 5 local seconds give 35, so a
			// 100-second line shows 00:01:05.
			double passed = (DateTime.Parse(info.now) - DateTime.Parse(line.start)).TotalSeconds + (Time.time - responseTime);
			// Clamped at 0, so a finished line reads 00:00:00 until the next reply.
			time.text = TimeText((int)Math.Max(0, line.time - passed));
		}
	}

	private static string TimeText(int sec)
	{
		// Hours are not wrapped: 3725 gives 01:02:05 and 90000 gives 25:00:00.
		return string.Format("{0:00}:{1:00}:{2:00}", sec / 3600, sec / 60 % 60, sec % 60);
	}

	private UGUIMenuButton LineButton(int line, string name)
	{
		return transform.FindChild("Lines/Line" + line + "/" + name).GetComponent<UGUIMenuButton>();
	}

	private static void SetButton(UGUIMenuButton btn, bool enable)
	{
		btn.IsEnable = enable;
		// IsUsed is always kept opposite to IsEnable.
		btn.IsUsed = !enable;
	}

	private void SwitchTab(int tabNo)
	{
		currentTabNo = tabNo;
		selectedUids.Clear();
		repairTabBtn.Prepare();
		revivalTabBtn.Prepare();
		// チェックボックスの可否はタブで変わる
		checkBox.gameObject.SetActive(false);
		checkBox.gameObject.SetActive(true);
		Refresh();
	}

	private void ToggleUnit(int index)
	{
		int uid = unitUids[index];
		// Remove returns false when the uid was not selected, so one call both unselects and
		// detects a new pick.
		if (!selectedUids.Remove(uid))
		{
			selectedUids.Add(uid);
		}
		Refresh();
	}
	#endregion

	#region action
	/// <summary>
	/// 選んだユニットの修理開始 (チェック時は高速修理材を使う)
	/// </summary>
	private void StartRepair()
	{
		int free = 0;
		foreach (Lines line in rlJSON.repair_info.lines)
		{
			if (line.state == RLDefine.FreeLine)
			{
				free++;
			}
		}
		// E.g. 3 units picked with 2 free lines shows the message and sends nothing, and the
		// selection is kept.
		if (selectedUids.Count > free)
		{
			lblMessage.text = "空きラインが足りません";
			startBtn.Prepare();
			return;
		}
		ReqRepairDo req = new ReqRepairDo();
		req.uids = selectedUids.ToArray();
		req.fast = checkBox.isCheck ? 1 : 0;
		// revive is sent as the current tab number itself.
		req.revive = currentTabNo;
		// Cleared before sending, so a failed request also leaves nothing selected.
		selectedUids.Clear();
		PostRequest(WWWDef.APIType.RepairDo, req);
	}

	private void OpenBuyPopup()
	{
		// Show gets no callback; Update reads the answer from popupAct instead.
		buyPopup = Instantiate(Resources.Load<RLItemBuyPopup>(RLDefine.AddLinePopPrefab));
		buyPopup.SetTransform(SingletonMonoBehaviour<GlobalBox>.Instance.GlobalCanvasUIRoot);
		buyPopup.Show(null);
		buyPopup.ShowPopup();
		popupAct = 0;
		rlstep = RLDefine.RLGS_REPAIR_BUY_CONF;
	}

	/// <summary>
	/// ライン追加の購入 (ストア、または仮想通貨)
	/// </summary>
	private void BuyLine()
	{
		ParchaseLineData p = rlJSON.purchase;
		StoreItem item = new StoreItem();
		item.sku = p.sku;
		item.name = p.name;
		item.price = p.price;
		item.num = p.num;
		item.gno = p.gno;
		// Set before payment starts so Update ignores input until OnResultPayment.
		rlstep = RLDefine.RLGS_REPAIR_BUY_DONE;
		SetIsLockClickableObj(true);
		ShowLoadCircle();
		if (WWWDef.IsVMPaymentOnBuyItem)
		{
			SingletonMonoBehaviour<Purchase>.Instance.RequestVMtoItemPayment(item, OnResultPayment);
		}
		else
		{
			SingletonMonoBehaviour<Purchase>.Instance.RequestPayment(item, OnResultPayment);
		}
	}

	private void OnResultPayment(ResultPayment result)
	{
		SetIsLockClickableObj(false);
		HideLoadCircle();
		SingletonMonoBehaviour<MainFunction>.Instance.LockMenuBtn(false);
		if (result.status == ResultPayment.Status.Success)
		{
			// The reply to this reload returns rlstep to RLGS_CHARA_DISP, and since it is
			// RepairInfo the check box is not restarted.
			PostRequest<ReqRepairDo>(WWWDef.APIType.RepairInfo, null);
			return;
		}
		rlstep = RLDefine.RLGS_CHARA_DISP;
		Refresh();
		lblMessage.text = "購入できませんでした";
	}
	#endregion

	#region network
	private void PostRequest<T>(WWWDef.APIType type, T param)
	{
		SetIsLockClickableObj(true);
		ShowLoadCircle();
		connectingApi = type;
		isConnecting = true;
		// A null ReqRepairDo is used only for the info request and selects the no-body overload.
		if (param == null)
		{
			netManager.PostRequest(type);
		}
		else
		{
			netManager.PostRequest<T>(type, param);
		}
	}

	private void UpdateConnect()
	{
		if (netManager.WWWState != WWWDef.WWWState.Finish)
		{
			return;
		}
		isConnecting = false;
		SetIsLockClickableObj(false);
		HideLoadCircle();
		if (netManager.Result != WWWDef.Result.Success)
		{
			netManager.InitParams();
			// Only a failed first load leaves the screen; later failures keep the old data and
			// state.
			if (rlstep == RLDefine.RLGS_INIT)
			{
				sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.SlideRight, 0.1f);
			}
			return;
		}
		// どのAPIも更新後の修理情報を返す
		rlJSON = JsonUtil.Deserialize<RLJSON>(netManager.GetReponsJSON());
		if (rlstep == RLDefine.RLGS_INIT)
		{
			// Read only from the first reply.
			tutorialFlag = rlJSON.tuto == 1;
			checkBox.gameObject.SetActive(true);
			backHomeBtn.gameObject.SetActive(true);
		}
		else if (connectingApi != WWWDef.APIType.RepairInfo)
		{
			// 使用した高速修理材を反映する
			checkBox.Start();
		}
		rlstep = RLDefine.RLGS_CHARA_DISP;
		Refresh();
	}

	private void SetIsLockClickableObj(bool isLock)
	{
		foreach (ClickableObj obj in FindObjectsOfType<ClickableObj>())
		{
			obj.SetLock(isLock);
		}
	}

	private void ShowLoadCircle()
	{
		loadPanel.ShowUp(0f);
	}

	private void HideLoadCircle()
	{
		loadPanel.Hide(0f);
	}
	#endregion

	#region request
	/// <summary>
	/// 修理開始(RepairDo)のリクエスト
	/// </summary>
	public class ReqRepairDo
	{
		/// <summary> 修理するユニット </summary>
		public int[] uids;
		/// <summary> 高速修理材を使う: 1 </summary>
		public int fast;
		/// <summary> 復活: 1 </summary>
		public int revive;
	}

	/// <summary>
	/// 高速修理(RepairRapid)のリクエスト
	/// </summary>
	public class ReqRepairRapid
	{
		/// <summary> ライン番号 </summary>
		public int idx;
	}
	#endregion
}
