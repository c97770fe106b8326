/*
 * Runs a debug screen as a per-frame state machine over ViewPhase. In the main phase it polls
 * every DebugContentBase row: value buttons step the row's DispValue by 1 or 10, and a doBtn
 * stores the row and its DebugId and asks GetApi for a request type. Any type other than ErrorApi
 * sets IsUsed on all buttons and enters SendDebugValue. UpdateLoadingPhase then advances once per
 * frame until netManager reports Finish, and SendFinish returns to the main phase on a non-success
 * result. DispSubScrollView builds a secondary list from data parsed by LoadUnitListData or
 * LoadJSONCDList, and that list's rows are polled in the SubScrollView phase.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using Quarotor.Common.GUI.Display;
using Quarotor.Common.Mask;
using Quarotor.Common.Util;
using Quarotor.Common.Audio;
using Quarotor.Foundation;
using Quarotor.Loader;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Linq;

using APIType = Quarotor.Common.Network.WWWDef.APIType;
using Result = Quarotor.Common.Network.WWWDef.Result;
using WWWState = Quarotor.Common.Network.WWWDef.WWWState;

public class DebugFunctionView : BaseView 
{
    public class DebugPlayerLv
    {
        public int plv;
    }

    public class DebugvlayerCharaGet
    {
        public int cid;
    }

    /// <summary>
    /// Each row stores one of these values as the int debugFunctionId, and Update casts it back.
    /// Values run from 0 to 22 in declaration order, so reordering the members changes which row
    /// triggers which function.
    /// </summary>
    private enum DebugId
    {
        DebugFunc_NONE,
        DebugFunc_AddMaterial,                          //素材追加
        DebugFunc_AddItem,                              //商品追加BC爆弾・ロケランパック、R爆弾・ロケランパック王冠・名刺・整備券
        DebugFunc_AddChallengeCoin,                     //PvPメダル追加
        DebugFunc_ChangePlayerLv,                       //Lv変更
        DebugFunc_AddAllChara,                          //キャラ全追加
        DebugFunc_AddCharaBg,                           //背景画像追加
        DebugFunc_AddCharaWg,                           //壁紙画像追加
        DebugFunc_AddCharaMg,                           //マグマ追加
        DebugFunc_AddCharaDg,                           //DG追加
        DebugFunc_AddChara,                             //キャラ追加
        DebugFunc_ChangeCharaLv,                        //キャラクタLv変更
        DebugFunc_UnLockCharaImg,                       //詳細閲覧開放
        DebugFunc_AddCoin,                              //コイン追加
        DebugFunc_ResetExerNum,                         //演習回数回復
        DebugFunc_UnLockLine,                           //敵地ステージ開放
        DebugFunc_UnLockPreArea,                        //へ行こう開放
        DebugFunc_AllClearMap,                          //全エリアクリア
        DebugFunc_DoCounterAttack,                      //反撃チャンス発動
        DebugFunc_RepairerBossLife,                     //敵撤退
        DebugFunc_FinishDispatch,                       //偵察無限
        DebugFunc_AllClearCommand,                      //作戦図全達成
        DebugFunc_AllBattalionUnlock,                   //大隊編成開放
    }

    /// <summary>
    /// Update matches clicked buttons to these constants by GameObject name, so the children of the
    /// row prefab must carry exactly these names.
    /// </summary>
    private const string doBtnName = "doBtn";
    private const string SubBtn_1Name = "SubBtn_1";
    private const string SubBtn_10Name = "SubBtn_10";
    private const string AddBtn_1Name = "AddBtn_1";
    private const string AddBtn_10Name = "AddBtn_10";

    /// <summary>
    /// This is the step size for the SubBtn_10 and AddBtn_10 buttons; for example, a DispValue of 5
    /// becomes 15 after AddBtn_10.
    /// </summary>
    private const int DispCharaNum = 10;

    /// <summary>
    /// This is the Resources path of the row prefab, which DispSubScrollView instantiates once per
    /// list entry.
    /// </summary>
    private const string DebugContentBasePrefub = "Prefabs/Common/DebugContenrBase";

    /// <summary>
    /// Holds the request type GetApi picked for the selected row; DispSubScrollView also uses it to
    /// choose which list to build.
    /// </summary>
    private APIType api;

    /// <summary>
    /// The button is looked up on first access and cached. Because Unity overloads the null check,
    /// a destroyed cached button also triggers a fresh lookup.
    /// </summary>
    private UGUIMenuButton BackBtn                      { get { return (backBtn != null) ? backBtn : backBtn = transform.FindChild("Canvas/backBtn").GetComponent<UGUIMenuButton>(); } }
    private UGUIMenuButton backBtn;

    /// <summary>
    /// The lookup searches the scene-wide CommonUI object, so that object and its
    /// statusBarTop/sceneName child must exist when Start first sets the title.
    /// </summary>
    private TextMesh ViewTitleName                      { get { return (viewTitleName != null) ? viewTitleName : viewTitleName = GameObject.Find("CommonUI").transform.FindChild("statusBarTop/sceneName").GetComponent<TextMesh>(); } }
    private TextMesh viewTitleName;
    
    /// <summary>
    /// The array is cached on first access and holds only the rows present under Content at that
    /// moment.
    /// </summary>
    public DebugContentBase[] SubScrollViewContents     { get { return (subScrollViewContents != null) ? subScrollViewContents : subScrollViewContents = transform.FindChild("Canvas/SubScrollView/Content").GetComponentsInChildren<DebugContentBase>(); } }
    private DebugContentBase[] subScrollViewContents;

    /// <summary>
    /// This array runs parallel to magumaId. Both have 16 entries, and LoadJSONCDList pairs entry i
    /// of each into one Chara.
    /// </summary>
    private string[] magumaName = new string[] {"中戦車54號","中戦車62號","重戦車64號","重戦車72號","重戦車80號","中戦車34號2型","歩兵戦闘車2號","突撃砲152號","自走榴弾砲3號","自走榴弾砲7號","多連装墳進砲21號","多連装墳進砲T1號","対空戦車23號4型","攻撃ヘリ24號 ","122mm榴弾砲","152mm榴弾砲"};
    private int[] magumaId = new int[] { 50001, 50002, 50003, 50004, 50005, 50006, 50007, 50008, 50009, 50010, 50011, 50012, 50013, 50014, 50015, 50016 };
    
    /// <summary>
    /// The list is collected once, on first access, from the descendants that are active at that
    /// time; rows created later are not added.
    /// </summary>
    private List<DebugContentBase> DebugFunction        { get { return (debugFunction != null) ? debugFunction : debugFunction = transform.GetComponentsInChildren<DebugContentBase>().ToList(); } }
    private List<DebugContentBase> debugFunction;

    /// <summary>
    /// Holds the row whose doBtn was last pressed. For a sub-list row, it holds a separate copy
    /// carrying only the id and SendValue.
    /// </summary>
    private DebugContentBase selectedDebugFunction;

    public enum ViewPhase
    {
        None = -1,
        DebugFunctionView,
        SubScrollView,
        SendDebugValue,
        SendFinish,
        Finish,
        FinishAnimation,
        FinishWait,
    }

    private DebugId debugId;

    /// <summary>
    /// The field's default value is 0, which is DebugFunctionView because None is -1, so the screen
    /// starts in the main phase without an explicit assignment.
    /// </summary>
    private ViewPhase currentViewPhase;
    /// <summary>
    /// Stores the phase from which the last send began; it is saved just before switching to
    /// SendDebugValue.
    /// </summary>
    private ViewPhase currentViewPhaseBackUp;

    /// <summary>
    /// Starts as an empty instance and is replaced as a whole by LoadJSONCDList.
    /// </summary>
    ResCDList resCDList = new ResCDList();
    UnitOrganizationJSONData unitJSONData;

    private ScrollRect SubScrollView                    { get { return (subScrollView != null) ? subScrollView : subScrollView = transform.FindChild("Canvas/SubScrollView").GetComponent<ScrollRect>(); } }
    private ScrollRect subScrollView;
    private List<GameObject> SubScrollViewList;

    /// <summary>
    /// Unlike the other properties, this one searches again on every access, so it includes rows
    /// instantiated after the first call. Only active buttons are returned.
    /// </summary>
    private UGUIMenuButton[] UguiButtons                { get { return (uguiButtons = GetComponentsInChildren<UGUIMenuButton>()); } }
    private UGUIMenuButton[] uguiButtons;

    private List<UGUIMenuButton> btnObserver;

    private enum LoadStep
    {
        GetData = 0,
        WaitResponce,
        LoadingEnd,
        End,
    }
    /// <summary>
    /// The value persists between UpdateLoadingPhase calls. The End step resets it to GetData so
    /// the next send starts a fresh cycle.
    /// </summary>
    private LoadStep loadStep = LoadStep.GetData;

    protected override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        soundManager.PlayBGM( GenAudioRes.BGMClips.BossBattle );
        ViewTitleName.text = "デバッグ機能";
        debugId = DebugId.DebugFunc_NONE;

        // Seeds the player-level row before the first Update polls the rows.
        Prepare();
    }

    /// <summary>
    /// Rebuilds btnObserver from scratch: it clears the list, then appends every button under each
    /// debug row, so repeated calls do not duplicate entries.
    /// </summary>
    void CacheControlButtons()
    {
        btnObserver.Clear();

        foreach (var pair in DebugFunction)
        {
            var squeezeBtns = pair.GetComponentsInChildren<UGUIMenuButton>();

            if (squeezeBtns != null)
            {
                btnObserver.AddRange(squeezeBtns);
            }
        }
    }

    private void Prepare()
    {
        foreach (var contBase in DebugFunction)
        {
            // Only the ChangePlayerLv row is seeded. int.Parse throws if PlayerLv is not an
            // integer string.
            if (contBase.debugFunctionId == (int)DebugId.DebugFunc_ChangePlayerLv)
            {
                contBase.GetComponent<DebugContentBase>().DispValue = int.Parse(mainFunction.PlayerLv);
            }
        }
    }

    // メモリを開放するときに、スクリプトの開放も追加するするDestroyメソッド////////
    void OnDestroy()
    {
        // Asks Unity to release assets that are no longer referenced once this view is destroyed.
        Resources.UnloadUnusedAssets();
    }
    /////////////////////////////////////////////////////////////////////////

    void Update()
    {
        switch (currentViewPhase)
        {
        case ViewPhase.None:
            break;

        case ViewPhase.DebugFunctionView:

            // The back button in the main phase leaves the screen by loading HomeView. The return
            // skips row polling in the frame the scene change is requested.
            if (BackBtn.ClickAction())
            {
                SceneManager.LoadScene(CommonDef.SceneNameHomeView);
                return;
            }

            // Every button of every row is checked each frame, so several value buttons clicked in
            // the same frame all take effect.
            foreach (var contBase in DebugFunction)
            {
                var subBtns = contBase.GetComponentsInChildren<UGUIMenuButton>();

                if (subBtns != null)
                {
                    foreach (var btn in subBtns)
                    {
                        if (btn.ClickAction())
                        {
                            // A doBtn ends the scan with return whether or not a request starts,
                            // so no later button is handled in that frame.
                            if (btn.gameObject.name == doBtnName)
                            {
                                api = APIType.ErrorApi;
                            
                                debugId = (DebugId)contBase.debugFunctionId;
                                selectedDebugFunction = contBase;

                                api = GetApi(debugId);

                                // ErrorApi means this function has no request: the phase does not
                                // change and the buttons stay as they were.
                                if (api != APIType.ErrorApi)
                                {
                                    currentViewPhaseBackUp = currentViewPhase;
                                    currentViewPhase = ViewPhase.SendDebugValue;
                                    // Sets IsUsed on every button for the duration of the send; a
                                    // failed result in SendFinish sets it back to false.
                                    SetIsUsedUGUIBtnAll(true);
                                }

                                return;
                            }
                            
                            if (btn.gameObject.name == SubBtn_1Name)
                            {
                                // For example, from a DispValue of 12, SubBtn_1 gives 11 and
                                // SubBtn_10 gives 2.
                                contBase.DispValue = contBase.DispValue - 1;
                            }

                            if (btn.gameObject.name == SubBtn_10Name)
                            {
                                contBase.DispValue = contBase.DispValue - DispCharaNum;
                            }

                            if (btn.gameObject.name == AddBtn_1Name)
                            {
                                contBase.DispValue = contBase.DispValue + 1;
                            }

                            if (btn.gameObject.name == AddBtn_10Name)
                            {
                                contBase.DispValue = contBase.DispValue + DispCharaNum;
                            }
                        }
                    }
                }
            }
            break;
        
        case ViewPhase.SubScrollView:

            if (BackBtn.ClickAction())
            {
                // Returning from the sub list restores the main title, hides the list and the back
                // button, clears IsUsed on all buttons, and resumes main-phase polling.
                ViewTitleName.text = "デバッグ機能";
                SubScrollView.gameObject.SetActive(false);
                BackBtn.gameObject.SetActive(false);
                SetIsUsedUGUIBtnAll(false);
                currentViewPhase = ViewPhase.DebugFunctionView;
                return;
            }

            // Only rows near the scroll position are polled. The content's y offset divided by one
            // row's minimum height gives the top row index; for example, y 450 and height 90 give
            // 5, so rows 0 to 10 are checked, with the end clamped to the last index. Index 0 is
            // read here, so the list must not be empty.
            var offsetStart = (int)(SubScrollView.content.localPosition.y / SubScrollViewContents[0].GetComponent<LayoutElement>().minHeight);
            var start = offsetStart - 5 < 0 ? 0 : offsetStart - 5;

            var offsetEnd = (offsetStart + 5 >= SubScrollViewContents.Length) ? SubScrollViewContents.Length - 1 : offsetStart + 5;
            var end = offsetEnd;

            for (var i = start;i <= end; i++)
            {
                if (SubScrollViewContents[i].DoBtn.ClickAction())
                {
                    // Copies only the id and SendValue into a separate object, so the selection
                    // does not depend on the row object that was clicked.
                    var contBase = new DebugContentBase();
                    contBase.debugFunctionId = SubScrollViewContents[i].debugFunctionId;
                    contBase.SendValue = SubScrollViewContents[i].SendValue;
                    selectedDebugFunction = contBase;

                    api = APIType.ErrorApi;
                    api = GetApi((DebugId)SubScrollViewContents[i].debugFunctionId);

                    if (api != APIType.ErrorApi)
                    {
                        currentViewPhaseBackUp = currentViewPhase;
                        currentViewPhase = ViewPhase.SendDebugValue;
                        SetIsUsedUGUIBtnAll(true);
                    }
                }
            }
            break;

        case ViewPhase.SendDebugValue:
            // Advances one loading step per frame and moves on only after the End step returns
            // true.
            if (UpdateLoadingPhase(api))
            {
                currentViewPhase = ViewPhase.SendFinish;
            }
            break;

        case ViewPhase.SendFinish:
            // Any result other than Success returns to the main phase and clears IsUsed on the
            // buttons. On Success the phase stays at SendFinish.
            switch (netManager.Result)
            {
            case Result.Success:
                break;
            default:
                SetIsUsedUGUIBtnAll(false);
                currentViewPhase = ViewPhase.DebugFunctionView;
                break;
            }
            break;

        case ViewPhase.Finish:
            // FinishAnimation and FinishWait have no case, so Update does nothing once the screen
            // reaches them.
            currentViewPhase = ViewPhase.FinishAnimation;
            break;
        }
    }

    private APIType GetApi(DebugId debugId)
    {
        return APIType.ErrorApi;
    }

    /// <summary>
    /// Goes through UguiButtons, which searches afresh, so rows created after Start are included.
    /// </summary>
    private void SetIsUsedUGUIBtnAll(bool isUsed)
    {
        foreach (var btn in UguiButtons)
        {
            btn.IsUsed = isUsed;
        }
    }

    private UODef.CharaList MakeWWWCharaList()
    { 
        return new UODef.CharaList { pid = 1, idx = 0 };
    }

    /// <summary>
    /// Each call moves one step: GetData, then WaitResponce (held until netManager.WWWState is
    /// Finish), then LoadingEnd, then End. End resets to GetData and returns true, so a full cycle
    /// takes at least four calls, and more while the response is pending.
    /// </summary>
    private bool UpdateLoadingPhase(APIType api)
    {
        switch (loadStep)
        {
            case LoadStep.GetData:
                loadStep = LoadStep.WaitResponce;
                break;

            case LoadStep.WaitResponce:
                if (netManager.WWWState == WWWState.Finish)
                {
                    loadStep = LoadStep.LoadingEnd;
                }
                break;
            case LoadStep.LoadingEnd:
                loadStep = LoadStep.End;
                break;
            case LoadStep.End:
                loadStep = LoadStep.GetData;
                return true;
        }

        return false;
    }

    /// <summary>
    /// Fills unitJSONData, which DispSubScrollView reads to build the OrganizationCharaList list.
    /// </summary>
    private void LoadUnitListData(string jsonStr)
    { 
        //部隊編成用のデータ読み込みと取得
        unitJSONData = new UnitOrganizationJSONData();
        unitJSONData = JsonUtil.Deserialize<UnitOrganizationJSONData>(jsonStr);
    }

    /// <summary>
    /// Parses the character list and then appends extra entries to it. resCDList.charas must be
    /// non-null after parsing, or the Add calls throw.
    /// </summary>
    public void LoadJSONCDList(string jsonStr)
    {
        resCDList = new ResCDList();
        resCDList = JsonUtil.Deserialize<ResCDList>(jsonStr);

        //火力支援攻撃バグ対策
        {
            // Appends one extra character with a fixed id after the parsed list.
            var x = new Chara();
            x.chid = 20033;
            x.nickname = "木更津 茜(セーラー)";
            resCDList.charas.Add(x);
        }

        //マグマ支援兵器作成
        for (var i = 0; i < magumaId.Length; i++)
        {
            // Each magumaId entry becomes a Chara named by the magumaName entry at the same index,
            // so these 16 entries follow the parsed characters in the sub list.
            var c = new Chara();
            c.chid = magumaId[i];
            c.nickname = magumaName[i];

            resCDList.charas.Add(c);
        }
    }

    private void DispSubScrollView()
    {
        // Old rows are removed first. Destroy takes effect at the end of the frame, so those rows
        // still exist until then.
        foreach (Transform child in transform.FindChild("Canvas/SubScrollView/Content"))
        {
            GameObject.Destroy(child.gameObject);
        }
        SubScrollView.gameObject.SetActive(true);
        SubScrollViewList = new List<GameObject>();
        BackBtn.gameObject.SetActive(true);

        // Only OrganizationCharaList and CharaDictionaryList add rows; any other api value leaves
        // the list shown but empty.
        switch (api)
        {
            case APIType.OrganizationCharaList:
                //表示

                foreach (var bm in unitJSONData.ownlist_chara.member)
                {
                    ViewTitleName.text = "キャラレベル変更";
                    var prefabGO = GameObject.Instantiate(Resources.Load<GameObject>(DebugContentBasePrefub));
                    var canvasTransform = GameObject.Find("Canvas/SubScrollView/Content");
                    prefabGO.transform.SetParent(canvasTransform.transform);

                    var debugContent = prefabGO.GetComponent<DebugContentBase>();
                    debugContent.TitleStr = bm.nickname;
                    // Level rows show the current level, accept the range 1 to 99, and get all
                    // four step buttons.
                    debugContent.DispValue = bm.lv;
                    debugContent.valueMax = 99;
                    debugContent.valueMin = 1;
                    prefabGO.transform.FindChild(SubBtn_1Name).gameObject.SetActive(true);
                    prefabGO.transform.FindChild(SubBtn_10Name).gameObject.SetActive(true);
                    prefabGO.transform.FindChild(AddBtn_1Name).gameObject.SetActive(true);
                    prefabGO.transform.FindChild(AddBtn_10Name).gameObject.SetActive(true);

                    // SetParent keeps the world position by default, so the scale is reset to one
                    // and z to zero to sit flat in the Content layout.
                    prefabGO.transform.localScale = Vector3.one;
                    prefabGO.transform.localPosition = new Vector3(prefabGO.transform.localPosition.x, prefabGO.transform.localPosition.y, 0);

                    SubScrollViewList.Add(prefabGO);
                }
                break;

            case APIType.CharaDictionaryList:

                ViewTitleName.text = "キャラクター追加";

                foreach (var c in resCDList.charas)
                {
                    var prefabGO = GameObject.Instantiate(Resources.Load<DebugContentBase>(DebugContentBasePrefub));
                    var canvasTransform = GameObject.Find("Canvas/SubScrollView/Content").transform;
                    prefabGO.transform.SetParent(canvasTransform);

                    prefabGO.TitleStr = c.nickname;

                    prefabGO.transform.FindChild("ValueStr").gameObject.SetActive(true);
                    // SendValue carries the character's id.
                    prefabGO.SendValue = c.chid;
                    // The do button sends an add-character request with the character id as
                    // SendValue.
                    prefabGO.debugFunctionId = (int)DebugId.DebugFunc_AddChara;

                    prefabGO.transform.localScale = Vector3.one;
                    prefabGO.transform.localPosition = new Vector3(prefabGO.transform.localPosition.x, prefabGO.transform.localPosition.y, 0);

                    SubScrollViewList.Add(prefabGO.gameObject);
                }
                break;
        }
    }
}
