using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class DetailItemTable : MonoBehaviour {

	// アンパッケージアイテム用の表示テーブル
	[SerializeField]
	private Text lblInfo;

	/// <summary>
	/// Tables the unit.
	/// </summary>
	[SerializeField]
	private Transform transUnitItem;

	/// <summary>
	/// Tables the pack.
	/// </summary>
	[SerializeField]
	private Transform transPackItem;

	/// <summary>
	/// Gets the num merge details.
	/// </summary>
	/// <returns>The num merge details.</returns>
	/// <param name="details">Details.</param>
	private SHPItemDetail[] GetNumMergeDetails(SHPItemDetail[] details)
	{
		// Returns null rather than an empty array on null or empty input, so callers must check
		// before iterating.
		if(CommonDef.IsNullOrEmpty(details)){return null;}

		List<SHPItemDetail> result = new List<SHPItemDetail>();

		foreach(var detail in details){

			// Entries are merged by name only; the first entry with a name is kept and later
			// duplicates add their num into it, so that first object's num is changed in place.
			if(result.FirstOrDefault(x => detail.name == x.name) == null){
				result.Add(detail);
			}else{
				result.FirstOrDefault(x=> detail.name == x.name).num += detail.num;
			}

		}

		return result.ToArray();
	}

	/// <summary>
	/// Creates the type of the item unit table.
	/// </summary>
	private void CreateItemUnitTable(SHPItem item)
	{
		transUnitItem.gameObject.SetActive(true);
		transPackItem.gameObject.SetActive(false);

		lblInfo.text = item.info;
	}

	/// <summary>
	/// Creates the type of the pack item table.
	/// </summary>
	/// <param name="refItem">Ref item.</param>
	private void CreatePackItemTable(SHPItem refItem,SHPConfirmPopup popup)
	{
		transUnitItem.gameObject.SetActive(false);
		transPackItem.gameObject.SetActive(true);

		// Works on a clone so the merge below, which adds into detail.num, is meant not to alter
		// the caller's item.
		var item = refItem.Clone();

		// 描画用の変数
		int iCount = 0;
		var start = new Vector2(0,132);
		SHPItemDetail[] details = GetNumMergeDetails(item.detail);
		foreach(var detail in details){

			// データ表示用パネルの生成
			ItemDetailRow rowPrefab = Resources.Load<ItemDetailRow>("Prefabs/ShopView/NewUI/ItemDetailRow");
			var row = GameObject.Instantiate(rowPrefab);
			RectTransform rectRow = row.GetComponent<RectTransform> ();
			rectRow.SetParent (transform, false);
			// Rows step down 50 units from y 132, so the third row (iCount 2) sits at y 32.
			rectRow.anchoredPosition = start + iCount * Vector2.down * 50;

			row.SetData(detail,popup);
			iCount++;
		}
	}

	/// <summary>
	/// パッケージ品(SHPItem)を回りながら、一覧テーブルを作る
	/// </summary>
	/// <param name="item">Item.</param>
	public void CreateItemInfoTable(SHPItem item,SHPConfirmPopup popup)
	{
		// A null or empty detail list leaves both tables in their current active state.
		if(CommonDef.IsNullOrEmpty(item.detail)){return;}

		// キャラクター+装備が含まれる
		// または装備やキャラクターが複数含まれる場合
		if(SHPDefine.IsContainCharacter(item) || 
		   SHPDefine.IsContainEquipment(item) || 
		   item.detail.Length > 1){
			CreatePackItemTable(item,popup);
		}else{
			CreateItemUnitTable(item);
		}
	}
}
