/*
 * Runs an event's main popup on the home screen: Init takes an event record, fills the caption and
 * info text, and keeps only the menu buttons named in the record's comma-separated work codes.
 * Update drives a small phase machine: first it loads the event banner, then it may post an "ADV
 * watched" request, and once the phase reaches Finish it polls the menu buttons every frame. A
 * click either hands control back to HomeView by setting its hmstat, or calls SwitchDispState,
 * which swaps panels and either starts a coroutine that fetches rule or report text or opens a
 * child modal. The coroutines set initPhase to Wait while a request is in flight, which stops menu
 * polling, and set it back to Finish afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using Quarotor.Foundation;

public class HMPopupEventMain : BasePopup
{

	public class JsonRequestEventMain
	{
		public int		state;
	}
	
	public class JsonResponseEventMain
	{
		public string 	url;
	}

    /// <summary>
    /// Request body carrying only the event id; it is also sent for the election report request.
    /// </summary>
    public class JsonRequestEventRule
    {
        public int eid;
    }

    /// <summary>
    /// Request body that marks the event's ADV as watched; work is always filled with
    /// EVENT_ADV_WATCHED.
    /// </summary>
    public class JsonRequestEventAdvWatched
    {
        public int eid;
        public int work;
    }

    public class JsonResponseEventRule
    {
        public string rule;
    }

    public class JsonResponseEventReport
    {
        public string report;
    }

    /// <summary>
    /// The event passed to Init; eid, work, adv and url are read from it after that, so all later
    /// steps need a non-null Init.
    /// </summary>
    private Quarotor.Common.Network.EventInfo refEventInfo;

	private HomeView refHomeView;

	[SerializeField]
	private List<UGUIMenuButton> btnMenues;

	[SerializeField]
	private UGUIMenuAddIconButton btnClose;

	[SerializeField]
	private UGUIMenuButton btnPlayADV;

	/// <summary>
	/// Steps of the banner load in DoResourceLoad, which runs Start, then Update, then Finish, and
	/// parks on Ready, a step no case handles, so the load runs once.
	/// </summary>
	private enum ResourceLoadStep
	{
		Ready	=	0,
		Start,
		Update,
		Finish,
	}

    /// <summary>
    /// Wait is the default value, so nothing in Update runs until Init sets ResourceLoad.
    /// </summary>
    private enum InitPhase
    {
        Wait   = 0,
        ResourceLoad,
        Finish,
    }

    private enum EventMainState
    {
        Default = 0,
        Detail,
        ElectionNotice,
        Result,
        Exchange,
    }

    // イベント：動画ワッチ用
    private const int		EVENT_WATCH_ADV_CLOSE	=	0;
	private const int		EVENT_WATCH_ADV_OPEN	=	1;
	
	// 作業リストのインデックス
	private const int		BTN_DETAIL			=	0;
	private const int		BTN_AREASELECT		=	1;
	private const int		BTN_ORDERLIST		=	2;
	private const int		BTN_RECOVER			=	3;
	private const int		BTN_SERIALCODE		=	4;
	private const int		BTN_PVP				=	5;
	private const int		BTN_LIMITED_PRODUCTION =	6;
	private const int		BtnSPEquipMake		=	7;
	private const int		BtnRaid				=	8;
	private const int		BtnElection			=	9;
    private const int       BtnElectionNotice   =   10;
    private const int       BtnResult           =   11;
    private const int       BtnExchange         =   12;  

    /// <summary>
    /// Codes that appear in the event's work string; they are not the same numbers as the button
    /// indices (CSV_DETAIL 3 opens button 0), and SetMenuButtons maps one to the other.
    /// </summary>
    private const int		CSV_SENTINEL		=	0;	// 終端
	private const int		CSV_AREASELECT		=	1;	// 交戦エリア一覧
	private const int		CSV_ORDERLIST		=	2;	// 出撃オーダー
	private const int		CSV_DETAIL			=	3;	// 詳細
	private const int		CSV_RECOVER			=	4;	// 回復
	/// <summary>
	/// Not a button: SetMenuButtons drops it, and the Detail state uses it to decide whether
	/// btnPlayADV is shown.
	/// </summary>
	private const int		EVENT_ADV_WATCHED	=	5;	// 行動を動画視聴
	private const int		CSV_SERIALCODE		=	6;	// 通常シリアルリワード
	private const int		CSV_PVP				=	7;	// PVP
	private const int		CSV_LIMITED_PRODUCTION	=	8;	// 限定兵製造
	private const int       CsvSPEquipMake      =   10; //SP装備製造
	private const int       CsvRaid             =   11; //レイド
	private const int       CsvElection         =   12; //選挙
    private const int       CsvElectionNotice   =   13; //選挙速報
    private const int       CsvResult           =   14; //結果
    private const int       CsvExchange         =   15; //交換

    private InitPhase                   initPhase;
    /// <summary>
    /// Starts at Start and not Ready, so the first DoResourceLoad call begins the load without any
    /// other setup.
    /// </summary>
    private ResourceLoadStep            loadStep = ResourceLoadStep.Start;
    private EventResourceManager        resourceManager;

	private Text						txtCaption;
	private Text						txtInfo;
	private Image						imgBanner;
    private Text txtContents;

    private GameObject                  goLeftPanelDefault;
    private GameObject                  goLeftPanelDetail;
    private GameObject                  goOverlay;
    private Text                        txtScroll;
    private ScrollRect                  scrollRect;

    private EventMainState              state;
    /// <summary>
    /// Anchored position of the scroll text when it was loaded; the Detail and ElectionNotice
    /// states restore it so new text starts at the top.
    /// </summary>
    private Vector2                     InitScrollAreaPos;
    
    public HomeView HomeView
    {
        get
        {
            // Looks the object up by name only on first use and caches the component; later calls
            // return the cached reference.
            return refHomeView ?? (refHomeView = GameObject.Find("HomeView").GetComponent<HomeView>());
        }
    }

    protected override void Awake()
	{
        // Every child is found by a fixed path under "popup", so renaming anything in the prefab
        // breaks these lookups with a null reference.
        base.Awake();

        txtCaption          = transform.Find("popup/txtCaption").GetComponent<Text>();
        txtInfo             = transform.Find("popup/panelDefault/txtInfo/label").GetComponent<Text>();
        imgBanner           = transform.Find("popup/webViewObj").GetComponent<Image>();
        resourceManager     = GetComponent<EventResourceManager>();
        goLeftPanelDefault  = transform.Find("popup/panelDefault").gameObject;
        goLeftPanelDetail   = transform.Find("popup/panelDetail").gameObject;
        goOverlay           = transform.Find("popup/popupPanelOverlay").gameObject;
        txtScroll           = goLeftPanelDetail.transform.Find("ScrollView/Viewport/txtScroll").GetComponent<Text>();
        scrollRect          = goLeftPanelDetail.transform.Find("ScrollView").GetComponent<ScrollRect>();
        InitScrollAreaPos   = txtScroll.rectTransform.anchoredPosition;

        // Puts the panels and the close icon into their Default look before Init runs.
        SwitchDispState(EventMainState.Default);

        btnClose.onClick = OnClickClose;
        btnPlayADV.onClick = OnClickPlayADV;

        // Close stays disabled until the banner load, or the ADV-watched request, ends.
        btnClose.IsEnable = false;
    }

    private void Update()
    {
        // Wait and any other phase do nothing, which is how the request coroutines stop menu
        // clicks while they run.
        switch (initPhase)
        {
            case InitPhase.ResourceLoad: DoResourceLoad();    break;
            case InitPhase.Finish:       ListenMenuButtons(); break;
        }
    }

    // メニューボタン監視
    private void ListenMenuButtons()
    {        
        // The index counts positions in btnMenues, hidden buttons included, so index i always
        // matches the BTN_ value i.
        int index = 0;
        foreach (var menu in btnMenues)
        {
            if (menu.ClickAction())
            {
                switch (index)
                {
                    case BTN_DETAIL:
                        // Detail, ElectionNotice, Result and Exchange stay inside this popup;
                        // every other case just sets HomeView.hmstat and leaves the popup as it
                        // is.
                        SwitchDispState(EventMainState.Detail);
                        break;

                    case BTN_AREASELECT:
                        HomeView.hmstat = HomeView.HOME_POPUP_BTN_EVENT_AREASELECT;
                        break;

                    case BTN_ORDERLIST:
                        HomeView.hmstat = HomeView.HOME_POPUP_BTN_EVENT_ORDERLIST;
                        break;

                    case BTN_RECOVER:
                        HomeView.hmstat = HomeView.HOME_POPUP_BTN_EVENT_CHARA_RECOVER;
                        break;

                    case BTN_SERIALCODE:
                        HomeView.hmstat = HomeView.HOME_POPUP_BTN_EVENT_SERIALCODE_LIST;
                        break;

                    case BTN_PVP:
                        HomeView.hmstat = HomeView.HOME_POPUP_BTN_EVENT_PVP;
                        break;

                    case BTN_LIMITED_PRODUCTION:
                        HomeView.hmstat = HomeView.HOME_POPUP_BTN_LIMITED_PRODUCTION;
                        break;

                    case BtnSPEquipMake:
                        HomeView.hmstat = HomeView.HomePopupBtnSPEquipMake;
                        break;

                    case BtnRaid:
                        HomeView.hmstat = HomeView.HomePopupBtnRaid;
                        break;

                    case BtnElection:
                        HomeView.hmstat = HomeView.HomePopupBtnElection;
                        break;

                    case BtnElectionNotice:
                        SwitchDispState(EventMainState.ElectionNotice);
                        break;

                    case BtnResult:
                        SwitchDispState(EventMainState.Result);
                        break;

                    case BtnExchange:
                        SwitchDispState(EventMainState.Exchange);
                        break;
                }
            }
            index++;
        }
    }

    private void OnClickClose(Quarotor.Common.GUI.ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
       
        // Each check reads state again, so a change made by one branch is seen by the next;
        // Default plays the out animation and does not destroy the popup itself.
        if (state == EventMainState.Default)
        {
            GetComponent<Animator>().Play("BattalionDissolvePopupOut");
        }

        // Detail and ElectionNotice return to Default; no branch here handles Result or Exchange,
        // which a modal's CloseCallback ends instead.
        if (state == EventMainState.Detail)
        {
            SwitchDispState(EventMainState.Default);
        }

        if (state == EventMainState.ElectionNotice)
        {
            SwitchDispState(EventMainState.Default);
        }
    }

    private void OnClickPlayADV(Quarotor.Common.GUI.ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();

        if (state == EventMainState.Detail)
        {
            // The ADV only plays from the Detail state, but the buttons below are locked in any
            // state.
            HomeView.PlayADV(refEventInfo.url);
        }

        // Nothing in this class calls LockDetailButtons(false); btnClose is re-enabled by the
        // request coroutines, but btnPlayADV only by an outside call.
        LockDetailButtons(true);
    }

    public void LockDetailButtons(bool flag)
    {
        btnClose.IsEnable = !flag;
        btnPlayADV.IsEnable = !flag;
    }

    private IEnumerator WaitForWatchedEventAdv(int eid)
    {
        DebugEx.Log("WaitForWatchedEventAdv()");
        // Sets adv to 0 (EVENT_WATCH_ADV_CLOSE) on the shared event record before posting, so a
        // later load of the same record takes the branch that just finishes.
        refEventInfo.adv = 0;
        var param = new JsonRequestEventAdvWatched();
        param.eid = eid;
        param.work = EVENT_ADV_WATCHED;

        netManager.PostRequest<JsonRequestEventAdvWatched>(WWWDef.APIType.EventAdvWatched, param);
        btnClose.IsEnable = false;

        // Waits while the request manager is connecting; the result is not checked, so a failed
        // request still ends in Finish with close enabled.
        while (SingletonMonoBehaviour<WWWManager>.Instance.WWWState == WWWDef.WWWState.Connecting)
        {
            yield return null;
        }
        btnClose.IsEnable = true;
        initPhase = InitPhase.Finish;
    }

    private IEnumerator WaitForGetEventRuleInfo()
    {
        DebugEx.Log("WaitForGetEventRuleInfo()");
        // Wait stops ListenMenuButtons until the response is handled.
        initPhase = InitPhase.Wait;

        var param = new JsonRequestEventRule();
        param.eid = refEventInfo.eid;
        
        netManager.PostRequest<JsonRequestEventRule>(WWWDef.APIType.EventRule, param);
        loadPanel.ShowUp(0.0f);

        btnClose.IsEnable = false;
        while (SingletonMonoBehaviour<WWWManager>.Instance.WWWState == WWWDef.WWWState.Connecting)
        {
            yield return null;
        }
        
        btnClose.IsEnable = true;
        loadPanel.Hide(0.0f);

        // Only TimeOut and SurverError count as failures; any other result is treated as a valid
        // rule response.
        switch (netManager.Result)
        {
            case WWWDef.Result.TimeOut: 
            case WWWDef.Result.SurverError:
                OnReceivedWWWError();
                break;

            default:
                OnReceivedEventRuleInfo();
                break;
        }
    }

    private void OnReceivedEventRuleInfo()
    {
        DebugEx.Log("イベント情報取得レスポンス");

        var reponsJSON  = netManager.GetReponsJSON();
        var json        = JsonUtil.Deserialize<JsonResponseEventRule>(reponsJSON);

        // The leading newline adds one blank line above the text.
        txtScroll.text = "\n" + json.rule;

        Vector2 scroll_size = txtScroll.rectTransform.sizeDelta;
        // Sizes the text's rect to the height the text needs, so the ScrollRect content fits the
        // text and can scroll the whole of it.
        scroll_size.y = txtScroll.preferredHeight;
        txtScroll.rectTransform.sizeDelta = scroll_size;

        // Layout is rebuilt only after this frame, so the scroll reset waits for
        // WaitStrReflection.
        StartCoroutine(WaitStrReflection());
        initPhase = InitPhase.Finish;
    }

    private IEnumerator WaitForGetElectionNoticeInfo()
    {
        DebugEx.Log("WaitForGetElectionNoticeInfo");
        loadPanel.ShowUp(0.0f);
        initPhase = InitPhase.Wait;

        var param = new JsonRequestEventRule();
        param.eid = refEventInfo.eid;

        // Sends the same eid-only body as the rule request, but to the EventReport API.
        netManager.PostRequest<JsonRequestEventRule>(WWWDef.APIType.EventReport, param);
        loadPanel.ShowUp(0.0f);

        btnClose.IsEnable = false;
        while (SingletonMonoBehaviour<WWWManager>.Instance.WWWState == WWWDef.WWWState.Connecting)
        {
            yield return null;
        }

        btnClose.IsEnable = true;
        loadPanel.Hide(0.0f);

        switch (netManager.Result)
        {
            case WWWDef.Result.TimeOut:
            case WWWDef.Result.SurverError:
                OnReceivedWWWError();
                break;

            default:
                OnReceivedElectionNoticeInfo();
                break;
        }

        // Unlike the rule request, these two lines run on the error path as well as on success.
        StartCoroutine(WaitStrReflection());
        initPhase = InitPhase.Finish;
    }

    IEnumerator WaitStrReflection()
    {
        // Waits for the end of the frame so the new text height is in the layout before scrolling.
        yield return new WaitForEndOfFrame();
        // 1.0 is the top of the ScrollRect's vertical range.
        scrollRect.verticalNormalizedPosition = 1.0f;
    }
    
    private void OnReceivedElectionNoticeInfo()
    {
        DebugEx.Log("選挙速報取得レスポンス");

        var reponsJSON = netManager.GetReponsJSON();
        var json = JsonUtil.Deserialize<JsonResponseEventReport>(reponsJSON);

        txtScroll.text = "\n" + json.report;

        Vector2 scroll_size = txtScroll.rectTransform.sizeDelta;
        scroll_size.y = txtScroll.preferredHeight;
        txtScroll.rectTransform.sizeDelta = scroll_size;

        loadPanel.Hide(0.0f);
    }

    private void OnReceivedWWWError()
    {
        DebugEx.Log("イベント取得エラー");

        // Going back to Default also returns any Detail or ElectionNotice view to the default
        // panel.
        SwitchDispState(EventMainState.Default);

        loadPanel.Hide(0.0f);

        initPhase = InitPhase.Finish;
        btnClose.IsEnable = true;
    }

	public void Init(Quarotor.Common.Network.EventInfo eInfo)
    {
		// With a null event nothing is set, and initPhase stays Wait, so the popup never loads or
		// reacts to menu buttons.
		if (eInfo == null)
        {
			DebugEx.Log("イベント情報なし");
			return;
		}

		refEventInfo = eInfo;

		txtCaption.text = eInfo.name;
		txtInfo.text = InterpretNewLine(eInfo.info);
		
		SetMenuButtons(eInfo.work);

        // Starting the load phase last means Update only uses refEventInfo once it has been set.
        initPhase = InitPhase.ResourceLoad;
	}

    /// <summary>
    /// Only the exact tags "&lt;BR&gt;" and "&lt;br&gt;" become newlines; any other casing is left
    /// as it is.
    /// </summary>
    private string InterpretNewLine(string text)
    {
        // 特殊文字を対応付け
        string result = text.Replace("<BR>", "\n");
        result = result.Replace("<br>", "\n");

        return result;
    }

    // eidに紐づいた行動オーダーリストを取得
    private List<int> DecodeCsv(string work)
    {
		// Returns null, not an empty list, for a null or empty string; callers must check for
		// null.
		if (work == null || work == string.Empty)
        {
			return null;
		}

		string[] splitted = work.Split(',');

		List<int> retVal = new List<int>();

		if(splitted == null || splitted.Length <= 0)
        {
			return null;
		}

		foreach(var value in splitted)
        {
			// int.Parse throws on a part that is not an integer, such as the empty part in "1,,2",
			// so the whole parse fails.
			retVal.Add(int.Parse(value));
		}

		return retVal;
	}
	
	// 登録されている行動命令に応じて必要なメニューボタンだけ残す
	private void SetMenuButtons(string work)
    {
		// With no codes the buttons keep their prefab state; nothing is hidden or moved.
		if (work == null || work == string.Empty)
        {
			return;
		}

		string[] splitted = work.Split(',');

		List<int> retVal = new List<int>();

		if(splitted == null || splitted.Length <= 0)
        {
			return;
		}

		foreach(var value in splitted)
        {
			var iValue = int.Parse(value);
			// Drops code 5 (EVENT_ADV_WATCHED) so it never takes a slot in the layout; for example
			// "3,1,5,0,2" becomes 3,1,0,2.
			if(iValue == 5) continue;
			retVal.Add(iValue);
		}

		foreach (var menu in btnMenues)
        {
			// All buttons are hidden first, so only the codes found below turn buttons back on.
			menu.gameObject.SetActive(false);
		}

        List<UGUIMenuButton> showButtons = new List<UGUIMenuButton>();

		for (int i = 0; i < retVal.Count; i++)
        {
			switch(retVal[i])
            {
                // Code 0 ends the loop by pushing i past the end; in 3,1,0,2 the trailing 2 is
                // never read, so only Detail and AreaSelect show.
                case CSV_SENTINEL: // 終端
                    i = retVal.Count;
                    break;

                case CSV_AREASELECT:
                    btnMenues[BTN_AREASELECT].gameObject.SetActive(true);
                    showButtons.Add(btnMenues[BTN_AREASELECT]);
                    break;

                case CSV_ORDERLIST:
				    btnMenues[BTN_ORDERLIST].gameObject.SetActive(true);
                    showButtons.Add(btnMenues[BTN_ORDERLIST]);
                    break;

                case CSV_DETAIL: // 詳細
                    btnMenues[BTN_DETAIL].gameObject.SetActive(true);
                    showButtons.Add(btnMenues[BTN_DETAIL]);
                    break;

                case CSV_RECOVER:
                    btnMenues[BTN_RECOVER].gameObject.SetActive(true);
                    showButtons.Add(btnMenues[BTN_RECOVER]);
                    break;

                case CSV_SERIALCODE:
                    btnMenues[BTN_SERIALCODE].gameObject.SetActive(true);
                    showButtons.Add(btnMenues[BTN_SERIALCODE]);
                    break;
                
                // Below player level 10 the PVP button is still shown and counted for layout, but
                // disabled.
                case CSV_PVP:
                    btnMenues[BTN_PVP].gameObject.SetActive(true);
                    showButtons.Add(btnMenues[BTN_PVP]);
                    if (appData.playerPersonalData.lv < 10)
                    {
                        btnMenues[BTN_PVP].IsEnable = false;
                    }
                    break;
                
                case CSV_LIMITED_PRODUCTION:
                    btnMenues[BTN_LIMITED_PRODUCTION].gameObject.SetActive(true);
                    showButtons.Add(btnMenues[BTN_LIMITED_PRODUCTION]);
                    break;
                

                case CsvSPEquipMake:
                    btnMenues[BtnSPEquipMake].gameObject.SetActive(true);
                    showButtons.Add(btnMenues[BtnSPEquipMake]);
                    break;

                case CsvRaid:
                    btnMenues[BtnRaid].gameObject.SetActive(true);
                    showButtons.Add(btnMenues[BtnRaid]);
                    break;

                case CsvElection:
                    btnMenues[BtnElection].gameObject.SetActive(true);
                    showButtons.Add(btnMenues[BtnElection]);
                    break;

                case CsvElectionNotice:
                    btnMenues[BtnElectionNotice].gameObject.SetActive(true);
                    showButtons.Add(btnMenues[BtnElectionNotice]);
                    break;

                case CsvResult:
                    btnMenues[BtnResult].gameObject.SetActive(true);
                    showButtons.Add(btnMenues[BtnResult]);
                    break;

                case CsvExchange:
                    btnMenues[BtnExchange].gameObject.SetActive(true);
                    showButtons.Add(btnMenues[BtnExchange]);
                    break;
            }
		}

        // showButtons keeps the order of the codes, which gives the top-to-bottom order of the
        // buttons.
        SetMenuPosition(showButtons);
	}

    private void SetMenuPosition(List<UGUIMenuButton> menues)
    {
        // Only counts of 1 to 5 are laid out; any other count leaves the buttons where they were.
        switch (menues.Count)
        {
            case 1:
                menues[0].transform.localPosition = new Vector3(0.0f, -106.0f, 0.0f);
                break;

            case 2:
                // For two buttons the gap is 112 (-56 to -168); three buttons use 80 and four use
                // 75.
                menues[0].transform.localPosition = new Vector3(0.0f, -56.0f, 0.0f);
                menues[1].transform.localPosition = new Vector3(0.0f, -168.0f, 0.0f);
                break;

            case 3:
                menues[0].transform.localPosition = new Vector3(0.0f, -32.0f, 0.0f);
                menues[1].transform.localPosition = new Vector3(0.0f, -112.0f, 0.0f);
                menues[2].transform.localPosition = new Vector3(0.0f, -192.0f, 0.0f);
                break;

            case 4:
                menues[0].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                menues[1].transform.localPosition = new Vector3(0.0f, -75.0f, 0.0f);
                menues[2].transform.localPosition = new Vector3(0.0f, -150.0f, 0.0f);
                menues[3].transform.localPosition = new Vector3(0.0f, -225.0f, 0.0f);
                break;

            case 5:
                foreach (var menu in menues)
                {
                    // Five buttons are scaled to 0.75 so a step of 60 fits them from 0 down to
                    // -240.
                    menu.transform.localScale = 0.75f * Vector3.one;
                }
                menues[0].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                menues[1].transform.localPosition = new Vector3(0.0f, -60.0f, 0.0f);
                menues[2].transform.localPosition = new Vector3(0.0f, -120.0f, 0.0f);
                menues[3].transform.localPosition = new Vector3(0.0f, -180.0f, 0.0f);
                menues[4].transform.localPosition = new Vector3(0.0f, -240.0f, 0.0f);
                break;
        }
    }

	// イベントバナー関連のロードフロー実行
	private void DoResourceLoad ()
    {
		switch (loadStep)
        {
            case ResourceLoadStep.Start:
                // The banner is hidden until its sprite is ready.
                imgBanner.gameObject.SetActive(false);
                resourceManager.StartPreloadEventMainBanner(refEventInfo.eid);
                loadStep = ResourceLoadStep.Update;
                loadPanel.ShowUp(0.0f);
                break;

            case ResourceLoadStep.Update:
                // Polled every frame until the preload reports done; the sprite is assigned and
                // shown on that frame only.
                if (resourceManager.IsPreload())
                {
                    resourceManager.Release();
                    imgBanner.sprite = resourceManager.GetAssetSprite();
                    imgBanner.gameObject.SetActive(true);
                    loadStep = ResourceLoadStep.Finish;
                    loadPanel.Hide(0.0f);
                }
                break;

            case ResourceLoadStep.Finish:
                // Moving to Ready means later Update calls leave the banner alone.
                loadStep = ResourceLoadStep.Ready;
			
                // ADV再生前
                if (refEventInfo.adv == EVENT_WATCH_ADV_OPEN)
                {
                    // The coroutine, not this step, sets Finish and re-enables close after the
                    // watched request.
                    StartCoroutine(WaitForWatchedEventAdv(refEventInfo.eid));
                }
                // ADV再生後
                else if(refEventInfo.adv == EVENT_WATCH_ADV_CLOSE)
                {
                    initPhase = InitPhase.Finish;
                    btnClose.IsEnable = true;
                }
			break;
		}
	}

    private void SwitchDispState(EventMainState state)
    {
        // The parameter hides the field of the same name; the field is only set at the end, after
        // the chosen case has run.
        switch (state)
        {
            case EventMainState.Default:
                goLeftPanelDefault.SetActive(true);
                goLeftPanelDetail.SetActive(false);
                goOverlay.SetActive(true);
                btnClose.IconImage.sprite = Resources.Load<Sprite>("Images/HomeView/Event/event_buttonicon_close");
                break;

            case EventMainState.Detail:
                goLeftPanelDefault.SetActive(false);
                goLeftPanelDetail.SetActive(true);
                goOverlay.SetActive(false);
                // Resets the text to its starting position before new text is loaded.
                txtScroll.rectTransform.anchoredPosition = InitScrollAreaPos;

                var menues = DecodeCsv(refEventInfo.work);
                // The Play ADV button is only shown when the work codes contain 5; it is never
                // hidden in this case, so it stays on if an earlier visit showed it.
                if (menues != null && menues.Contains(EVENT_ADV_WATCHED))
                {
                    btnPlayADV.gameObject.SetActive(true);
                }

                btnClose.IconImage.sprite = Resources.Load<Sprite>("Images/HomeView/Event/event_buttonicon_return");
                // Starting the coroutine sets initPhase to Wait, so menu polling stops until the
                // rule text arrives.
                StartCoroutine(WaitForGetEventRuleInfo());
                break;

            case EventMainState.ElectionNotice:
                goLeftPanelDefault.SetActive(false);
                goLeftPanelDetail.SetActive(true);
                goOverlay.SetActive(false);
                txtScroll.rectTransform.anchoredPosition = InitScrollAreaPos;
                // The report view never offers the ADV button.
                btnPlayADV.gameObject.SetActive(false);

                btnClose.IconImage.sprite = Resources.Load<Sprite>("Images/HomeView/Event/event_buttonicon_return");
                StartCoroutine(WaitForGetElectionNoticeInfo());
                break;

            case EventMainState.Result:
                goLeftPanelDefault.SetActive(false);
                // The result modal is created from a prefab each time and shown under this popup;
                // CloseCallback destroys it and returns to Default.
                HMPopupEventResult resultModal = Instantiate(Resources.Load<HMPopupEventResult>("Prefabs/HomeView/Popup/EventPopup/ResultDispPopup"));
                resultModal.Show(this.transform, CloseCallback);

                btnClose.IsUsed = true;
                break;

            case EventMainState.Exchange:
				goLeftPanelDefault.SetActive(false);
                HMEventPointExModal exModal = Instantiate(Resources.Load<HMEventPointExModal>("Prefabs/HomeView/Popup/EventPopup/EventPointExchange/HMEventPointExModal"));
                exModal.EventID = refEventInfo.eid;
                // Unlike the result modal, the exchange modal is placed under this popup's parent
                // and needs the event id before Show.
                exModal.Show(this.CashTransform.parent, CloseCallback);

                btnClose.IsUsed = true;
                break;
        }

        this.state = state;
    }

    private void CloseCallback(BaseModal modal)
    {
        // Clears the flag set when the modal was opened, then destroys the modal and returns the
        // panels to Default.
        btnClose.IsUsed = false;

        Destroy(modal.gameObject);
        SwitchDispState(EventMainState.Default);
    }

    public void BattalionDissolveAnimationEnd()
    {
        // Tells HomeView the popup closed, then removes the popup object.
        HomeView.hmstat = HomeView.HOME_POPUP_BTN_CLOSE;
        Destroy(gameObject);
    }
}
