/*
 * Shows one row of a pack: a name, a count, and a detail button for character or equipment
 * entries. SetData must run first, because it looks up the child components by name, binds the
 * click and stores the detail and the owning popup. A click creates a CharacterInfoPopup or
 * EquipmentInfoPopup prefab under the object named Canvas, initializes it with the detail and
 * calls the owning popup's OnClickDetail. The Close methods find such a popup among the parent's
 * children and destroy it.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class ItemDetailRow : MonoBehaviour {

	// 画像
	private Image imgIcon;
	// 装備名
	private Text lblName;
	// 数量
	private Text lblNum;
	// 詳細ボタン
	private UGUIMenuButton btnDetail;
	// 所属ポップアップ
	private SHPConfirmPopup refPopup;

	private SHPItemDetail refItmDetail;

	/// <summary>
	/// Gets the component refs.
	/// </summary>
	private void GetComponentRefs()
	{
		// The children must be named imgIcon, txtName, txtNum and ButtonDetail; if one is missing,
		// Find returns null and the GetComponent call throws.
		imgIcon = transform.Find("imgIcon").GetComponent<Image>();
		lblName = transform.Find("txtName").GetComponent<Text>();
		lblNum	= transform.Find("txtNum").GetComponent<Text>();
		btnDetail = transform.Find("ButtonDetail").GetComponent<UGUIMenuButton>();
	}

	/// <summary>
	/// Binds the click event.
	/// </summary>
	private void BindClickEvent()
	{
		btnDetail.onClick = OnClickDetail;
	}

	/// <summary>
	/// Raises the click detail event.
	/// </summary>
	private void OnClickDetail(ClickableObj clickable)
	{
		var target = clickable as UGUIMenuButton;
		target.IsUsed = false;

		DebugEx.Log("詳細ボタンクリックイベント");

		// The two checks are separate, so a detail that matches both opens both popups.
		if(SHPUtil.IsCharacter(refItmDetail)){
			CreatePopupUnitDetail();
			refPopup.OnClickDetail();
		}

		if(SHPUtil.IsEquipment(refItmDetail)){
			CreatePopupEquipDetail();
			refPopup.OnClickDetail();
		}
	}

	/// <summary>
	/// Creates the popup unit detail.
	/// </summary>
	/// <returns>The popup unit detail.</returns>
	private GameObject CreatePopupUnitDetail()
	{
		// キャンバスの参照を取る
		Transform parent = GameObject.Find("Canvas").transform;
		
		DebugEx.Log("キャラ詳細ポップアップ生成");
		CharacterInfoPopup cipPopup = Instantiate(Resources.Load<CharacterInfoPopup>("Prefabs/Common/Popup/CharacterInfoPopup"));
			
		cipPopup.transform.SetParent(parent, false);
		cipPopup.name = "CharacterInfoPopup";

		cipPopup.Init(refItmDetail);

		return cipPopup.gameObject;
	}

	/// <summary>
	/// Closes the popup unit detail.
	/// </summary>
	public void ClosePopupUnitDetail()
	{
		CharacterInfoPopup onePopup;
		// Destroys the first CharacterInfoPopup found under this row's parent.
		onePopup = this.transform.parent.GetComponentInChildren<CharacterInfoPopup>();
		Object.Destroy(onePopup.gameObject);
	}

	/// <summary>
	/// Creates the popup equip detail.
	/// </summary>
	private GameObject CreatePopupEquipDetail()
	{
		// キャンバスの参照を取る
		Transform parent = GameObject.Find("Canvas").transform;
		
		DebugEx.Log("装備詳細ポップアップ生成");
		var preEquipInfo = Instantiate(Resources.Load<GameObject> ("Prefabs/Common/Popup/EquipmentInfoPopup"));
		preEquipInfo.transform.SetParent(parent, false);

		BattalionUnit_Equip_Arms itemEquip = new BattalionUnit_Equip_Arms ();
		itemEquip.CreateDummy ();

		preEquipInfo.GetComponent<EquipmentInfoPopup>().Init(refItmDetail);
		return preEquipInfo;
	}

	public void ClosePopupEquipDetail()
	{
		EquipmentInfoPopup onePopup;

		onePopup = this.transform.parent.GetComponentInChildren<EquipmentInfoPopup>();
		Object.Destroy(onePopup.gameObject);
	}
	
	public void SetData(SHPItemDetail detail,SHPConfirmPopup popup)
	{
		if(detail == null){return;}

		refPopup = popup;
		refItmDetail = detail;

		GetComponentRefs ();
		BindClickEvent ();

		lblName.text = detail.name;
		// A num of 3 is shown as ×3.
		lblNum.text = "×" + detail.num.ToString();
		
		// The detail button is kept only for entries that can open a popup.
		if(!SHPUtil.IsCharacter(detail) && !SHPUtil.IsEquipment(detail)){
			btnDetail.gameObject.SetActive(false);
		}

		imgIcon.enabled = false;
	}
}
