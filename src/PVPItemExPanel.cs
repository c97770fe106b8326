/*
 * Shows one exchange item's icon, kind, name, description and required challenge medals. The
 * layout is the one PVPItemExButton fills, but this panel does not store the item or change any
 * enabled state.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class PVPItemExPanel : UGUIPanel {
    #region variable

    [SerializeField] [Header("ItemInfo")] Image imgIcon;

    [SerializeField] Text lblKind;
    [SerializeField] Text lblName;
    [SerializeField] Text lblInfo;
    [SerializeField] Text lblCoin;

    #endregion

    #region PVPItemEx

    public void SetExchangeItem(PVPItemExModal.PVPExchangeItem item, Sprite sprite) {
        imgIcon.sprite = sprite;

        lblKind.text = SHPUtil.GetNewKindName(item.type);
        lblName.text = item.name;
        lblInfo.text = item.info;
        // 交換するアイテムと、必要なチャレンジメダルを表示
        lblCoin.text = string.Format("{0} {1}", "ﾁｬﾚﾝｼﾞﾒﾀﾞﾙ", item.coin);
    }

    #endregion
}
