/*
 * Builds and updates the unit selection screen for either a sortie or a dispatch, reading all its
 * data from the SallyUnitSelectView on the main camera through susView.
 * PrepareSallyOptionRightSpace or PrepareExpeditionOptionRightSpace must run first: they create
 * the start button and set isSally, which SetSallyStartBtnEnable depends on. CreateDispUnit
 * instantiates the tab layout and hides the tabs beyond act_num, and PrepareDispUnit marks the
 * selected tab. CreateUnitInfo rebuilds six member banners, sums their fuel and ammo costs and
 * passes them to SetSallyStartBtnEnable. That method decides whether the start button is enabled
 * and, when it is not, shows a panel with the reason.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;

public class SallyUnitSel : SUSBaseView {

	//GameContainer.cs内のenum由来の数値設定
	public const int SALLY_UNIT_BTN_NONE = 0;
	public const int SALLY_UNIT_BTN_SEL = 1;
	public const int SALLY_UNIT_BTN_START = 2;
	public const int SALLY_UNIT_BTN_BACK = 3;

	//ユニット情報選択UIプレハブ
	public GameObject unitDispPrefab;
	//ユニット情報UIプレハブ
	public GameObject unitCharaGroupPrefab;
	//選択不可エフェクトプレハブ
	public GameObject unitDimmedEffPrefab;
	//選択不可エフェクト(出撃中)プレハブ
	public GameObject unitDispathingEffPrefab;
	//出撃不可エフェクトプレハブ
	public GameObject notSallyExplainEffPrefab;
	//派遣不可エフェクトプレハブ
	public GameObject expeditionInfoPrefab;
	//ユニット選択画面Envオブジェクト
	protected GameObject env;

	//ユニット選択画面View
	private SallyUnitSelectView refSUSView;

	
	private BattleStartBtn		btnBattleStart;

	//フィールドに紐づけられているプレハブオブジェクト
	private GameObject			unitDispObj;
	private GameObject			unitCharaGroupObj;				//垂直配置オブジェクトグループ
	private GameObject			unitDoNotSelEffObj;
	private GameObject			notSallyExplainEffObj;

	private bool				isSally;

	public SallyOptionPanel		sallyOptionPanel;		//出撃オプションパネル

	

	private bool				isEnableCapture;				//UI描写切替用
	
	
	/// <summary>
	/// Set only by PrepareDispUnit and compared against tab indices 0 to act_num - 1.
	/// </summary>
	private int					selectedUnitID;					//クライアント側は0-3の数値で扱うので、ここは-1されていない
	private int					unitNum;						//プレイヤーが保持している部隊の数
	
	
	//===========================================================================
	//===========================================================================
	//ユニット選択画面Viewが持つオブジェクト参照

	//ユニット選択View
	private SallyUnitSelectView susView{
		// Finds the view on the main camera once and caches it. While no component is found, the
		// lookup repeats on every access.
		get{
			if(refSUSView == null){
				env = Camera.main.gameObject;
				if (env != null) {
					refSUSView = env.GetComponent<SallyUnitSelectView>();
				}
			}
			return refSUSView;
		}
	}

	public int SelectedUnitID {
		get {
			return selectedUnitID;
		}
	}

	//===========================================================================
	//===========================================================================

	//ユニット選択画面生成
	public void CreateDispUnit(){
		//UI用テンプレートプレハブを指定してインスタンシエイト
		GameObject canvasobj=GameObject.Find("Canvas");
		// When no object named "Canvas" exists, nothing is created and unitDispObj keeps its
		// previous value.
		if(canvasobj!=null){
			unitDispObj = Instantiate(unitDispPrefab) as GameObject;
			unitDispObj.transform.SetParent(canvasobj.transform);
			unitDispObj.transform.localScale = Vector3.one;
			// After reparenting, x and y of the local position are divided by 100 and z is set to
			// 0, so (250, -100, 5) becomes (2.5, -1, 0). Every object this class instantiates is
			// placed the same way.
			unitDispObj.transform.localPosition = new Vector3(unitDispObj.transform.localPosition.x/100, unitDispObj.transform.localPosition.y/100, 0);
			
			//隊数を取得し、非表示の部隊選択ボタンを隠しておく
			for(int i = 0 ; i < 4 ; i++) {
				// Child names use 1-based suffixes: with act_num 2, loop indices 2 and 3
				// deactivate "unitTab3"/"unitTab4" and their panels and names, while suffixes 1
				// and 2 stay as they are in the prefab.
				if(i >= susView.sallyUnitInfoData.unit.act_num) {
					unitDispObj.transform.FindChild("unitTab" + (i + 1).ToString()).gameObject.SetActive(false);
					unitDispObj.transform.FindChild("unitPanel" + (i + 1).ToString()).gameObject.SetActive(false);
					unitDispObj.transform.FindChild("tabNameUnit" + (i + 1).ToString()).gameObject.SetActive(false);
				}
			}
		}
	}
	
	//ユニット選択画面先準備
	public void PrepareDispUnit(int selUnitID){
		selectedUnitID = selUnitID;
		/* select状態に応じたtabタッチ状態設定 */
		for (int i = 0; i < susView.sallyUnitInfoData.unit.act_num; i++) {
			// selUnitID is 0-based, so a value of 1 targets "unitTab2". That tab becomes
			// unclickable and its panel image is shown, while each other active tab stays
			// clickable with its panel hidden.
			if (selectedUnitID == i) {
				unitDispObj.transform.FindChild ("unitTab" + (i + 1).ToString ()).GetComponent<SallyUnitCell> ().IsEnable = false;
				unitDispObj.transform.FindChild ("unitTab" + (i + 1).ToString ()).GetComponent<SallyUnitCell> ().enabled = false;
				unitDispObj.transform.FindChild ("unitPanel" + (i + 1).ToString ()).GetComponent<Image> ().enabled = true;
			} else {
				unitDispObj.transform.FindChild ("unitTab" + (i + 1).ToString ()).GetComponent<SallyUnitCell> ().IsEnable = true;
				unitDispObj.transform.FindChild ("unitTab" + (i + 1).ToString ()).GetComponent<SallyUnitCell> ().enabled = true;
				unitDispObj.transform.FindChild ("unitPanel" + (i + 1).ToString ()).GetComponent<Image> ().enabled = false;
			}
		}
	}
	/// <summary>
	/// Hides only the first tab set, the one with suffix 1. Does nothing before CreateDispUnit has
	/// built the layout.
	/// </summary>
	public void HideMainUnitTab() {
		if (unitDispObj != null) {
			unitDispObj.transform.FindChild("unitTab" + (1).ToString()).gameObject.SetActive(false);
			unitDispObj.transform.FindChild("unitPanel" + (1).ToString()).gameObject.SetActive(false);
			unitDispObj.transform.FindChild("tabNameUnit" + (1).ToString()).gameObject.SetActive(false);
		}
	}

	
	
	//ユニット情報生成
	public void CreateUnitInfo(){
		GameObject canvasobj=GameObject.Find("Canvas");
		bool isSupport = false;
		if(canvasobj==null) return;
		
		//UI用テンプレートプレハブを指定してインスタンシエイト
		if (unitCharaGroupObj != null) {
			Destroy(unitCharaGroupObj, 0f);
		}
		unitCharaGroupObj = Instantiate(unitCharaGroupPrefab) as GameObject;
		unitCharaGroupObj.transform.SetParent(canvasobj.transform);
		unitCharaGroupObj.transform.localScale = Vector3.one;
		unitCharaGroupObj.transform.localPosition = new Vector3(unitCharaGroupObj.transform.localPosition.x/100, unitCharaGroupObj.transform.localPosition.y/100, 0);
		
		
		//出撃コスト
		int fuelVal = 0;
		int ammunitionVal = 0;
		bool isExistMember = false;
		int locUnitIdx = -1;
		//隊員の数だけループ
		for(int i=0;i<6;i++){
			locUnitIdx = -1;
			for(int j = 0 ; j < susView.sallyUnitInfoData.unit.member.Count ; j++) {
				if(i == susView.sallyUnitInfoData.unit.member[j].idx - 1) {
					locUnitIdx = j;
				}
			}

			if (locUnitIdx >= 0) {
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i+1).ToString()).FindChild("img").GetComponent<Image>().sprite = SUSResManager.Instance.GetBannerSprite(susView.sallyUnitInfoData.unit.member[locUnitIdx]);
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i+1).ToString()).FindChild("charaName").GetComponent<Text>().text = susView.sallyUnitInfoData.unit.member[locUnitIdx].nickname;

				//gauge
				float hpRate = (float)(susView.sallyUnitInfoData.unit.member[locUnitIdx].hp) / (float)(susView.sallyUnitInfoData.unit.member[locUnitIdx].hp_max);
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i+1).ToString()).FindChild("hpGauge").FindChild("gaugeVal").GetComponent<Image>().fillAmount = hpRate;

				//kind and frame 1=soldiers, 2=armor 3=para
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i+1).ToString()).FindChild("charaType").GetComponent<Image>().sprite = Resources.Load<Sprite>(UnitDef.GetCharacterKindImagePath(susView.sallyUnitInfoData.unit.member[locUnitIdx].kind - 1, susView.sallyUnitInfoData.unit.member[locUnitIdx].mrg));
				
				//state 大破、小破、入渠
				if(susView.sallyUnitInfoData.unit.member[locUnitIdx].state != 0) {
					unitCharaGroupObj.transform.FindChild("charaBanner" + (i+1).ToString()).FindChild("damageIcon").GetComponent<Image>().enabled = true;
					string damageSprName = null;
					switch(susView.sallyUnitInfoData.unit.member[locUnitIdx].state){
					case 1:	damageSprName = SUSResDefine.DAMAGE_ICON_S; break;
					case 2:	damageSprName = SUSResDefine.DAMAGE_ICON_H; break;
					case 3:	damageSprName = SUSResDefine.DAMAGE_ICON_B; break;
					case 6:	damageSprName = SUSResDefine.DAMAGE_ICON_R; break;
					case 7:	damageSprName = SUSResDefine.HAKEN_ICON; break;
					}
					unitCharaGroupObj.transform.FindChild("charaBanner" + (i+1).ToString()).FindChild("damageIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(SUSResDefine.DAMAGE_ICON_IMG_PATH + damageSprName);
				}
				// The level is appended to the text the prefab already holds. This happens only
				// once because the whole group is recreated on every call.
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i+1).ToString()).FindChild("lvNum").GetComponent<Text>().text += susView.sallyUnitInfoData.unit.member[locUnitIdx].lv.ToString();
				
				// Costs are summed only for slots that hold a member; members costing 10/5 and
				// 20/8 give fuel 30 and ammunition 13.
				fuelVal += susView.sallyUnitInfoData.unit.member[locUnitIdx].cost_fel;
				ammunitionVal += susView.sallyUnitInfoData.unit.member[locUnitIdx].cost_amn;
				isExistMember = true;

				//cr_b 1-1.  1 = subsitute available.
				if (susView.sallyUnitInfoData.unit.member[locUnitIdx].cr_b > 0) {
					isSupport = true;
				}
			} else {
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i+1).ToString()).FindChild("img").gameObject.SetActive(false);
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i+1).ToString()).FindChild("img_noSel").gameObject.SetActive(true);
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i+1).ToString()).FindChild("hpGauge").gameObject.SetActive(false);
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i+1).ToString()).FindChild("charaType").gameObject.SetActive(false);
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i+1).ToString()).FindChild("lvNum").gameObject.SetActive(false);
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i+1).ToString()).FindChild("charaName").gameObject.SetActive(false);
			}
		}

		bool isEnableSally = SetSallyStartBtnEnable(fuelVal, ammunitionVal, isExistMember);

		// sallyOptionPanel exists only after PrepareSallyOptionRightSpace found
		// "Canvas_supplement", so in dispatch mode this block is skipped.
		if (sallyOptionPanel != null) {
			sallyOptionPanel.IsEnableSally = isEnableSally;
			if (isSupport) {
				sallyOptionPanel.assistItemPanel.DeleateExplain();
			} else {
				sallyOptionPanel.assistItemPanel.CreateExplain();
			}
		}
	}
	
	//ユニット選択画面削除
	public void DeleteDispUnit(){
		if(unitDispObj!=null) Destroy(unitDispObj, 0f);
		if(unitCharaGroupObj!=null) Destroy(unitCharaGroupObj, 0f);
	}
	
	//出撃ボタンの有効化制御
	public bool SetSallyStartBtnEnable(int fuelVal, int ammunitionVal, bool isExistMember){
		// Returns false without touching the UI until a Prepare...RightSpace call has created the
		// button.
		if(btnBattleStart == null) return false;

		bool isSlieEnable = true;
		string startNotEnableReason = null;
		
		// The previous dimming effect is destroyed first, so repeated calls do not pile up
		// overlays.
		if(unitDoNotSelEffObj!=null) Destroy(unitDoNotSelEffObj, 0f);
		// 未選択ユニットだった場合は出撃も派遣も不可
		if ((!isSally) && susView.selUnitID == 0) {
			isExistMember = false;
			isSlieEnable = false;
			
			GameObject canvasobj=GameObject.Find("Canvas");
			if(canvasobj!=null){
				unitDoNotSelEffObj = Instantiate(unitDimmedEffPrefab) as GameObject;
				unitDoNotSelEffObj.transform.SetParent(canvasobj.transform);
				unitDoNotSelEffObj.transform.localScale = Vector3.one;
				unitDoNotSelEffObj.transform.localPosition = new Vector3(unitDoNotSelEffObj.transform.localPosition.x/100, unitDoNotSelEffObj.transform.localPosition.y/100, 0);
			}
		}

		// A unit state of 2 blocks both modes and shows the dispatching overlay. Its reason text
		// depends on the mode.
		if (susView.sallyUnitInfoData.unit.state == 2) {
			isExistMember = false;
			isSlieEnable = false;
			
			GameObject canvasobj=GameObject.Find("Canvas");
			if(canvasobj!=null){
				unitDoNotSelEffObj = Instantiate(unitDispathingEffPrefab) as GameObject;
				unitDoNotSelEffObj.transform.SetParent(canvasobj.transform);
				unitDoNotSelEffObj.transform.localScale = Vector3.one;
				unitDoNotSelEffObj.transform.localPosition = new Vector3(unitDoNotSelEffObj.transform.localPosition.x/100, unitDoNotSelEffObj.transform.localPosition.y/100, 0);
			}

			if (isSally) {
				startNotEnableReason = SUSResDefine.NOT_SALLY_REASON_DISPATCH;
			}
			else {
				startNotEnableReason = SUSResDefine.NOT_EXPD_REASON_DISPATCH;
			}
		}

		if (isExistMember) {
			btnBattleStart.transform.FindChild("fuelCost").FindChild("num").GetComponent<TextMesh>().text = fuelVal.ToString();
			btnBattleStart.transform.FindChild("ammunitionCost").FindChild("num").GetComponent<TextMesh>().text = ammunitionVal.ToString();
		}
		else {
			btnBattleStart.CashTransform.FindChild("fuelCost").FindChild("num").GetComponent<TextMesh>().text = "-";
			btnBattleStart.CashTransform.FindChild("ammunitionCost").FindChild("num").GetComponent<TextMesh>().text = "-";
			// Every later check fills the reason only if it is still empty, so the first failure
			// wins. The order is: unit dispatched, no member, materials, leader damaged, no
			// leader, repairing, qualification.
			if (string.IsNullOrEmpty(startNotEnableReason)) {
				startNotEnableReason = SUSResDefine.NOT_SALLY_REASON_NO_LEADER;
			}
		}

		// 燃料または弾薬不足
		if (susView.sallyUnitInfoData.mat.fuel < fuelVal || susView.sallyUnitInfoData.mat.amm < ammunitionVal) {
			if (string.IsNullOrEmpty(startNotEnableReason)) {
				startNotEnableReason = SUSResDefine.NOT_SALLY_REASON_NO_MATERIALS;
			}
			isSlieEnable = false;
		}

		// The leader is the member with idx 1. Leader state 3 blocks the start, a missing leader
		// blocks it, and any member in state 6 blocks it. The branch that sets true only repeats a
		// value that is already true.
		if (isSlieEnable) {
			/* 出撃ボタン有効判定 */
			bool isExistLeader = false;
			for (int i = 0; i < susView.sallyUnitInfoData.unit.member.Count; i++) {
				if(susView.sallyUnitInfoData.unit.member[i].idx == 1) {
					isExistLeader = true;
					if(susView.sallyUnitInfoData.unit.member[i].state == 3) {
						isSlieEnable = false;
						if (string.IsNullOrEmpty(startNotEnableReason)) {
							startNotEnableReason = SUSResDefine.NOT_SALLY_REASON_LEADER_DAMAGE;
						}
					} else {
						isSlieEnable = true;
					}
				}
			}
			if(!isExistLeader){
				isSlieEnable = false;
				if (string.IsNullOrEmpty(startNotEnableReason)) {
					startNotEnableReason = SUSResDefine.NOT_SALLY_REASON_NO_LEADER;
				}
			}
			for(int i = 0 ; i < susView.sallyUnitInfoData.unit.member.Count ; i++) {
				if(susView.sallyUnitInfoData.unit.member[i].state == 6) {
					isSlieEnable = false;
					if (string.IsNullOrEmpty(startNotEnableReason)) {
						startNotEnableReason = SUSResDefine.NOT_SALLY_REASON_REPAIRING;
					}
					break;
				}
			}
		}

		// A sortie needs CheckSallyQualification to pass, which happens only when chk.ng_num is 0.
		if (isSally && isSlieEnable) {
			isSlieEnable = CheckSallyQualification();

			if (!isSlieEnable && string.IsNullOrEmpty(startNotEnableReason)) {
				startNotEnableReason = SUSResDefine.NOT_SALLY_REASON_NOT_FULFILL;
			}
		}

		if (!isSally && isSlieEnable) {
			isSlieEnable = CheckDispatchEnable();

			if (!isSlieEnable && startNotEnableReason == null) {
				startNotEnableReason = SUSResDefine.NOT_EXPD_REASON_NOT_FULFILL;
			}
		}
		
		// The previous explanation panel is always removed. A new one is created on
		// "Canvas_supplement" only when the button ends up disabled.
		if(notSallyExplainEffObj!=null) Destroy(notSallyExplainEffObj, 0f);
		if(isSlieEnable){
			btnBattleStart.IsEnable = true;
			btnBattleStart.enabled = true;
			btnBattleStart.transform.FindChild("selectedAnime").gameObject.SetActive(true);
		}else{
			btnBattleStart.IsEnable = false;
			btnBattleStart.enabled = false;
			btnBattleStart.transform.FindChild("selectedAnime").gameObject.SetActive(false);

			GameObject canvasobj=GameObject.Find("Canvas_supplement");
			if(canvasobj!=null){
				notSallyExplainEffObj = Instantiate(notSallyExplainEffPrefab) as GameObject;
				notSallyExplainEffObj.transform.SetParent(canvasobj.transform);
				notSallyExplainEffObj.transform.localScale = Vector3.one;
				notSallyExplainEffObj.transform.localPosition = new Vector3(notSallyExplainEffObj.transform.localPosition.x/100, notSallyExplainEffObj.transform.localPosition.y/100, 0);

				if (isSally) {
					// A mode-specific suffix is appended to the reason. If the reason is still
					// null, the text is just the suffix.
					startNotEnableReason += SUSResDefine.NOT_SALLY_REASON_ADD;
				}
				else {
					startNotEnableReason += SUSResDefine.NOT_EXPD_REASON_ADD;
				}
				notSallyExplainEffObj.transform.FindChild("str").GetComponent<Text>().text = startNotEnableReason;
			}
		}
		return isSlieEnable;
	}

	/// <summary>
	/// Sets the button state directly without running the checks. It needs btnBattleStart to have
	/// been created by a Prepare...RightSpace call.
	/// </summary>
	public void SetEnableBattleStartBtn(bool isEnable) {
		btnBattleStart.IsEnable = isEnable;
		btnBattleStart.enabled = isEnable;
	}

	public bool CheckSallyQualification() {
		if (susView.sallyUnitInfoData.chk.ng_num == 0) {
			return true;
		}
		return false;
	}

	public bool CheckDispatchEnable() {
		
		// The dispatch requirements come from the AreaSelectData singleton.
		List_Dispatch dispatchData = SingletonMonoBehaviour<AreaSelectData>.Instance.dispatch;
		
		int		unitCount	= 0;		/// 隊員の人数
		int		soldierCount= 0;		/// 歩兵の人数
		int		armorCount	= 0;		/// 機甲の人数
		bool	flagship	= false;	/// 旗艦を含んでいるか
		
		unitCount = susView.sallyUnitInfoData.unit.member.Count;

		// cls 1, 4 and 5 count as soldiers, and cls 2 and 3 count as armor. Any other cls counts
		// only toward the total number of members.
		for (int i=0; i < unitCount; ++i) {
			// 兵士の人数を数える
			if (susView.sallyUnitInfoData.unit.member[i].cls == 1
			    || susView.sallyUnitInfoData.unit.member[i].cls == 4
			    || susView.sallyUnitInfoData.unit.member[i].cls == 5)
				soldierCount++;
			
			// 機甲見を数える
			if (susView.sallyUnitInfoData.unit.member[i].cls == 2
			    || susView.sallyUnitInfoData.unit.member[i].cls == 3)
				armorCount++;
		}
		

		// 旗艦が必要か判定
		if (dispatchData.need != string.Empty) {
			// need is split on commas, and only the first entry is used. The part before ':' is
			// parsed as the required cid, so "105:1,200:2" requires a member with cid 105.
			// int.Parse throws a FormatException if that part is not numeric.
			string[] groups1 = dispatchData.need.Split(',');
			for (int i = 0; i < groups1.Length; ++i) {
				if (i == 0) {
					string[] groups2 = groups1[0].Split(':');
					for (int m=0; m < unitCount; ++m) {
						// 旗艦が含まれているので条件クリア
						if (susView.sallyUnitInfoData.unit.member[m].cid == int.Parse(groups2[0]))
							flagship = true;
					}
				}
			}
		} else {
			// An empty need means no particular member is required.
			flagship = true;
		}

		// All three minimum counts and the required member must be satisfied; for example, num_all
		// 4 with only 3 members returns false.
		if (dispatchData.num_all <= unitCount && dispatchData.num_sol <= soldierCount && dispatchData.num_amr <= armorCount && flagship) {
			return true;
		}

		return false;
	}

	//出撃要素側のタブが開かれた際のセットアップ
	private void CheckSortieItemEnable() {
		// The bike and helicopter options are enabled only while their stock is above 0. This
		// needs sallyOptionPanel to exist.
		sallyOptionPanel.IsEnableBike = susView.sallyUnitInfoData.item.scbike > 0;
		sallyOptionPanel.IsEnableHeli = susView.sallyUnitInfoData.item.scheli > 0;
	}

	public void DisableScoutChange() {
		sallyOptionPanel.DisableBtns();
	}

	//
	//戦闘要素出力先に表示オブジェクト等追加
	//
	public void PrepareSallyOptionRightSpace() {

		//検索＆戦闘開始ボタンの複製生成
		btnBattleStart = (BattleStartBtn)Instantiate(Resources.Load<BattleStartBtn>("Prefabs/SallyUnitSelect/battleStartBtn"));
		// The button is parented under this object. The option panel is created only when
		// "Canvas_supplement" exists.
		btnBattleStart.CashTransform.SetParent(this.transform);

		GameObject canvasobj=GameObject.Find("Canvas_supplement");
		if(canvasobj!=null) {
			sallyOptionPanel = Instantiate(Resources.Load<SallyOptionPanel>("Prefabs/SallyUnitSelect/Sally/SallyOptionPanel"));
			sallyOptionPanel.CashTransform.SetParent(canvasobj.transform);
			sallyOptionPanel.SetSUSView(susView);
			sallyOptionPanel.SetSallyUnitSel(this);
			sallyOptionPanel.CashTransform.localScale = Vector3.one;
			sallyOptionPanel.CashTransform.localPosition = Vector3.zero;
		}
		
		//出撃の場合
		isSally = true;
		
		//使用済みの偵察アイテムを非活性にする
		CheckSortieItemEnable();
		
		if(susView.sallyUnitInfoData.lmt.flg == 1) {
			// lmt.info is comma-separated and its first field is skipped. Two fields show the
			// second, three or more join the second and third with "、", and a single field shows
			// "無し"; for example "x,A,B,C" gives "A、B".
			string[] limits = susView.sallyUnitInfoData.lmt.info.Split(',');
			string lmtInfo = "無し";
			if (limits.Length == 2) {
				lmtInfo = limits[1];
			}
			else
			if (limits.Length > 2) {
				lmtInfo = limits[1] + "、" + limits[2];
			}
			
			for (int i = 0; i < limits.Length; ++i) {
				DebugEx.Log(limits[i]);
			}
			DebugEx.Log(lmtInfo);
			sallyOptionPanel.SetCriteriaStr(lmtInfo);
		}
		else{
			sallyOptionPanel.SetCriteriaStr("無し");
		}
	}

	//派遣時、情報出力先に表示オブジェクトを追加
	public void PrepareExpeditionOptionRightSpace() {
		// Dispatch mode creates no option panel; it only relabels the start button.
		isSally = false;
		//検索＆戦闘開始ボタンの複製生成
		btnBattleStart = (BattleStartBtn)Instantiate(Resources.Load<BattleStartBtn>("Prefabs/SallyUnitSelect/battleStartBtn"));
		btnBattleStart.CashTransform.SetParent(this.transform);
		btnBattleStart.Label.text = "派遣";
	}
	
	//支援艦隊選択状態をデータモデルに渡す
	public void ActionIsSuppotRequest(bool isRequest) {
		susView.isSupportRequest = isRequest;
	}
	
	//ユニット選択画面ボタン押下時アクション
	public void ActionSelBtn( int selBtn, int selUnitID){
		// The unit id is stored only for SALLY_UNIT_BTN_SEL; other buttons change only
		// the state.
		susView.susstat = selBtn;
		if(selBtn == SALLY_UNIT_BTN_SEL){
			susView.selUnitID = selUnitID;
		}
	}

	/// <summary>
	/// Besides the base close, destroys the tab layout, the banner group and the explanation panel.
	/// </summary>
	public override void Close() {
		base.Close();
		
		DeleteDispUnit();
		
		if(notSallyExplainEffObj!=null) Destroy(notSallyExplainEffObj, 0f);
	}
	
}
