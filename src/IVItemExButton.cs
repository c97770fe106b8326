/*
 * A menu button showing one exchangeable item. SetExchangeItem stores the item and fills its icon,
 * name, period and unit points, and the stored item and icon sprite are exposed read-only. The
 * icon turns gray while the button is disabled. IsVisible calls SetActive only when the active
 * state actually changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class IVItemExButton : UGUIMenuButton
{
    [SerializeField]
    [Header("ItemInfo")]
    Image imgIcon;
    [SerializeField]
    Text lblName;
    [SerializeField]
    Text lblPoint;
    [SerializeField]
    Text lblPeriod;

    PointCardWindow.IVExchangeItem exItem;

    public PointCardWindow.IVExchangeItem exchangeItem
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

    public void SetExchangeItem(PointCardWindow.IVExchangeItem item, Sprite sprite)
    {
        exItem = item;
        imgIcon.sprite = sprite;
        lblPeriod.text = item.end;
        lblName.text = item.name;
        lblPoint.text = string.Format("{0}{1}", item.pt, "Pt");
    }

    /// <summary>
    /// Runs the base enable handling first, then tints the icon white when enabled and gray when
    /// disabled.
    /// </summary>
    protected override void SetIsEnable()
    {
        base.SetIsEnable();

        if (isEnable)
        {
            imgIcon.color = Color.white;
        }
        else
        {
            imgIcon.color = Color.gray;
        }
    }
}
