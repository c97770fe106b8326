/*
 * Fills one formation slot panel, either with a unit's details or with an empty placeholder. The
 * caller stores the member and PVP flag through SetUnitData, then calls MakePanel, which reads
 * them. The banner comes from OrganizationResourceManager.Instance, so it appears only after that
 * manager's preload has filled the entry. ClearPanel turns the slot into an empty slot whose
 * button reads "追加" at PosAddBtn, while MakePanel with a unit sets "変更" at PosChangeBtn.
 * SetBattlionState enables or locks both buttons, and both reset methods end with ClearBtnSelect.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// ユニットの情報表示を行う
/// </summary>
public class UnitInformationObj : UGUIPanel
{
	/// <summary>
	/// ボタン選択状態
	/// </summary>
	public enum SelectedBtn
	{
		None = 0,
		Add,
		Change,
		Detail
	}

	[Header("Panel")]
	[SerializeField]
	Image imgBasePnl;
	[SerializeField]
	Image imgBannerBack;
	[SerializeField]
	Image imgFormationNumBack;
	[SerializeField]
	Image imgIconBack;

	[SerializeField, Header("NonUnit")]
	Image imgBack;
	[SerializeField]
	Text lblNonUnit;

	[SerializeField, Header("Info")]
	Text lblBattalionNo;
	[SerializeField]
	Image imgCharaBanner;
	[SerializeField]
	Image imgCharaKind;
	[SerializeField]
	Text lblCharaLevel;
	[SerializeField]
	Text lblHpVal;
	[SerializeField]
	HpBarCtrl hpBarCtrl;
	[SerializeField]
	Image imgCharaState;
	[SerializeField]
	Image imgAffIcon;
	[SerializeField]
	Image imgStriker;

	[SerializeField, Header("Button")]
	UGUIMenuButton btnChange;
	public UGUIMenuButton BtnChange
	{
		get{ return btnChange; }
	}
	[SerializeField]
	BtnUnitDetail btnDetail;
	/// <summary>
	/// Exposes the BtnUnitDetail field through the UGUIMenuButton type.
	/// </summary>
	public UGUIMenuButton BtnDetail
	{
		get{ return btnDetail; }
	}

	/// <summary>
	/// 伝令ID
	/// </summary>
	int	battalionNo;
	public int BattalionNo
	{
		set{ battalionNo = value; }
		get{ return battalionNo; }
	}

	/// <summary>
	/// ユニットのデータ
	/// </summary>
	BattalionMember unitData;
	public BattalionMember UnitData
	{
		set{ unitData = value; }
		get{ return unitData; }
	}

	[SerializeField]
	Color	GarrisonColor = Color.white;
	[SerializeField]
	Color	WeaponeGirlColor = Color.white;
	[SerializeField]
	Color	NonColor = Color.white;

	/// <summary>
	/// PVPモードかどうか
	/// </summary>
	bool isPVP;
	public bool IsPVP
	{
		set{ isPVP = value; }
	}

	SelectedBtn select;
	public SelectedBtn Select
	{
		set{ select = value; }
		get{ return select; }
	}

	[SerializeField]
	Vector3 PosAddBtn = Vector3.zero;
	[SerializeField]
	Vector3 PosChangeBtn = Vector3.zero;

	void OnDestroy()
	{
		// Frees sprites loaded through Resources.Load in MakePanel once nothing references them
		// any more.
		Resources.UnloadUnusedAssets();
	}
	
	// Use this for initialization
	void Start ()
	{
		Select = SelectedBtn.None;
	}

	/// <summary>
	/// 伝令ID設定
	/// </summary>
	public void SetBattalionNo( int no )
	{
		battalionNo = no;
		lblBattalionNo.text = battalionNo.ToString();
		// Only slot 1 is recolored. Other numbers keep whatever colors the label and background
		// already had.
		if( battalionNo == 1 )
		{
			lblBattalionNo.color = new Color( 0.49f, 0.2f, 0.05f );
			imgFormationNumBack.color = new Color( 0.87f, 0.537f, 0.04f );
		}
	}
	
	/// <summary>
	/// データを設定し、UIに反映する
	/// </summary>
	/// <param name="data">ユニットの部隊データ</param>
	public void SetUnitData( BattalionMember data, bool isOpenPVP )
	{
		unitData = data;
		IsPVP = isOpenPVP;
	}

	/// <summary>
	/// パネルの組み立て開始
	/// </summary>
	/// <param name="battalionState">パーティ編成状態.</param>
	public void MakePanel( int battalionState )
	{
		// The null branch only switches on the placeholder. Banner, HP bar and the other unit
		// widgets keep their previous state unless ClearPanel ran first.
		if( unitData != null )
		{
			imgIconBack.enabled = true;	// アイコン背景
			imgBack.enabled = false;	// 未配置時背景
			lblNonUnit.enabled = false;
			imgBannerBack.enabled = true;

			lblCharaLevel.text = string.Format( "Lv.{0}", unitData.lv );

			imgCharaBanner.sprite = OrganizationResourceManager.Instance.GetBannerSprite( UnitData );
			// The banner is hidden when the manager has no loaded sprite for this member.
			imgCharaBanner.enabled = (imgCharaBanner.sprite == null) ? false : true;

			// キャラ種別
			string	kindImgPath = UnitDef.GetCharacterKindImagePath( unitData.kind - 1, unitData.mrg );
			// kind is passed shifted down by one, so kind 1 becomes index 0.
			imgCharaKind.sprite = Resources.Load<Sprite>( kindImgPath );
			imgCharaKind.enabled = true;

			// Kind 1 gets GarrisonColor. Any other kind gets WeaponeGirlColor.
			imgBasePnl.color = (unitData.kind == 1) ? GarrisonColor : WeaponeGirlColor;

			// 状態
			if( unitData.state != 0 )
			{
				string	stateIconPath = UnitDef.GetUnitStateIconPath( unitData.state );
				imgCharaState.sprite = Resources.Load<Sprite>( stateIconPath );
				imgCharaState.enabled = true;
			}
			else
			{
				imgCharaState.enabled = false;
			}

			// アフィリエイトアイコン
			if( isPVP == true )
			{
				// In PVP mode the icon is chosen by unit_no and hidden when no sprite loads from
				// that path.
				imgAffIcon.sprite = Resources.Load<Sprite>( UnitDef.GetUnitNum( (UnitDef.UnitNum)unitData.unit_no ) );
				imgAffIcon.enabled = (imgAffIcon.sprite == null) ? false : true;
			}
			else
			{
				imgAffIcon.sprite = Resources.Load<Sprite>( UnitDef.GetUnitNum( UnitDef.UnitNum.PVPUnit ) );
				// Outside PVP the PVPUnit icon is always loaded, but it is shown only when
				// selected is greater than zero.
				imgAffIcon.enabled = (unitData.selected > 0) ? true : false;
			}

			// 守備隊
			imgStriker.enabled = ( unitData.striker != 0 );

			lblHpVal.text = string.Format( "{0}/{1}", unitData.hp, unitData.hp_max );
			hpBarCtrl.CashGameObject.SetActive( true );
			hpBarCtrl.setHp( unitData.hp, unitData.hp_max );
			hpBarCtrl.HpVarUpdate();

			btnChange.Label.text = "変更";
			btnChange.CashTransform.localPosition = PosChangeBtn;
			btnChange.Prepare();

			btnDetail.CashGameObject.SetActive( true );

			SetBattlionState( battalionState );
		}
		else
		{
			imgBack.enabled = true;		// 未配置時の背景
			lblNonUnit.enabled = true;
			imgIconBack.enabled = false;	// アイコン背景

			SetBattlionState( battalionState );
		}

		// ボタン選択をなしにする
		ClearBtnSelect();
	}

	/// <summary>
	/// バトル中状態かの判断
	/// </summary>
	/// <param name="battlionState">Battlion state.</param>
	public void SetBattlionState( int battlionState )
	{
		// 状態によってボタンを操作できなくする
		switch( battlionState )
		{
			// States 0 and 2 disable both buttons and mark them used. Every other value makes them
			// usable.
			case 0:	// ロード中
			case 2:	// 操作不可
				btnChange.IsEnable = false;
				btnChange.IsUsed = true;
				btnDetail.IsEnable = false;
				btnDetail.IsUsed = true;
				break;

			default:
				btnChange.IsEnable = true;
				btnChange.IsUsed = false;
				btnDetail.IsEnable = true;
				btnDetail.IsUsed = false;
				break;
		}
	}

	/// <summary>
	/// パネルの表示をクリアする
	/// </summary>
	public void ClearPanel()
	{
		UnitData = null;
		imgIconBack.enabled = false;
		imgBack.enabled = false;
		lblNonUnit.enabled = false;
		imgBasePnl.color = NonColor;
		imgCharaBanner.sprite = null;
		imgCharaBanner.enabled = false;
		lblCharaLevel.text = string.Empty;
		hpBarCtrl.CashGameObject.SetActive( false );
		imgCharaKind.enabled = false;
		imgAffIcon.enabled = false;
		imgStriker.enabled = false;
		imgCharaState.enabled = false;
		btnDetail.CashGameObject.SetActive( false );
		// Resets the shared change button back into an add button, undoing the label and position
		// that MakePanel set.
		btnChange.Label.text = "追加";
		btnChange.CashTransform.localPosition = PosAddBtn;
		imgBannerBack.enabled = false;

		// ボタン選択をなしにする
		ClearBtnSelect();
	}

	/// <summary>
	/// ボタン選択をNoneにする
	/// </summary>
	public void ClearBtnSelect()
	{
		Select = SelectedBtn.None;
		// Also stops both buttons blinking, so no highlight remains after the selection is reset.
		btnChange.isBlink = false;
		btnDetail.isBlink = false;
	}
}
