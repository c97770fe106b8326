/*
 * Two buttons for the news popup. Each finds HMPopupNews two levels up its hierarchy and caches
 * that lookup on first use. The check-box button flips its own state on each click, shows or hides
 * the check mark and copies the state to the popup; the close button tells the popup to exit.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;
using Quarotor.Common.Network;
using LitJson;

public class HMCCheckBoxBtn : UGUIMenuButton
{
    private UGUIMenuButton refCheckBtn;
    public UGUIMenuButton CheckBtn
    {
        get
        {
            return refCheckBtn ?? (refCheckBtn = GetComponent<UGUIMenuButton>());
        }
    }

    private Image refCheckImage;
    private Image CheckImage
    {
        get
        {
            return refCheckImage ?? (refCheckImage = transform.FindChild("checkArea/imgCheck").gameObject.GetComponent<Image>());
        }
    }

    private Image refPanelImage;
    private Image PanelImage
    {
        get
        {
            return refPanelImage ?? (refPanelImage = transform.parent.FindChild("checkArea/btnCheckBox").gameObject.GetComponent<Image>());
        }
    }

    private HMPopupNews refHMPopupNews;
    private HMPopupNews HMPopupNews
    {
        get
        {
            return refHMPopupNews ?? (refHMPopupNews = transform.parent.parent.GetComponent<HMPopupNews>());
        }
    }

    public bool IsCheck { get; set; }

    private bool isCheck;

    protected override void ActionDone()
    {
        base.ActionDone();

        // Toggles the private field, which starts unchecked; the check mark and
        // HMPopupNews.IsCheck both follow it.
        isCheck = !isCheck;
        CheckImage.enabled = isCheck;
        HMPopupNews.IsCheck = isCheck;

        Prepare();
        base.OnPointerEnter();
    }
}

public class HMCCloseBtn : UGUIMenuButton
{
    private HomeView main;
    private HomeView Main
    {
        get
        {
            return main ?? (main = GameObject.Find("HomeView").GetComponent<HomeView>());
        }
    }

    private HMPopupNews popup;
    private HMPopupNews Popup
    {
        get
        {
            return popup ?? (popup = transform.parent.parent.GetComponent<HMPopupNews>());
        }
    }

    protected override void ActionDone()
    {
        // Replaces the base click action entirely, so only NotifyExit runs on the popup.
        Popup.NotifyExit();
    }
}
