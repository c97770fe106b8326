/*
 * Fills one shop list row from an SHPItem. Awake caches child Text and Image components by fixed
 * paths in the hierarchy, and SetData then writes the item's name, price, icon and tag badges into
 * them. The price layout changes when SHPUtil.IsMixi is set, and an extra icon appears when
 * WWWDef.IsVMPaymentOnBuyItem is set. Each position in the item's icons list selects a TagType,
 * and the badges that show are packed into the leftmost free Tag slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network;

public class NewSHPDataRow : MonoBehaviour
{
    enum TagType
    {
        New, //　新商品
        Sale, //　セール
        Gacha, //　ガチャ
    };

    Text lblTitle;
    Text lblInfoHeader;
    Text lblInfo;
    Image imgIcon;
    /// <summary>
    /// Filled once in Awake. GetComponentsInChildren without true leaves out children that are
    /// inactive at that time.
    /// </summary>
    Image[] imgTags;
    Image imgMixiPt;
    Image imgRickaIcon;

    void Awake()
    {
        GetComponentRefs();
    }

    void GetComponentRefs()
    {
        // Find returns null for a path that does not exist, so a renamed child makes Awake throw
        // here.
        lblTitle = transform.Find("Text").GetComponent<Text>();
        lblInfoHeader = transform.Find("Info/lblInfoHeader").GetComponent<Text>();
        lblInfo = transform.Find("Info/lblInfo").GetComponent<Text>();
        imgIcon = transform.Find("Icon/imgIcon").GetComponent<Image>();
        imgTags = transform.Find("Tag").GetComponentsInChildren<Image>();
        imgMixiPt = transform.Find("Info/imgMixiPt").GetComponent<Image>();
        imgRickaIcon = transform.Find("Info/imgRickaIcon").GetComponent<Image>();

    }

    public void SetData(SHPItem item)
    {
        lblTitle.text = item.name;

        //フッターヘッダー
        lblInfo.text = item.price.ToString("N0");
        lblInfoHeader.text = SHPDefine.GetMarketMoneyName();

        //アイコン
        imgIcon.sprite = SHPResourceManager.Instance.GetDicIcon(CommonRes.GetShopIconBundlePath(item));
        if (SHPUtil.IsMixi)
        {
            // Moves and resizes the price label so that the " Pt" suffix fits next to imgMixiPt.
            lblInfo.rectTransform.anchoredPosition = new Vector2(61.65f, -46.4f);
            lblInfo.rectTransform.sizeDelta = new Vector2(94, 27);
            lblInfo.text = lblInfo.text + " Pt";
            imgMixiPt.gameObject.SetActive(true);
        }

        if (WWWDef.IsVMPaymentOnBuyItem)
        {
            imgRickaIcon.gameObject.SetActive(true);
        }

        //タグ
        List<int> tags = ConvertUtil.CsvToListInt(item.icons);
        // index is the position in the CSV and picks the TagType; disicon_index counts the slots
        // already filled. Example: icons "0,1,1" skips New, puts Sale in slot 0 and Gacha in slot
        // 1.
        int index = 0;
        int disicon_index = 0;
        // Every slot is hidden first, so tags from an earlier SetData call don't stay visible.
        foreach (Image x in imgTags)
        {
            x.gameObject.SetActive(false);
        }

        // An empty icons CSV gives no list: the row shows no tags.
        foreach (int flg in tags ?? new List<int>())
        {
            //0より大きい(=有効な)タグを空いている枠に表示する
            if (flg > 0 && imgTags.Length > disicon_index)
            {
                imgTags[disicon_index].gameObject.SetActive(true);
                // A CSV position past Gacha casts to no named TagType, and GetTagSprite returns
                // null for it.
                imgTags[disicon_index].sprite = GetTagSprite((TagType)index);
                disicon_index++;
            }

            index++;
        }

        //建造の場合カラーを黄色く
        if (item.dtl_kind == 53)
        {
            this.GetComponent<Image>().color = new Color(1.0f, 0.8f, 0.34f);
        }

    }

    /// <summary>
    /// Loads the badge sprite from Resources on every call; nothing is cached here.
    /// </summary>
    Sprite GetTagSprite(TagType type)
    {
        switch (type)
        {
            case TagType.New:
                return Resources.Load<Sprite>("Images/ShopView/NewUI/shop_icon_1");
            case TagType.Sale:
                return Resources.Load<Sprite>("Images/ShopView/NewUI/shop_icon_2");
            case TagType.Gacha:
                return Resources.Load<Sprite>("Images/ShopView/NewUI/shop_icon_3");
            default:
                return null;
        }
    }
}
