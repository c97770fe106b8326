/*
 * Runs a loading screen that survives scene loads while the game moves from one scene to another.
 * One of the Init methods sets the target scene, colors the caption for combat and may show tips.
 * The panel's animator then raises events through LoadingViewAnimEventHandler into
 * AnimationEventCallBack, which loads BlankScene and enters Load. Update starts the asynchronous
 * load of the target one second later and lets it activate. After ToLoadEnd, Update holds Stay for
 * at least minWaitTime, hides any tips and starts the closing animation, whose event sets
 * LoadStepFinished. The scene that opened the view is kept for CallFromCombatType.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

//
//  ゲームシーン間のロード画面ビューコースローダー
//
public class LoadingView : MonoBehaviour {

    // Load画面の状態
    public enum LoadState {
        /// <summary>
        /// States run in this order: In waits for the opening animation event, Load covers
        /// BlankScene and the async load, Stay waits out minWaitTime after ToLoadEnd, WaitTipsOut
        /// waits for the tips to hide, Out waits for the closing animation event, and Finish ends
        /// the sequence.
        /// </summary>
        In      = 0,
        Load    = 1,
        Stay    = 2,
        WaitTipsOut = 3,
        Out     = 4,
        Finish  = 5
    }

    private const string    LoadEndFlagName = "LoadEnd";
    /// <summary>
    /// Seconds to wait after BlankScene loads before starting the async load of the target scene.
    /// </summary>
    private const float     loadStartTime   = 1.0f;
    private Canvas          rootCanvas;
    private Transform       basePanel;
    private Text            refLabelLoadCaption;

    [SerializeField] private string     nextLevelname   = string.Empty;
    /// <summary>
    /// Measured from stayStartTime, not from ToLoadEnd, so if the load took longer than this the
    /// view leaves Stay on the first frame after ToLoadEnd.
    /// </summary>
    [SerializeField] private float      minWaitTime   	= 3.0f;
    [SerializeField]
    private Image textPart1 = null;
    [SerializeField]
    private Image textPart2 = null;
    [SerializeField]
    private TipsObject tipsObject = null;
    private bool isTipsDisp = false;

    private string          prevCalledScene = string.Empty;
    private LoadState       loadState = LoadState.In;
    /// <summary>
    /// Time.time when BlankScene was loaded; both the Load delay and the Stay minimum count from
    /// it.
    /// </summary>
    private float           stayStartTime;
    private bool            isLoadedScene     = false;
    private bool            isLoadStepFinished = false;
    private AsyncOperation  asyncOperator;
    private Animator        viewAnimator;
    private LoadingViewAnimEventHandler eventHandler;
	/// <summary>
	/// Set by either Init method; Awake and Start then skip their own setup so they don't undo it.
	/// </summary>
	private bool            isInitialized = false;

    /// <summary>
    /// Found once and cached; BasePanel and LabelLoadCaption build on it, so the caption is reached
    /// through Canvas, basePanel, BarTop and label in turn.
    /// </summary>
    private Canvas RootCanvas {
        get {
            if( rootCanvas == null ) {
                rootCanvas = this.transform.FindChild( "Canvas" ).GetComponent<Canvas>();
            }
            return( rootCanvas );
        }
    }

    private Transform BasePanel {
        get {
            if( basePanel == null ) {
                basePanel = RootCanvas.transform.FindChild( "basePanel" );
            }
            return( basePanel );
        }
    }

    public Text LabelLoadCaption {
        get {
            if( refLabelLoadCaption == null ) {
                refLabelLoadCaption = BasePanel.transform.FindChild( "BarTop" ).FindChild( "label" ).GetComponent<Text>();
            }
            return( refLabelLoadCaption );
        }
    }

    public bool LoadStepFinished {
        get {
            return( isLoadStepFinished );
        }
    }
    // 起動時に実行するメソッド
    private void Awake() {
        if (isInitialized)
        {
            return;
        }
        viewAnimator = BasePanel.GetComponent<Animator>();
        eventHandler = viewAnimator.GetComponent<LoadingViewAnimEventHandler>();
        // Routes the animator's events through the handler into AnimationEventCallBack, which
        // drives the In and Out transitions.
        eventHandler.SetCallBackCombatStateChange( this.AnimationEventCallBack );

        // Tips start hidden; only the Init methods show them.
        tipsObject.gameObject.SetActive(false);

        // ロード画面を破棄不可に設定
        DontDestroyOnLoad(this.gameObject);
    }

    private void Start() {
        if (isInitialized)
        {
            return;
        }
        loadState           = LoadState.In;
        isLoadedScene     = false;
        isLoadStepFinished  = false;
    }

    // ロード画面を表示する遷移先呼び出し用（初期化）
    public void InitWithSceneName(string sceneName) {
		isInitialized	= true;

		viewAnimator    = BasePanel.GetComponent<Animator>();
		eventHandler	= viewAnimator.GetComponent<LoadingViewAnimEventHandler>();
		eventHandler.SetCallBackCombatStateChange( this.AnimationEventCallBack );

		// Read before any load, so it names the scene that opened this view; CallFromCombatType
		// and IsCallFromManeuver depend on it.
		prevCalledScene	= SceneManager.GetActiveScene().name;
        nextLevelname = sceneName;

        // Only a CombatView target fades out the BGM, sets the caption and colors, and may show
        // tips; other targets keep the current caption and colors.
        switch(nextLevelname) {
        case    "CombatView":
            Quarotor.Foundation.SingletonMonoBehaviour<Quarotor.Common.Audio.SoundManager>.Instance.FadeOutBGM();

            switch (prevCalledScene) {
            case    "RaidView":
                LabelLoadCaption.text   = "共闘準備中";
                LabelLoadCaption.color  =(Color.cyan);
                textPart1.color = Color.cyan;
                textPart2.color = Color.cyan;
                break;
            case    "PVPView":
                LabelLoadCaption.text   = "戦競準備中";
                LabelLoadCaption.color  =(Color.red);
                textPart1.color = Color.red;
                textPart2.color = Color.red;
                break;
            case    "ManeuverView":
                LabelLoadCaption.text   = "演習準備中";
                var spCol = new Color(0.0f, 0.89f, 0.56f);
                LabelLoadCaption.color  =(spCol);
                textPart1.color = spCol;
                textPart2.color = spCol;
                break;
            }
            var sortieStart = Quarotor.Foundation.SingletonMonoBehaviour<AppData>.Instance.sortieStartData;
            if (sortieStart != null && sortieStart.word != null)
            {
                // isTipsDisp keeps whatever Show returns; it later decides whether Stay ends by
                // hiding the tips first.
                isTipsDisp = tipsObject.Show(sortieStart.word.img, sortieStart.word.speak);
            }
            break;
        default:
            break;
        }

        // Resetting to In makes the next animation event take the BlankScene branch.
        loadState           = LoadState.In;
        isLoadedScene     = false;
        isLoadStepFinished  = false;
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>共闘用ローディング初期化</summary>
    public void InitForRaid(string sceneName)
    {
        isInitialized = true;

        viewAnimator = BasePanel.GetComponent<Animator>();
        eventHandler = viewAnimator.GetComponent<LoadingViewAnimEventHandler>();
        eventHandler.SetCallBackCombatStateChange(this.AnimationEventCallBack);

        // The previous scene is fixed, so the caption switch below always takes the RaidView case
        // whatever scene is active.
        prevCalledScene = "RaidView";
        nextLevelname = sceneName;

        switch (nextLevelname)
        {
            case "CombatView":
                Quarotor.Foundation.SingletonMonoBehaviour<Quarotor.Common.Audio.SoundManager>.Instance.FadeOutBGM();

                switch (prevCalledScene)
                {
                    case "RaidView":
                        LabelLoadCaption.text = "共闘準備中";
                        LabelLoadCaption.color = (Color.cyan);
                        textPart1.color = Color.cyan;
                        textPart2.color = Color.cyan;
                        break;
                    case "PVPView":
                        LabelLoadCaption.text = "戦競準備中";
                        LabelLoadCaption.color = (Color.red);
                        textPart1.color = Color.red;
                        textPart2.color = Color.red;
                        break;
                    case "ManeuverView":
                        LabelLoadCaption.text = "演習準備中";
                        var spCol = new Color(0.0f, 0.89f, 0.56f);
                        LabelLoadCaption.color = (spCol);
                        textPart1.color = spCol;
                        textPart2.color = spCol;
                        break;
                }
                var uSentence = Quarotor.Foundation.SingletonMonoBehaviour<AppData>.Instance.sortieStartData;
                if (uSentence != null && uSentence.word != null)
                {
                    isTipsDisp = tipsObject.Show(uSentence.word.img, uSentence.word.speak);
                }
                break;
            default:
                break;
        }

        loadState = LoadState.In;
        isLoadedScene = false;
        isLoadStepFinished = false;
        DontDestroyOnLoad(this.gameObject);
    }
	
    /// <summary>次のシーンを開く</summary>
    private IEnumerator StartLoad() {
        // asyncOperator is set before the first yield, inside the StartCoroutine call, so the next
        // Update sees it and starts no second load.
        asyncOperator = SceneManager.LoadSceneAsync( nextLevelname );
        yield return( asyncOperator );
	}

    /// <summary>ローディング中のぐるぐるアニメ更新</summary>
    private void Update() {
        if (loadState == LoadState.Load) {
            // Example: BlankScene loaded at Time.time 10.0 starts the target load on the first
            // frame at or after 11.0.
            float diff  = Time.time - stayStartTime;
            if (asyncOperator == null) {
				// Background遷移時にSceneLoad処理をフレームスキップ
				if( diff >= loadStartTime ) {
                    StartCoroutine( StartLoad() );
                }

                return;
            }

			//くるくるを表示させる準備
			if( asyncOperator.progress >= 0.9f && isLoadedScene == false ) {
				isLoadedScene = true;
                Quarotor.Foundation.SingletonMonoBehaviour<SceneLoader>.Instance.NextSceneName = nextLevelname;
                asyncOperator.allowSceneActivation = true;
			}
		}

        //次シーンミドルウェアロード〜描画まで
		if( loadState == LoadState.Stay ) {
            float diff  = Time.time - stayStartTime;
			//表示してから数 秒間はStayを維持
			if( diff > minWaitTime ) {
                if (isTipsDisp)
                {
                    loadState = LoadState.WaitTipsOut;
                    // Moving to WaitTipsOut first stops Update from calling Hide again on later
                    // frames; OnTipsOut then does what the no-tips branch does.
                    tipsObject.Hide(OnTipsOut);
                }
                else
                {
                    viewAnimator.SetBool(LoadEndFlagName, true);
                    Resources.UnloadUnusedAssets();
                    loadState = LoadState.Out;
                }
			}
		}
	}

    void OnTipsOut()
    {
        viewAnimator.SetBool(LoadEndFlagName, true);
        Resources.UnloadUnusedAssets();
        loadState = LoadState.Out;
    }

    /// <summary>アニメーション切り替え検知処理</summary>
    public void AnimationEventCallBack() {
        // Events in any state other than In and Out change nothing.
        switch( loadState ) {
        case LoadState.In:
            // Animationが暗転に切り替わった瞬間にblankシーンに遷移
            SceneManager.LoadScene( "BlankScene" );
            stayStartTime = Time.time;

            loadState = LoadState.Load;
            break;
        case LoadState.Stay:
            break;
        case LoadState.Out:
            // ロードが完了している
            isLoadStepFinished = true;
            loadState = LoadState.Finish;
            break;
        case LoadState.Finish:
            break;
        }
    }

    /// <summary>ロード完了ハンドラ</summary>
    public void ToLoadEnd() {
        // Stay begins only here, so the view waits in Load, even after the target scene activates,
        // until some caller reports the load as done.
        loadState = LoadState.Stay;
    }

    /// <summary>演習呼び出しフラッグ</summary>
    /// <returns>演習を呼び出したかどうか</returns>
    public bool IsCallFromManeuver() {
        return prevCalledScene == "ManeuverView";
    }
    //コンバットしてから戻る用に新たに作成
    /// <summary>呼び出し元がどこなのか調べる</summary>
    /// <returns>呼び起こし元のバトルの種類</returns>
    public CombatDef.CombatMode CallFromCombatType() {
        switch( prevCalledScene ) {
        case "ManeuverView":
            return CombatDef.CombatMode.maneuver;
        case "PVPView":
            return CombatDef.CombatMode.pvp;
        case "RaidView":
            return CombatDef.CombatMode.raid;
        default:
            return CombatDef.CombatMode.normal;
        }
    }
}
