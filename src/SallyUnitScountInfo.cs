/*
 * Shows the current scout option in a panel with a name label, a remaining-count label and an
 * icon. SetItemInfo fills all three and reports whether the option can be used. SetTutorialMode
 * locks both arrow buttons.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class SallyUnitScountInfo : CustomBehaviour {
	public UGUIMenuButton	btnPreview;
	public UGUIMenuButton	btnNext;
	
	[Header("ScoutItem")]
	[SerializeField] private Text	lblScoutName;
	[SerializeField] private Text	lblScoutNum;
	[SerializeField] private Image	imgScoutItem;
	
	
	/// <summary>
	/// None always returns true and hides the icon; Bike and Helicopter load their own sprite and
	/// size and return true only when itemNum &gt; 0, so itemNum 0 shows a count of 0 and returns
	/// false; any other value leaves the labels unchanged and returns false.
	/// </summary>
	public bool SetItemInfo(SUSResDefine.ScoutType scoutType, int itemNum = 0) {
		switch(scoutType) {
			case SUSResDefine.ScoutType.None:
				lblScoutName.text = "使用しない";
				lblScoutNum.text = string.Empty;
				imgScoutItem.enabled = false;
				return true;
				
			case SUSResDefine.ScoutType.Bike:
				lblScoutName.text = "偵察バイク";
				lblScoutNum.text = "残り " + itemNum;
				imgScoutItem.enabled = true;
				imgScoutItem.rectTransform.sizeDelta = SUSResDefine.ScoutBikeSize;
				imgScoutItem.sprite = Resources.Load<Sprite>("Images/SallyUnitSelect/mini_bike");
				return itemNum > 0;
				
			case SUSResDefine.ScoutType.Helicopter:
				lblScoutName.text = "偵察ヘリ";
				lblScoutNum.text = "残り " + itemNum;
				imgScoutItem.enabled = true;
				imgScoutItem.rectTransform.sizeDelta = SUSResDefine.ScoutHeliSize;
				imgScoutItem.sprite = Resources.Load<Sprite>("Images/SallyUnitSelect/mini_heri");
				return itemNum > 0;
		}
		
		return false;
	}
	//  チュートリアル時に選択不可表示
	public void SetTutorialMode() {
		btnNext.IsEnable = false;
		btnNext.IsUsed = true;
		btnPreview.IsEnable = false;
		btnPreview.IsUsed = true;
	}
}
