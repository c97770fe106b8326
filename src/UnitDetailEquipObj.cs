/*
 * Shows one equipment slot of a unit. The slot name and icon come from tables indexed by unit kind
 * and slot index, and the rest of the display depends on the slot type and on whether equipment
 * data is set. Init records the slot and draws it with no data. SetEquipData stores the data,
 * redraws and activates the object. ClearEquipDetail hides the parameter panel and drops the data
 * without redrawing.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class UnitDetailEquipObj : CustomBehaviour
{
	[SerializeField,Header("Button")]		//ボタン
	public UGUIMenuButton btnSelect;					//装備選択ボタン
	[SerializeField]
	public UGUIMenuButton btnRelease;					//装備解除ボタン
	[SerializeField]
	public UGUIMenuButton btnDebug;					//戦略兵器装備ボタン
	
	[SerializeField,Header("Disp")]			//画像など
	public Text kindStr;						//装備種類
	[SerializeField]
	public Text nameVal;						//装備名
	[SerializeField]	
	public Text equipStr;						//「未装備」
	[SerializeField]
	public Image imgKindAreaA;							//装備種類入り表示領域
	[SerializeField]
	public Image imgNameAreaA;							//装備名入り表示領域
	[SerializeField]
	public Image imgKindAreaB;							//装備種類入り表示領域（未装備用）
	[SerializeField]
	public Image imgNameAreaB;							//装備名入り表示領域（未装備用）
	[SerializeField]
	public Image slotIcon;

	private BattalionUnit_Equip_Arms equipArmsData;
	private int slotIdx;
	private int slotType;
	private int unitKind;
	void OnDestroy()
	{
		Resources.UnloadUnusedAssets();
	}
	public BattalionUnit_Equip_Arms EquipArmsData{
		get{return equipArmsData;}
	}
	public int SlotIdx{
		get{return slotIdx;}	
	}

	public int SlotType{
		get{return slotType;}	
	}


	public void Init( int idx, int type, int unitKind ){
		equipArmsData = null;
		slotIdx  = idx;
		slotType = type;
		this.unitKind = unitKind;

		MakeEquipDetail( slotIdx );
	}
	public void SetEquipData( BattalionUnit_Equip_Arms data ){
		equipArmsData = data;
		MakeEquipDetail( slotIdx );

		// The object is activated here and not in Init.
		this.CashGameObject.SetActive(true);
	}

	/// <summary>
	/// 装備パネルの情報を更新
	/// </summary>
	/// <param name="idx">装備スロット番号</param>
	public void MakeEquipDetail( int idx )
	{
		
		// unitKind and slotIdx must be in range for both tables.
		kindStr.text = UODef.EquipSlotName[unitKind, slotIdx];
		slotIcon.sprite = Resources.Load<Sprite>(UODef.EquipSlotIcon[unitKind, slotIdx]);
		slotIcon.enabled = true;
		nameVal.text = string.Empty;
		// The select button is reset to enabled and unused on every redraw before the type
		// decides.
		btnSelect.IsEnable = true;
		btnSelect.IsUsed = false;

		// Any nonzero type uses the A areas and shows the name and release button only when data
		// is set; type 0 uses the B areas, has no release button and marks the select button used.
		if (slotType != 0){
			// 通常装備
			imgKindAreaA.enabled = true;
			imgNameAreaA.enabled = true;
			imgKindAreaB.enabled = false;
			imgNameAreaB.enabled = false;

			if (equipArmsData != null) {
				//装備あり
				nameVal.text = equipArmsData.name;
				
				btnRelease.gameObject.SetActive(true);
				equipStr.enabled = false;
			} else {
				// 装備なし
				btnRelease.gameObject.SetActive(false);
				equipStr.enabled = true;
			}
		} else {
			imgKindAreaA.enabled = false;
			imgNameAreaA.enabled = false;
			imgKindAreaB.enabled = true;
			imgNameAreaB.enabled = true;

			equipStr.enabled = false;
			btnRelease.gameObject.SetActive(false);
			btnSelect.IsUsed = true;
		}
	}

	public void ClearEquipDetail()
	{
		GameObject paramPanel = this.transform.FindChild ("unitParameter").gameObject;
		
		paramPanel.SetActive(false);	
		
		// Only the data is cleared; the texts stay as they were until the next MakeEquipDetail.
		equipArmsData = null;
	}
	

}
