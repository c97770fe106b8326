/*
 * Shows a popup with the stats of one equipment item, optionally paging through the equipment
 * entries of a shop item. Init takes a clone of the item and keeps only its equipment details. It
 * then clears the panels and starts WaitForRequest, which posts an EquipmentInfo request for the
 * current page's kind and id and polls until the connection ends. On success the reply is
 * deserialized and passed to SetPanelData, which wires the buttons and stores the slot type;
 * InitResultArea then shows the panel for that type and fills its texts through MakeParam. The
 * next and previous buttons move itemIdx and run Init again, which reloads that page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using UnityEngine.UI;
using Quarotor.Extensions;


public class EquipmentInfoView : BasePopup{

	/// <summary>
	/// The start x.
	/// </summary>
	private const float startX = -285.8922f;
	/// <summary>
	/// The start y.
	/// </summary>
	private const float startY = 169.5f;
	/// <summary>
	/// The y gap.
	/// </summary>
	private const float yGap = -65.6f;


	public bool noConnectingMode = false;

	private List<EquipmentObj> equipments = new List<EquipmentObj>();
	public List<EquipmentObj> Equipments{
		get{return equipments;}
	}

private EquipmentObj selectedEquipmentObj;
/// <summary>
/// The setter stores a new EquipmentObj built from the assigned value, so the getter returns that
/// new instance rather than the object that was assigned.
/// </summary>
public EquipmentObj SelectedEquipmentObj{
	get{return selectedEquipmentObj;}
	set{ selectedEquipmentObj = new EquipmentObj(value);}
}
public const string EquipmentPopupImageRootPath = "Images/UnitOrganizationView/EquipmentPopup/";
public const string EquipmentPopupWeaponPanelImagePath	  = EquipmentPopupImageRootPath + "hensei_soubi_parameterframe_6";
public const string EquipmentPopupVehiclePanelImagePath	  = EquipmentPopupImageRootPath + "Vehicle/hensei_soubi_parameterframe_3";
public const string EquipmentPopupArmorePanelImagePath	  = EquipmentPopupImageRootPath + "Armor/hensei_soubi_parameterframe_2_a";
public const string EquipmentPopupItemPanelImagePath	  = EquipmentPopupImageRootPath + "Amulet/hensei_soubi_parameterframe_2_b";

/// <summary>
/// Gets the equipment base panel.
/// </summary>
/// <returns>The equipment base panel.</returns>
/// <param name="type">Type.</param>
public static string GetEquipmentBasePanel(int type){

	string str = string.Empty;

	// Slot types 1 to 4 map to their frame image paths; any other type leaves the result as
	// string.Empty.
	switch(type){
		case 1: str = EquipmentPopupWeaponPanelImagePath;	 break; // Weapon
		case 2: str = EquipmentPopupVehiclePanelImagePath;	 break; // Vehicle
		case 3: str = EquipmentPopupArmorePanelImagePath;	 break; // Armore
		case 4: str = EquipmentPopupItemPanelImagePath;	 break; // Item
	}

	return str;
}

	[SerializeField]
	private UGUIMenuButton btnClose;
	[SerializeField]
	private UGUIMenuButton btnBack;

	[SerializeField]
	private UGUIMenuButton btnNext;
	[SerializeField]
	private UGUIMenuButton btnPrev;
	[SerializeField]
	private Text txtPage;
		
	[SerializeField]
	private Image selectedEquipmentKindIcon;
	[SerializeField]
	private Text selectedEquipmentKindStr;
	[SerializeField]
	private Text selectedEquipmentNameStr;	
		
		
	[SerializeField]
	private Text commonParamStr1;	
	[SerializeField]
	private Text commonParamStr2;	
	[SerializeField]
	private Text commonParamStr3;	
	[SerializeField]
	private Text commonParamStr4;	
	[SerializeField]
	private Text commonParamStr5;	
	[SerializeField]
	private Text commonParamStr6;
		
		
	[SerializeField]
	private Text weaponParamCostStr;
		
	[SerializeField]
	private Text weaponParamRangeShortStr;
	[SerializeField]
	private Text weaponParamRangeLongStr;
		
		
	[SerializeField]
	private Text VehicleParamCostStr;
		
	[SerializeField]
	private Text VehicleKindStr1;
	[SerializeField]
	private Text VehicleKindStr2;
		
		
	[SerializeField]
	private Text ArmorParamCostStr;
		
	[SerializeField]
	private Text ArmorInfoStr;
		
		
	[SerializeField]
	private Text ItemEffectStr;
		
	
	/// <summary>
	/// Built in SetPanelData only to carry the slot type; InitResultArea reads its type to pick the
	/// frame, the icon and the parameter panel.
	/// </summary>
	private BattalionMember equipmentJSONData;
	/// <summary>
	/// Last equipment record received from the server; MakeBaseData returns it in place of its
	/// zeroed record whenever it is set.
	/// </summary>
	private BattalionUnit_Equip_Arms changeEquipmentData;
		
	// どの装備のタイプを見ているのか
	private int slotType;
		
	/// <summary>
	/// MakeParam paints each value in one of these three colors, depending on how the value
	/// compares with its base value.
	/// </summary>
	private Color32 paramNormalColor= new Color32(255,255,255,255);
	private Color32 paramPlusColor	= new Color32(50,255,248,255);
	private Color32 paramMinusColor = new Color32(255,112,68,255);


	/// <summary>
	/// Tells MakeParam how to read a value: TypeCost and TypeReload count a lower value as better,
	/// and TypeBallet shows 999 or more as an infinity sign.
	/// </summary>
	private enum ParamType{
		TypeNormal = 0,
		TypeBallet,
		TypeCost,
		TypeReload,
	}

	#region MonoBehaviour

	private void OnDestroy(){
		// Releases assets loaded through Resources.Load, such as the frame and icon sprites, once
		// nothing references them.
		Resources.UnloadUnusedAssets();
	}   

		#endregion

		/// <summary>
		/// Refreshes the paging controls from itemIdx and the list kept by Init(SHPItem). With 3
		/// entries and itemIdx 0, next shows, previous hides and the label reads "1 / 3". With no
		/// list, the next button is not touched, and the label is hidden and emptied.
		/// </summary>
		private void ReloadPageState()
		{
			// nextボタン
			if(refEquipments != null)
				btnNext.gameObject.SetActive((itemIdx < refEquipments.detail.Length - 1));			
			btnPrev.gameObject.SetActive((itemIdx > 0));
			btnNext.IsUsed = false;
			btnPrev.IsUsed = false;

			// ページ番号
			if(refEquipments != null){
				// The page number is shown only when there are two or more entries.
				txtPage.enabled = refEquipments.detail.Length > 1;		
				txtPage.text = (itemIdx + 1).ToString() + " / " + refEquipments.detail.Length;
			}else{
				txtPage.enabled = false;	
				txtPage.text = string.Empty;	
			}
		}

	// ページ送りボタン
	private int itemIdx;
	/// <summary>
	/// Clone of the shop item reduced by Init to its equipment details. itemIdx indexes its detail
	/// array and stays between 0 and Length - 1, because OnClickButton only moves it inside those
	/// bounds.
	/// </summary>
	private SHPItem refEquipments;

	/// <summary>
	/// Sets the buttons lock.
	/// </summary>
	/// <param name="isLock">If set to <c>true</c> is lock.</param>
	private void SetButtonsLock(bool isLock)
	{
		// Locking disables close, next and previous together, so the user cannot page while a
		// request is pending.
		btnClose.IsEnable 	= !isLock;
		btnNext.IsEnable 	= !isLock;
		btnPrev.IsEnable 	= !isLock;
	}

	/// <summary>
	/// wiat通信
	/// </summary>
	private IEnumerator WaitForRequest(int kind,int eid){

		// ローディングパネル
		loadPanel.ShowUp(0f);

		// The buttons stay locked until the result below has been handled.
		SetButtonsLock(true);

		// パラメータの作成
		EquipmentRequestParam reqParam = new EquipmentRequestParam();
		// kind and eid come from the kind and cid of the detail being shown.
		reqParam.kind = kind;
		reqParam.eid = eid;

		// 通信開始
		netManager.PostRequest(WWWDef.APIType.EquipmentInfo,reqParam);

		// 待機時間
		while(netManager.WWWState == WWWDef.WWWState.Connecting){
			// 処理を待つための記述
			yield return null;
		}

		// 通信が完了した時の処理
		switch(netManager.Result){
		// Only Success fills the panels. TimeOut and SurverError run ErrorResponse, which ends at
		// once, and any other result skips both, so the panels stay as ResetPanelInfo left them.
		case WWWDef.Result.Success:
			yield return SuccessResponse();
			break;
		case WWWDef.Result.TimeOut:
		case WWWDef.Result.SurverError:
			yield return ErrorResponse();
			break;
		}

		// The unlock and the loading-panel hide run after every result, because the switch has no
		// early exit.
		SetButtonsLock(false);

		loadPanel.Hide(0f);
	}
	
	/// <summary>
	/// 通信成功処理
	/// </summary>
	private IEnumerator SuccessResponse(){
		// Reads the reply body, deserializes it to EquipmentInfo and passes on its record and slot
		// type; the type decides which parameter panel is shown.
		var resJsonString = netManager.GetReponsJSON();
		EquipmentInfo equipInfo = JsonUtil.Deserialize<EquipmentInfo>(resJsonString);
		SetPanelData(equipInfo.info,equipInfo.type);
		yield break;
	}

	/// <summary>
	/// 通信失敗時処理
	/// </summary>
	private IEnumerator ErrorResponse(){
		yield break;
	}
	
	public void Init(SHPItem item){

		if(item == null){return;}

		// The detail filtering below is applied to the object returned by Clone, and that object
		// becomes refEquipments.
		refEquipments = item.Clone();
		
		// キャラデータから装備品のデータのみ抽出
		refEquipments.detail = ContainEquipmentDetails(refEquipments).ToArray();

		ResetPanelInfo();
		// Requests the entry at the current itemIdx, so after OnClickButton moves the index this
		// call loads the new page. Running Init again on refEquipments filters a list that is
		// already filtered, which leaves it unchanged.
		StartCoroutine(WaitForRequest(refEquipments.detail[itemIdx].kind,refEquipments.detail[itemIdx].cid));	

		// ページ送り周り
		ReloadPageState();
	}

	/// <summary>
	/// Shows a single detail without building a paging list. refEquipments keeps any earlier value,
	/// so ReloadPageState reflects that list, or hides the label when there is none.
	/// </summary>
	public void Init(SHPItemDetail detail){
		if(detail == null){return;}
		ResetPanelInfo();
		StartCoroutine(WaitForRequest(detail.kind,detail.cid));

		// ページ送り周り
		ReloadPageState();
	}

	/// <summary>
	/// Sets the panel data.
	/// </summary>
	/// <param name="equip">Equip.</param>
	/// <param name="slotType">Slot type.</param>
	public void SetPanelData(BattalionUnit_Equip_Arms equip, int slotType) {

			changeEquipmentData = equip;

			// イベント登録
			if(btnClose != null) {
				// The handlers are assigned, not added, so calling this on every page change
				// leaves exactly one handler on each button.
				btnClose.onClick = OnClickButton;
			}

			// 次へボタン	
			if(btnNext != null) {
				btnNext.onClick = OnClickButton;
			}

			// 前へボタン	
			if(btnPrev != null) {
				btnPrev.onClick = OnClickButton;
			}

			// This dummy BattalionMember is used here only to hold the slot type.
			equipmentJSONData = new BattalionMember();

			equipmentJSONData.CreateDummy();
			equipmentJSONData.type = slotType;

			// 結果を表示
			InitResultArea(equip);
		}
		
		public void InitResultArea(BattalionUnit_Equip_Arms equipmentData) {

		base.transform.Find("popup/EquipBase/").gameObject.SetActive(true);
		// The frame sprite is chosen by slot type through UODef; the icon and kind label are
		// chosen by slot type together with the equipment's kind.
		base.transform.Find("popup/EquipBase").GetComponent<Image>().sprite = Resources.Load<Sprite> (UODef.GetEquipmentBasePanel (equipmentJSONData.type));
		selectedEquipmentKindIcon.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(equipmentJSONData.type,equipmentData.kind));
		selectedEquipmentKindStr.text = WeaponDef.GetEquipKindStr(equipmentJSONData.type, equipmentData.kind);
		selectedEquipmentNameStr.text = equipmentData.name;


		// 比較用の装備品データ
		BattalionUnit_Equip_Arms compareData =  new BattalionUnit_Equip_Arms();
		// Every value below is colored against this base record from MakeBaseData.
		compareData = MakeBaseData();

		// 共通情報
		switch(equipmentJSONData.type) {

		// Each case turns on the pair of panels that ResetPanelInfo turned off and fills only the
		// texts on those panels. A type outside 1 to 4 shows no parameter panel.
		case 1: // Weapon
			base.transform.Find("popup/EquipBase/paramBaseWeapon").gameObject.SetActive(true);
			base.transform.Find("popup/EquipBase/paramWeapon").gameObject.SetActive(true);

			// Cost uses TypeCost, so a cost above the base is painted in the minus color.
			weaponParamCostStr		= MakeParam(weaponParamCostStr,		compareData.add_cost_amn,equipmentData.add_cost_amn,ParamType.TypeCost);

			weaponParamRangeShortStr= MakeParam(weaponParamRangeShortStr, 	compareData.range_short,equipmentData.range_short);
			weaponParamRangeLongStr	= MakeParam(weaponParamRangeLongStr, 	compareData.range_long,equipmentData.range_long);

			commonParamStr1			= MakeParam(commonParamStr1,	 			compareData.atk_sol_max,equipmentData.atk_sol_max);
			commonParamStr2			= MakeParam(commonParamStr2,	 			compareData.atk_amr_max,equipmentData.atk_amr_max);
			commonParamStr3			= MakeParam(commonParamStr3,	 			compareData.atk_fly_max,equipmentData.atk_fly_max);
			commonParamStr4			= MakeParam(commonParamStr4,	 			compareData.hit,equipmentData.hit);
			// Bullet uses TypeBallet, so a count of 999 or more is shown as ∞.
			commonParamStr5			= MakeParam(commonParamStr5,	 			compareData.bullet,equipmentData.bullet,ParamType.TypeBallet);
			commonParamStr6			= MakeParam(commonParamStr6,	 			compareData.reload,equipmentData.reload);
			break;
		
		case 2: // Vehicle
			base.transform.Find("popup/EquipBase/paramBaseVehicle").gameObject.SetActive(true);
			base.transform.Find("popup/EquipBase/paramVehicle").gameObject.SetActive(true);
			VehicleParamCostStr		= MakeParam(VehicleParamCostStr,compareData.cost_fuel,equipmentData.cost_fuel,ParamType.TypeCost);
			
			// The first kind label always shows class 0; the second shows the equipment's own cls.
			VehicleKindStr1.text = UODef.GetUnitClassStr(0);
			VehicleKindStr2.text = UODef.GetUnitClassStr(equipmentData.cls);

			commonParamStr1			= MakeParam(commonParamStr1,	 			compareData.move,equipmentData.move);
			commonParamStr2			= MakeParam(commonParamStr2,	 			compareData.add_def,equipmentData.add_def);
			commonParamStr4			= MakeParam(commonParamStr4,	 			compareData.add_avo,equipmentData.add_avo);
			break;

		case 3: // Armore
			base.transform.Find("popup/EquipBase/paramBaseArmor").gameObject.SetActive(true);
			base.transform.Find("popup/EquipBase/paramArmor").gameObject.SetActive(true);
			ArmorParamCostStr	= MakeParam(ArmorParamCostStr,
			                             compareData.cost_fuel,equipmentData.cost_fuel,ParamType.TypeCost);

			ArmorInfoStr.text = equipmentData.info;
			commonParamStr2		= MakeParam(commonParamStr2,compareData.add_def,equipmentData.add_def);
			commonParamStr5		= MakeParam(commonParamStr5,compareData.add_avo,equipmentData.add_avo);
			break;

		case 4: // Item
			base.transform.Find("popup/EquipBase/paramBaseAmulet").gameObject.SetActive(true);
			base.transform.Find("popup/EquipBase/paramAmulet").gameObject.SetActive(true);
			ItemEffectStr.text = equipmentData.info;

			commonParamStr1		= MakeParam(commonParamStr1,compareData.add_def,equipmentData.add_def);
			commonParamStr4		= MakeParam(commonParamStr4,compareData.add_avo,equipmentData.add_avo);
			break;
		}
	}

	/// <summary>
	/// Hides every type panel and empties the six shared texts, so a text that the next type leaves
	/// unset does not show old values. For example, the Vehicle case never sets commonParamStr3, so
	/// it stays empty.
	/// </summary>
	private void ResetPanelInfo()
	{
		// These paths match the ones InitResultArea looks up under
		// popup/EquipBase.
		base.transform.Find("popup/EquipBase/paramBaseWeapon").gameObject.SetActive(false);
		base.transform.Find("popup/EquipBase/paramWeapon").gameObject.SetActive(false);
		
		base.transform.Find("popup/EquipBase/paramBaseVehicle").gameObject.SetActive(false);
		base.transform.Find("popup/EquipBase/paramVehicle").gameObject.SetActive(false);
		
		base.transform.Find("popup/EquipBase/paramBaseArmor").gameObject.SetActive(false);
		base.transform.Find("popup/EquipBase/paramArmor").gameObject.SetActive(false);
		
		base.transform.Find("popup/EquipBase/paramBaseAmulet").gameObject.SetActive(false);
		base.transform.Find("popup/EquipBase/paramAmulet").gameObject.SetActive(false);

		commonParamStr1.text = string.Empty;	
		commonParamStr2.text = string.Empty;	
		commonParamStr3.text = string.Empty;	
		commonParamStr4.text = string.Empty;	
		commonParamStr5.text = string.Empty;
		commonParamStr6.text = string.Empty;
	}
		
		/// <summary>
		/// Without a type, the value is treated as TypeNormal, where a higher value counts as
		/// better.
		/// </summary>
		private Text MakeParam(Text text,int basePrm,int newPrm){
			return MakeParam(text,basePrm,newPrm,ParamType.TypeNormal);
		}
		
		
		/// <summary>
		/// Colors the text by comparing newPrm with basePrm, then writes newPrm and returns the
		/// same Text. For TypeCost and TypeReload a larger value is worse: with base 0, a new value
		/// of 5 gets the minus color and -2 gets the plus color. Other types swap the two colors,
		/// and equal values get the normal color.
		/// </summary>
		private Text MakeParam(Text text,int basePrm,int newPrm,ParamType type){
			
			if(newPrm > basePrm){
				if(type == ParamType.TypeCost || type == ParamType.TypeReload){
					text.color = paramMinusColor;
				}else{
					text.color = paramPlusColor;
				}
			}else if(newPrm < basePrm){
				if(type == ParamType.TypeCost || type == ParamType.TypeReload){
					text.color = paramPlusColor;
				}else{
				text.color = paramMinusColor;
				}
			}else if(newPrm == basePrm){
				text.color = paramNormalColor;
			}
			text.text = newPrm.ToString();
			
			// Only TypeBallet replaces the number: 999 is shown as ∞, while 998 stays "998".
			if(type == ParamType.TypeBallet){
				if(newPrm >= 999){
					text.text = "∞";
				}
			}
			return text;
		}
		
		/// <summary>
		/// Builds a record with the flags and the fields of the current slotType zeroed, then
		/// returns changeEquipmentData in its place whenever SetPanelData has set it.
		/// </summary>
		private BattalionUnit_Equip_Arms MakeBaseData(){
			
			BattalionUnit_Equip_Arms tmp = new BattalionUnit_Equip_Arms();
			
			tmp.eq_flg = 0;
			tmp.eq_uid = 0;
			
			switch(slotType) {
			case 1: // Weapon
				tmp.add_cost_amn = 0;
			tmp.range_short = 0;
			tmp.range_long = 0	;
			tmp.atk_sol_max= 0;
			tmp.atk_amr_max= 0;
			tmp.atk_fly_max= 0;
			tmp.hit= 0;
			tmp.bullet= 0;
			tmp.reload= 0;
				break;
			case 2: // Vehicle
				tmp.vid = 0;
				tmp.cls = 0;
				tmp.cost_fuel = 0;
				tmp.move = 0;
				tmp.add_def = 0;
				tmp.add_avo = 0;
				tmp.add_slot = 0;
				tmp.se = 0;
				break;
			case 3: // Armore
				tmp.aid = 0;
				tmp.eff_val1 = 0;
				tmp.eff_val2 = 0;
				tmp.eff_val3 = 0;
				tmp.vanish = 0;
				tmp.rpa_stl = 0;
				break;
			case 4: // Item
				tmp.iid = 0;
				tmp.eff_val1 = 0;
				tmp.eff_val2 = 0;
				tmp.eff_val3 = 0;
				tmp.vanish = 0;
				tmp.rpa_stl = 0;
				break;
			}
			
			if(changeEquipmentData != null) {
				tmp = changeEquipmentData;
			}
			return tmp;
		}
		
		private void OnClickButton(ClickableObj sender) {
			var button = sender as UGUIMenuButton;
			
			// Each bounds check keeps itemIdx inside the detail array before Init reloads. With 2
			// entries and itemIdx 1, pressing next does nothing.
			if(button == btnNext && refEquipments.detail.Length > itemIdx + 1){
				itemIdx += 1;
				Init(refEquipments);
			}
			if(button == btnPrev && itemIdx - 1 >= 0){
				itemIdx -= 1;
				Init(refEquipments);
			}
		}

	#region IO

	public class EquipmentRequestParam{
		/// <summary>
		/// Values sent with the EquipmentInfo request: the detail's kind, and its cid as eid.
		/// </summary>
		public int kind;
		public int eid;
	}

	/// <summary>
	/// Def.EquipInfo 取得用のクラス.
	/// </summary>
	public class EquipmentInfo{
		/// <summary>
		/// The reply's equipment record, plus the slot type that selects the panel.
		/// </summary>
		public BattalionUnit_Equip_Arms info;
		public int type;
	}

	#endregion

	/// <summary>
	/// 装備ステータスであるアイテムを抽出する
	/// </summary>
	/// <returns>The equipment details.</returns>
	private List<SHPItemDetail> ContainEquipmentDetails(SHPItem item)
	{
		// Keeps the details whose kind is 6, 7, 8 or 9, in their original order; if none match,
		// the list is empty.
		List<SHPItemDetail> items = new List<SHPItemDetail>();

		foreach(var detail in item.detail){
			switch(detail.kind){
			case 6:
			case 7:
			case 8:
			case 9:
				items.Add(detail);	break;
			}
		}

		return items;
	}
}
