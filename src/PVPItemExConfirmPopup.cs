/*
 * Runs a confirmation dialog for exchanging an item for coins: ShowPopup instantiates the prefab,
 * stores the exchange parameters and shows it, and Start then wires the buttons and fills the
 * labels from those parameters. The minus and plus buttons step the quantity through
 * SetExchangeNumber, which recomputes the cost and enables only the buttons whose resulting
 * quantity the held coins can pay for. Pressing exchange posts the exid and quantity, waits for
 * the network manager to finish, and on success hands the parameters to the done popup. When that
 * popup closes, items of type 5 first play a full-screen character join sequence; each closing
 * path passes selectedAction to the callback and destroys this object.
 */
using UnityEngine;
using System.Collections;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using static Quarotor.Common.Network.WWWDef;
using System;
using System.Collections.Generic;
using static Quarotor.Common.Resource.ABDef;
using UnityEngine.UI;

public class PVPItemExConfirmPopup : BasePopup
{
    //------------------------------
    //Button
    [Header("Buttons")]
    [SerializeField] private UGUIMenuButton btnExchange;
    [SerializeField] private UGUIMenuButton btnCancel;
    [SerializeField] private UGUIMenuButton btnMinus;
    [SerializeField] private UGUIMenuButton btnPlus;
    [SerializeField] private UGUIMenuButton btnUnitDetail;
    [SerializeField] private UGUIMenuButton btnEquipDetail;

    //------------------------------
    // Item data
    [Header("Item data")]
    [SerializeField] private Image imgItemIcon;
    [SerializeField] private Text lblItemName;
    [SerializeField] private Text lblItemInfo;
    [Space(5)]
    [SerializeField] private Text lblNeedCoins;
    [SerializeField] private Text lblMyCoin;
    [SerializeField] private Text lblItemNum;

    //------------------------------
    // Etc display
    [SerializeField]
    [Header("Etc display")]
    private Text lblCoinName;

    //------------------------------
    // Popups
    [SerializeField]
    [Header("Popups")]
    private UGUIPanel popupSelf;
    [SerializeField]
    private PVPItemExDonePopup popupItemExDone;

    /// <summary>
    /// Reported to the callback as an int; its default of 0 equals Action.Cancel, so paths that
    /// never set it, such as closing after a request error, report Cancel.
    /// </summary>
    private int selectedAction;
    private int exchangeItemNum = 1;
    private int exchangeNeedCoins;
    /// <summary>
    /// Assigned by ShowPopup before Start runs; InitComponents and the exchange request read it
    /// without a null check outside the label block.
    /// </summary>
    private ParamItemExchange exchangeParam;

    //------------------------------
    // Extra character effect
    private Canvas[] listCanvas;
    private bool[] canvasEnables;
    private GameObject goCommonUI;
    private GameObject goCharaEffect;
    private Sprite spriteJoinChara;
    private AudioClip voiceJoinChara;

    //--------------------------------------------------
    //アニメーションidキャッシュ
    static readonly int HashIDPopupFadeOut = Animator.StringToHash("FadeOut");

    //--------------------------------------------------
    // Specified Show() is not permitted
    [System.Obsolete("use ShowPopup()", true)]
    public new void Show(PopupActCallBack callBack)
    {
    }

    /// <summary>
    /// Gives ShowPopup access to the base Show, which the public override above hides behind a
    /// compile-time Obsolete error.
    /// </summary>
    private void ShowInside(PopupActCallBack callBack)
    {
        base.Show(callBack);
    }

    public static void ShowPopup(Transform parent, ParamItemExchange param, PopupActCallBack callBack)
    {
        PVPItemExConfirmPopup instance;

        // Instantiate runs Awake at once, but Start only runs later, so the parameters assigned
        // below are in place when InitComponents reads them.
        instance = Instantiate<PVPItemExConfirmPopup>(Resources.Load<PVPItemExConfirmPopup>("Prefabs/PVPView/Popup/PVPItemExConfirmPopup"));
        instance.transform.SetParent(parent);
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = Vector3.one;
        instance.transform.SetAsLastSibling();

        instance.exchangeParam = param;

        instance.ShowInside(callBack);
    }

    //-----------------------------
    // MonoBehaviour

    protected override void Awake()
    {
        base.Awake();

        // The done popup is a child of this prefab and stays hidden until a successful exchange
        // calls its Show.
        popupItemExDone.gameObject.SetActive(false);
    }

    void Start()
    {
        //タッチ操作を禁止する
        FindLockClick();

        InitComponents();
    }

    protected override void GetComponentInsts()
    {
        viewAnimator = GetComponentInChildren<Animator>();
    }

    //-----------------------------
    private void InitComponents()
    {
        if (btnExchange != null)
        {
            btnExchange.onClick = new UGUIMenuButton.OnClickEvent(OnClickExchange);
        }

        if (btnCancel != null)
        {
            btnCancel.onClick = new UGUIMenuButton.OnClickEvent(OnClickCancel);
        }

        if (btnMinus != null)
        {
            btnMinus.onClick = new UGUIMenuButton.OnClickEvent(OnClickMinus);
        }

        if (btnPlus != null)
        {
            btnPlus.onClick = new UGUIMenuButton.OnClickEvent(OnClickPlus);
        }

        if (btnUnitDetail != null)
        {
            btnUnitDetail.onClick = new UGUIMenuButton.OnClickEvent(OnClickUnitDetail);
        }

        if (btnEquipDetail != null)
        {
            btnEquipDetail.onClick = new UGUIMenuButton.OnClickEvent(OnClickEquipDetail);
        }

        if (exchangeParam != null)
        {
            imgItemIcon.sprite = exchangeParam.sprite;
            lblItemName.text = exchangeParam.item.name;
            lblItemInfo.text = exchangeParam.item.info;

            SetExchangeNumber(exchangeItemNum = 1);
            btnMinus.IsEnable = CanExchange(exchangeItemNum - 1);
            btnPlus.IsEnable = CanExchange(exchangeItemNum + 1);
            btnExchange.IsEnable = CanExchange(exchangeItemNum);
            // Display only number
            lblMyCoin.text = string.Format("×{0:#,0}", exchangeParam.mycoin);
        }

        if (lblCoinName != null)
        {
            lblCoinName.text = "チャレンジメダル";
        }

        //ボタンの移動
        RectTransform unitTransform = btnUnitDetail.GetComponent<RectTransform>();
        RectTransform equipTransform = btnEquipDetail.GetComponent<RectTransform>();
        // Detail buttons start hidden in the prefab; when one kind applies, its button is centred
        // at x 235, and when both apply they sit side by side.
        if (IsUnit(exchangeParam.item.id) && IsEquipment(exchangeParam.item.id))
        {
            unitTransform.anchoredPosition = new Vector2(174, -62);
            equipTransform.anchoredPosition = new Vector2(357, -62);
            btnUnitDetail.gameObject.SetActive(true);
            btnEquipDetail.gameObject.SetActive(true);
        }
        else if (IsUnit(exchangeParam.item.id))
        {
            btnUnitDetail.gameObject.SetActive(true);
            unitTransform.anchoredPosition = new Vector2(235, -62);
        }
        else if (IsEquipment(exchangeParam.item.id))
        {
            btnEquipDetail.gameObject.SetActive(true);
            equipTransform.anchoredPosition = new Vector2(235, -62);
        }
    }

    //-----------------------------
    private bool CanExchange(int itemNum)
    {
        int itemCoins;

        // Quantities of zero or less are never allowed, which is what keeps the minus button
        // disabled at a quantity of 1.
        if (itemNum <= 0)
        {
            return false;
        }

        itemCoins = exchangeParam.item.coin * itemNum;

        // With coin 30 and mycoin 100, a quantity of 3 costs 90 and passes, while 4 costs 120 and
        // fails.
        return (exchangeParam.mycoin >= itemCoins);
    }

    //-----------------------------
    private void SetExchangeNumber(int itemNum)
    {
        // Also serves as the only place the quantity changes, so the label, cost and button states
        // always match exchangeItemNum.
        exchangeItemNum = itemNum;
        exchangeNeedCoins = exchangeParam.item.coin * itemNum;

        lblItemNum.text = string.Format("{0}個", exchangeItemNum);
        lblNeedCoins.text = string.Format("{0}", exchangeNeedCoins);

        // Enabling each button only when its target quantity passes CanExchange is what keeps the
        // minus and plus clicks within 1 and the affordable maximum.
        btnMinus.IsEnable = CanExchange(exchangeItemNum - 1);
        btnPlus.IsEnable = CanExchange(exchangeItemNum + 1);
        btnExchange.IsEnable = CanExchange(exchangeItemNum);
    }

    //-----------------------------
    private void OnClickMinus(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        SetExchangeNumber(exchangeItemNum - 1);
    }

    //-----------------------------
    private void OnClickPlus(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        SetExchangeNumber(exchangeItemNum + 1);
    }

    //-----------------------------
    private void OnClickExchange(ClickableObj sender)
    {
        // Clicks stay locked until the request fails with an error result or the popup closes.
        LockClick();
        StartCoroutine(WaitForRequestItemExchangeDo());
    }

    //-----------------------------
    private void OnClickCancel(ClickableObj sender)
    {
        selectedAction = (int)Action.Cancel;
        LockClick();
        Hide();
    }

    //-----------------------------
    private void OnClickUnitDetail(ClickableObj sender)
    {
        LockClick();
        CreatePopupUnitDetail();
    }
    //-----------------------------
    private void OnClickEquipDetail(ClickableObj sender)
    {
        LockClick();
        CreatePopupEquipDetail();
    }
    //----------------------------
    private GameObject CreatePopupUnitDetail()
    {
        // Parented to this popup's parent rather than to the popup, so it layers beside it;
        // ClosePopupUnitDetail later finds it there by type.
        CharacterInfoPopup popup = Instantiate<CharacterInfoPopup>(Resources.Load<CharacterInfoPopup>("Prefabs/Common/Popup/CharacterInfoPopup"));
        popup.transform.SetParent(transform.parent, false);
        popup.name = "CharacterInfoPopup";
        popup.TransPopupRoot = transform.parent;

        SHPItem shpItem = new SHPItem();
        shpItem.detail = new SHPItemDetail[1];
        SHPItemDetail detail = new SHPItemDetail();
        detail.cid = exchangeParam.item.id;
        // Builds a one-entry item whose image id is derived from the exchange item id by
        // ConvNoToCharaID.
        detail.img_cid = ConvNoToCharaID(exchangeParam.item.id);
        detail.kind = 5;
        shpItem.detail[0] = detail;
        shpItem.detail[0] = detail;
        popup.Init(shpItem);

        return popup.gameObject;
    }
    public void ClosePopupUnitDetail()
    {
        // Destroys the first CharacterInfoPopup under the shared parent, unlocks clicks and clears
        // the used state of both detail buttons so either can be pressed again.
        CharacterInfoPopup tempChara = transform.parent.GetComponentInChildren<CharacterInfoPopup>();
        Destroy(tempChara.gameObject);
        UnlockClick();
        btnEquipDetail.IsUsed = false;
        btnUnitDetail.IsUsed = false;
    }
    //武器装備情報
    private GameObject CreatePopupEquipDetail()
    {
        GameObject equipPopup = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Common/Popup/EquipmentInfoPopup"));
        equipPopup.transform.SetParent(transform.parent, false);

        //装備情報作成
        BattalionUnit_Equip_Arms equip = new BattalionUnit_Equip_Arms();
        equip.CreateDummy();
        SHPItem shpItem = new SHPItem();
        shpItem.detail = new SHPItemDetail[1];
        shpItem.detail[0] = new SHPItemDetail();
        shpItem.detail[0].cid = exchangeParam.item.id;
        // Unlike the unit detail, kind comes straight from the exchange item's type.
        shpItem.detail[0].kind = exchangeParam.item.type;

        equipPopup.GetComponent<EquipmentInfoPopup>().Init(shpItem);

        return equipPopup;
    }
    public void ClosePopupEquipDetail()
    {
        // Mirrors ClosePopupUnitDetail for the equipment popup found under the same parent.
        EquipmentInfoPopup tempEquip = transform.parent.GetComponentInChildren<EquipmentInfoPopup>();
        Destroy(tempEquip.gameObject);
        UnlockClick();
        btnEquipDetail.IsUsed = false;
        btnUnitDetail.IsUsed = false;
    }
    //-----------------------------
    private IEnumerator WaitForRequestItemExchangeDo()
    {
        RequestParamItemExchangeDo param = new RequestParamItemExchangeDo();
        param.exid = exchangeParam.item.exid;
        param.num = exchangeItemNum;

        // When posting fails the coroutine ends here; OnCloseErrorPopup, passed to the request,
        // then hides the loading panel and fades this popup out.
        if (!netManager.PostRequest<RequestParamItemExchangeDo>(APIType.PVPItemExchangeDo, param, OnCloseErrorPopup))
        {
            yield break;
        }

        LockClick();
        loadPanel.ShowUp();
        // Polls once per frame until the network manager reports the request finished.
        while (netManager.WWWState != WWWState.Finish)
        {
            yield return 0;
        }

        loadPanel.Hide();

        switch (netManager.Result)
        {
            case Result.Success:
                // Clicks remain locked on success; the stored quantity lets the done popup show
                // how many were obtained, and only this popup's panel is hidden while the object
                // stays alive to receive OnCloseDonePopup.
                selectedAction = (int)Action.ExchangeDone;
                exchangeParam.num = exchangeItemNum;
                popupItemExDone.Show(exchangeParam, OnCloseDonePopup);
                popupSelf.IsVisible = false;

                yield break;
            case Result.TimeOut:
            case Result.SurverError:
                break;
        }

        // Time-out, server error and any other result reach here, so the dialog stays open and
        // usable for another try.
        UnlockClick();
    }

    //-----------------------------
    private static string ConvNoToCharaID(int id)
    {
        // Picks a prefix from the digits above the last four, e.g. 40012 / 10000 = 4 gives
        // "dg_40012"; other heads fall back to the "wg_" prefix.
        int id_head = id / 10000;

        switch (id_head)
        {
            case 1:
                return string.Format("wg_{0}", id);
            case 2:
                return string.Format("bg_{0}", id);
            case 4:
                return string.Format("dg_{0}", id);
            case 5:
                return string.Format("mg_{0}", id);
        }

        //default (actualy error)
        return string.Format("wg_{0}", id);
    }

    //-----------------------------
    private bool IsUnit(int id)
    {
        // Matches the same heads as ConvNoToCharaID: 1, 2, 4 or 5 in id / 10000, e.g. 23456 gives
        // 2 and counts as a unit.
        int id_head = id / 10000;

        switch (id_head)
        {
            case 1:
                return true;
            case 2:
                return true;
            case 4:
                return true;
            case 5:
                return true;
        }
        return false;
    }
    //レギオンのみ引っかかる
    private bool IsEquipment(int wid)
    {
        // Matches ids whose value divided by 100 is 1 to 4, that is 100 through 499.
        int id_head = wid / 100;
        switch (id_head)
        {
            case 1:
                return true;
            case 2:
                return true;
            case 3:
                return true;
            case 4:
                return true;
        }
        return false;
    }
    //装備を大雑把に分別
    private int GetEquipType(int wid)
    {
        // Maps heads 1 to 4 of wid / 100 to 6, 7, 6 and 9, and anything else to -1.
        int id_head = wid / 100;
        switch (id_head)
        {
            case 1:
                return 6;
            case 2:
                return 7;
            case 3:
                return 6;
            case 4:
                return 9;
        }
        return -1;
    }
    //-----------------------------
    //新キャラ加入
    private IEnumerator WaitForJoinNewChara()
    {
        // Must finish first because LoadCharaJoinEffect assigns spriteJoinChara and the voice is
        // played later.
        yield return StartCoroutine(WaitForLoadAssetBundles());

        // The snapshot is taken before the effect is instantiated, so the effect's own canvases
        // are not disabled by the loop below.
        listCanvas = FindObjectsOfType<Canvas>();
        canvasEnables = new bool[listCanvas.Length];

        goCommonUI = GameObject.Find("CommonUI");

        goCharaEffect = LoadCharaJoinEffect();
        // 効果音を再生
        soundManager.PlaySE(Resources.Load<AudioClip>("Sounds/JINGLE/jingle_getunit"));
        //メニュー非表示
        mainFunction.HideMenuList();

        int idx = 0;
        foreach (Canvas canvas in listCanvas)
        {
            canvasEnables[idx++] = canvas.enabled;
            canvas.enabled = false;
        }
        goCommonUI.SetActive(false);

        yield return new WaitForSeconds(3.0f);

        if (voiceJoinChara != null)
        {
            soundManager.PlayVoice(voiceJoinChara);
        }

        yield return new WaitForSeconds(2.0f);

        // After five seconds the OK button's SHPUnitGetOKBtn component is swapped for a
        // UGUIMenuButton so pressing it runs OnClickEffectDone here.
        GameObject goButton = goCharaEffect.transform.Find("images/messageCanvas/btnOK").gameObject;
        Destroy(goButton.GetComponent<SHPUnitGetOKBtn>());
        goButton.AddComponent<UGUIMenuButton>().onClick = OnClickEffectDone;
        goButton.SetActive(true);
    }

    //-----------------------------
    private IEnumerator WaitForLoadAssetBundles()
    {
        List<string> bundles = new List<string>();

        string assetName = UnitDef.GetStandImagePath(UnitDef.UnitState.None, exchangeParam.item.img_cid);
        bundles.Add(assetName);

        assetName = VoiceDef.GetVoiceAssetName(exchangeParam.item.voice_cid, VoiceDef.VoiceClass._usualy_voice, 0);
        bundles.Add(assetName);
        bundleManager.LoadAssetBundles(bundles.ToArray(), true);

        // Waits at least one frame, then keeps waiting until the bundle manager reports both
        // bundles loaded.
        do
        {
            yield return null;
        } while (bundleManager.UpdateLoadState() != LoadState.Success);

        // Takes the first sprite of the stand image bundle and the AudioClip at index 3 of the
        // voice bundle, then releases the loaders.
        spriteJoinChara = bundleManager.LoaderList[bundles[0]].GetBundleAssets<Sprite>()[0];
        voiceJoinChara = bundleManager.LoaderList[bundles[1]].GetBundleAssets<AudioClip>()[3];

        bundleManager.ReleaseLoaderList();
    }

    //-----------------------------
    private GameObject LoadCharaJoinEffect()
    {
        GameObject goCharaEffect = Instantiate(Resources.Load<GameObject>("Prefabs/ShopView/Effect/obtainSHPCharaAnim"));

        goCharaEffect.transform.Find("images/chara/silhouetteImg").GetComponent<SpriteRenderer>().sprite = spriteJoinChara;
        goCharaEffect.transform.Find("images/chara/charaImg").GetComponent<SpriteRenderer>().sprite = spriteJoinChara;
        goCharaEffect.transform.Find("images/messageCanvas/imgPanelBack/Text").GetComponent<Text>().text = exchangeParam.item.name + "を獲得しました！";

        return goCharaEffect;
    }

    //-----------------------------
    private void OnClickEffectDone(ClickableObj sender)
    {
        if (voiceJoinChara != null)
        {
            soundManager.StopVoice();
        }
        mainFunction.DispMenuList();

        int idx = 0;
        foreach (Canvas canvas in listCanvas)
        {
            // Restores each canvas by the same index it was saved under, so the list must not
            // change between the two loops.
            canvas.enabled = canvasEnables[idx++];
        }
        goCommonUI.SetActive(true);

        // The sprite's texture and the clip are unloaded explicitly before UnloadUnusedAssets
        // sweeps anything else no longer referenced.
        if (spriteJoinChara != null)
        {
            Resources.UnloadAsset(spriteJoinChara.texture);
            spriteJoinChara = null;
        }
        if (voiceJoinChara != null)
        {
            Resources.UnloadAsset(voiceJoinChara);
            voiceJoinChara = null;
        }

        Resources.UnloadUnusedAssets();

        Destroy(goCharaEffect);

        if (PopUpActCallBack != null)
        {
            PopUpActCallBack(selectedAction);
        }

        Destroy(gameObject);
    }

    //-----------------------------
    private void OnCloseErrorPopup()
    {
        loadPanel.Hide();

        Hide();
    }

    //-----------------------------
    private void OnCloseDonePopup(int actTag = 0)
    {
        // actTag is not read; only the item type decides whether the join sequence runs before the
        // callback and destruction.
        if (exchangeParam.item.type == 5)
        {
            StartCoroutine(WaitForJoinNewChara());
        }
        else
        {
            if (PopUpActCallBack != null)
            {
                PopUpActCallBack(selectedAction);
            }

            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Only starts the fade; the callback and destruction happen in FinishHideAnimationPopup.
    /// </summary>
    public override void Hide()
    {
        // 画面消滅
        viewAnimator.Play(HashIDPopupFadeOut);
    }

    // アニメ終了時呼ばれる
    public void FinishHideAnimationPopup()
    {
        // Reports Cancel after the cancel button or an error close, as selectedAction is only set
        // to ExchangeDone on success, and that path closes through OnCloseDonePopup instead.
        FinishHideAnimation();
        if (PopUpActCallBack != null)
        {
            PopUpActCallBack(selectedAction);
        }

        Destroy(gameObject);
    }

    //-----------------------------
    private class RequestParamItemExchangeDo
    {
        /// <summary>
        /// Body of the exchange request: which exchange entry and how many.
        /// </summary>
        public int exid { get; set; }
        public int num { get; set; }
    }

    //-----------------------------
    public class ParamItemExchange
    {
        /// <summary>
        /// Passed from the caller into both popups; num is filled with the exchanged quantity on
        /// success.
        /// </summary>
        public int mycoin { get; set; }
        public PVPItemExModal.PVPExchangeItem item { get; set; }
        public Sprite sprite { get; set; }
        public int num { get; set; }
    }

    //-----------------------------
    public enum Action
    {
        /// <summary>
        /// Cast to int for the popup callback, so Cancel is 0 and ExchangeDone is 1.
        /// </summary>
        Cancel,
        ExchangeDone,
    }
}
