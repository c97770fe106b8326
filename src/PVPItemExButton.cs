/*
 * A menu button for one exchangeable item. SetExchangeItem keeps the item for later reads, fills
 * the icon and labels, and enables the button only when the item's flg is nonzero. The SetIsEnable
 * override adds a gray tint and hides the exchange image while disabled.
 */
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

public class PVPItemExButton : UGUIMenuButton {
    #region variable

    [SerializeField] [Header("ItemInfo")] Image imgIcon;

    [SerializeField] Text lblKind;
    [SerializeField] Text lblName;
    [SerializeField] Text lblInfo;
    [SerializeField] Text lblCoin;
    [SerializeField] Image imgExchange;

    PVPItemExModal.PVPExchangeItem exItem;

    public PVPItemExModal.PVPExchangeItem exchangeItem {
        get { return exItem; }
    }

    public Sprite itemThumbnail {
        get { return imgIcon.sprite; }
    }

    public bool IsVisible {
        get { return this.gameObject.activeSelf; }
        set {
            // SetActive is called only when the state actually changes.
            if (this.gameObject.activeSelf != value) {
                this.gameObject.SetActive(value);
            }
        }
    }

    #endregion

    #region PVPItemEx

    public void SetExchangeItem(PVPItemExModal.PVPExchangeItem item, Sprite sprite) {
        exItem = item;

        imgIcon.sprite = sprite;

        lblKind.text = SHPUtil.GetNewKindName(item.type);
        lblName.text = item.name;
        lblInfo.text = item.info;
        // 交換するアイテムと、必要なチャレンジメダルを表示
        lblCoin.text = string.Format("{0} {1}", "ﾁｬﾚﾝｼﾞﾒﾀﾞﾙ", item.coin);

        // Any nonzero flg counts as exchangeable; 0 leaves the button disabled.
        IsEnable = item.flg != 0;
    }

    #endregion

    protected override void SetIsEnable() {
        base.SetIsEnable();
        // Runs after the base update so the tint and exchange image follow isEnable.
        if (isEnable) {
            imgIcon.color = Color.white;
            lblKind.color = Color.white;
        } else {
            imgIcon.color = Color.gray;
            lblKind.color = Color.gray;
        }

        imgExchange.gameObject.SetActive(isEnable);
    }
}
