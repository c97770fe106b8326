/*
 * Purchase confirmation popup for the item selected in the shop list panel. Start fills the item
 * row, description, contents, price, buy limit and display period, and decides whether OK is
 * enabled. It may also fetch the current VM balance, builds the detail table and locks the menu
 * buttons, which OnDestroy unlocks. OK and Cancel lock clicks, play the out animation and record
 * the action, which FinishAnim turns into the next ShopView.shpstat. Detail views are shown by
 * hiding this popup, and the matching close method shows it again.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;

public class SHPConfirmPopup : BasePopup
{
    public enum PopupMode
    {
        Main,
        EqiupmentDetail,
        CharacterDetail
    }

    private enum Purchasable
    {
        Unable,
        Enable
    }

    private enum PopupAction
    {
        Cancel,
        OK
    }

    [SerializeField]
    [Header("Price")]
    private Text txtCaptionPrice;

    [SerializeField]
    private Image imgMixiPointIcon;

    [SerializeField]
    private Image imgRickaFooterIcon;

    [SerializeField]
    private Text txtItemPrice;

    [SerializeField]
    private Text txtVMOwn;

    [SerializeField]
    [Header("Item")]
    private NewSHPDataRow itemObj;

    [SerializeField]
    private Text txtItemInfo;

    [SerializeField]
    private Text txtItemNum;

    [SerializeField]
    private ScrollRect scrItem;

    [SerializeField]
    private Text txtEndDate;

    [SerializeField]
    private Text txtLimitNum;

    [SerializeField]
    private DetailItemTable tblDetailItems;

    [SerializeField]
    [Header("Button")]
    private UGUIMenuButton btnOK;

    [SerializeField]
    private UGUIMenuButton btnCancel;

    private int buyCount;
    private int price;
    private PopupAction action;
    private ShopView refShopView;

    /// <summary>
    /// Read from the main camera once and then cached. Panel below is instead found by a fixed
    /// scene path.
    /// </summary>
    ShopView ShopView { get { return refShopView ?? (refShopView = Camera.main.GetComponent<ShopView>()); } }

    ShopListDisp panel;
    ShopListDisp Panel
    {
        get { return this.panel = (this.panel == null) ? GameObject.Find("Canvas/ShopViewPanel").GetComponent<ShopListDisp>() : this.panel; }
    }


    // Use this for initialization
    private void Start()
    {
        UAEventSender.SendViewCallEvent(GetType().FullName);

        // Called directly here to attach the button handlers and set up FindLockClick.
        GetComponentInsts();

        SHPItem item = Panel.GetSelectedItem();

        if (item == null)
        {
            DebugEx.Log("アイテム選択エラー");
            return;
        }

        //ヘッダー設定
        itemObj.SetData(item);
        txtCaptionPrice.text = SHPDefine.GetMarketMoneyName();

        if (SHPUtil.IsMixi)
        {
            imgMixiPointIcon.gameObject.SetActive(true);
        }
        if (WWWDef.IsVMPaymentOnBuyItem)
        {
            imgRickaFooterIcon.gameObject.SetActive(true);
        }

        //説明文・詳細
        //説明文の長さに応じてスクロール
        txtItemInfo.text = item.info;
        Vector2 size = txtItemInfo.rectTransform.sizeDelta;
        // Sets the text height to its preferred height so the ScrollRect content fits the
        // description. WaitStrReflection then scrolls back to the top.
        size.y = txtItemInfo.preferredHeight;
        txtItemInfo.rectTransform.sizeDelta = size;
        StartCoroutine(this.WaitStrReflection());


        //生成物
        txtItemNum.text = this.GetStringItemInfo(item);

        //価格・利用状況・期限
        txtItemPrice.text = item.price.ToString("N0");

        if (SHPUtil.IsMixi)
        {
            txtItemPrice.text += "pt";
        }

        // Order matters: CheckBuyLimitedCount sets btnOK.IsEnable in every branch, and the flg
        // check after it can only turn OK off. Example: max 0 enables OK, then flg 0 disables it.
        CheckBuyLimitedCount(item);
        CheckDispDateTime(item);

        if (item.flg == 0)
        {
            btnOK.IsEnable = false;
        }

        // Kept for FinishAnim to compare with the balance.
        this.price = item.price;

        if (WWWDef.IsVMPaymentOnBuyItem)
        {
            StartCoroutine(WaitRequestCurrentVM());
        }

        //詳細テーブル
        this.tblDetailItems.CreateItemInfoTable(item, this);

        //メニューボタンをロック
        mainFunction.LockMenuBtn(true);
    }

    void CheckDispDateTime(SHPItem item)
    {
        if (string.IsNullOrEmpty(item.disp_start) || string.IsNullOrEmpty(item.disp_end))
        {
            //日付指定が無い時は常時と判断
            txtEndDate.text = "常時";
            return;
        }

        System.DateTime start = System.DateTime.Parse(item.disp_start);
        System.DateTime end = System.DateTime.Parse(item.disp_end);
        
        // The end date shows only when the period is shorter than 365 days. For example, a 60-day
        // span shows its end, while 400 days shows 常時. Parse throws if a date string cannot be
        // read.
        if ((end - start).TotalDays < 365)
        {
            //終了日指定が1年以内の時のみ表示
            txtEndDate.text = end.ToString("yyyy M/d H:mm") + " まで";
        }
        else
        {
            txtEndDate.text = "常時";
        }
    }

    void CheckBuyLimitedCount(SHPItem item)
    {
        if (item.max > 0)
        {
            //上限あり
            txtLimitNum.text = item.now.ToString() + "/" + item.max.ToString();
            // Reaching the cap, for example 3/3, shows the count in red and disables OK.
            if (item.now >= item.max)
            {
                //赤表示
                txtLimitNum.text = "<color=red>" + item.now.ToString() + "</color>/" + item.max.ToString();

                btnOK.IsEnable = false;
            } else
            {
                btnOK.IsEnable = true;
            }

        }
        else
        {
            //上限無し
            txtLimitNum.text = "なし";
            btnOK.IsEnable = true;
        }
    }

    string GetStringItemInfo(SHPItem item)
    {
        string str = string.Empty;

        // 説明テキスト取得
        // 名前でその数だけ取得
        var hash = new System.Collections.Generic.Dictionary<string, int>();
        // Adds up num for each detail name. Two details named A with 2 and 3 give one line, "A
        // 5個". Lines are joined by newlines, with none after the last one.
        foreach (SHPItemDetail d in item.detail)
        {
            if (hash.ContainsKey(d.name)) hash[d.name] += d.num;
            else hash.Add(d.name, d.num);
        }

        int i = 0;
        foreach (var x in hash) {
            str += x.Key + " " + x.Value + "個";
            str += (i < hash.Keys.Count - 1) ? "\n" : string.Empty;
            i++;
        }

        return str;
    }

    // ポップアップアニメーションが終わった直後
    public void FinishAnim()
    {
        // Called after the out animation. If neither button set action, the field still holds
        // Cancel, the enum's default value.
        if (this.action == PopupAction.OK)
        {
            //次ポップアップ起動ステータスへ
            this.ShopView.shpstat = 10;

            // The shortage check uses vm_now from ShopView.ResponseBaseInfo, not the balance
            // fetched by WaitRequestCurrentVM.
            if (WWWDef.IsVMPaymentOnBuyItem && (price > this.ShopView.ResponseBaseInfo.vm_now))
            {
                this.ShopView.NotifyShortageVmoney();
            }
        }
        else if (action == PopupAction.Cancel)
        {
            //前ポップアップ起動ステータスへ
            this.ShopView.shpstat = 11;
        }
        else
        {
            //前ポップアップ起動ステータスへ
            this.ShopView.shpstat = 11;
            DebugEx.Log("Error Popup Action");
        }
    }

    protected override void GetComponentInsts()
    {
        base.GetComponentInsts();

        if (btnCancel != null)
        {
            btnCancel.onClick = OnClickCancel;
        }
        if (btnOK != null)
        {
            btnOK.onClick = OnClickOK;
        }

        FindLockClick();
    }

    //押せない状態でもイベントは受け取る関数
    private void OnClickOK(ClickableObj sender)
    {
        // The action stored here is what FinishAnim later reads.
        LockClick();
        viewAnimator.Play("SHPConfirmPopup@Out");
        this.action = PopupAction.OK;
    }

    public void OnClickCancel(ClickableObj sender)
    {
        LockClick();
        viewAnimator.Play("SHPConfirmPopup@Out");
        this.action = PopupAction.Cancel;
    }

    // ユニット詳細ボタンが押された時にコールされる
    public void OnClickDetail()
    {
        // 詳細クリック無効
        LockClick();

        // 一時的に自身を非表示
        this.gameObject.SetActive(false);
    }

    // 詳細ポップアップが戻るボタンで閉じた時の処理
    public void OnCloseDetail()
    {
        // 親の詳細クリックを有効に
        UnlockClick();

        // 一時的に非表示にしてた自身を表示状態に
        this.gameObject.SetActive(true);
    }

    // ユニット詳細生成
    GameObject CreatePopupUnitDetail()
    {
        // Created as a sibling under this popup's parent, where ClosePopupUnitDetail looks for it
        // with GetComponentInChildren.
        CharacterInfoPopup popup = Instantiate(Resources.Load<CharacterInfoPopup>("Prefabs/Common/Popup/CharacterInfoPopup"));
        popup.transform.SetParent(transform.parent, false);
        popup.name = "CharacterInfoPopup";

        popup.Init(Panel.GetSelectedItem());

        return popup.gameObject;
    }

    public void ClosePopupUnitDetail()
    {
        // 一時的に非表示にしてた自身を表示状態に
        this.gameObject.SetActive(true);
        CharacterInfoPopup popup = this.transform.parent.GetComponentInChildren<CharacterInfoPopup>();
        // Destroys the first CharacterInfoPopup found under the parent.
        Destroy(popup.gameObject);

        // 詳細クリック有効
        UnlockClick();
    }

    // 装備詳細生成
    GameObject CreatePopupEquipDetail()
    {
        GameObject popup = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Common/Popup/EquipmentInfoPopup"));

        popup.transform.SetParent(transform.parent, false);
        var d = new BattalionUnit_Equip_Arms();

        d.CreateDummy();

        popup.GetComponent<EquipmentInfoPopup>().Init(Panel.GetSelectedItem());

        return popup;
    }

    public void ClosePopupEquipDetail()
    {
        // 一時的に非表示にしてた自身を表示状態に
        this.gameObject.SetActive(true);
        EquipmentInfoPopup popup = this.transform.parent.GetComponentInChildren<EquipmentInfoPopup>();
        Destroy(popup.gameObject);

        // 詳細クリック有効
        UnlockClick();
    }

    // 文字訂正されるまで
    IEnumerator WaitStrReflection()
    {
        // Waits 0.3 seconds for the text layout to update, then scrolls to the top (1.0 is the
        // top).
        yield return new WaitForSeconds(0.3f);

        scrItem.verticalNormalizedPosition = 1.0f;
    }

    IEnumerator WaitRequestCurrentVM()
    {
        loadPanel.ShowUp();
        LockClick();

        netManager.PostRequest(WWWDef.APIType.VMInfo);

        while (netManager.WWWState == WWWDef.WWWState.Connecting)
        {
            yield return null;
        }

        // Only Success shows and fills the balance label. In every case, clicks are unlocked and
        // the loading panel hides.
        switch (netManager.Result)
        {
            case WWWDef.Result.Success:
                VMOwnRes vmResponse = JsonUtil.Deserialize<VMOwnRes>(netManager.GetReponsJSON());
                // A Unity object tests false when it is unassigned or destroyed.
                if (txtVMOwn)
                {
                    txtVMOwn.transform.parent.gameObject.SetActive(true);
                    txtVMOwn.text = vmResponse.vm_now.ToString();
                }

                break;
            case WWWDef.Result.TimeOut:
            case WWWDef.Result.SurverError:
                break;
        }

        UnlockClick();
        loadPanel.Hide();
    }

    /// <summary>
    /// Unlocks clicks and clears IsUsed on both buttons so that they can be pressed again.
    /// </summary>
    public void UnlockOnStored()
    {
        UnlockClick();

        btnOK.IsUsed = false;
        btnCancel.IsUsed = false;
    }

    public void ChangeMode(SHPConfirmPopup.PopupMode mode, SHPItemDetail itemDetail)
    {
        GameObject mainPopup = this.transform.Find("popup").gameObject;
        EquipmentInfoView childView = this.transform.Find("EquipmentInfo").GetComponent<EquipmentInfoView>();

        // Main shows the popup body, and EqiupmentDetail swaps it for the embedded
        // EquipmentInfoView. CharacterDetail only hides the body.
        switch (mode)
        {
            case PopupMode.Main:
                mainPopup.SetActive(true);
                childView.gameObject.SetActive(false);
                break;

            case PopupMode.EqiupmentDetail:
                mainPopup.SetActive(false);
                childView.gameObject.SetActive(true);
                childView.Init(itemDetail);
                break;

            case PopupMode.CharacterDetail:
                mainPopup.SetActive(false);
                break;
        }
    }

    private void OnDestroy()
    {
        // ポップアップパネルのActive復帰
        if (mainFunction != null)
        {
            // Releases the menu button lock taken in Start.
            mainFunction.LockMenuBtn(false);
        }
    }
}
