/*
 * Confirms the exchange of one event-point item, letting the player pick a count and posting the
 * exchange to the server. ShowPopup instantiates the prefab, stores the ParamItemExchange and
 * shows it; Start then fills the labels and button states from that parameter. A successful post
 * hides this panel and shows the completion popup. Closing the completion popup either reports
 * ExchangeDone to the caller's callback and destroys this popup, or, for Pickup items, first loads
 * the character art and voice, hides every canvas and plays a join effect until its OK button
 * restores the scene. Cancel and send errors play the fade-out animation.
 */
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HMEventPointExPopup : BasePopup
{
    /// <summary>
    /// Data handed over by the modal; num is filled only after a successful exchange, for the
    /// completion popup.
    /// </summary>
    public class ParamItemExchange
    {
        public int emid { set; get; }

        public int mypt { set; get; }

        public HMEventPointExModal.HMExchangeItem item { set; get; }

        public Sprite sprite { set; get; }

        public int num { set; get; }
    }

    /// <summary>
    /// Passed to the caller's callback as an int.
    /// </summary>
    public enum Action
    {
        Cancel = 0,
        ExchangeDone = 1,
    }

    [HeaderAttribute("ItemInfo")]
    [SerializeField]
    private Image imgItemIcon;

    [SerializeField]
    private Text lblItemName;

    [SerializeField]
    private Text lblItemInfo;
    
    [SerializeField]
    private Text lblNeedPoint;

    [SerializeField]
    private Text lblPeriod;

    [SerializeField]
    private Text lblExNumCaution;

    [SerializeField]
    private Text lblExNum;

    [SerializeField]
    private Text lblPointTitle;
    
    [SerializeField]
    private Text lblMyPoint;

    [HeaderAttribute("Buttons")]
    [SerializeField]
    private UGUIMenuButton btnExchange;

    [SerializeField]
    private UGUIMenuButton btnCancel;

    [SerializeField]
    private UGUIMenuButton btnMinus;

    [SerializeField]
    private UGUIMenuButton btnPlus;

    [SerializeField]
    private UGUIMenuButton btnDetail;

    [HeaderAttribute("Popups")]
    [SerializeField]
    private UGUIPanel popupSelf;

    [SerializeField]
    private IVExDonePopup popupItemExDone;

    private static readonly int HashIDPopupFadeOut = Animator.StringToHash("FadeOut");

    /// <summary>
    /// Starts at 0 (Cancel) and becomes ExchangeDone only after the server accepts the exchange.
    /// </summary>
    private int selectedAction;

    private int exchangeNeedPoint; //交換必要Ｐｔ
    /// <summary>
    /// The chosen count; it starts at 1 and changes only through SetExchangeNumber.
    /// </summary>
    private int exchangeItemNum = 1; //交換アイテム数
    private ParamItemExchange exchangeParam;

    //cash
    private Canvas[] listCanvas;
    /// <summary>
    /// Enabled flag of each canvas in listCanvas, saved by WaitForJoinNewChara and restored index
    /// by index in OnClickEffectDone.
    /// </summary>
    private bool[] canvasEnables;
    private GameObject goFurniture;
    private GameObject goStandChara;
    private GameObject goCharaEffect;
    /// <summary>
    /// spriteJoinChara and voiceJoinChara stay null when the join bundles fail to load, so the
    /// effect then shows no art and no voice is played.
    /// </summary>
    private Sprite spriteJoinChara;
    private AudioClip voiceJoinChara;

    /// <summary>
    /// Hides the base Show. The true flag turns any call into a compile error, so callers must go
    /// through ShowPopup, which sets the parameter first.
    /// </summary>
    [System.ObsoleteAttribute("use ShowPopup()", true)]
    public new void Show(PopupActCallBack callBack)
    {
    }

    private void ShowInside(PopupActCallBack callBack)
    {
        base.Show(callBack);
    }

    public static void ShowPopup(Transform parent, ParamItemExchange param, PopupActCallBack callBack)
    {
        HMEventPointExPopup popup = Instantiate(Resources.Load<HMEventPointExPopup>("Prefabs/HomeView/Popup/EventPopup/EventPointExchange/HMEventPointExPopup"));
        popup.transform.SetParent(parent);
        popup.transform.localPosition = Vector3.zero;
        popup.transform.localScale = Vector3.one;
        popup.transform.SetAsLastSibling();

        // Set before ShowInside and before Start runs, so InitComponents sees the parameter.
        popup.exchangeParam = param;

        popup.ShowInside(callBack);
    }

    protected override void Awake()
    {
        base.Awake();

        // The completion popup stays hidden until an exchange succeeds.
        popupItemExDone.gameObject.SetActive(false);
    }

    private void Start()
    {
        FindLockClick();
        InitComponents();
    }

    protected override void GetComponentInsts()
    {
        viewAnimator = GetComponentInChildren<Animator>();
    }

    private void InitComponents()
    {
        if (btnExchange != null)
        {
            btnExchange.onClick = OnClickExchange;
        }

        if (btnCancel != null)
        {
            btnCancel.onClick = OnClickCancel;
        }

        if (btnMinus != null)
        {
            btnMinus.onClick = OnClickMinus;
        }

        if (btnPlus != null)
        {
            btnPlus.onClick = OnClickPlus;
        }

        if (btnDetail != null)
        {
            btnDetail.onClick = OnClickDetail;
        }

        if (exchangeParam != null)
        {
            imgItemIcon.sprite = exchangeParam.sprite;
            lblItemName.text = exchangeParam.item.name;
            lblItemInfo.text = exchangeParam.item.info;
            lblPeriod.text = exchangeParam.item.end;

            // The detail button appears only for items whose type and img_cid identify a
            // character.
            btnDetail.CashGameObject.SetActive(SHPUtil.IsContainCharacter(exchangeParam.item.type, exchangeParam.item.img_cid));

            btnMinus.IsEnable = CanExchange(exchangeItemNum - 1);
            btnPlus.IsEnable = CanExchange(exchangeItemNum + 1);
            
            // Forces the count back to 1 and refreshes the count and cost labels and the plus and
            // minus states.
            SetExchangeNumber(exchangeItemNum = 1);

            // Disabled when even a single item costs more than the owned points.
            btnExchange.IsEnable = CanExchange(exchangeItemNum);

            lblPointTitle.text = "所持イベントPt";
            lblMyPoint.text = string.Format("{0:#,0}Pt", exchangeParam.mypt);

            if (exchangeParam.item.max > 0)
            {
                // Remaining allowance: max 5 with now 2 leaves 3. A max of 0 means no limit, and
                // no caution text is set.
                int overMax = exchangeParam.item.max - exchangeParam.item.now;
                if (overMax > 0)
                {
                    lblExNumCaution.text = "※このアイテムはあと" + overMax + "個まで交換可能です。";
                }
                else
                {
                    // At or past the limit, exchange is disabled regardless of points.
                    lblExNumCaution.text = "※このアイテムはすでに交換上限数に達しています。";
                    btnExchange.IsEnable = false;
                }
            }
        }
    }

    private bool CanExchange(int itemNum)
    {
        // Zero or negative counts never qualify, which keeps minus disabled at a count of 1.
        if (itemNum <= 0)
        {
            return false;
        }

        // Total cost scales with the count: with pt 100 and 250 points owned, a count of 2 (200)
        // qualifies but 3 (300) does not.
        int needPoint = exchangeParam.item.pt * itemNum;
        return (exchangeParam.mypt >= needPoint);
    }

    private void SetExchangeNumber(int itemNum)
    {
        exchangeItemNum = itemNum;

        exchangeNeedPoint = (exchangeParam.item.pt * itemNum);
        
        lblExNum.text = string.Format("{0}個", exchangeItemNum);
        lblNeedPoint.text = string.Format("{0}{1}", exchangeNeedPoint, "Pt");

        // The labels update first; an unaffordable count returns early and leaves the plus and
        // minus states as they were.
        if (CanExchange(itemNum) == false)
        {
            return;
        }

        // Each button is enabled only if the count one step away is affordable: with pt 100, 250
        // owned and a count of 2, minus is on and plus is off.
        btnMinus.IsEnable = CanExchange(exchangeItemNum - 1);
        btnPlus.IsEnable = CanExchange(exchangeItemNum + 1);

        // Plus turns off once the next count would exceed the remaining amount (max - now); for
        // example, with max 3, now 0 and count 3, plus is disabled.
        if ((exchangeParam.item.max != 0) && ((exchangeParam.item.max - exchangeParam.item.now) < (exchangeItemNum + 1)))
        {
            btnPlus.IsEnable = false;
        }
    }

    /// <summary>
    /// キャラクター情報表示
    /// </summary>
    private void CreateDetailWindow()
    {
        // Opens the character info popup beside this one for the item id; CloseDetailWindow
        // destroys it and releases the LockClick taken by OnClickDetail.
        CharacterInfoPopup characterInfoPopup = Instantiate(Resources.Load<CharacterInfoPopup>("Prefabs/Common/Popup/CharacterInfoPopup"));
        characterInfoPopup.CashTransform.SetParent(CashTransform.parent, false);
        characterInfoPopup.CallBackPopupClose(CloseDetailWindow);

        characterInfoPopup.Init(exchangeParam.item.id);
    }

    /// <summary>
    /// キャラ詳細除去
    /// </summary>
    private void CloseDetailWindow(BaseView window)
    {
        Destroy(window.CashGameObject);

        UnlockClick();
    }

    public override void Hide()
    {
        // Only starts the fade-out; the callback and destruction happen in
        // FinishHideAnimationPopup.
        viewAnimator.Play(HashIDPopupFadeOut);
    }

    public void FinishHideAnimationPopup()
    {
        // Reports selectedAction to the caller, then destroys the popup.
        base.FinishHideAnimation();

        //popupCallBack
        if (PopUpActCallBack != null)
        {
            PopUpActCallBack(selectedAction);
        }

        Destroy(gameObject);
    }

    private void OnClickMinus(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        SetExchangeNumber(exchangeItemNum - 1);
    }

    private void OnClickPlus(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        SetExchangeNumber(exchangeItemNum + 1);
    }

    private void OnClickDetail(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();

        LockClick();
        CreateDetailWindow();
    }

    private void OnClickExchange(ClickableObj sender)
    {
        // Input is locked before the request starts. It stays locked after a success and is
        // released in the coroutine only on timeout or server error.
        LockClick();
        StartCoroutine(WaitForRequestItemExchangeDo());
    }

    private void OnClickCancel(ClickableObj sender)
    {
        selectedAction = (int)Action.Cancel;
        LockClick();
        Hide();
    }

    /// <summary>
    /// 交換Request
    /// </summary>
    private IEnumerator WaitForRequestItemExchangeDo()
    {
        RequestParamItemExchangeDo param = new RequestParamItemExchangeDo();
        param.exid = exchangeParam.item.exid;
        // Sends the chosen count together with the exchange id and the mode id.
        param.num = exchangeItemNum;
        param.emid = exchangeParam.emid;

        bool isSuccess = netManager.PostRequest<RequestParamItemExchangeDo>(WWWDef.APIType.EventPoineExchangeDo, param, OnCloseErrorPopup);
        if (isSuccess == false)
        {
            yield break;
        }

        LockClick();
        loadPanel.ShowUp(0f);
        
        // 応答待ち
        while (netManager.WWWState != WWWDef.WWWState.Finish)
        {
            yield return null;
        }

        // The loader is hidden before the result is checked, in every case.
        loadPanel.Hide(0f);

        switch (netManager.Result)
        {
            case WWWDef.Result.Success:
                selectedAction = (int)Action.ExchangeDone;

                // The count is stored on the shared parameter so the completion popup can show it.
                exchangeParam.num = exchangeItemNum;
                popupItemExDone.Show(exchangeParam, OnCloseDonePopup);

                // Only this panel is hidden; the object stays alive for OnCloseDonePopup.
                popupSelf.IsVisible = false;
                yield break;

            // タイムアウト
            case WWWDef.Result.TimeOut:
                // On timeout or server error the popup stays open and input is unlocked, so the
                // player can retry or cancel.
                break;

            // サーバーエラー
            case WWWDef.Result.SurverError:
                break;
        }

        UnlockClick();
    }

    private void OnCloseErrorPopup()
    {
        // Error callback for the exchange post: it hides the loader and fades the popup out.
        loadPanel.Hide(0f);
        Hide();
    }

    /// <summary>
    /// 交換確定
    /// </summary>
    private void OnCloseDonePopup(int actTag = 0)
    {
        // 加入演出を開く
        if (exchangeParam.item.type == (int)eEVPConst.TargetType.Pickup)
        {
            // Pickup items play the join effect before the callback. Other types report and
            // destroy the popup at once, without the fade-out.
            StartCoroutine(WaitForJoinNewChara());
        }
        else
        {
            //popupCallBack
            if (PopUpActCallBack != null)
            {
                PopUpActCallBack(selectedAction);
            }

            Destroy(gameObject);
        }
    }

    private IEnumerator WaitForJoinNewChara()
    {
        // ロード
        yield return WaitForLoadAssetBundles();

        // UI類非表示
        listCanvas = FindObjectsOfType<Canvas>();
        // Each canvas's current enabled flag is saved, so only canvases that were on get turned
        // back on.
        canvasEnables = new bool[listCanvas.Length];
        int index = 0;

        // Both objects are looked up by name in the scene and must exist, since they are
        // deactivated below without a check.
        goFurniture = GameObject.Find("furnitureSetting");
        goStandChara = GameObject.Find("imgCharacter");
        // The effect is built after loading so that it gets the loaded sprite.
        goCharaEffect = LoadCharaJoinEffect();
        
        soundManager.PlaySE(Resources.Load<AudioClip>("Sounds/JINGLE/jingle_getunit"));
        
        mainFunction.HideMenuList();

        foreach (Canvas canvas in listCanvas)
        {
            canvasEnables[index++] = canvas.enabled;
            canvas.enabled = false;
        }

        // ２Ｄ描画非表示
        goFurniture.SetActive(false);
        goStandChara.SetActive(false);
        
        // The voice plays after 3 seconds and the OK button appears after a further 2.
        yield return new WaitForSeconds(3f);
        
        if (voiceJoinChara != null)
        {
            soundManager.PlayVoice(voiceJoinChara);
        }

        yield return new WaitForSeconds(2f);

        GameObject goButton = goCharaEffect.transform.Find("images/messageCanvas/btnOK").gameObject;
        // The prefab's own OK handler is removed and replaced by a UGUIMenuButton wired to
        // OnClickEffectDone, so closing the effect restores this scene.
        Destroy(goButton.GetComponent<SHPUnitGetOKBtn>());

        goButton.AddComponent<UGUIMenuButton>().onClick = OnClickEffectDone;
        goButton.SetActive(true);
    }

    private IEnumerator WaitForLoadAssetBundles()
    {
        List<string> bundles = new List<string>();

        // キャラクター
        string assetName = UnitDef.GetStandImagePath(UnitDef.UnitState.None, exchangeParam.item.img_cid);
        bundles.Add(assetName);

        // キャラクターボイス
        assetName = VoiceDef.GetVoiceAssetName(exchangeParam.item.voice_cid, VoiceDef.VoiceClass._usualy_voice, 0);
        bundles.Add(assetName);

        // The stand image path comes first and the voice second; the indices used below rely on
        // this order.
        bundleManager.LoadAssetBundles(bundles.ToArray(), true);
        // Waits for Success or a load Error; on an Error the effect shows without the art and voice.
        ABDef.LoadState loadState;
        do
        {
            yield return null;
            loadState = bundleManager.UpdateLoadState();
        } while (loadState != ABDef.LoadState.Success && loadState != ABDef.LoadState.Error);
        if (loadState != ABDef.LoadState.Success)
        {
            bundleManager.ReleaseLoaderList();
            yield break;
        }

        // Takes the first Sprite of the stand image bundle and the AudioClip at index 3 of the
        // voice bundle.
        spriteJoinChara = bundleManager.LoaderList[bundles[0]].GetBundleAssets<Sprite>()[0];
        voiceJoinChara = bundleManager.LoaderList[bundles[1]].GetBundleAssets<AudioClip>()[3];

        bundleManager.ReleaseLoaderList();
    }

    private GameObject LoadCharaJoinEffect()
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/ShopView/Effect/obtainSHPCharaAnim"));

        // The silhouette and character renderers both get the loaded sprite.
        go.transform.Find("images/chara/silhouetteImg").GetComponent<SpriteRenderer>().sprite = spriteJoinChara;

        //空の画像を入れていたら、その上に並んでしまう
        go.transform.Find("images/chara/charaImg").GetComponent<SpriteRenderer>().sprite = spriteJoinChara;

        // The message is name_cid followed by a fixed "obtained" suffix.
        go.transform.Find("images/messageCanvas/imgPanelBack/Text").GetComponent<Text>().text = exchangeParam.item.name_cid + "を獲得しました！";

        return go;
    }

    private void OnClickEffectDone(ClickableObj sender)
    {
        // Stops the voice only if one was loaded.
        if (voiceJoinChara != null)
        {
            soundManager.StopVoice();
        }

        int index = 0;

        // Restores each canvas from canvasEnables in the same order the flags were saved.
        foreach (Canvas canvas in listCanvas)
        {
            canvas.enabled = canvasEnables[index++];
        }

        goFurniture.SetActive(true);
        goStandChara.SetActive(true);

        if (spriteJoinChara != null)
        {
            // Unloads the loaded texture and clip, then any other assets no longer referenced.
            Resources.UnloadAsset(spriteJoinChara.texture);
            spriteJoinChara = null;
        }

        if (voiceJoinChara != null)
        {
            Resources.UnloadAsset(voiceJoinChara);
            voiceJoinChara = null;
        }

        Resources.UnloadUnusedAssets();

        // Removes the effect before reporting ExchangeDone and destroying this popup.
        Destroy(goCharaEffect);

        //popupCallBack
        if (PopUpActCallBack != null)
        {
            PopUpActCallBack(selectedAction);
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Body of the exchange request built in WaitForRequestItemExchangeDo.
    /// </summary>
    private class RequestParamItemExchangeDo
    {
        public int emid { set; get; }

        public int exid { set; get; }

        public int num { set; get; }
    }
}
