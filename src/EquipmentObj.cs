using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// 装備一覧の1行. SetEquipDataで装備を持たせ, MakeEquipDetailで表示する.
/// </summary>
public class EquipmentObj : MonoBehaviour
{
	#region Member
	[SerializeField]
	public UGUIMenuButton btnSelect;			// 選択ボタン
	[SerializeField]
	private Image kindIcon;						// 装備種類アイコン
	[SerializeField]
	private Text kindStr;						// 装備種類
	[SerializeField]
	private Text nameVal;						// 装備名
	[SerializeField]
	private Image equippedIcon;					// 装備中の印

	private BattalionUnit_Equip_Arms equipArmsData;	// 装備情報
	private int equipmentType;					// 装備の種別(隊員の種別)
	#endregion // Member

	#region Property
	/// <summary>
	/// 装備情報.
	/// </summary>
	public BattalionUnit_Equip_Arms EquipArmsData {
		get { return equipArmsData; }
	}

	/// <summary>
	/// 装備の種別.
	/// </summary>
	public int EquipmentType {
		get { return equipmentType; }
	}
	#endregion // Property

	#region Method
	public EquipmentObj()
	{
	}

	/// <summary>
	/// 装備情報と種別を写したものを作る(表示部品は持たない).
	/// </summary>
	public EquipmentObj(EquipmentObj src)
	{
		if (src == null) return;
		equipArmsData = src.equipArmsData;
		equipmentType = src.equipmentType;
	}

	/// <summary>
	/// 装備情報を格納.
	/// </summary>
	public void SetEquipData(BattalionUnit_Equip_Arms data, int type)
	{
		equipArmsData = data;
		equipmentType = type;
	}

	/// <summary>
	/// 装備情報を表示.
	/// </summary>
	public void MakeEquipDetail()
	{
		if (equipArmsData == null) return;
		kindIcon.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(equipmentType, equipArmsData.kind));
		kindStr.text = WeaponDef.GetEquipKindStr(equipmentType, equipArmsData.kind);
		nameVal.text = equipArmsData.name;
		// An item already worn by some unit is marked.
		equippedIcon.gameObject.SetActive(equipArmsData.eq_flg != 0);
		btnSelect.IsEnable = true;
		btnSelect.IsUsed = false;
		this.transform.Find("unitParameter").gameObject.SetActive(true);
	}

	/// <summary>
	/// 表示と装備情報を消す.
	/// </summary>
	public void ClearEquipDetail()
	{
		this.transform.Find("unitParameter").gameObject.SetActive(false);
		equipArmsData = null;
	}
	#endregion // Method
}
