/*
 * Shows one unit in a list slot. SetUnitData stores the member and its index, MakePanel fills the
 * name, level, banner, kind, squad, state and protection views from it, and ClearPanel empties the
 * slot. Update turns a button click into IsSelect only while a member is set. Banners come from
 * UnitListResourceManager when one exists; the other icons are loaded from Resources by path.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// ユニット一覧の小さいパネル. SetUnitData, MakePanelの順で描き, 押されるとIsSelectが立つ.
/// 持ち主(UnitList)がIsSelectを読んで下ろす.
/// </summary>
public class UnitInfomationSmallObj : MonoBehaviour
{
	#region Member
	[SerializeField]
	private Text charaNameVal;					// 名前
	[SerializeField]
	private Image charaBanner;					// バナー
	[SerializeField]
	private Image charaKind;					// 種別
	[SerializeField]
	private Text charaLevelVal;					// レベル
	[SerializeField]
	private Image charaState;					// キャラステート
	[SerializeField]
	private Image charaBattlationNo;			// 部隊番号表示用
	[SerializeField]
	private Image charaProtect;					// 保護表示
	[SerializeField]
	public UGUIMenuButton btnSelect;			// 選択ボタン

	/// <summary>
	/// 一覧の中のインデックス.
	/// </summary>
	public int unitIndex;

	private BattalionMember unitData;			// 小隊情報
	private bool isSelect;						// 押されたか
	#endregion // Member

	#region Property
	/// <summary>
	/// 小隊情報取得.
	/// </summary>
	public BattalionMember UnitData {
		get { return unitData; }
	}

	/// <summary>
	/// 押されたか. 持ち主が読んでfalseに戻す.
	/// </summary>
	public bool IsSelect {
		get { return isSelect; }
		set { isSelect = value; }
	}
	#endregion // Property

	#region Unity
	void Update()
	{
		// Data-less slots are shown empty and cannot be chosen.
		if (unitData != null && btnSelect.ClickAction()) {
			isSelect = true;
		}
	}

	void OnDestroy()
	{
		// Releases Resources assets that nothing references any longer, such as icons loaded in
		// MakePanel once this panel is gone.
		Resources.UnloadUnusedAssets();
	}
	#endregion // Unity

	#region Method
	/// <summary>
	/// 小隊情報を格納.
	/// </summary>
	public void SetUnitData(BattalionMember data, int index)
	{
		unitIndex = index;
		unitData = data;
	}

	/// <summary>
	/// パネル情報を更新. データが無ければ空のパネルになる.
	/// </summary>
	/// <param name="battalionState">部隊の状態</param>
	public void MakePanel(int battalionState)
	{
		GameObject unitParameter = this.transform.Find("unitParameter").gameObject;
		// An empty slot only hides the parameter group and leaves the old texts in place;
		// ClearPanel is what blanks them.
		if (unitData == null) {
			unitParameter.SetActive(false);
			return;
		}
		charaNameVal.text = unitData.nickname;
		charaLevelVal.text = unitData.lv.ToString();
		if (UnitListResourceManager.Instance != null) {
			charaBanner.sprite = UnitListResourceManager.Instance.GetBannerSprite(unitData);
		}
		// The server kind is 1-based and the path helper adds 1 back, so kind 2 with mrg 1 gives
		// "icon_kind_2_m".
		charaKind.sprite = Resources.Load<Sprite>(UnitDef.GetCharacterKindImagePath(unitData.kind - 1, unitData.mrg));

		// Squad numbers 1 to 4 have an icon; others hide it.
		if (unitData.unit_no > 0 && unitData.unit_no <= UODef.MaxOfBattalion) {
			// unit_no 3 reads battalionNoIcon[2].
			charaBattlationNo.sprite = Resources.Load<Sprite>(UODef.battalionNoIcon[unitData.unit_no - 1]);
			charaBattlationNo.gameObject.SetActive(true);
		} else {
			charaBattlationNo.gameObject.SetActive(false);
		}
		// State 0 has no icon, so a sprite is loaded only for other states.
		if (unitData.state != 0) {
			charaState.sprite = Resources.Load<Sprite>(UODef.GetCharacterStateImagePath(unitData.state));
		}
		charaState.gameObject.SetActive(unitData.state != 0);
		charaProtect.gameObject.SetActive(unitData.prt != 0);

		btnSelect.IsEnable = true;
		btnSelect.IsUsed = false;
		unitParameter.SetActive(true);
	}

	/// <summary>
	/// パネル情報を削除.
	/// </summary>
	public void ClearPanel()
	{
		this.transform.Find("unitParameter").gameObject.SetActive(false);
		charaNameVal.text = string.Empty;
		charaLevelVal.text = string.Empty;
		charaBanner.sprite = null;
		// Without a member, Update no longer raises IsSelect, and a click the owner has not read
		// yet is dropped.
		unitData = null;
		isSelect = false;
	}
	#endregion // Method
}
