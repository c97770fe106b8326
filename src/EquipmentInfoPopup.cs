/*
 * Shows a detail popup for one piece of equipment: it fetches the stats from the server and fills
 * a layout chosen by the equipment category. Each Init overload resets the panels, starts
 * WaitForRequest, and then refreshes paging and scene-specific visibility. On success,
 * SuccessResponse passes the decoded data to SetPanelData, which wires the buttons and calls
 * InitResultArea to pick the panels and color each value through MakeParam. Built from an SHPItem,
 * the filtered detail list and itemIdx drive next/prev paging, and each page step re-runs Init.
 * FinishAnim notifies a popup found by the active scene's name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using WWWDef = Quarotor.Common.Network.WWWDef;

public class EquipmentInfoPopup : BasePopup {

	private const float startX = -285.8922f;
	private const float startY = 169.5f;
	private const float yGap = -65.6f;

	[SerializeField]
	private UGUIMenuButton btnBack;

	[SerializeField]
	private UGUIMenuButton btnClose;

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

	#region definition
	/// <summary>
	/// Selects how MakeParam colors a change. TypeCost and TypeReload treat a higher value as
	/// worse, TypeNormal treats it as better, and TypeBallet also shows values of 999 or more as
	/// "∞".
	/// </summary>
	private enum ParamType
	{
		TypeNormal,
		TypeBallet,
		TypeCost,
		TypeReload
	}
	#endregion

	/// <summary>
	/// Color for a value equal to its baseline; paramPlusColor marks an improvement and
	/// paramMinusColor a worsening, as MakeParam decides.
	/// </summary>
	private Color32 paramNormalColor = new Color32(255, 255, 255, 255);
	private Color32 paramPlusColor = new Color32(50, 255, 248, 255);
	private Color32 paramMinusColor = new Color32(255, 112, 68, 255);

	private Animator animator ;
	/// <summary>
	/// Placeholder member whose type field carries the equipment category from SetPanelData into
	/// InitResultArea.
	/// </summary>
	private BattalionMember equipmentJSONData ;
	/// <summary>
	/// Equipment last passed to SetPanelData; whenever it is not null, MakeBaseData uses it as the
	/// comparison baseline instead of zeros.
	/// </summary>
	private BattalionUnit_Equip_Arms changeEquipmentData;
	private int slotType;

	public bool noConnectingMode;
    /// <summary>
    /// Clone whose detail array holds only kinds 6 to 9. It is null unless the SHPItem overload of
    /// Init has run, and ReloadPageState then hides the page text.
    /// </summary>
    private SHPItem refEquipments;
    /// <summary>
    /// Index into refEquipments.detail; it is changed only by the next and prev buttons, which
    /// check the bounds first.
    /// </summary>
    private int itemIdx;

	private List<EquipmentObj> equipments = new List<EquipmentObj>();
	public List<EquipmentObj> Equipments
	{
		get{return equipments;}
	}

	/// <summary>
	/// The setter builds a new EquipmentObj from the value rather than keeping the reference that
	/// was passed in.
	/// </summary>
	public EquipmentObj SelectedEquipmentObj{
		get{ return this.selectedEquipmentObj;}
		set{ 
			selectedEquipmentObj = new EquipmentObj (value);
		}
	}

	private EquipmentObj selectedEquipmentObj;

	public const string EquipmentPopupImageRootPath = "Images/UnitOrganizationView/EquipmentPopup/";
	public const string EquipmentPopupWeaponPanelImagePath = EquipmentPopupImageRootPath + "hensei_soubi_parameterframe_6";
	public const string EquipmentPopupVehiclePanelImagePath = EquipmentPopupImageRootPath + "Vehicle/" + "hensei_soubi_parameterframe_3";
	public const string EquipmentPopupArmorePanelImagePath = EquipmentPopupImageRootPath + "Armor/" + "hensei_soubi_parameterframe_2_a";
	public const string EquipmentPopupItemPanelImagePath = EquipmentPopupImageRootPath + "Amulet/" + "hensei_soubi_parameterframe_2_b";

	/// <summary>
	/// Releases assets no longer referenced, such as the sprites loaded with Resources.Load for the
	/// frame and icon.
	/// </summary>
	private void OnDestroy()
	{	
		Resources.UnloadUnusedAssets();
	}

	private void Start()
	{
		// The animator is enabled only when back or close is pressed, just before the hide clip
		// plays.
		animator = GetComponent<Animator>();
	}

	/// <summary>
	/// Maps category 1 to 4 to the weapon, vehicle, armor and amulet frame sprite paths; any other
	/// value yields an empty string.
	/// </summary>
	public static string GetEquipmentBasePanel(int type)
	{
		string retStr = string.Empty;
		switch (type) {
		case 1:
			retStr = EquipmentPopupWeaponPanelImagePath;
			break;
		case 2:
			retStr = EquipmentPopupVehiclePanelImagePath;
			break;
		case 3:
			retStr = EquipmentPopupArmorePanelImagePath;
			break;
		case 4:
			retStr = EquipmentPopupItemPanelImagePath;
			break;
		}

		return retStr;
	}
		
	/// <summary>
	/// Next shows only while a later detail exists, and prev only while itemIdx is above 0. For
	/// example, with 3 details and itemIdx 2 the text reads "3 / 3", next is hidden and prev is
	/// shown. The page text is hidden for a single detail or when no SHPItem was given.
	/// </summary>
	private void ReloadPageState()
	{
        if (refEquipments != null)
        {
            btnNext.gameObject.SetActive(itemIdx < refEquipments.detail.Length - 1);
        }
        btnPrev.gameObject.SetActive(itemIdx > 0);
		btnNext.IsUsed = false;
		btnPrev.IsUsed = false;
        if (refEquipments != null)
        {
            txtPage.enabled = refEquipments.detail.Length > 1;
            txtPage.text = (itemIdx + 1).ToString() + " / " + refEquipments.detail.Length;
        }
        else
        {
            txtPage.enabled = false;
            txtPage.text = string.Empty;
        }
	}

    /// <summary>
    /// Turns off IsEnable on close, next and prev while locked; btnBack is not included.
    /// </summary>
    private void SetButtonsLock(bool isLock)
    {
        btnClose.IsEnable = !isLock;
        btnNext.IsEnable = !isLock;
        btnPrev.IsEnable = !isLock;
    }

    /// <summary>
    /// StartCoroutine runs this up to its first yield, so the load panel and the button lock are in
    /// place before the calling Init continues. It polls once per frame until the state leaves
    /// Connecting. Results other than Success, TimeOut and SurverError run no handler. After the
    /// switch, the lock is released and the load panel hidden.
    /// </summary>
    private IEnumerator WaitForRequest(int kind, int eid)
    {
        loadPanel.ShowUp();
        SetButtonsLock(true);
		
        // サーバーに問い合わせ
        EquipmentRequestParam reqParam = new EquipmentRequestParam();
        reqParam.kind = kind;
        reqParam.eid = eid;
        netManager.PostRequest<EquipmentRequestParam>(WWWDef.APIType.EquipmentInfo, reqParam);

        // 通信終了まで待つ
        while(netManager.WWWState == WWWDef.WWWState.Connecting)
        {
            yield return null;
        }

        // 結果
        switch (netManager.Result)
        {
            case WWWDef.Result.Success:
                yield return SuccessResponse();
                break;

            case WWWDef.Result.TimeOut:
            case WWWDef.Result.SurverError:
                yield return ErrorResponse();
                break;
        }
        // ブロック解除
        SetButtonsLock(false);
        loadPanel.Hide();
    }

    private IEnumerator SuccessResponse()
    {
        // レスポンスを処理
        string resJsonString = netManager.GetReponsJSON();
        // The response carries the stats in info and the category in type, which becomes the
        // slotType passed to SetPanelData.
        EquipmentInfo equipInfo = JsonUtil.Deserialize<EquipmentInfo>(resJsonString);
        SetPanelData(equipInfo.info, equipInfo.type);
        yield break;
    }

    private IEnumerator ErrorResponse()
    {
        // Does nothing, so the panels stay as ResetPanelInfo left them; the caller still releases
        // the lock and hides the load panel.
        yield break;
    }

	/// <summary>
	/// Stops any playing voice and hides the page text in PVPView and InvestigationView. Every Init
	/// calls this after ReloadPageState, so this hiding overrides it.
	/// </summary>
	private void ChangeSceneInfoDiffs(){
        soundManager.StopVoice();
		string sceneName = SceneManager.GetActiveScene().name;
		switch (sceneName ){
		case "ShopView":
			break;
		case "PVPView":
			txtPage.enabled = false;
			break;
		case "InvestigationView":
			txtPage.enabled = false;
			break;
		default:
			break;
		}
	}

    /// <summary>
    /// Precondition: after filtering to kinds 6 to 9, the item must still have a detail at itemIdx,
    /// or the index in the StartCoroutine call throws. Paging calls this again with refEquipments
    /// itself, and filtering an already filtered list leaves it unchanged.
    /// </summary>
    public void Init(SHPItem item)
    {
        if (item == null)
        {
            return;
        }
        refEquipments = item.Clone();
        refEquipments.detail = this.ExtractEquipmentDetails(refEquipments).ToArray();
        ResetPanelInfo();
        StartCoroutine(WaitForRequest(refEquipments.detail[itemIdx].kind, refEquipments.detail[itemIdx].cid));
        ReloadPageState();
        ChangeSceneInfoDiffs();
    }

    /// <summary>
    /// Shows a single detail without changing refEquipments; its cid is sent as the request's eid.
    /// </summary>
    public void Init(SHPItemDetail detail)
    {
        if (detail == null)
        {
            return;
        }
        ResetPanelInfo();
        StartCoroutine(WaitForRequest(detail.kind, detail.cid));
        ReloadPageState();
        ChangeSceneInfoDiffs();
    }

    /// <summary>
    /// Same as the detail overload, but the kind and id are given directly; cid is sent as eid.
    /// </summary>
    public void Init(int kind, int cid)
    {
        ResetPanelInfo();
        StartCoroutine(WaitForRequest(kind, cid));
        ReloadPageState();
        ChangeSceneInfoDiffs();
    }

	/// <summary>
	/// Assigning onClick replaces any earlier handler, so repeated calls do not stack handlers. The
	/// dummy member only carries slotType into InitResultArea.
	/// </summary>
	public void SetPanelData(BattalionUnit_Equip_Arms equip ,int slotType)
	{
		changeEquipmentData = equip;

		if (btnBack != null) {
			btnBack.onClick = OnClickButton;
		}
		if (btnClose != null) {
			btnClose.onClick = OnClickButton;
		}

		if (btnNext != null) {
			btnNext.onClick = OnClickButton;
		}
		if (btnPrev != null) {
			btnPrev.onClick = OnClickButton;
		}
		equipmentJSONData = new BattalionMember ();
		equipmentJSONData.CreateDummy ();
		equipmentJSONData.type = slotType; 
		InitResultArea (equip);
	}

	/// <summary>
	/// Relies on ResetPanelInfo having run first, because each case activates only its own panels
	/// and fills some common slots. For example, armor fills commonParamStr2 and 5, so slots 1, 3,
	/// 4 and 6 stay empty. A category outside 1 to 4 gets the frame, icon and name but no parameter
	/// panel.
	/// </summary>
	public void InitResultArea(BattalionUnit_Equip_Arms equipmentData){
		transform.Find ("popup/EquipBase/").gameObject.SetActive (true);
		transform.Find("popup/EquipBase").GetComponent<Image>().sprite = Resources.Load<Sprite>(UODef.GetEquipmentBasePanel(equipmentJSONData.type));
		selectedEquipmentKindIcon.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(equipmentJSONData.type,equipmentData.kind ));
		selectedEquipmentKindStr.text    = WeaponDef.GetEquipKindStr(equipmentJSONData.type,equipmentData.kind );
		selectedEquipmentNameStr.text = equipmentData.name;

		BattalionUnit_Equip_Arms BaseData = new BattalionUnit_Equip_Arms();

		BaseData = MakeBaseData();
		switch (equipmentJSONData.type) {
		case 1:
			transform.Find ("popup/EquipBase/paramBaseWeapon").gameObject.SetActive(true);
			transform.Find ("popup/EquipBase/paramWeapon").gameObject.SetActive(true);
			weaponParamCostStr		= MakeParam(weaponParamCostStr,BaseData.add_cost_amn,equipmentData.add_cost_amn,ParamType.TypeCost);
			weaponParamRangeShortStr= MakeParam(weaponParamRangeShortStr,BaseData.range_short,equipmentData.range_short);
			weaponParamRangeLongStr	= MakeParam(weaponParamRangeLongStr,BaseData.range_long,equipmentData.range_long);
			commonParamStr1			= MakeParam(commonParamStr1,BaseData.atk_sol_max,equipmentData.atk_sol_max);
			commonParamStr2			= MakeParam(commonParamStr2,BaseData.atk_amr_max,equipmentData.atk_amr_max);
			commonParamStr3			= MakeParam(commonParamStr3,BaseData.atk_fly_max,equipmentData.atk_fly_max);
			commonParamStr4			= MakeParam(commonParamStr4,BaseData.hit,equipmentData.hit);
			commonParamStr5			= MakeParam(commonParamStr5,BaseData.bullet,equipmentData.bullet,ParamType.TypeBallet);
			commonParamStr6			= MakeParam(commonParamStr6,BaseData.reload,equipmentData.reload);
			break;
		case 2:
			transform.Find ("popup/EquipBase/paramBaseVehicle").gameObject.SetActive(true);
			transform.Find ("popup/EquipBase/paramVehicle").gameObject.SetActive(true);
			VehicleParamCostStr     = MakeParam(VehicleParamCostStr,BaseData.cost_fuel,equipmentData.cost_fuel,ParamType.TypeCost);
			// The first vehicle label always shows class 0; the second shows the equipment's own
			// class.
			VehicleKindStr1.text    = UODef.GetUnitClassStr(0);
			VehicleKindStr2.text    = UODef.GetUnitClassStr(equipmentData.cls);
			commonParamStr1			= MakeParam(commonParamStr1,BaseData.move,equipmentData.move);
			commonParamStr2			= MakeParam(commonParamStr2,BaseData.add_def,equipmentData.add_def);
			commonParamStr4			= MakeParam(commonParamStr4,BaseData.add_avo,equipmentData.add_avo);
			break;
		case 3:
			transform.Find ("popup/EquipBase/paramBaseArmor").gameObject.SetActive(true);
			transform.Find ("popup/EquipBase/paramArmor").gameObject.SetActive(true);
			ArmorParamCostStr		= MakeParam(ArmorParamCostStr,BaseData.cost_fuel,equipmentData.cost_fuel,ParamType.TypeCost);
			ArmorInfoStr.text		= equipmentData.info;
			commonParamStr2			= MakeParam(commonParamStr2,BaseData.add_def,equipmentData.add_def);
			commonParamStr5			= MakeParam(commonParamStr5,BaseData.add_avo,equipmentData.add_avo);
			break;
		case 4:
			transform.Find ("popup/EquipBase/paramBaseAmulet").gameObject.SetActive(true);
			transform.Find ("popup/EquipBase/paramAmulet").gameObject.SetActive(true);
			ItemEffectStr.text 		= equipmentData.info;
			commonParamStr1			= MakeParam(commonParamStr1,BaseData.add_def,equipmentData.add_def);
			commonParamStr4			= MakeParam(commonParamStr4,BaseData.add_avo,equipmentData.add_avo);
			break;
		}
	}

	private void ResetPanelInfo(){
		transform.Find ("popup/EquipBase/paramBaseWeapon").gameObject.SetActive(false);
		transform.Find ("popup/EquipBase/paramWeapon").gameObject.SetActive(false);
		transform.Find ("popup/EquipBase/paramBaseVehicle").gameObject.SetActive(false);
		transform.Find ("popup/EquipBase/paramVehicle").gameObject.SetActive(false);
		transform.Find ("popup/EquipBase/paramBaseArmor").gameObject.SetActive(false);
		transform.Find ("popup/EquipBase/paramArmor").gameObject.SetActive(false);
		transform.Find ("popup/EquipBase/paramBaseAmulet").gameObject.SetActive(false);
		transform.Find ("popup/EquipBase/paramAmulet").gameObject.SetActive(false);

		commonParamStr1.text    = string.Empty;
		commonParamStr2.text    = string.Empty;
		commonParamStr3.text    = string.Empty;
		commonParamStr4.text    = string.Empty;
		commonParamStr5.text    = string.Empty;
		commonParamStr6.text    = string.Empty;
	}

	/// <summary>
	/// Shorthand for TypeNormal, where a value above the baseline counts as better.
	/// </summary>
	private Text MakeParam(Text text,int basePrm,int newPrm){
		return MakeParam(text,basePrm,newPrm,ParamType.TypeNormal);
	}

	/// <summary>
	/// Compares newPrm with basePrm to set the color, then returns the same Text, so each caller's
	/// assignment stores the same reference back. Example: base 0 and new 3 give paramPlusColor for
	/// TypeNormal but paramMinusColor for TypeCost. Equal values give paramNormalColor, and a
	/// TypeBallet value of 1200 shows as "∞".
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
		if(type == ParamType.TypeBallet && newPrm >= 999 ){
			text.text = "∞";
		}
		return text;
	}
	/// <summary>
	/// Builds the comparison baseline: a new object with the listed fields zeroed according to
	/// slotType. Whenever changeEquipmentData is not null, it replaces that object entirely.
	/// </summary>
	private BattalionUnit_Equip_Arms MakeBaseData(){
		BattalionUnit_Equip_Arms BaseData = new BattalionUnit_Equip_Arms ();
		BaseData.eq_flg = 0;
		BaseData.eq_uid = 0;
		switch (slotType) {
		case 1:
			BaseData.add_cost_amn = 0;
			BaseData.range_short = 0;
			BaseData.range_long = 0;
			BaseData.atk_sol_max = 0;
			BaseData.atk_amr_max = 0;
			BaseData.atk_fly_max = 0;
			BaseData.hit = 0;
			BaseData.bullet = 0;
			BaseData.reload = 0;
			break;
		case 2:
			BaseData.vid	= 0;
			BaseData.cls	= 0;
			BaseData.cost_fuel = 0;
			BaseData.move	= 0;
			BaseData.add_def= 0;
			BaseData.add_avo= 0;
			BaseData.add_slot=0;
			BaseData.se		= 0;
			break;
		case 3:
			BaseData.aid	= 0;
			BaseData.eff_val1 = 0;
			BaseData.eff_val2 = 0;
			BaseData.eff_val3 = 0;
			BaseData.vanish = 0;
			BaseData.rpa_stl= 0;
			break;
		case 4:
			BaseData.iid	= 0;
			BaseData.eff_val1 = 0;
			BaseData.eff_val2 = 0;
			BaseData.eff_val3 = 0;
			BaseData.vanish = 0;
			BaseData.rpa_stl= 0;
			break;
		}
		if (changeEquipmentData != null) {
			BaseData = changeEquipmentData;
		}
		return BaseData;
	}

	/// <summary>
	/// Back and close both play the hide animation. Next and prev move itemIdx one step within
	/// bounds and reload through the SHPItem Init, so paging reads refEquipments.detail.
	/// </summary>
	void OnClickButton(ClickableObj sender)
	{
		UGUIMenuButton button  = sender as UGUIMenuButton;
		if(button == btnBack) {
			animator.enabled = true;
			PlayHideAnimation();
		}
		if (button == btnClose) {
			animator.enabled = true;
			PlayHideAnimation();
		}

        if (button == btnNext && refEquipments.detail.Length > itemIdx + 1)
        {
            ++itemIdx;
            this.Init(refEquipments);
        }
        if (button == btnPrev && itemIdx - 1 >= 0)
        {
            --itemIdx;
            this.Init(refEquipments);
        }
	}

	/// <summary>
	/// The animator must be enabled before this plays, as OnClickButton does.
	/// </summary>
	public void PlayHideAnimation()
	{
		animator.Play("SHPConfirmPopup@Out");
	}

	/// <summary>
	/// Calls the close-detail method on a popup chosen by the active scene. In ShopView this is a
	/// child of the parent named "popupItemBuyConf(Clone)", and in PVPView or InvestigationView a
	/// component under "Canvas_Popup". Otherwise it is the first SHPConfirmPopup among the parent's
	/// children.
	/// </summary>
	public void FinishAnim()
	{
		string sceneName = SceneManager.GetActiveScene().name;
		switch (sceneName) {
		case "ShopView":
				SHPConfirmPopup _shpConfPopup = transform.parent.Find ("popupItemBuyConf(Clone)").GetComponent<SHPConfirmPopup > ();
				_shpConfPopup.ClosePopupEquipDetail ();
			break;
			case "PVPView":
				PVPItemExConfirmPopup pvpConfPopup = GameObject.Find ("Canvas_Popup").GetComponentInChildren<PVPItemExConfirmPopup> ();
				pvpConfPopup.ClosePopupEquipDetail ();
			break;
			case "InvestigationView":
				ARMakePopupPlanList _camake = GameObject.Find ("Canvas_Popup").GetComponentInChildren<ARMakePopupPlanList> (true);
				_camake.OnClosePopupEquipDetail ();
			break;
		default:
				SHPConfirmPopup _shp = transform.parent.GetComponentInChildren<SHPConfirmPopup > ();
				_shp.ClosePopupEquipDetail ();
			break;
		}
	}

    /// <summary>
    /// Keeps, in their original order, only details whose kind is 6, 7, 8 or 9; the result may be
    /// empty.
    /// </summary>
    private List<SHPItemDetail> ExtractEquipmentDetails(SHPItem item)
    {
        List<SHPItemDetail> retObj = new List<SHPItemDetail>();
        foreach (var detail in item.detail)
        {
            switch (detail.kind)
            {
                case 6:
                case 7:
                case 8:
                case 9:
                    retObj.Add(detail);
                    break;
            }
        }
        return retObj;
    }

    #region Connect API
    /// <summary>
    /// Request body for the EquipmentInfo API; every caller puts a detail's cid into eid.
    /// </summary>
    public class EquipmentRequestParam
    {
        public int kind;
        public int eid;
    }

    /// <summary>
    /// Response read by SuccessResponse: the stats, plus the category number that InitResultArea
    /// switches on.
    /// </summary>
    public class EquipmentInfo
    {
        public BattalionUnit_Equip_Arms info;
        public int type;
    }
    #endregion
}
