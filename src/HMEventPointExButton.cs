using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// イベントポイント交換リストのボタン. It keeps the item and its thumbnail for the exchange
/// popup; an item the server marks unexchangeable (flg 0) is shown greyed and cannot be pressed.
/// </summary>
public class HMEventPointExButton : UGUIMenuButton
{
	#region Member
	[SerializeField]
	[Header("ItemInfo")]
	Image imgIcon;
	[SerializeField]
	Text lblName;
	[SerializeField]
	Text lblInfo;
	[SerializeField]
	Text lblPoint;
	[SerializeField]
	Text lblStock;

	HMEventPointExModal.HMExchangeItem exItem;
	#endregion // Member

	#region Property
	public HMEventPointExModal.HMExchangeItem exchangeItem
	{
		get { return exItem; }
	}

	public Sprite itemThumbnail
	{
		get { return imgIcon.sprite; }
	}

	public bool IsVisible
	{
		get { return gameObject.activeSelf; }
		set
		{
			if (gameObject.activeSelf != value)
			{
				gameObject.SetActive(value);
			}
		}
	}
	#endregion // Property

	#region Method
	public void SetExchangeItem(HMEventPointExModal.HMExchangeItem item, Sprite sprite)
	{
		exItem = item;
		imgIcon.sprite = sprite;
		lblName.text = item.name;
		lblInfo.text = item.info;
		lblPoint.text = string.Format("{0}{1}", item.pt, "Pt");
		lblStock.text = string.Format("{0}/{1}", item.now, item.max);
		IsEnable = item.flg != 0;
	}

	protected override void SetIsEnable()
	{
		base.SetIsEnable();
		imgIcon.color = isEnable ? Color.white : Color.gray;
	}
	#endregion // Method
}
