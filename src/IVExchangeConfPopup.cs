/*
 * Confirms an exchange of held points for an item and runs what follows a successful exchange.
 * ShowPopup instantiates the prefab under a parent, stores the exchange parameters and opens it;
 * Start then wires the buttons and fills the labels. Plus and minus go through SetExchangeNumber,
 * which recomputes the needed points and the button states from the points held and the item's
 * max/now limit. Exchange posts a request, waits for the network manager and, on success, passes
 * the parameters with the chosen count to the child done popup. When that closes, the caller's
 * callback fires, but for item type 5 only after a character-join effect that hides every canvas
 * and restores them when its OK button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quarotor.Foundation;
using Quarotor.Common;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;
using Quarotor.Common.GUI;
using Quarotor.Common.Audio;

public class IVExchangeConfPopup : BasePopup
{
    #region -variables
    [Header("ItemInfo")]
    [SerializeField]
    Image imgItemIcon;
    [SerializeField]
    Text lblItemName;
    [SerializeField]
    Text lblItemInfo;
    [SerializeField]
    Text lblNeedPoint;
    [SerializeField]
    Text lblPeriod;
    [SerializeField]
    Text lblExNumCaution;
    [SerializeField]
    Text lblExNum;
    [SerializeField]
    Text lblPointTitle;
    [SerializeField]
    Text lblMyPoint;
    [Header("Buttons")]
    [SerializeField]
    UGUIMenuButton btnExchange;
    [SerializeField]
    UGUIMenuButton btnCancel;
    [SerializeField]
    UGUIMenuButton btnMinus;
    [SerializeField]
    UGUIMenuButton btnPlus;
    [Header("Popups")]
    [SerializeField]
    UGUIPanel popupSelf;
    [SerializeField]
    IVExDonePopup popupItemExDone;

    /// <summary>
    /// Outcome passed to PopUpActCallBack on every close path; it stays Cancel unless the exchange
    /// request succeeds.
    /// </summary>
    int selectedAction = (int)Action.Cancel;

    /// <summary>
    /// Count currently chosen; InitComponents resets it to 1.
    /// </summary>
    int exchangeItemNum = 1;
    /// <summary>
    /// Total cost of the chosen count, recomputed by SetExchangeNumber.
    /// </summary>
    int exchangeNeedPoint;

    ParamItemExchange exchangeParam;

    static readonly int HashIDPopupFadeOut = Animator.StringToHash("FadeOut");

    /// <summary>
    /// listCanvas and canvasEnables are parallel arrays holding each canvas's enabled state from
    /// before the join effect, restored by OnClickEffectDone.
    /// </summary>
    Canvas[] listCanvas;
    bool[] canvasEnables;
    GameObject goCommonUI;

    GameObject goCharaEffect;
    Sprite spriteJoinChara;
    AudioClip voiceJoinChara;
    #endregion

    /// <summary>
    /// Marked obsolete as an error so the parameterless base Show can't be called directly;
    /// ShowInside is the route to base.Show.
    /// </summary>
    [System.ObsoleteAttribute("use ShowPopup()", true)]
    public new void Show(PopupActCallBack callBack)
    {
    }

    void ShowInside(PopupActCallBack callBack)
    {
        base.Show(callBack);
    }

    public static void ShowPopup(Transform parent, ParamItemExchange param, PopupActCallBack callBack)
    {
        var inst = Instantiate(Resources.Load<IVExchangeConfPopup>("Prefabs/InvestigationView/WeaponGirlMakeDisp/PointExchange/IVExchangeConfPopup"));
        inst.transform.SetParent(parent);
        inst.transform.localPosition = Vector3.zero;
        inst.transform.localScale = Vector3.one;
        inst.transform.SetAsLastSibling();
        // Start runs after Instantiate returns, so the parameters set here are in place when
        // InitComponents reads them.
        inst.exchangeParam = param;
        inst.ShowInside(callBack);
    }

    protected override void Awake()
    {
        base.Awake();
        // The done popup starts hidden and is shown only after a successful exchange.
        popupItemExDone.gameObject.SetActive(false);
    }
    void Start()
    {
        FindLockClick();
        InitComponents();
    }
    protected override void GetComponentInsts()
    {
        viewAnimator = GetComponentInChildren<Animator>();
    }

    void InitComponents()
    {
        if (btnExchange != null) btnExchange.onClick = OnClickExchange;
        if (btnCancel != null) btnCancel.onClick = OnClickCancel;
        if (btnMinus != null) btnMinus.onClick = OnClickMinus;
        if (btnPlus != null) btnPlus.onClick = OnClickPlus;

        if (exchangeParam != null)
        {
            imgItemIcon.sprite = exchangeParam.sprite;
            lblItemName.text = exchangeParam.item.name;
            lblItemInfo.text = exchangeParam.item.info;
            lblPeriod.text = exchangeParam.item.end;

            // With the count at 1, minus checks CanExchange(0), which is always false; plus is on
            // only if two items are affordable.
            btnMinus.IsEnable = CanExchange(exchangeItemNum - 1);
            btnPlus.IsEnable = CanExchange(exchangeItemNum + 1);
            // SetExchangeNumber also re-evaluates plus and minus and applies the max limit,
            // provided one item is affordable.
            SetExchangeNumber(exchangeItemNum = 1);
            btnExchange.IsEnable = CanExchange(exchangeItemNum);

            lblPointTitle.text = "所持限定製造Pt";
            lblMyPoint.text = string.Format("{0:#,0}Pt", exchangeParam.mypt);
            // A max above 0 marks a limited item. For example, max 5 and now 5 gives 0 left, so
            // the limit message shows and Exchange is disabled.
            if (exchangeParam.item.max > 0)
            {
                var exCnt = exchangeParam.item.max - exchangeParam.item.now;
                if (exCnt > 0)
                {
                    lblExNumCaution.text = "※このアイテムはあと" + exCnt + "個まで交換可能です。";
                }
                else
                {
                    lblExNumCaution.text = "※このアイテムはすでに交換上限数に達しています。";
                    btnExchange.IsEnable = false;
                }
            }
        }
    }

    /// <summary>
    /// Checks only that the count is positive and affordable, not the max limit. With pt 100 and
    /// mypt 250, 2 items (200) pass and 3 items (300) fail.
    /// </summary>
    bool CanExchange(int itemNum)
    {
        if (itemNum <= 0)
            return false;

        var sumPoint = exchangeParam.item.pt * itemNum;

        return (exchangeParam.mypt >= sumPoint);
    }

    void SetExchangeNumber(int itemNum)
    {
		exchangeItemNum = itemNum;
        exchangeNeedPoint = exchangeParam.item.pt * itemNum;

        lblExNum.text = string.Format("{0}個", exchangeItemNum);
        lblNeedPoint.text = string.Format("{0}{1}", exchangeNeedPoint, "Pt");

        // When the count isn't affordable, the labels still update but plus and minus keep their
        // previous states.
        if (!CanExchange(itemNum))
            return;

        btnMinus.IsEnable = CanExchange(exchangeItemNum - 1);
        btnPlus.IsEnable = CanExchange(exchangeItemNum + 1);

        // Plus is disabled when the next step would exceed max minus now.
        if (exchangeParam.item.max != 0
            && exchangeParam.item.max - exchangeParam.item.now < exchangeItemNum + 1)
        {
            // For example, max 5, now 3 and a count of 2 gives 5 − 3 = 2 < 3, so plus is turned
            // off.
            btnPlus.IsEnable = false;
        }
    }

    #region -animation
    public override void Hide()
    {
        viewAnimator.Play(HashIDPopupFadeOut);
    }

    public void FinishHideAnimationPopup()
    {
        FinishHideAnimation();

        // Reached through the FadeOut animation, so it reports whatever outcome was recorded
        // before Hide.
        if (PopUpActCallBack != null) PopUpActCallBack(selectedAction);

        Destroy(gameObject);
    }
    #endregion

    #region -Event-system
    void OnClickMinus(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();

        SetExchangeNumber(exchangeItemNum - 1);
    }

    void OnClickPlus(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();

        SetExchangeNumber(exchangeItemNum + 1);
    }

    void OnClickExchange(ClickableObj sender)
    {
        // Clicks stay locked while the request is in flight; only a non-success result unlocks
        // them.
        LockClick();
        StartCoroutine(WaitForRequestItemExchangeDo());
    }

    void OnClickCancel(ClickableObj sender)
    {
        selectedAction = (int)Action.Cancel;
        LockClick();
        Hide();
    }
	IEnumerator WaitForRequestItemExchangeDo()
	{
		RequestParamItemExchangeDo param = new RequestParamItemExchangeDo();
		param.exid = exchangeParam.item.exid;
		param.num = exchangeItemNum;

		// OnCloseErrorPopup is registered as the error-close handler. A false return ends the
		// coroutine here.
		var isSuccess = netManager.PostRequest(WWWDef.APIType.InvExchangeDo, param, OnCloseErrorPopup);
		if (!isSuccess)
			yield break;

		LockClick();
		loadPanel.ShowUp();
		// Polls once per frame until the network manager reports Finish.
		while (netManager.WWWState != WWWDef.WWWState.Finish)
		{
			yield return null;
		}
		loadPanel.Hide();
		switch (netManager.Result)
		{
		    case WWWDef.Result.Success:
			    selectedAction = (int)Action.ExchangeDone;

			    // The chosen count is written into the shared parameters so the done popup shows
			    // how many were exchanged.
			    exchangeParam.num = exchangeItemNum;
			    popupItemExDone.Show(exchangeParam, OnCloseDonePopup);
			    // Only this panel is hidden; the object stays alive so OnCloseDonePopup can still
			    // run and destroy it.
			    popupSelf.IsVisible = false;
			    break;

		    case WWWDef.Result.TimeOut:
		    case WWWDef.Result.SurverError:
		    // Any non-success result unlocks clicks so the user can change the count, retry or
		    // cancel.
		    default:
			    UnlockClick();
			    break;
		}
	}

    void OnCloseErrorPopup()
    {
        loadPanel.Hide();
        Hide();
    }

    void OnCloseDonePopup(int actTag = 0)
    {
        // Item type 5 takes the character-join path; every other type reports and destroys at
        // once.
        if (exchangeParam.item.type == 5)
        {
            StartCoroutine(WaitForJoinNewChara());
        }
        else
        {
            if (PopUpActCallBack != null)
                PopUpActCallBack(selectedAction);

            Destroy(gameObject);
        }
    }

    private IEnumerator WaitForJoinNewChara()
    {
        // If the bundle load fails, spriteJoinChara and voiceJoinChara stay null and the sequence
        // continues without them.
        yield return WaitForLoadAssetBundles();

        // FindObjectsOfType returns only active objects, so the canvases captured here are the
        // ones restored later.
        listCanvas = GameObject.FindObjectsOfType<Canvas>();
        canvasEnables = new bool[listCanvas.Length];
        goCommonUI = GameObject.Find("CommonUI");

        goCharaEffect = LoadCharaJoinEffect();

        soundManager.PlaySE(Resources.Load<AudioClip>("Sounds/JINGLE/jingle_getunit"));

        mainFunction.HideMenuList();
        int index = 0;
        foreach (Canvas canvas in listCanvas)
        {
            canvasEnables[index++] = canvas.enabled;
            canvas.enabled = false;
        }
        goCommonUI.SetActive(false);

        // Timing is 3 seconds before the voice, then 2 more before the OK button appears.
        yield return new WaitForSeconds(3f);

        if (voiceJoinChara != null)
        {
            soundManager.PlayVoice(voiceJoinChara);
        }
        yield return new WaitForSeconds(2f);
        var goButton = goCharaEffect.transform.Find("images/messageCanvas/btnOK").gameObject;
        // The OK button's existing component is replaced with a UGUIMenuButton routed to
        // OnClickEffectDone.
        Destroy(goButton.GetComponent<SHPUnitGetOKBtn>());
        goButton.AddComponent<UGUIMenuButton>().onClick = OnClickEffectDone;
        goButton.SetActive (true);
    }

    private IEnumerator WaitForLoadAssetBundles()
    {
        List<string> bundles = new List<string>();
        string assetName = UnitDef.GetStandImagePath(UnitDef.UnitState.None, exchangeParam.item.img_cid);
        bundles.Add(assetName);
        assetName = VoiceDef.GetVoiceAssetName(exchangeParam.item.voice_cid, VoiceDef.VoiceClass._usualy_voice, 0);
        bundles.Add(assetName);
        // bundles[0] is the stand image and bundles[1] the voice; the later LoaderList lookups
        // rely on this order.
        bundleManager.LoadAssetBundles(bundles.ToArray(), true);

        // Waits at least one frame; it stops looping on Success or on a load Error.
        ABDef.LoadState loadState;
        // The loop always yields at least one frame, and it stops on Success or on a load Error.
        do
        {
            yield return null;
            loadState = bundleManager.UpdateLoadState();
        }
        while (loadState != ABDef.LoadState.Success && loadState != ABDef.LoadState.Error);
        if (loadState != ABDef.LoadState.Success)
        {
            bundleManager.ReleaseLoaderList();
            yield break;
        }

        // LoaderList entries are keyed by the same names passed to LoadAssetBundles; the loader
        // list is released once the assets have been taken out.
        spriteJoinChara = bundleManager.LoaderList[bundles[0]].GetBundleAssets<Sprite>()[0];
        voiceJoinChara = bundleManager.LoaderList[bundles[1]].GetBundleAssets<AudioClip>()[3];
        bundleManager.ReleaseLoaderList();
    }

    private GameObject LoadCharaJoinEffect()
    {
        var newEffect = Instantiate(Resources.Load<GameObject>("Prefabs/ShopView/Effect/obtainSHPCharaAnim"));
        // The silhouette and the full image share the same sprite.
        newEffect.transform.Find("images/chara/silhouetteImg").GetComponent<SpriteRenderer>().sprite = spriteJoinChara;
        newEffect.transform.Find("images/chara/charaImg").GetComponent<SpriteRenderer>().sprite = spriteJoinChara;
        newEffect.transform.Find("images/messageCanvas/imgPanelBack/Text").GetComponent<Text>().text = exchangeParam.item.name_cid + "を獲得しました！";

        return newEffect;
    }

    private void OnClickEffectDone(ClickableObj sender)
    {
        if (voiceJoinChara != null)
        {
            soundManager.StopVoice();
        }

        int index = 0;
        // Restores each canvas by index, in the same order its state was captured.
        foreach (Canvas canvas in listCanvas)
            canvas.enabled = canvasEnables[index++];
        goCommonUI.SetActive(true);
        if (spriteJoinChara != null)
        {
            // The sprite's texture and the voice clip are unloaded explicitly before the sweep of
            // unused assets.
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
            PopUpActCallBack(selectedAction);

        Destroy(gameObject);
    }
    #endregion

    /// <summary>
    /// Passed to the callback as an int: Cancel is 0 and ExchangeDone is 1.
    /// </summary>
    public enum Action
    {
        Cancel = 0,
        ExchangeDone,
    }

    /// <summary>
    /// mypt is the point balance compared against the cost; num is filled in with the exchanged
    /// count on success.
    /// </summary>
    public class ParamItemExchange
    {
        public int mypt { get; set; }
        public PointCardWindow.IVExchangeItem item { get; set; }
        public Sprite sprite { get; set; }
        public int num { get; set; }
    }

    /// <summary>
    /// Request body for the exchange API: the item's exid and the count.
    /// </summary>
    class RequestParamItemExchangeDo
    {
        public int exid { get; set; }
        public int num { get; set; }
    }
}
