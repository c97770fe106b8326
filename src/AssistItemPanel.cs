/*
 * Shows one usable item's name, description and held count, and lets the player pick how many to
 * use with plus and minus buttons. The chosen count is written straight into the shared
 * AreaSelectData.selectItem. SetItemInfo loads the item and seeds the count from that shared
 * selection. Every count change goes through CheckBtns, which first clamps and publishes the count
 * via UpdateResult and then sets which buttons are enabled. CreateExplain and DeleateExplain show
 * and remove a balloon message next to the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

public class AssistItemPanel : CustomBehaviour 
{
	private UseItemInfo useItem;
	private BaloonCtrl baloonCtrl;

	private int useNum;
	private int useMaxNum = 10;
	private int holdNum = 10;

	[Header("Item")]
	[SerializeField] private Text lblItemName;
	[SerializeField] private Text lblItemInfo;
	[SerializeField] private Text lblHoldNum;
	[SerializeField] private Text lblUseNum;

	[Header("Button")]
	[SerializeField] private UGUIMenuButton btnPlus;
	[SerializeField] private UGUIMenuButton btnMinus;


	public AssistItemPanel()
	{
	}



	void Start()
	{
		btnPlus.onClick = this.OnClickPlus;
		btnMinus.onClick = this.OnClickMinus;
	}

    public void SetItemInfo(UseItemInfo item)
    {
		useItem = item;
		// Only when no count is stored yet (useNum 0) does this item become the shared selection;
		// otherwise the earlier selection is kept and its count is read back below.
		if (SingletonMonoBehaviour<AreaSelectData>.Instance.selectItem.useNum == 0) 
		{
			SingletonMonoBehaviour <AreaSelectData>.Instance.selectItem = item;
		}
		lblItemName.text = useItem.name;
		lblItemInfo.text = useItem.info ;
		holdNum = useItem.num;
		lblHoldNum.text = "所持数 " + holdNum;
		useMaxNum = useItem.max;
		useNum = SingletonMonoBehaviour<AreaSelectData>.Instance.selectItem.useNum;

        CheckBtns();
    }

	void OnClickPlus(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare();
		useNum ++;
		CheckBtns();
	}

    void OnClickMinus(ClickableObj sender)
	{
        (sender as UGUIMenuButton).Prepare();
		useNum --;
		CheckBtns();
	}

    void CheckBtns()
	{
		UpdateResult();

		btnMinus.IsEnable = useNum <= 0 ? false : true;

		// Plus stays enabled only below both limits; with 3 held and a max of 10, it turns off
		// once the count reaches 3.
		btnPlus.IsEnable = useNum < holdNum && useNum < useMaxNum ? true : false;
	}

	void UpdateResult()
	{
		// A restored count above the held number is cut down; a stored 5 for an item with 3 held
		// becomes 3 before it is published.
		if (useNum > holdNum)
		{
			useNum = holdNum;
		}
		SingletonMonoBehaviour<AreaSelectData>.Instance.selectItem.useNum = useNum;
		lblUseNum.text = string.Format("{0}/{1}",useNum,useMaxNum);
	}

    public void CreateExplain()
    {
        if (baloonCtrl == null)
        {
            baloonCtrl = Instantiate(Resources.Load<BaloonCtrl>("Prefabs/Common/Baloon"));
            baloonCtrl.CashTransform.SetParent(this.CashTransform.parent);
            baloonCtrl.CashTransform.localScale = Vector3.one;
            baloonCtrl.CashTransform.localPosition = new Vector3(310,-55,0);
            baloonCtrl.SetMsg("鹵獲を行えるユニットがいません");
        }
    }

    public void DeleateExplain()
    {
        if (baloonCtrl != null)
        {
            Destroy(baloonCtrl.gameObject);
        }
    }
}
