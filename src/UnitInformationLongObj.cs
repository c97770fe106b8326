/*
 * Fills a long unit panel used in several list layouts. Awake defaults the layout to infoList.
 * Init chooses a layout and activates the matching child objects; that layout later decides which
 * footer OpenInfo and CloseInfo toggle and which HP bar MakePanel updates. SetUnitData only stores
 * the unit and index, and MakePanel draws nothing until a unit has been stored. ClearPanel hides
 * the parameters and drops the unit.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class UnitInformationLongObj : MonoBehaviour
{
	[SerializeField]
	private Text battalionNoVal;				// 部隊番号
	[SerializeField]
	private Text charaNameVal;					// 名前
	[SerializeField]
	private Image charaBanner;					// バナー
	[SerializeField]
	private Image charaKind;					// 種別
	[SerializeField]
	private Text charaLevelVal;					// レベル

	[SerializeField]
	private Text prmArmorVal;					// 防御
	[SerializeField]
	private Text prmVsInfantryVal;				// 対歩兵
	[SerializeField]
	private Text prmVsArmorVal;					// 対装甲
	[SerializeField]
	private Text prmVsAviationVal;				// 対航空
	[SerializeField]
	private Text prmHpVal;						// 耐久
	
	[SerializeField]
	private Image charaState;					// キャラステート
	[SerializeField]
	private Image charaBattlationNo;			// 部隊番号表示用
	[SerializeField]
	public UGUIMenuButton btnListSelect;		//リストで選択するボタン
	[SerializeField]
	private Image charaPvPBattalionNo;			// 編成装備表示用
	[SerializeField]
	private Text prmCostAmmunitionVal;			// コスト_弾薬
	[SerializeField]
	private Text prmCostFuelVal;				// コスト_燃料
	[SerializeField]
	private Image imgStriker;					// ストライカー表示フラグ

	public int battalionNo;						// 部隊番号
	public int unitIndex;						// インデックス

	UODef.UnitInfoLongType infoType;			// パネルの形
	BattalionMember unitData;					// 小隊情報


	private bool leaderFlag;					// リーダーフラグ


	/// <summary>
	/// leaderFlagを取得/格納
	/// </summary>
	public bool LeaderFlag{
		get{ return leaderFlag;}
		set{ leaderFlag = value;}
	}

	/// <summary>
	/// 小隊情報取得
	/// </summary>
	public BattalionMember Data {
		get{ return unitData; }
	}



	/**********************/
	/*      初期化        */
	/**********************/	
	
	void Awake(){
		// Awake sets the default layout so OpenInfo and CloseInfo have one even before Init is
		// called.
		infoType = UODef.UnitInfoLongType.infoList;
	}

	void OnDestroy()
	{
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// 使用時の初期化
	/// </summary>
	/// <param name="type">Type.</param>
	public void Init( UODef.UnitInfoLongType type ){
		infoType = type;
		ChangeType( infoType );
		
	}

	/// <summary>
	/// 部隊No.表示
	/// </summary>
	/// <param name="no">No.</param>
	public void SetBattalionNo( int no ){
		battalionNo = no;
		battalionNoVal.text = battalionNo.ToString();
		// Number 1 sets the leader flag, and other numbers leave it as it is, so a flag set
		// earlier keeps the leader look; nothing here switches back to the normal base.
		if( battalionNo == 1 ){
			LeaderFlag = true;
		}
		if (LeaderFlag) {
			GameObject baseLeader = this.transform.Find ("baseLeader").gameObject;
			baseLeader.SetActive (true);
			GameObject baseNormal = this.transform.Find ("baseNormal").gameObject;
			baseNormal.SetActive (false);
			battalionNoVal.color = new Color32(126,51,13,255);
		}
	}
	
	/// <summary>
	/// 小隊情報を格納
	/// </summary>
	/// <param name="data">Data.</param>
	public void SetUnitData( BattalionMember data ){
		// -1 is stored as the index when none is given.
		SetUnitData( data, -1 );
	}
	
	/// <summary>
	/// 小隊情報を格納
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="index">Index.</param>
	public void SetUnitData( BattalionMember data, int index ){
		unitIndex = index;
		unitData = data;
	}
	

	/**********************/
	/*      パネル設定      */
	/**********************/	
	
	/// <summary>
	/// パネルの形を変更
	/// </summary>
	/// <param name="type">Type.</param>
	private void ChangeType( UODef.UnitInfoLongType type ){
		// Apart from hiding listBase, the layouts only switch children on, so calling Init again
		// with another type can leave more than one base active.
		switch (type){
			/// 小隊選択画面
			case UODef.UnitInfoLongType.infoList:
				this.transform.Find("listBase").gameObject.SetActive(true);
				this.transform.Find("ListBtn").gameObject.SetActive(true);
				break;
			/// 小隊編成画面
			case UODef.UnitInfoLongType.infoFix:
				this.transform.Find("listBase").gameObject.SetActive(false);
				this.transform.Find("fixBase").gameObject.SetActive(true);
				break;
			/// 出撃小隊選択
			case UODef.UnitInfoLongType.infoFixing:
				this.transform.Find("listBase").gameObject.SetActive(false);
				this.transform.Find("fixingBase").gameObject.SetActive(true);
				break;
			
			// An unknown type changes no children.
			default:
				break;
		}

	}

	/// <summary>
	/// パラメーター情報を表示
	/// </summary>
	public void OpenInfo(){
		// パラメータを表示
		this.transform.Find ("unitParameter").gameObject.SetActive(true);
		
		// フッタを表示
		switch (infoType) {
		case UODef.UnitInfoLongType.infoList:
			this.transform.Find ("unitListRemarks").gameObject.SetActive(true);
			break;
		// infoFix and infoFixing share one footer.
		case UODef.UnitInfoLongType.infoFix:
		case UODef.UnitInfoLongType.infoFixing:
			this.transform.Find ("unitFixFixingRemarks").gameObject.SetActive(true);
			break;
		}
		
	}
	
	/// <summary>
	/// パラメーター情報を隠す
	/// </summary>
	public void CloseInfo(){
		// パラメータを隠す
		this.transform.Find ("unitParameter").gameObject.SetActive(false);
		
		// フッタを隠す
		switch (infoType) {
		case UODef.UnitInfoLongType.infoList:
			this.transform.Find ("unitListRemarks").gameObject.SetActive(false);
			break;
		case UODef.UnitInfoLongType.infoFix:
		case UODef.UnitInfoLongType.infoFixing:
			this.transform.Find ("unitFixFixingRemarks").gameObject.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// パネル情報を更新
	/// </summary>
	/// <param name="battalionState">Battalion state.</param>
	/// <param name="spt">Spt.</param>
	public void MakePanel( int battalionState , Sprite spt){
		if (unitData != null) {
			
			charaNameVal.text = unitData.nickname;
			charaLevelVal.text = unitData.lv.ToString();
			charaBanner.sprite = spt;
			
			//小隊スロットにアイコンを表示する為、部隊カテゴリを取得
			
			string charaKindPath = UnitDef.GetCharacterKindImagePath( unitData.kind - 1 , unitData.mrg );
			// kind is passed as kind - 1, together with mrg, to pick the kind image.
			charaKind.sprite = Resources.Load<Sprite>(charaKindPath);
			
			//部隊デッキ番号表示
			if(Data.unit_no > 0 && Data.unit_no <= 4){
				// unit_no 1 to 4 picks battalionNoIcon entries 0 to 3, so unit_no 3 uses entry 2;
				// any other value hides the icon.
				charaBattlationNo.sprite = Resources.Load<Sprite>(UODef.battalionNoIcon[Data.unit_no - 1]);
				this.charaBattlationNo.gameObject.SetActive(true);
			} else {
				this.charaBattlationNo.gameObject.SetActive(false);
			}
			
			//対戦部隊番号表示
			if(Data.selected > 0){
				// Only whether selected is positive matters; the image itself is not changed.
				this.charaPvPBattalionNo.gameObject.SetActive(true);
			} else {
				this.charaPvPBattalionNo.gameObject.SetActive(false);
			}
			
			//ステート設定
			string charaStatePath = string.Empty;
			// State 0 means no state image: the sprite is left unchanged and the object is hidden.
			if( unitData.state != 0 ){
				charaStatePath = UODef.GetCharacterStateImagePath( unitData.state );
				charaState.sprite = Resources.Load<Sprite>(charaStatePath); 
			}
			GameObject charaStateObj = this.transform.Find ("unitParameter/charaState").gameObject;

			if (unitData.state != 0) {
				charaStateObj.SetActive(true);
			} else {
				charaStateObj.SetActive(false);
			}
			
			//ステータス設定
			prmArmorVal.text = unitData.def.ToString();
			prmVsInfantryVal.text = unitData.atk_sol.ToString();
			prmVsArmorVal.text = unitData.atk_amr.ToString();
			prmVsAviationVal.text = unitData.atk_fly.ToString();
			
			// For example, hp 30 with hp_max 50 shows "30/50".
			prmHpVal.text = unitData.hp.ToString() + "/" + unitData.hp_max.ToString();
			
			
			//コスト設定
			prmCostAmmunitionVal.text = unitData.cost_amn.ToString();
			prmCostFuelVal.text = unitData.cost_fel.ToString();
			
			//ストライカー設定
			if( imgStriker != null){
				// imgStriker is optional; any nonzero striker value shows it.
				imgStriker.enabled = ( unitData.striker == 0 )? false : true;
			}
			
			// HPバー更新
			GameObject hpbar;
			switch (infoType){
			case UODef.UnitInfoLongType.infoList:
				hpbar = this.transform.Find("unitListRemarks/HpBar").gameObject;
				break;
			case UODef.UnitInfoLongType.infoFix:	
			case UODef.UnitInfoLongType.infoFixing:
				hpbar = this.transform.Find("unitFixFixingRemarks/HpBar").gameObject;
				break;
			// An unknown layout falls back to the list footer's bar, so a bar is still found.
			default:
				hpbar = this.transform.Find("unitListRemarks/HpBar").gameObject;
				break;
			}
			
			
			HpBarCtrl hpctrl = hpbar.GetComponent<HpBarCtrl>();
			// A unit with hp at or below 0 keeps the bar's previous colour (see HpBarCtrl);
			// HpVarUpdate redraws the value.
			hpctrl.setHp(unitData.hp, unitData.hp_max);
			hpctrl.HpVarUpdate();
			
			GameObject unitParameter = this.transform.Find ("unitParameter").gameObject;
			// The parameter panel is shown even if CloseInfo hid it earlier.
			unitParameter.SetActive(true);
		}
	}
	
	/// <summary>
	/// パネル情報を削除
	/// </summary>
	public void ClearPanel() {
		GameObject unitParameter = this.transform.Find ("unitParameter").gameObject;
		unitParameter.SetActive(false);	
		
		// After this, MakePanel does nothing until SetUnitData is called again.
		unitData = null;
	}
}
