/*
 * Lists purchasable virtual-money packs and drives their purchase. Start binds the four fixed
 * buttons and, when WWWDef.IsVMPaymentOnBuyItem is set, runs the refresh sequence. That sequence
 * fetches the balance into ShopView.ResponseVMOwn, then fetches the pack list and builds one row
 * per pack, so btnConfirm follows the order of vmListInfo.vmoney. A confirm click checks the
 * purchase limit, then either starts a purchase or first resumes a pending one through
 * PurchaseVirtualMoney. Results, closed sub-popups and retries end by refreshing or unlocking
 * buttons, a server register flag diverts to a birthday popup, and BattalionDissolveAnimationEnd
 * hands mode back to ShopView.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Quarotor.Common.Attribute;
using static Quarotor.Common.Network.WWWDef;
using Quarotor.Foundation;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Purchase;
using Quarotor.Common.Shop;

using System;
using MiniJSON;

/**
 * ポップアップ表示を－管理
 * */

public class PopupVMList : BasePopup
{
    public enum Mode
    {
        Default,
        Shortage,
        Retry
    }

    /// <summary>
    /// Default unless Init sets it. Retry is set when a resumed purchase still has an ungranted
    /// product, and the value is passed to ShopView when the popup ends.
    /// </summary>
    Mode mode;

    [SerializeField]
    private UGUIMenuButton btnClose;

    /// <summary>
    /// Filled only by CreateCoinDataRows and null until the first pack list arrives, which is why
    /// LockPopupButtons checks it. Index i matches vmListInfo.vmoney[i].
    /// </summary>
    List<UGUIMenuButton> btnConfirm;

    [SerializeField]
    private UGUIMenuButton btnOwnDetail;

    [SerializeField]
    private UGUIMenuButton btnTokushouhou;

    [SerializeField]
    private UGUIMenuButton btnShikinKessai;

    [SerializeField]
    private Text txtVMOwn;

    [SerializeField]
    private Text txtMessage;

    [SerializeField]
    private ScrollRect scrollRect;

    private ShopView shopView;
    /// <summary>
    /// Looked up once on the main camera and cached, so later calls reuse the field.
    /// </summary>
    private ShopView ShopView
    {
        get
        {
            return shopView ?? (shopView = Camera.main.GetComponent<ShopView>());
        }
    }

    /// <summary>
    /// Holds the pack chosen while a pending purchase is resumed, so OnCheckReceiptResult can buy
    /// it once the retry states allow.
    /// </summary>
    private StoreItem selectedItem;

    private GeneralInfoPopup storeErrorPopup;

    private VMList vmListInfo;

    private WebViewPopup webViewPopup;

    void Start()
    {
        btnClose.onClick = OnClickCloseEvent;
        btnOwnDetail.onClick = OnClickOwnDetailEvent;
        btnShikinKessai.onClick = OnClickShikinKessaiEvent;
        btnTokushouhou.onClick = OnClickTokushouhouEvent;
        if (WWWDef.IsVMPaymentOnBuyItem)
        {
            StartCoroutine(WaitRequestUpdateSequence());
        }
    }

    /// <summary>
    /// Only Shortage changes the display, showing the message in red; Default and Retry leave the
    /// message as it is.
    /// </summary>
    public void Init(Mode mode = Mode.Default)
    {
        this.mode = mode;
        switch (mode)
        {
            case Mode.Shortage:
                {
                    txtMessage.gameObject.SetActive(true);
                    txtMessage.color = Color.red;
                    txtMessage.text = "陸貨が不足しています";
                }
                break;
        }
    }

    public void OnClickEvent(ClickableObj click)
    {
        txtMessage.gameObject.SetActive(false);
        var btn = click as UGUIMenuButton;
        // Finds the pressed button's index. Because rows are built in the order of
        // vmListInfo.vmoney, the same index picks the pack data.
        for (var i = 0; i < btnConfirm.Count; i++)
        {
            if (btn == btnConfirm[i])
            {
                btn.IsUsed = false;
                btn.IsEnable = true;

                // All popup buttons stay locked from here until a limit popup closes, a refresh
                // finishes or a retry phase ends.
                LockPopupButtons(true);
                var item = ConvertVMDataToStoreItem(vmListInfo.vmoney[i]);

                // When the limit check opens its popup, the purchase is dropped; closing that
                // popup unlocks the buttons.
                if (CheckPurchaseBefore(item))
                {
                    break;
                }

                RequestVMBuyPayment(item);
                break;
            }
        }
    }

    private bool CheckPurchaseBefore(StoreItem item)
    {
        // The limit applies only when chk_limit is positive. Example: with limit 10000, now 9500
        // and price 1000, the sum is 10500 > 10000, so the limit popup opens and true is returned.
        if (ShopView.ResponseVMOwn.limit.chk_limit > 0 && ShopView.ResponseVMOwn.limit.now + item.price > ShopView.ResponseVMOwn.limit.limit)
        {
            CreatePurchaseLimitPopup();
            return true;
        }

        return false;
    }

    private void CreatePurchaseLimitPopup()
    {
        PopupCheckVMBuyLimit prefab = Resources.Load<PopupCheckVMBuyLimit>("Prefabs/ShopView/Popup/PopupCheckVMLimit");
        GameObject go = (GameObject)Instantiate(prefab.gameObject);
        PopupCheckVMBuyLimit popupInstance = go.GetComponent<PopupCheckVMBuyLimit>();
        // Parented beside this popup, not under it, so OnClosePurchaseLimitPopup finds it again
        // through transform.parent.
        popupInstance.transform.SetParent(transform.parent, false);
        popupInstance.transform.localScale = Vector3.one;
        popupInstance.transform.localPosition = Vector3.zero;

        popupInstance.Init(ShopView.ResponseVMOwn);
        popupInstance.Show(OnClosePurchaseLimitPopup);
    }

    private void OnClosePurchaseLimitPopup(int act)
    {
        DebugEx.Log("purchase_limit_callback_act：：" + act);
        LockPopupButtons(false);
        // Finds the limit popup among the parent's children, where CreatePurchaseLimitPopup placed
        // it.
        PopupCheckVMBuyLimit popup = transform.parent.GetComponentInChildren<PopupCheckVMBuyLimit>();
        Destroy(popup.gameObject);
    }

    private void CreateRegisterBirtdayPopup()
    {
        RegisterBirthdayPopup prefab = Resources.Load<RegisterBirthdayPopup>("Prefabs/ShopView/Popup/BirthdayRegisterPopup");
        GameObject go = (GameObject)Instantiate(prefab.gameObject);
        RegisterBirthdayPopup popupInstance = go.GetComponent<RegisterBirthdayPopup>();
        // Parented to the object named Canvas. OnCloseBirthDayPopup searches that same object,
        // including inactive children, to destroy the popup.
        Transform canvas = GameObject.Find("Canvas").transform;
        popupInstance.transform.SetParent(canvas, false);
        popupInstance.transform.localScale = Vector3.one;
        popupInstance.transform.localPosition = Vector3.zero;

        popupInstance.Show(OnCloseBirthDayPopup);

        go = popupInstance.gameObject;
    }

    private void OnCloseBirthDayPopup(int act)
    {
        // Reactivated first because Unity cannot start a coroutine on an inactive object, and the
        // act 1 branch starts one.
        gameObject.SetActive(true);

        Transform canvas = GameObject.Find("Canvas").transform;
        RegisterBirthdayPopup popup = canvas.GetComponentInChildren<RegisterBirthdayPopup>(true);

        Destroy(popup.gameObject);

        switch (act)
        {
            //  ポップアップをキャンセル
            case 0:
                // Cancelling the registration keeps clicks locked and ends this popup through
                // ShopView.
                LockClick();
                BattalionDissolveAnimationEnd();
                break;
            //  誕生日登録
            case 1:
                // The refresh re-reads chk_register, so the birthday popup opens again if the
                // server still requires registration.
                StartCoroutine(WaitRequestUpdateSequence());

                break;
        }
    }

    void OnClickCloseEvent(ClickableObj click)
    {
        GetComponent<Animator>().Play("BattalionDissolvePopupOut");
    }

    void OnClickOwnDetailEvent(ClickableObj click)
    {
        // The button's state is reset right away so it can be pressed again after the detail popup
        // closes.
        var btn = click as UGUIMenuButton;
        btn.IsUsed = false;
        btn.IsEnable = true;

        //  所有状況詳細
        CheckVMOwnPopup popup = Resources.Load<CheckVMOwnPopup>("Prefabs/Common/Popup/VMOwnPopup");
        GameObject go = Instantiate(popup.gameObject);
        go.transform.SetParent(transform.parent);

        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        CheckVMOwnPopup popupComponent = go.GetComponent<CheckVMOwnPopup>();
        popupComponent.Show(OnCloseOwnDetail);
        popupComponent.ShowPopup();

        // This popup hides while the detail popup is up, and OnCloseOwnDetail reactivates it.
        gameObject.SetActive(false);
    }

    void OnCloseOwnDetail(int act)
    {
        gameObject.SetActive(true);
    }

    public void BattalionDissolveAnimationEnd()
    {
        ShopView.NotifiedCloseVMListPopup(mode);
    }

    private void RequestVMBuyPayment(StoreItem storeItem)
    {
        // A leftover product must be resumed before a new purchase. The chosen item is kept, and
        // the purchase continues through OnResumedRestoreToken and OnCheckReceiptResult.
        if (PurchaseVirtualMoney.Instance.HasRetryProduct())
        {
            this.selectedItem = storeItem;
            ShowLoadCircle();

            PurchaseVirtualMoney.Instance.ResumePurchaseToken(OnResumedRestoreToken);
        }
        else
        {
            PurchaseVirtualMoney.Instance.StartPurchase(storeItem, OnPaymentResult);
        }
    }

    private StoreItem ConvertVMDataToStoreItem(VMDataRow data)
    {
        // Each pack is bought as a single consumable unit priced from the server row.
        return new StoreItem
        {
            sku = data.sku,
            num = 1,
            price = data.price,
            type = StoreProductType.Consumable,
            name = data.name,
        };
    }

    ///<summary>
    /// 決済結果を受け取るハンドラです。
    /// バリデート、消費処理完了後のここに通知されます。
    ///</summary>
    private void OnPaymentResult(ResultPayment result)
    {
        Log("PopupVMList::OnPaymentResult() Callback");
        Log("result: " + result.status);
        // Both outcomes refresh the balance and pack list, and that refresh also unlocks the
        // buttons locked when the purchase began.
        loadPanel.Hide();

        var info = string.Format(
            "status:{0}" +
            "\nphase:{1}" +
            "\ndetail:{2}" +
            "\nmsg:{3}",
            result.status,
            result.phase,
            result.statDetail,
            result.msg);

        DebugEx.Log("購入処理終了コールバック : " + info);
        if (result.status == ResultPayment.Status.Success)
        {
            DebugEx.Log("***仮想通貨購入成功***");

            CreateGetVirtualMoneyEffect();

            StartCoroutine(WaitRequestUpdateSequence());

            txtMessage.gameObject.SetActive(true);
            txtMessage.text = "購入に成功しました。";
            txtMessage.color = Color.cyan;
        }
        else
        {
            DebugEx.Log("***仮想通貨購入失敗***");

            StartCoroutine(WaitRequestUpdateSequence());

            txtMessage.gameObject.SetActive(true);
            // On failure the message area is shown in red but with no text.
            txtMessage.text = string.Empty;
            txtMessage.color = Color.red;
        }
    }

    IEnumerator WaitRequestUpdateSequence()
    {
        // The balance request runs first so ShopView.ResponseVMOwn is current when chk_register is
        // read below and when later purchases check the limit.
        LockClick();

        loadPanel.ShowUp();
        yield return WaitRequestCurrentVM();
        yield return WaitRequestVMInfo();
        UnlockClick();
        LockPopupButtons(false);

        loadPanel.Hide();

        if (ShopView.ResponseVMOwn.limit.chk_register > 0)
        {
            // The popup hides and clicks stay locked. OnCloseBirthDayPopup reactivates it and then
            // either ends or refreshes again.
            gameObject.SetActive(false);
            LockClick();

            CreateRegisterBirtdayPopup();
        }
    }

    /// <summary>
    /// 仮想通貨情報を取得
    /// </summary>
    /// <returns></returns>
    private IEnumerator WaitRequestVMInfo()
    {
        DebugEx.Log("called WaitForGetProductInfo()");
        loadPanel.ShowUp();
        LockClick();

        netManager.PostRequest(APIType.VMPurchaseCoinsInfo);

        // Waits only while the state is Connecting. On timeout or server error, vmListInfo and the
        // rows are left unchanged.
        while (netManager.WWWState == WWWState.Connecting)
        {
            yield return null;
        }

        switch (netManager.Result)
        {
            case Result.Success:
                //  レスポンスを受け取る
                vmListInfo = JsonUtil.Deserialize<VMList>(netManager.GetReponsJSON());
                CreateCoinDataRows(vmListInfo);
                break;
            case Result.TimeOut:
                break;
            case Result.SurverError:
                break;
        }
        UnlockClick();

        loadPanel.Hide();
    }

    private IEnumerator WaitRequestCurrentVM()
    {
        loadPanel.ShowUp();
        LockClick();

        netManager.PostRequest(APIType.VMInfo);

        while (netManager.WWWState == WWWState.Connecting)
        {
            yield return null;
        }

        switch (netManager.Result)
        {
            case Result.Success:
                var response = JsonUtil.Deserialize<VMOwnRes>(netManager.GetReponsJSON());
                // The balance goes into both ShopView response objects and, when present, into
                // this popup's label and the ShopView buy button label.
                ShopView.ResponseBaseInfo.vm_now = response.vm_now;
                ShopView.ResponseVMOwn = response;
                if (txtVMOwn)
                {
                    txtVMOwn.transform.parent.gameObject.SetActive(true);
                    txtVMOwn.text = response.vm_now.ToString();
                }
                if (ShopView.ButtonVMBuy)
                {
                    ShopView.ButtonVMBuy.Label.text = response.vm_now.ToString();
                }
                break;
            case Result.TimeOut:
                break;
            case Result.SurverError:
                break;
        }

        UnlockClick();

        loadPanel.Hide();
    }

    private void CreateCoinDataRows(VMList data)
    {
        if (data == null)
        {
            return;
        }
        GameObject rickaObj = Resources.Load<GameObject>("Prefabs/ShopView/Ricka/RickaDataRow");
        // Existing rows, including inactive ones, are destroyed before rebuilding so a refresh
        // does not duplicate packs. Unity removes them at the end of the frame.
        RectTransform parent = transform.Find("popup/ScrRicka").GetComponent<ScrollRect>().content;
        SHPRowButton[] rows = parent.GetComponentsInChildren<SHPRowButton>(true);
        foreach (var row in rows)
        {
            Destroy(row.gameObject);
        }
        int i = 0;
        List<UGUIMenuButton> list = new List<UGUIMenuButton>();
        foreach (var d in data.vmoney)
        {
            GameObject go = Instantiate(rickaObj) as GameObject;
            go.gameObject.SetActive(true);
            RectTransform rect = go.GetComponent<RectTransform>();
            rect.SetParent(parent);
            rect.localScale = Vector3.one;
            rect.Find("icon").GetComponent<Image>().sprite = GetVMIcon(d.price);
            rect.Find("TxtName").GetComponent<Text>().text = d.name;
            rect.Find("TxtInfo").GetComponent<Text>().text = d.info;
            rect.Find("TxtPrice").GetComponent<Text>().text = GetPriceSuffix(d.price);
            // The limit label is filled only for packs with a positive max; other packs keep the
            // prefab's text.
            if (d.max > 0)
                rect.Find("TxtLimit").GetComponent<Text>().text = string.Format("<color=yellow>限定{0}個</color>", d.max);
            UGUIMenuButton btn = rect.Find("btnConfirm").GetComponent<UGUIMenuButton>();
            // Each row button is prepared and routed to OnClickEvent, which identifies it by its
            // position in the list.
            btn.Prepare();
            btn.onClick = OnClickEvent;
            list.Add(btn);

            i++;
        }

        StartCoroutine(WaitForFixScrollBar());

        btnConfirm = list;
    }

    IEnumerator WaitForFixScrollBar()
    {
        // Waiting for the end of the frame lets the new rows be laid out before scrolling; a value
        // of 1 is the top.
        yield return new WaitForEndOfFrame();
        scrollRect.verticalNormalizedPosition = 1f;
    }

    // 金額によって異なる画像を貼る
    private Sprite GetVMIcon(int price)
    {
        // Tiers by price: 300 or less gives icon 1, up to 500 icon 2, up to 1000 icon 3, up to
        // 3000 icon 4, and anything higher icon 5. For example, 800 gets icon 3.
        if (price <= 300)
        {
            return Resources.Load<Sprite>("Images/Common/RickaIcon/item_icon_ricka_1");
        }
        if (price <= 500)
        {
            return Resources.Load<Sprite>("Images/Common/RickaIcon/item_icon_ricka_2");
        }
        if (price <= 1000)
        {
            return Resources.Load<Sprite>("Images/Common/RickaIcon/item_icon_ricka_3");
        }
        if (price <= 3000)
        {
            return Resources.Load<Sprite>("Images/Common/RickaIcon/item_icon_ricka_4");
        }
        if (price <= 5000)
        {
            return Resources.Load<Sprite>("Images/Common/RickaIcon/item_icon_ricka_5");
        }
        return Resources.Load<Sprite>("Images/Common/RickaIcon/item_icon_ricka_5");
    }

    private string GetPriceSuffix(int price)
    {
        // With the market set to GooglePlay the switch takes the yen branch, so a price of 1200
        // shows as 1200円.
        MarketType type = MarketType.GooglePlay;
        switch (type)
        {
            case MarketType.QooApp:
                return price + "TWD";
            case MarketType.GooglePlay:
            case MarketType.AppStore:
                return price + "円";
        }

        return price.ToString();
    }

    /// <summary>
    /// 仮想通貨取得エフェクトを生成
    /// </summary>
    private void CreateGetVirtualMoneyEffect()
    {
        GameObject go = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/ShopView/Popup/Eff_Item_Get"));

        // The effect object is destroyed after five seconds.
        Destroy(go, 5f);
    }

    public void LockPopupButtons(bool isLock)
    {
        if (btnConfirm != null)
        {
            foreach (var item in btnConfirm)
            {
                // IsUsed follows the lock and IsEnable its opposite; the four fixed buttons below
                // get the same treatment.
                item.IsUsed = isLock;
                item.IsEnable = !isLock;
            }
        }
        btnClose.IsUsed = isLock;
        btnClose.IsEnable = !isLock;
        btnOwnDetail.IsUsed = isLock;
        btnOwnDetail.IsEnable = !isLock;
        btnShikinKessai.IsUsed = isLock;
        btnShikinKessai.IsEnable = !isLock;
        btnTokushouhou.IsUsed = isLock;
        btnTokushouhou.IsEnable = !isLock;
    }

    private void OnResumedRestoreToken(bool isSuccess)
    {
        HideLoadCircle();

        if (isSuccess)
        {
            // A product already bought but not granted sets mode to Retry and plays the close
            // animation without a new purchase.
            if (PurchaseVirtualMoney.Instance.HasUnGrantedProduct())
            {
                mode = Mode.Retry;
                GetComponent<Animator>().Play("BattalionDissolvePopupOut");
                return;
            }
            else
            {
                // When CheckReceipt returns false, the retry phase ends at once. Otherwise the
                // load circle stays until OnCheckReceiptResult.
                if (PurchaseVirtualMoney.Instance.CheckReceipt(OnCheckReceiptResult) == false)
                {
                    OnFinishRetryPaymentPhase();
                }
                else
                {
                    ShowLoadCircle();
                }
            }
        }
        else
        {
            //  復旧に失敗
            ShowResumeErrorPopup();
        }
    }

    private void ShowResumeErrorPopup()
    {
        storeErrorPopup = UnityEngine.Object.Instantiate(
            Resources.Load<GeneralInfoPopup>("Prefabs/Common/Popup/GeneralInfoPopup"));

        // The error popup is a child of this one; OnCloseResumeErrorPopup destroys it and unlocks
        // the buttons.
        storeErrorPopup.transform.SetParent(this.transform);
        storeErrorPopup.transform.localScale = Vector3.one;
        storeErrorPopup.transform.localPosition = Vector3.zero;

        storeErrorPopup.SetTitleAndMessage("エラー", "未完了の決済情報がある為、\n購入処理を開始する事が出来ませんでした。");
        storeErrorPopup.Show(OnCloseResumeErrorPopup);
    }

    private void OnCloseResumeErrorPopup(int act)
    {
        UnityEngine.Object.Destroy(storeErrorPopup.gameObject);
        LockPopupButtons(false);
    }

    private void OnCheckReceiptResult(ResultPayment result)
    {
        HideLoadCircle();

        // With no retry results there is nothing to wait for, so the retry phase ends.
        if (PurchaseVirtualMoney.Instance.RetryResultList.Count == 0)
        {
            OnFinishRetryPaymentPhase();
            return;
        }

        //  　チェックを行って購入可能の状態になったら、
        //  　直接StorePluginでき「ないので、自力で購入状態にパスを作る
        var isNotReady = false;

        // Any retry state other than Success or None means the pending purchase is not settled.
        // Then nothing more happens here and the buttons stay locked.
        foreach (var retry in PurchaseVirtualMoney.Instance.RetryResultList)
        {
            isNotReady |=
                retry.state != PurchaseVMDef.RetryState.Success &&
                retry.state != PurchaseVMDef.RetryState.None;
        }

        if (isNotReady)
        {
            return;
        }

        // All retries are settled, so the item stored in RequestVMBuyPayment is bought now.
        PurchaseVirtualMoney.Instance.StartPurchase(selectedItem, OnPaymentResult);
    }


    private void OnFinishRetryPaymentPhase()
    {
        // Only the balance is refreshed here, not the pack list.
        StartCoroutine(WaitRequestCurrentVM());
        LockPopupButtons(false);
    }

    public void ShowLoadCircle()
    {
        loadPanel.ShowUp();
    }

    public void HideLoadCircle()
    {
        loadPanel.Hide();
    }

    public void Log(string msg)
    {
    }

    void OnClickShikinKessaiEvent(ClickableObj sender)
    {
        // Buttons stay locked while the web view is open; OnCloseWebview unlocks them and shows
        // the popup body again.
        LockPopupButtons(true);
        ShowWebView(WebViewDefine.Contents.PaymentServicesAct);
    }

    void OnClickTokushouhouEvent(ClickableObj sender)
    {
        LockPopupButtons(true);
        ShowWebView(WebViewDefine.Contents.SpecifiedCommercialTransactions);
    }

    private void ShowWebView(WebViewDefine.Contents contents)
    {
        webViewPopup = UnityEngine.Object.Instantiate(
            Resources.Load<WebViewPopup>("Prefabs/Common/Mobile/WebViewPopup"));

        webViewPopup.transform.SetParent(transform);
        webViewPopup.transform.localPosition = Vector3.zero;
        webViewPopup.transform.localScale = Vector3.one;
        webViewPopup.Show(OnCloseWebview, contents, true, false);
        // Hides the popup body so only the web view shows.
        transform.Find("popup").gameObject.SetActive(false);
    }

    private void OnCloseWebview(int act)
    {
        webViewPopup = null;
        LockPopupButtons(false);
        transform.Find("popup").gameObject.SetActive(true);
    }
}
