/*
 * Lets the player pick owned equipment to break down and shows what resources that would yield.
 * Data comes from the InvestigationView on the main camera. The array for the selected tab is
 * sorted and shown in a scroll view seven entries per page. Selection flags live on the equipment
 * objects, so the list view, resource totals, count label and comma-joined uid string all read one
 * shared nodeEquips array. CreatePanel must run before anything is shown, because most methods
 * skip their UI work while the panel fields are null. Open only sets the tab to firearms;
 * SwitchTab loads the data, and Close destroys the panels.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ArmsDiscard : IVBaseView {
	public const int IV_AR_DIS_BTN_NONE = 0; //何も押されていない
	public const int IV_AR_DIS_BTN_START = 1; //分解開始ボタン
	public const int IV_AR_DIS_BTN_PAGE_PREV = 2; //前ページボタン
	public const int IV_AR_DIS_BTN_PAGE_NEXT = 3; //次ページボタン

	//プレハブ設定
	public GameObject armsDiscardListPanelPrefab;	//アームス分解一覧画面
	public GameObject armsDiscardInfoPanelPrefab;	//アームス分解詳細画面
	public GameObject armsDiscardListViewPrefab;	//アームスリスト表示
	public GameObject armsDiscardArmsInfoFirearmsPrefab; //アームス情報（火器）
	public GameObject armsDiscardArmsInfoVehiclePrefab; //アームス情報（車両）
	public GameObject armsDiscardArmsInfoArmorPrefab; //アームス情報（鎧）
	public GameObject popupDisArmsConfPrefab;		//分解確認画面　ポップアップ
	public GameObject popupDisArmsDonePrefab;		//分解完了画面　ポップアップ

	//MonoBehavior参照
	private InvestigationView invView;
	/// <summary>
	/// Looks up the InvestigationView on Camera.main on first use and caches it; if none is found
	/// the field stays null and the lookup runs again on the next access.
	/// </summary>
	private InvestigationView investigationView {
		get {
			return invView = invView ?? Camera.main.GetComponent<InvestigationView>();
		}
	}

	private Transform transCanvas;
	private Transform TransCanvas {
		get {
			// Caches the transform of the scene object named "Canvas" after the first lookup.
			return transCanvas = transCanvas ?? GameObject.Find("Canvas").transform;
		}
	}

	//パネル関連
	private GameObject armsDiscardListPanelObj;	//一覧画面
	private GameObject armsDiscardInfoPanelObj;	//詳細画面
	private GameObject armsDiscardListViewObj;		//一覧ビュー（リスト表示）
	private GameObject armsDiscardArmsInfoObj;		//アームス情報

	/// <summary>
	/// Holds an IVResDefine.DiscardEquipType value cast to int and picks which arDisOwnList array
	/// the other members read.
	/// </summary>
	private int selDispTab;			//現在選択しているアームス種別
	private int nodeCnt;			//現在選択しているタブが所有しているアームス数
	/// <summary>
	/// Points at the same array as the matching arDisOwnList field, so index i here matches index i
	/// there for uids and resource values; SortDiscardList reassigns both together to keep that
	/// link.
	/// </summary>
	private DiscardEquipBase[] nodeEquips;		//現在選択しているタブが所有しているアームス
	private int nowPage;			//現在表示しているページ

	private int obtainFuelVal;		//獲得資源ガソリン値
	private int obtainAmmunitionVal;		//獲得資源弾薬値
	private int obtainSteelVal;			//獲得資源鋼材値

	/// <summary>
	/// Kept apart from the per-item flags and clamped to the range 0 to 20 by ActionSelectNode.
	/// </summary>
	private int selNodeCnt;			//選択合計個数

	public int SelDispTab { get { return this.selDispTab; } }
	public int SelNodeCnt { get { return this.selNodeCnt; } }

	public ARDisOwnList arDisOwnList = new ARDisOwnList();

	private static ArmsDiscard armsDiscardInstance = null;
	/// <summary>
	/// Returns the instance registered in Awake, or else the ArmsDiscard on a scene object named
	/// "ArmsDiscardDisp"; yields null if neither exists.
	/// </summary>
	public static ArmsDiscard RefInstance {
		get {
			if(armsDiscardInstance == null) {
				GameObject obj = GameObject.Find("ArmsDiscardDisp");
				if(obj != null) {
					armsDiscardInstance = obj.GetComponent<ArmsDiscard>();
				}
			}
			return armsDiscardInstance;
		}
	}

	// Use this for initialization
	void Awake () {
		// Registers the most recently awoken instance so RefInstance can skip the scene search.
		armsDiscardInstance = this;
	}

	/// <summary>
	/// 情報表示前のデータ
	/// </summary>
	private void PrepareSelectInfo() {
		// Replaces the local list with InvestigationView's current data on every call, so any
		// earlier sort is discarded.
		arDisOwnList = investigationView.arDisOwnListData;
		
		//アームス総数取得
		this.nodeCnt = 0;
		// For a tab value none of the cases match, nodeCnt stays 0 and nodeEquips keeps whatever
		// array it held before.
		switch(this.selDispTab) {
			case (int)IVResDefine.DiscardEquipType.FireArms:
				this.nodeCnt = this.arDisOwnList.weapons.Length;
				this.nodeEquips = this.arDisOwnList.weapons;
				break;
			case (int)IVResDefine.DiscardEquipType.Vehicle:
				this.nodeCnt = this.arDisOwnList.vehicles.Length;
				this.nodeEquips = this.arDisOwnList.vehicles;
				break;
			case (int)IVResDefine.DiscardEquipType.Armor:
				this.nodeCnt = this.arDisOwnList.tanks.Length;
				this.nodeEquips = this.arDisOwnList.tanks;
				break;
			case (int)IVResDefine.DiscardEquipType.Carring:
				this.nodeCnt = this.arDisOwnList.items.Length;
				this.nodeEquips = this.arDisOwnList.items;
				break;
		}

		// Clears the flag on every entry of the chosen array; ActionAllNonCheckBtn relies on this
		// to deselect everything.
		ClearAllEquipSelected();

		//ページ数取得
		if(this.armsDiscardListPanelObj != null) {
			// Ceiling division by the page size of seven: 15 items give (15 + 6) / 7 = 3 pages,
			// and 0 items give 0 pages.
			int maxPage = (this.nodeCnt + 7 - 1) / 7;
			ARDiscardListPanel armsDisListPanel = this.armsDiscardListPanelObj.GetComponent<ARDiscardListPanel>();
			// The sort uses the panel's current type, key and order settings. The flags were
			// cleared beforehand on the objects themselves, so the cleared state carries over into
			// the sorted array.
			armsDisListPanel.Initialize(this.selDispTab, maxPage);
			//ソートする
			this.SortDiscardList(armsDisListPanel.selectedEquipType, armsDisListPanel.selectedSortType, armsDisListPanel.selectOrderType);
		}
	}

	/// <summary>
	/// 選択フラグをクリアする
	/// </summary>
	private void ClearAllEquipSelected() {
		// 選択をクリア
		foreach(DiscardEquipBase eqb in this.nodeEquips) {
			eqb.SetIsSelected(false);
		}
	}

	/// <summary>
	/// パネル定義
	/// </summary>
	public void CreatePanel() {
		// Both panels are parented with worldPositionStays false so they keep the local layout
		// from their prefabs.
		Transform transCanvas = TransCanvas;
		if(transCanvas != null) {
			this.armsDiscardListPanelObj = Instantiate(armsDiscardListPanelPrefab);
			this.armsDiscardListPanelObj.transform.SetParent(transCanvas, false);
			this.armsDiscardInfoPanelObj = Instantiate(armsDiscardInfoPanelPrefab);
			this.armsDiscardInfoPanelObj.transform.SetParent(transCanvas, false);
		}
	}

	/// <summary>
	/// パネル削除
	/// </summary>
	private void DeletePanel() {
		// The fields are not reset here; after Unity destroys the objects they compare equal to
		// null, so later null checks skip them.
		if(this.armsDiscardListPanelObj != null) {
			GameObject.Destroy(this.armsDiscardListPanelObj);
		}
		if(this.armsDiscardInfoPanelObj != null) {
			GameObject.Destroy(this.armsDiscardInfoPanelObj);
		}
	}

	/// <summary>
	/// リスト表示
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="page">Page.</param>
	private void CreateListView(int type, int page) {
		//現在設定されているリストは削除
		if(this.armsDiscardListViewObj != null) {
			// Destroy takes effect at the end of the frame, so the old and new list views coexist
			// briefly within this frame.
			GameObject.Destroy(this.armsDiscardListViewObj);
		}

		if(this.armsDiscardListPanelObj != null) {
			this.armsDiscardListViewObj = Instantiate(armsDiscardListViewPrefab);
			this.armsDiscardListViewObj.transform.SetParent(this.armsDiscardListPanelObj.transform, false);
		
			//スクロールビュー初期化
			ScrollRect scrollRect = this.armsDiscardListViewObj.GetComponent<ScrollRect>();
			// A normalized vertical position of 1 scrolls the new list to its top.
			scrollRect.verticalNormalizedPosition = 1;
			scrollRect.movementType = ScrollRect.MovementType.Clamped;

			//リストノード配置対象はスクロールビュー
			Transform scrollViewContentTrans = scrollRect.content;
	
			// Page p covers indices p*7 through p*7+6, cut off at nodeCnt; with 10 items, page 1
			// shows indices 7 to 9.
			int startNodeIDandNow = page * 7;
			int nodeIDandMax = startNodeIDandNow + 7;
			if(nodeIDandMax > this.nodeCnt) {
				nodeIDandMax = this.nodeCnt;
			}
			//ノード配置(分解対象が選択されているか）
			for(int i = startNodeIDandNow; i < nodeIDandMax; i++) {
				// The node prefab is loaded from Resources and instantiated once per visible
				// entry.
				ARDiscardNodeBtn arDisNode = Instantiate(Resources.Load<ARDiscardNodeBtn>("Prefabs/InvestigationView/ArmsDiscard/armsNode"));
				arDisNode.CashTransform.SetParent(scrollViewContentTrans, false);
				// Each node gets its absolute index into nodeEquips, not its position on the page,
				// so ActionSelectNode can index the array directly.
				arDisNode.SetInfo(i, this.nodeEquips[i].GetIsSelected());
			}
		}
	}

	/// <summary>
	/// ページ切り替え
	/// </summary>
	/// <param name="selPage">Sel page.</param>
	public void SwitchDispPage(int selPage) {
		//0が最小値
		this.nowPage = selPage < 0 ? 0 : selPage;
		//最大値を超える場合はその次に飛ばさない
		int MaxPage = this.nodeCnt / 7;
		// Yields the last zero-based page index: 15 items give 15/7 = 2; 14 items give 2, reduced
		// to 1 because page 2 would be empty; 0 items stay at page 0.
		if(this.nodeCnt % 7 == 0 && MaxPage > 0) {
			MaxPage -= 1;
		}
		this.nowPage = this.nowPage > MaxPage ? MaxPage : this.nowPage;
		this.CreateListView(this.selDispTab, this.nowPage);
	}

	/// <summary>
	/// ノード選択
	/// </summary>
	/// <param name="nodeID">Node I.</param>
	public void ActionSelectNode(int nodeID) {
		//選択位置の状態切り替え
		this.nodeEquips[nodeID].SetIsSelected(!this.nodeEquips[nodeID].GetIsSelected());

		// Detail info is filled only when the node has just become selected; deselecting shows an
		// empty info panel of the same kind.
		this.DispArmsInfo(nodeID, this.nodeEquips[nodeID].GetIsSelected());
		// Totals are recomputed from every flag in the array, not adjusted by the one item that
		// changed.
		this.CalcGetResourceVal();

		//選択数チェック
		if(this.nodeEquips[nodeID].GetIsSelected()) {		
			// The flag has already been toggled before this point, even when the count is at 20;
			// only the counter is held at the limit.
			this.selNodeCnt++;
			if(this.selNodeCnt > 20) {
				this.selNodeCnt = 20;
			}
		} else {
			this.selNodeCnt--;
			if(this.selNodeCnt < 0) {
				this.selNodeCnt = 0;
			}
		}

		//ラベルに選択数表示
		this.DispSelArmsCnt();
	}
						
	/// <summary>
	/// 全選択ボタン
	/// </summary>
	public void ActionAllCheckBtn() {
		//ノードループ
		for(int i = this.nowPage * 7; i < (this.nowPage * 7 + 7); i++) {
			//終了チェック
			if(i >= this.nodeEquips.Length || this.selNodeCnt >= 20) {
				break;
			}
			if(!this.nodeEquips[i].GetIsSelected()) {
				this.ActionSelectNode(i);
			}
		}
		// Rebuilds the page so the new flags show, then clears the detail area because no single
		// item is in focus.
		this.CreateListView(this.selDispTab, this.nowPage);
		this.DispArmsInfo(-1, false);
	}

	/// <summary>
	/// 全解除ボタン
	/// </summary>
	public void ActionAllNonCheckBtn() {
		// Reloading clears every flag and re-sorts; nowPage is kept, and the rebuild uses the
		// reloaded array.
		this.PrepareSelectInfo();
		this.CreateListView(this.selDispTab, this.nowPage);
		this.DispArmsInfo(-1, false);
		this.CalcGetResourceVal();

		// The count is reset here rather than in PrepareSelectInfo; DispSelArmsCnt then refreshes
		// the label and the start button.
		this.selNodeCnt = 0;
		this.DispSelArmsCnt();
	}

	/// <summary>
	/// 火器/アーマー選択時
	/// </summary>
	/// <param name="selBtn">Sel btn.</param>
	public void ActionSelBtn(int selBtn) {
		//処理はメイン
		this.investigationView.ivstat = selBtn;
	}

	/// <summary>
	/// GameMasterに渡す選択アームスのユニークIDを取得する
	/// </summary>
	/// <returns>The sel arms list.</returns>
	public string GetSelArmsList() {
		// cash counts the ids appended so far, so commas go only between ids: selected uids 5 and
		// 9 give "5,9".
		int cash = 0;
		string uids = null;
		switch(this.selDispTab) {
			case (int)IVResDefine.DiscardEquipType.FireArms:
				for(int i = 0; i < this.nodeEquips.Length; i++) {
					if(this.nodeEquips[i].GetIsSelected()) {
						if(cash > 0) {
							uids += ",";
						}
						// The uid comes from the arDisOwnList array at the same index as the
						// nodeEquips flag, which relies on both fields pointing at one array.
						uids += this.arDisOwnList.weapons[i].uid.ToString();
						cash++;
					}
				}
				break;
			case (int)IVResDefine.DiscardEquipType.Vehicle:
				for(int i = 0; i < this.nodeEquips.Length; i++) {
					if(this.nodeEquips[i].GetIsSelected()) {
						if(cash > 0) {
							uids += ",";
						}
						uids += this.arDisOwnList.vehicles[i].uid.ToString();
						cash++;
					}
				}
				break;
			case (int)IVResDefine.DiscardEquipType.Armor:
				for(int i = 0; i < this.nodeEquips.Length; i++) {
					if(this.nodeEquips[i].GetIsSelected()) {
						if(cash > 0) {
							uids += ",";
						}
						uids += this.arDisOwnList.tanks[i].uid.ToString();
						cash++;
					}
				}
				break;
			case (int)IVResDefine.DiscardEquipType.Carring:
				for(int i = 0; i < this.nodeEquips.Length; i++) {
					if(this.nodeEquips[i].GetIsSelected()) {
						if(cash > 0) {
							uids += ",";
						}
						uids += this.arDisOwnList.items[i].uid.ToString();
						cash++;
					}
				}
				break;
		}
		// Returns null when nothing is selected or the tab matches no case.
		return uids;
	}
	
	#region セカンダリ処理

	/// <summary>
	/// 火器/アーマー切り替え
	/// </summary>
	/// <param name="type">Type.</param>
	public void SwitchTab(int type) {
		//選択中の分解物
		this.selDispTab = type;

		// Loads and sorts the new tab's array and clears its flags before the page, list, detail
		// area, totals and count are reset in that order.
		this.PrepareSelectInfo();

		//ページ関連(中で既に分解している物は判定）
		this.nowPage = 0;

		this.CreateListView(this.selDispTab, this.nowPage);
		this.DispArmsInfo(-1, false);
		this.CalcGetResourceVal();

		//選択数
		this.selNodeCnt = 0;
		this.DispSelArmsCnt();
	}

	/// <summary>
	/// アームス情報表示
	/// </summary>
	/// <param name="nodeID">Node I.</param>
	private void DispArmsInfo(int nodeID, bool isDisp) {
		// Each call replaces the info child with a fresh prefab for the current tab. nodeID is
		// read only when isDisp is true, which lets callers pass -1 with false to show an empty
		// panel.
		if(this.armsDiscardInfoPanelObj != null) {
			if(this.armsDiscardArmsInfoObj != null) {
				GameObject.Destroy(this.armsDiscardArmsInfoObj);
			}

			switch(this.selDispTab) {
				case (int)IVResDefine.DiscardEquipType.FireArms:
					ARFirearmsInfo firearmsInfo = Instantiate(Resources.Load<ARFirearmsInfo>("Prefabs/InvestigationView/ArmsDiscard/firearmsInfo"));
					// SetParent keeps the world transform by default, so the scale and position
					// are reset right after to fit the panel.
					firearmsInfo.CashTransform.SetParent(this.armsDiscardInfoPanelObj.transform.Find("mainPanel"));
					firearmsInfo.CashTransform.localScale = Vector3.one;
					firearmsInfo.CashTransform.localPosition = Vector3.zero;
					this.armsDiscardArmsInfoObj = firearmsInfo.CashGameObject;
					if(isDisp) {
						firearmsInfo.SetFirearmsInfo(this.arDisOwnList.weapons[nodeID]);
					}
					break;
				case (int)IVResDefine.DiscardEquipType.Vehicle:
					ARVehicleInfo vehicleInfo = Instantiate(Resources.Load<ARVehicleInfo>("Prefabs/InvestigationView/ArmsDiscard/vehicleInfo"));
					vehicleInfo.CashTransform.SetParent(this.armsDiscardInfoPanelObj.transform.Find("mainPanel"));
					vehicleInfo.CashTransform.localScale = Vector3.one;
					vehicleInfo.CashTransform.localPosition = Vector3.zero;
					this.armsDiscardArmsInfoObj = vehicleInfo.CashGameObject;
					if(isDisp) {
						vehicleInfo.SetVehicleInfo(this.arDisOwnList.vehicles[nodeID]);
					}
					break;
				case (int)IVResDefine.DiscardEquipType.Armor:
					ARArmorInfo armorInfo = Instantiate(Resources.Load<ARArmorInfo>("Prefabs/InvestigationView/ArmsDiscard/armorInfo"));
					armorInfo.CashTransform.SetParent(this.armsDiscardInfoPanelObj.transform.Find("mainPanel"));
					armorInfo.CashTransform.localScale = Vector3.one;
					armorInfo.CashTransform.localPosition = Vector3.zero;
					this.armsDiscardArmsInfoObj = armorInfo.CashGameObject;
					if(isDisp) {
						armorInfo.SetArmorInfo(this.arDisOwnList.tanks[nodeID]);
					}
					break;
				case (int)IVResDefine.DiscardEquipType.Carring:
					ARCarringInfo carringInfo = Instantiate(Resources.Load<ARCarringInfo>("Prefabs/InvestigationView/ArmsDiscard/CarringInfo"));
					carringInfo.CashTransform.SetParent(this.armsDiscardInfoPanelObj.transform.Find("mainPanel"));
					carringInfo.CashTransform.localScale = Vector3.one;
					carringInfo.CashTransform.localPosition = Vector3.zero;
					this.armsDiscardArmsInfoObj = carringInfo.CashGameObject;
					if(isDisp) {
						carringInfo.SetCarringInfo(this.arDisOwnList.items[nodeID]);
					}
					break;
			}
		}
	}

	/// <summary>
	/// 獲得資源
	/// </summary>
	private void CalcGetResourceVal() {
		// Sums over every selected entry of the current tab, across all pages. Two selected items
		// with fuel 10 and 5 give a fuel total of 15.
		this.obtainFuelVal = 0;
		this.obtainAmmunitionVal = 0;
		this.obtainSteelVal = 0;

		for(int i = 0; i < this.nodeEquips.Length; i++) {
			if(this.nodeEquips[i].GetIsSelected()) {
				switch(this.selDispTab) {
					case (int)IVResDefine.DiscardEquipType.FireArms:
						this.obtainFuelVal += this.arDisOwnList.weapons[i].fuel;
						this.obtainAmmunitionVal += this.arDisOwnList.weapons[i].amm;
						this.obtainSteelVal += this.arDisOwnList.weapons[i].steel;
						break;
					case (int)IVResDefine.DiscardEquipType.Vehicle:
						this.obtainFuelVal += this.arDisOwnList.vehicles[i].fuel;
						this.obtainAmmunitionVal += this.arDisOwnList.vehicles[i].amm;
						this.obtainSteelVal += this.arDisOwnList.vehicles[i].steel;
						break;
					case (int)IVResDefine.DiscardEquipType.Armor:
						this.obtainFuelVal += this.arDisOwnList.tanks[i].fuel;
						this.obtainAmmunitionVal += this.arDisOwnList.tanks[i].amm;
						this.obtainSteelVal += this.arDisOwnList.tanks[i].steel;
						break;
					case (int)IVResDefine.DiscardEquipType.Carring:
						this.obtainFuelVal += this.arDisOwnList.items[i].fuel;
						this.obtainAmmunitionVal += this.arDisOwnList.items[i].amm;
						this.obtainSteelVal += this.arDisOwnList.items[i].steel;
						break;
				}
			}
		}

		if(this.armsDiscardInfoPanelObj != null) {
			// The three totals are written into text labels found by path under the info panel.
			Transform trans = this.armsDiscardInfoPanelObj.transform.Find("mainPanel/getResource");
			trans.Find("fuel/num").GetComponent<Text>().text = obtainFuelVal.ToString();
			trans.Find("ammunition/num").GetComponent<Text>().text = obtainAmmunitionVal.ToString();
			trans.Find("steel/num").GetComponent<Text>().text = obtainSteelVal.ToString();
		}
	}

	/// <summary>
	/// 選択したアームスの個数を表示
	/// </summary>
	private void DispSelArmsCnt() {
		if(this.armsDiscardInfoPanelObj != null) {
			// Shows the label as "選択数 n / 20", with 20 the selection limit used throughout.
			this.armsDiscardInfoPanelObj.transform.Find("mainPanel/selectNodeNum").GetComponent<Text>().text = "選択数 " + this.selNodeCnt.ToString() + " / " + 20.ToString();
			// The label turns red at the limit and black below it.
			if(this.selNodeCnt >= 20) {
				this.armsDiscardInfoPanelObj.transform.Find("mainPanel/selectNodeNum").GetComponent<Text>().color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
			} else {
				this.armsDiscardInfoPanelObj.transform.Find("mainPanel/selectNodeNum").GetComponent<Text>().color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
			}
		}

		//分解開始ボタンのON/OFF
		this.CheckEnableDiscardStartBtn();
	}

	/// <summary>
	/// 分解開始ボタンのの状態選定
	/// </summary>
	private void CheckEnableDiscardStartBtn() {
		// Both the component's enabled state and its IsEnable property are switched together, on
		// when at least one item is selected.
		if(this.armsDiscardInfoPanelObj != null) {
			if(selNodeCnt > 0) {
				this.armsDiscardInfoPanelObj.transform.Find("arDiscardStartBtn").GetComponent<ARDiscardStartBtn>().enabled = true;
				this.armsDiscardInfoPanelObj.transform.Find("arDiscardStartBtn").GetComponent<ARDiscardStartBtn>().IsEnable = true;
			} else {
				this.armsDiscardInfoPanelObj.transform.Find("arDiscardStartBtn").GetComponent<ARDiscardStartBtn>().enabled = false;
				this.armsDiscardInfoPanelObj.transform.Find("arDiscardStartBtn").GetComponent<ARDiscardStartBtn>().IsEnable = false;
			}
		}
	}

	/// <summary>
	/// ページアウトアニメーション
	/// </summary>
	public void DoBackViewAnimation() {
		//リストパネルのアニメ
		if(this.armsDiscardListPanelObj != null) {
			// Plays each panel's slide-out clip by name; panels that do not exist are skipped.
			this.armsDiscardListPanelObj.transform.GetComponent<Animation>().Play("ARDiscardListPanel@SlideOut");
		}
		//詳細パネルのアニメ

		if(this.armsDiscardInfoPanelObj != null) {
			this.armsDiscardInfoPanelObj.transform.GetComponent<Animation>().Play("ARDiscardInfoPanel@SlideOut");
		}
	}

	/// <summary>
	/// Each case replaces the arDisOwnList array with a sorted copy and points nodeEquips at it,
	/// even when equipType differs from selDispTab. Descending reverses the ascending result in
	/// place, so ties also come out reversed. Only with isRefresh is the view rebuilt from page 0.
	/// </summary>
	public void SortDiscardList(IVResDefine.DiscardEquipType equipType, IVResDefine.DiscardSortType sortType, SortUtil.OrderMenuList orderSort, bool isRefresh = false) {

		// ソート
		switch(equipType) {
			case IVResDefine.DiscardEquipType.FireArms:
				// 武器
				this.arDisOwnList.weapons = SortWeapon(sortType, this.arDisOwnList.weapons);
				// 逆順に並べる
				if(orderSort == SortUtil.OrderMenuList.Descending) {
					System.Array.Reverse(this.arDisOwnList.weapons);
				}
				this.nodeEquips = this.arDisOwnList.weapons;
				break;
			case IVResDefine.DiscardEquipType.Vehicle:
				// 車両
				this.arDisOwnList.vehicles = SortVehicle(sortType, this.arDisOwnList.vehicles);
				// 逆順に並べる
				if(orderSort == SortUtil.OrderMenuList.Descending) {
					System.Array.Reverse(this.arDisOwnList.vehicles);
				}
				this.nodeEquips = this.arDisOwnList.vehicles;
				break;
			case IVResDefine.DiscardEquipType.Armor:
				// 装甲
				this.arDisOwnList.tanks = SortArmor(sortType, this.arDisOwnList.tanks);
				// 逆順に並べる
				if(orderSort == SortUtil.OrderMenuList.Descending) {
					System.Array.Reverse(this.arDisOwnList.tanks);
				}
				this.nodeEquips = this.arDisOwnList.tanks;
				break;
			case IVResDefine.DiscardEquipType.Carring:
				// 携行品
				this.arDisOwnList.items = SortCarring(sortType, this.arDisOwnList.items);
				// 逆順に並べる
				if(orderSort == SortUtil.OrderMenuList.Descending) {
					System.Array.Reverse(this.arDisOwnList.items);
				}
				this.nodeEquips = this.arDisOwnList.items;
				break;
			default:
				break;
		}
		// リストを再描画
		if(isRefresh) {
			this.nowPage = 0;
			this.CreateListView(this.selDispTab, this.nowPage);
		}
	}

	private Weapon[] SortWeapon(IVResDefine.DiscardSortType sortType, Weapon[] weapons) {
		switch(sortType) {
			case IVResDefine.DiscardSortType.Default:
				// OrderBy is a stable sort and ThenBy adds the id as a tie-breaker, so equal keys
				// fall back to id order.
				return weapons.OrderBy(w => w.wid).ToArray();
			case IVResDefine.DiscardSortType.Obtain:
				return weapons.OrderBy(w => w.uid).ToArray();
			case IVResDefine.DiscardSortType.Category:
				return weapons.OrderBy(w => w.kind).ThenBy(w => w.wid).ToArray();
			case IVResDefine.DiscardSortType.VsInfantry:
				return weapons.OrderBy(w => w.atk_sol_max).ThenBy(w => w.wid).ToArray();
			case IVResDefine.DiscardSortType.VsArmor:
				return weapons.OrderBy(w => w.atk_amr_max).ThenBy(w => w.wid).ToArray();
			case IVResDefine.DiscardSortType.VsAviation:
				return weapons.OrderBy(w => w.atk_fly_max).ThenBy(w => w.wid).ToArray();
			case IVResDefine.DiscardSortType.RangeShort:
				return weapons.OrderBy(w => w.range_short).ThenBy(w => w.wid).ToArray();
			case IVResDefine.DiscardSortType.RangeLong:
				return weapons.OrderBy(w => w.range_long).ThenBy(w => w.wid).ToArray();
			case IVResDefine.DiscardSortType.Hit:
				return weapons.OrderBy(w => w.hit).ThenBy(w => w.wid).ToArray();
			case IVResDefine.DiscardSortType.Ballet:
				return weapons.OrderBy(w => w.bullet).ThenBy(w => w.wid).ToArray();
			case IVResDefine.DiscardSortType.Reload:
				return weapons.OrderBy(w => w.reload).ThenBy(w => w.wid).ToArray();
		}
		// A sort type not handled here returns the input array itself, so a descending order then
		// reverses it in place.
		return weapons;
	}

	private Vehicle[] SortVehicle(IVResDefine.DiscardSortType sortType, Vehicle[] vehicles) {
		switch(sortType) {
			case IVResDefine.DiscardSortType.Default:
				return vehicles.OrderBy(v => v.vid).ToArray();
			case IVResDefine.DiscardSortType.Obtain:
				return vehicles.OrderBy(v => v.uid).ToArray();
			case IVResDefine.DiscardSortType.Category:
				return vehicles.OrderBy(v => v.kind).ThenBy(v => v.vid).ToArray();
			case IVResDefine.DiscardSortType.Move:
				return vehicles.OrderBy(v => v.move).ThenBy(v => v.vid).ToArray();
			case IVResDefine.DiscardSortType.Armor:
				return vehicles.OrderBy(v => v.add_def).ThenBy(v => v.vid).ToArray();
			case IVResDefine.DiscardSortType.Avoidance:
				break;
		}
		// Sort types without a case here return the input array unchanged.
		return vehicles;
	}

	private Tank[] SortArmor(IVResDefine.DiscardSortType sortType, Tank[] tanks) {
		switch(sortType) {
			case IVResDefine.DiscardSortType.Default:
				return tanks.OrderBy(t => t.aid).ToArray();
			case IVResDefine.DiscardSortType.Obtain:
				return tanks.OrderBy(t => t.uid).ToArray();
			case IVResDefine.DiscardSortType.Category:
				return tanks.OrderBy(t => t.eff_kind).ThenBy(t => t.aid).ToArray();
		}
		// Armor supports only the default, obtain-order and category keys; any other key leaves
		// the order as it is.
		return tanks;
	}

	private Carring[] SortCarring(IVResDefine.DiscardSortType sortType, Carring[] carring) {
		switch(sortType) {
			case IVResDefine.DiscardSortType.Default:
				return carring.OrderBy(t => t.iid).ToArray();
			case IVResDefine.DiscardSortType.Obtain:
				return carring.OrderBy(t => t.uid).ToArray();
			case IVResDefine.DiscardSortType.Category:
				return carring.OrderBy(t => t.kind).ThenBy(t => t.iid).ToArray();
		}
		// Same rule as armor: any other key returns the array as given.
		return carring;
	}

	#endregion

	/// <summary>
	/// ポップアップ生成処理　確認画面
	/// </summary>
	/// <returns>The popup conf.</returns>
	public GameObject CreatePopupDisArmsConf() {
		// The popup is created without a parent; the caller must place it. An analytics view event
		// names the confirmation popup.
		GameObject popup = UnityEngine.Object.Instantiate(this.popupDisArmsConfPrefab);
		UAEventSender.SendViewCallEvent("IVPopupARDisConf");
		return popup;
	}

	/// <summary>
	/// ポップアップ生成処理　完了画面
	/// </summary>
	/// <returns>The popup done.</returns>
	public GameObject CreatePopupDisArmsDone() {
		// Same as the confirmation popup, but sends the event name for the completion popup.
		GameObject popup = UnityEngine.Object.Instantiate(this.popupDisArmsDonePrefab);
		UAEventSender.SendViewCallEvent("IVPopupARDisDone");
		return popup;
	}

	public override void Open() {
		base.Open();
		// Only resets the tab; the data is loaded when SwitchTab or PrepareSelectInfo runs.
		this.selDispTab = (int)IVResDefine.DiscardEquipType.FireArms;
	}

	public override void Close() {
		base.Close();
		// Panels are destroyed after the base close logic runs; the list and info children go with
		// them because they are parented under the panels.
		DeletePanel();
	}
}
