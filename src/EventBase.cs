/*
 * Runs a scripted dialogue scene as a Unity component. Init picks a scenario and sets the step to
 * LoadScenario. Update then loads the scenario text bundle, and ReadStrings parses it into a text
 * list and a command list of the same length. Update next loads the background, character and
 * general sprite bundles that the script names, then starts the BGM and the show animation.
 * FinishShowAnimation shows the first line and runs its command. Page turns go through ClickAction
 * and ShowNext, and DecodeAction turns the current command into animator states, sprite swaps,
 * focus tints, fades and sounds; isAnimInterrupted and isCoroutineInterrupted hold page turns
 * until the started animation or fade ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;
using Quarotor.Common.Audio;

/// <summary>
/// イベントシーン基底クラス
/// </summary>
public class EventBase : MonoBehaviour
{
    #region 外部呼び出し用列挙体

    /// <summary>
    /// 呼び出し先
    /// </summary>
    public enum Action {
        /// <summary>
        /// The chosen value is stored by Init and passed unchanged to HomeView.SwitchAdvToEventMain
        /// when the scene finishes; no code in this class branches on it.
        /// </summary>
        PushBannerEvent,	// バナー経由
        HomePlayEvent,		// 冒険する経由
        CheckCollaboSerialEvent,
        EventMain,			// イベントメイン
    }

    // 立ち絵位置
    public enum CharaPos {
        /// <summary>
        /// The five slot values run from 0 to 4, the group values WithoutA to WithoutE start at 10,
        /// and ALL is 20. Each method that switches on a position does nothing for a value it has
        /// no case for.
        /// </summary>
        None = -1,
        Left,
        Right,
        Other1,
        Other2,
        Other3,
        WithoutA = 10,
        WithoutB,
        WithoutC,
        WithoutD,
        WithoutE,
        ALL = 20, // allcharahide
    }

    // コマンドリスト
    public enum Command {
        /// <summary>
        /// None marks a plain Text line. DecodeAction has no case for None, so such a line only
        /// stops the current voice. Script keywords are mapped to these values in ReadStrings and
        /// are not parsed from the enum names.
        /// </summary>
        None = 0,
        ShowA,
        ShowB,
        ShowC,
        ShowD,
        ShowE,
        ShowERight,
        WakeA,
        WakeB,
        WakeC,
        WakeD,
        WakeE,
        HideA,
        HideB,
        HideC,
        HideD,
        HideE,
        HideAll,
        HideWithoutA,
        HideWithoutB,
        HideWithoutC,
        HideWithoutD,
        HideWithoutE,
        Swap,
        SwitchA,
        SwitchB,
        SwitchC,
        SwitchD,
        SwitchE,
        SwitchShowA,
        SwitchShowB,
        SwitchShowC,
        SwitchShowD,
        SwitchShowE,
        SetFace,
        Bounce,
        BounceA,
        BounceB,
        BounceC,
        BounceD,
        BounceE,
        BounceWithoutA,
        FocusA,
        FocusB,
        FocusC,
        FocusD,
        FocusE,
        ReverseA,
        ReverseB,
        ReverseC,
        ReverseD,
        ReverseE,
        ActiveA,
        ActiveB,
        ActiveC,
        ActiveD,
        ActiveE,
        ActiveOthers,
        DeActiveA,
        DeActiveB,
        DeActiveC,
        DeActiveD,
        DeActiveE,
        DeActiveSp,
        DeActiveAll,
        VoiceA,
        VoiceB,
        VoiceC,
        VoiceD,
        VoiceE,
        AcrossA,
        AcrossB,
        AcrossC,
        AcrossD,
        AcrossE,
        JumpInA,
        JumpInB,
        JumpInC,
        JumpInD,
        JumpInE,
        FadeIn,
        FadeOut,
        FadeWhite,
        ChangeBg,
        ChangeBGM,
        Transaction,
        ShakeCamera,
        Effect,
    }

    // フェード制御
    private enum FadeControl
    {
        /// <summary>
        /// HideAnim plays the fade-hide animation only for FadeOut; None and FadeIn both play the
        /// plain hide animation.
        /// </summary>
        None = 0,
        FadeIn,
        FadeOut
    }

    public enum Lang
    {
        /// <summary>
        /// Chooses between the _jp and _en bundle suffixes in the two-argument StartPreloadScenario
        /// overload.
        /// </summary>
        JP = 0,
        EN
    }

    #endregion

    #region 内部列挙体

    // リソースのインデックス
    public enum ResIndex
    {
        /// <summary>
        /// Indexes assetNames and keys dicBundleNames. Bg is 0, CharaA to CharaE are 1 to 5,
        /// GeneralResource1 to GeneralResource10 are 6 to 15, and Count (16) sizes assetNames.
        /// </summary>
        Bg = 0,
        CharaA,
        CharaB,
        CharaC,
        CharaD,
        CharaE,
        GeneralResource1,
        GeneralResource2,
        GeneralResource3,
        GeneralResource4,
        GeneralResource5,
        GeneralResource6,
        GeneralResource7,
        GeneralResource8,
        GeneralResource9,
        GeneralResource10,
        Count
    }

    // シナリオリソースの読込ステップ
    public enum ResLoadState
    {
        /// <summary>
        /// Update switches between Ready and Loading: Ready starts a load and becomes Loading, and
        /// a finished load sets it back to Ready for the next step.
        /// </summary>
        Ready = 0,
        Start,
        Loading
    }

    // 現在のアニメションのステップ
    public enum ShowStep
    {
        /// <summary>
        /// Update drives LoadScenario and LoadResources. FinishShowAnimation sets TextMessage, and
        /// ShowNext sets EndLine once the index runs past the last line.
        /// </summary>
        Wait = 0,
        LoadScenario,
        LoadResources,
        PanelShowWait,
        TextMessage,
        EndLine
    }

    // 指令文構造体
    public struct CommandEx
    {
        /// <summary>
        /// arg is null for commands whose script line carries no parentheses; otherwise it holds
        /// the trimmed comma-separated values from ReadArgStrings.
        /// </summary>
        public Command type;
        public string[] arg;
    }

    #endregion

    #region 外部制御

    /// <summary>
    /// Index of the line on screen; it indexes textList and commandList together.
    /// </summary>
    public int TextIndex { get { return textIndex; } }
    public int LineCount { get { return lineCount; } }

    #endregion

    #region フィールド

    private const int RESOURCE_BG = 1;
    private const int RESOURCE_CHARA_A = 2;
    private const int RESOURCE_CHARA_B = 3;

    // home view
    private HomeView homeView;
    public HomeView HomeView {
        get {
            // The first read finds the HomeView object by name anywhere in the scene and caches
            // its component; later reads return the cached reference.
            return homeView = (homeView ?? GameObject.Find ("HomeView").GetComponent<HomeView> ());
        }
    }

    // assetbundle path suffix of platform
    private static readonly string[] PFSuffix =
    {
        string.Empty,
        "_rktn",
        "_ym",
        "_ios",
        "_njym",
        "_mixi",
        "_gstn",
        "_gc",
        "_hang",
        "_qap",
        "_google"
    };

    // get suffix of platform
    private static string GetPFSuffix(WWWDef.MarketType type)
    {
        // Returns the entry at index 10 for every market type; the argument is not read.
        return PFSuffix[10];
    }

    // シナリオの参照情報
    [SerializeField] protected TextAsset textDat;		// Assetsを割り当て予定

    // オブジェクト参照
    protected AssetBundlesManager bundleManager;
    /// <summary>
    /// Fetched from the SoundManager singleton in Awake, so DecodeAction and Voice can use it
    /// before any Init call.
    /// </summary>
    private SoundManager soundManager;

    // パラメータ初期化
    private bool isSpAction = false;	// SPイベントフラグ

    // 呼び出し先
    private Action act;

    // 文字列リスト・コマンドリストの整合性チェック用
    protected List<string> textList = new List<string>();
    /// <summary>
    /// Parallel to textList. ReadStrings appends to both lists for every command line, so
    /// commandList[i] is the command for textList[i], and FinishShowAnimation logs an error when
    /// the two counts differ.
    /// </summary>
    protected List<CommandEx> commandList = new List<CommandEx>();
    /// <summary>
    /// Set to 0 when the scenario finishes loading and advanced only by ShowNext.
    /// </summary>
    protected int textIndex;
    /// <summary>
    /// Set to the number of text entries when ReadStrings reaches an End line; it stays at its old
    /// value if the script has no End line.
    /// </summary>
    protected int lineCount;	// テスト用

    // 話者名
    protected string speakerName = string.Empty;
    /// <summary>
    /// Holds the quoted text of a SpeakerOp line; FinishShowAnimation shows speakerName, not this
    /// value.
    /// </summary>
    protected string speakerNameOp = string.Empty;

    // シナリオデータファイル名
    private string scenarioName;

    // メッセージボックス参照
    protected MessageBox messageBox;
    public MessageBox Message {
        get {
            // The child named MessageBox is looked up on first use and cached. LabelSpeaker below
            // reads the cached field, so Message must be read first.
            return messageBox = (messageBox ?? transform.Find ("MessageBox").GetComponent<MessageBox> ());
        }
    }

    // 各GameObjectの参照
    protected Image imgOperator;
    public Image ImageOperator {
        get {
            // The same lazy lookup is used for the other image properties. Init reads
            // ImageOperator and ImageOperatorOp, which fills the imgOperator and imgOperatorOp
            // fields that ClickAction, SetFocus and the actor methods use directly.
            return imgOperator = (imgOperator ?? transform.Find ("imgOperator").GetComponent<Image> ());
        }
    }
    protected Image imgOperatorOp;
    public Image ImageOperatorOp {
        get {
            return imgOperatorOp = (imgOperatorOp ?? transform.Find ("imgOperatorOp").GetComponent<Image> ());
        }
    }
    /// <summary>
    /// These three slot images have no lazy property; Awake assigns them, so they are set before
    /// Init or any command runs.
    /// </summary>
    private Image imgOther1;
    private Image imgOther2;
    private Image imgOther3;
    protected Image imgBg;
    public Image ImageBg {
        get {
            return imgBg = (imgBg ?? transform.Find ("imgBg").GetComponent<Image> ());
        }
    }
    protected Image imgBgFade;
    public Image ImageBgFade {
        get {
            return imgBgFade = (imgBgFade ?? transform.Find ("imgBgFade").GetComponent<Image> ());
        }
    }
    protected Image imgBgFadeOut;
    public Image ImageBgFadeOut {
        get {
            return imgBgFadeOut = (imgBgFadeOut ?? transform.Find ("imgBgFadeOut").GetComponent<Image> ());
        }
    }

    // 各Textの参照
    protected Text lblSpeaker;
    public Text LabelSpeaker {
        get {
            // Uses the messageBox field instead of the Message property, so it needs Message to
            // have been read earlier to fill that field.
            return lblSpeaker = (lblSpeaker ?? messageBox.transform.Find ("imgPanelBack/lblSpeaker").GetComponent<Text> ());
        }
    }

    // AssetBundle操作用パラメータ
    private string[] bundleNames = null;
    /// <summary>
    /// One asset name per ResIndex slot, filled by ReadStrings. null means the script did not
    /// declare that resource, and StartPreload skips such slots.
    /// </summary>
    private string[] assetNames = new string[(int)ResIndex.Count];
    /// <summary>
    /// Maps a ResIndex value to the bundle path built for it. IsPreload walks its keys to decide
    /// which image or pool receives each loaded sprite.
    /// </summary>
    private Dictionary<int, string> dicBundleNames = new Dictionary<int, string>();

    // バトルイベントか否かをスクリプトから参照したカメラ背景色の明度で判定
    private bool isBgColorDarkest = false;

    // 立ち絵のデフォルト表示フラグ（ADV開始時）
    private bool is1pDefault = true;
    /// <summary>
    /// ShowAnim applies these flags to the five slots. Only slot A starts shown unless the script
    /// has SetNoDefaultA or one of SetDefaultB to SetDefaultE lines.
    /// </summary>
    private bool is2pDefault = false;
    private bool is3pDefault = false;
    private bool is4pDefault = false;
    private bool is5pDefault = false;

    // 次の表示など汎用的に使用するスプライトのプール
    private List<Sprite> spritePool = new List<Sprite> ();

    // コンポーネント参照
    protected Animator anim;
    public Animator Anim {
        get {
            return anim = (anim ?? gameObject.GetComponent<Animator> ());
        }
    }

    // アニメーション再生中かどうか
    public bool IsPlayingAnim {
        get {
            // The integer part of normalizedTime counts completed passes of the layer-0 state, so
            // any value below 1.0 means its first pass is still playing. A looping state reports 1
            // or more after its first pass and counts as finished.
            return Anim.GetCurrentAnimatorStateInfo (0).normalizedTime < 1.0f;
        }
    }
    /// <summary>
    /// Update acts only on LoadScenario and LoadResources. UpdateMessage refuses to advance while
    /// the step is Wait, a load step or PanelShowWait.
    /// </summary>
    protected ShowStep showStep;		// 次に呼ばれるステップ
    public ShowStep CurrentStep {
        get { return showStep; }
    }
    // リソースの読込ステップ
    public ResLoadState loadState;

    // シナリオの言語
    public Lang lang;

    // ADV中のBGM切り替え処理
    private bool isReadBGM = false;
    /// <summary>
    /// Set together with isReadBGM from a BGM line. PlayBGM loads it from Resources and falls back
    /// to the scenario BGM if the clip is not found.
    /// </summary>
    private string readBgmPath;

    /// <summary>
    /// Zero-based index into spritePool. Swap sets it, and SwitchActorImage and
    /// SwitchShowA/SwitchShowB read it later, so it keeps its last value between commands.
    /// </summary>
    private int poolIndex;

    // フェード制御用enum
    private FadeControl fadeControl = FadeControl.None;

    /// <summary>
    /// Set by every method that starts a slot animation that must finish first. ClickAction clears
    /// it once IsPlayingAnim turns false and refuses page turns until then.
    /// </summary>
    private bool isAnimInterrupted = false;
    /// <summary>
    /// True while an AsyncFade coroutine runs; ClickAction returns false for as long as it is set.
    /// </summary>
    private bool isCoroutineInterrupted = false;

    /// <summary>
    /// The latest fade coroutine, kept so the next fade can stop it before starting its own.
    /// </summary>
    private Coroutine coroutine = null;

    #endregion

    #region MonoBehaviour

    void Awake() {
        // The three child objects must exist under this transform; if Find returns null,
        // GetComponent throws here.
        soundManager = Quarotor.Foundation.SingletonMonoBehaviour<SoundManager>.Instance;
        imgOther1 = transform.Find("imgOperatorOther1").GetComponent<Image>();
        imgOther2 = transform.Find("imgOperatorOther2").GetComponent<Image>();
        imgOther3 = transform.Find("imgOperatorOther3").GetComponent<Image>();
    }

    /// <summary>
    /// Polls once per frame. Each load step first starts its bundle load in Ready, then checks for
    /// completion every frame while Loading, and moves on to the next step only when the load has
    /// succeeded.
    /// </summary>
    void Update() {
        // シナリオ読込
        if (showStep == ShowStep.LoadScenario) {
            if (loadState == ResLoadState.Ready) {
                HomeView.ShowLoadCircle();
                DebugEx.Log("シナリオロード開始");
                ImageOperator.gameObject.SetActive(false);
                // The one-argument overload is used, so the bundle path always gets the event_
                // prefix and the _jp suffix whatever lang holds.
                StartPreloadScenario(scenarioName);
                loadState = ResLoadState.Loading;
                // Returning here keeps the Loading check for the new load out of the frame in
                // which that load was started.
                return;
            } else if (loadState == ResLoadState.Loading) {
                if (IsPreloadScenario()) {
                    DebugEx.Log("シナリオロード完了");
                    // IsPreloadScenario has already copied the TextAsset into textDat, so the
                    // loader list is cleared only after that copy.
                    bundleManager.ReleaseLoaderList();
                    textIndex = 0;
                    textList.Clear();
                    // Parsing fills assetNames, so it must finish before the LoadResources step
                    // builds the bundle paths from them.
                    ReadStrings();					//文字列と指令文の取得
                    loadState = ResLoadState.Ready;
                    showStep = ShowStep.LoadResources;		// リソースロード開始
                }
                return;
            }
        }
        // リソース読込処理
        if (showStep == ShowStep.LoadResources) {
            if (loadState == ResLoadState.Ready) {
                DebugEx.Log("ADVリソースロード開始");
                ImageOperator.gameObject.SetActive(false);
                // Bundle paths are built from what ReadStrings stored. A script with no resource
                // lines still goes through a load with an empty list.
                StartPreload();
                loadState = ResLoadState.Loading;
            } else if (loadState == ResLoadState.Loading) {
                if (IsPreload()) {
                    DebugEx.Log("ADVリソースロード完了");
                    bundleManager.ReleaseLoaderList();
                    // Slot A is shown again only when the script named a charaAID bundle;
                    // otherwise it stays hidden until ShowAnim applies is1pDefault.
                    if (assetNames[(int)ResIndex.CharaA] != null)
                        ImageOperator.gameObject.SetActive(true);
                    loadState = ResLoadState.Ready;
                    // Wait stops Update from doing anything more. From here on the scene is driven
                    // by the show animation and by calls from outside.
                    showStep = ShowStep.Wait;

                    HomeView.HideLoadCircle();
                    PlayBGM();
                    // The BGM starts before the show animation; FinishShowAnimation later shows
                    // the first line.
                    ShowAnim();
                }
            }
        }
    }

    #endregion

    #region パブリックメソッド

    /// <summary>
    /// EventBase派生シーンに対し、遷移時および起動時に共通の初期処理を定義する
    /// </summary>
    /// <param name="act"></param>
    /// <param name="scenario"></param>
    public virtual void Init(Action act, string scenario) {
        DebugEx.Log("イベント初期化開始");
        this.scenarioName = scenario;
        this.act = act;

        // Init loads nothing itself. Setting this step is what makes Update start the scenario
        // load on its next frame.
        showStep = ShowStep.LoadScenario;

        // シナリオの実体を得るためのリソースをBundleManagerに取得
        bundleManager = Quarotor.Foundation.SingletonMonoBehaviour<AssetBundlesManager>.Instance;
        // The object must be active for Update to run at all.
        gameObject.SetActive(true);
        // Clears and disables the speaker and message texts so nothing from an earlier scenario
        // shows while loading.
        ResetMsgBoxText();
        ImageOperator.gameObject.SetActive(false);
        ImageOperatorOp.gameObject.SetActive(false);
    }

    /// <summary>
    /// TXTの記述情報を１行ずつ格納し、コマンド解析および文章文字列リストに仕分ける。
    /// </summary>
    protected void ReadStrings() {
        // Splitting on '\n' alone leaves a trailing '\r' on lines from CRLF files; the Trim below
        // removes it before any prefix test.
        string[] lines = textDat.text.Split('\n');
        bool isInSection = false;
        for (int i = 0; i < lines.Length; ++i) {
            DebugEx.Log("line[" + i + "]: " + lines[i]);
            string line = lines[i];
            // The length test runs before Trim, so a whitespace-only line gets past it. After
            // trimming it matches no prefix and adds nothing.
            if (line.Length <= 0) continue;

            // 行の前後の空白文字を除去
            line = line.Trim();
            // シナリオ抽出開始
            int openq = line.IndexOf("\"") + 1;
            // The quoted text runs from just after the first quote to just before the last one.
            // For Text "Hello", openq is 6 and closeq is 11, so str is Hello. With no closing
            // quote, openq is not below closeq and str stays empty.
            int closeq = line.LastIndexOf("\"");
            string str = string.Empty;
            if (openq >= 0 && closeq >= 0 && openq < closeq) {
                str = line.Substring(openq, closeq - openq);
            }
            // Lines before "Section" are ignored, and "Section" itself only opens the block. str
            // is computed before this check, but nothing uses it until isInSection is set.
            if (line.StartsWith("Section")) {
                isInSection = true;
                continue;
            }

            // シナリオ開始
            if (!isInSection) continue;
            // オペレータ名
            if (line.StartsWith("SpeakerOp")) {
                // SpeakerOp is tested before Speaker because every SpeakerOp line also starts with
                // Speaker.
                this.speakerNameOp = str;
            }
            else if (line.StartsWith("Speaker")) {
                // Overwritten by each later Speaker line; only the last value is shown, by
                // FinishShowAnimation.
                this.speakerName = str;
            }
            // シナリオ
            else if (line.StartsWith("Text")) {
                // A Text line counts as a page with no command, so it adds Command.None and its
                // quoted text together.
                AddCommandEx(Command.None, null);
                this.textList.Add(str);
            }
            // シナリオ終了
            else if (line.StartsWith("End")) {
                // Lines after End are not read, even if another Section follows.
                this.lineCount = textList.Count;
                isInSection = false;
                break;
            }
            // コメント
            else if (line.StartsWith("//") || line.StartsWith("#")) {
                // A comment line is skipped only because no earlier prefix test matched it; it
                // adds nothing to either list.
                continue;
            }
            // 各種フラグ初期化
            else if (line.StartsWith("SetNoDefaultA")) {
                // These flags only take effect when ShowAnim runs after loading; they do not
                // change any image while parsing.
                this.is1pDefault = false;
            }
            else if (line.StartsWith("SetDefaultB")) {
                this.is2pDefault = true;
            }
            else if (line.StartsWith("SetDefaultC")) {
                this.is3pDefault = true;
            }
            else if (line.StartsWith("SetDefaultD")) {
                this.is4pDefault = true;
            }
            else if (line.StartsWith("SetDefaultE")) {
                this.is5pDefault = true;
            }
            // 背景（組み込みリソース）
            else if (line.StartsWith("SetLocalBg")) {
                // Loaded at once from Resources while parsing. A bundled background declared with
                // resourceID replaces it later in IsPreload.
                this.ImageBg.sprite = Resources.Load<Sprite>(str);
            }
            // 左立ち絵表示（画面外→左）
            else if (line.StartsWith("ShowA")) {
                // Each command line adds one CommandEx and its quoted text as one page, even when
                // the text is empty, which keeps the two lists the same length.
                AddCommandEx(Command.ShowA, null);
                textList.Add(str);
            }
            // 右立ち絵表示（画面外→右）
            else if (line.StartsWith("ShowB")) {
                AddCommandEx(Command.ShowB, null);
                textList.Add(str);
            }
            // 画面奥立ち絵表示
            else if (line.StartsWith("ShowC")) {
                AddCommandEx(Command.ShowC, null);
                textList.Add(str);
            }
            else if (line.StartsWith("ShowD")) {
                AddCommandEx(Command.ShowD, null);
                textList.Add(str);
            }
            else if (line.StartsWith("ShowERight")) {
                // ShowERight is tested before ShowE because the longer keyword also starts with
                // ShowE.
                AddCommandEx(Command.ShowERight, null);
                textList.Add(str);
            }
            else if (line.StartsWith("ShowE")) {
                AddCommandEx(Command.ShowE, null);
                textList.Add(str);
            }
            // 全立ち絵非表示（フェードなし）
            else if (line.StartsWith("HideAll")) {
                // HideAll is tested before HideA because HideAll also starts with HideA.
                AddCommandEx(Command.HideAll, null);
                textList.Add(str);
            }
            // 左立ち絵非表示
            else if (line.StartsWith("HideA")) {
                AddCommandEx(Command.HideA, null);
                textList.Add(str);
            }
            // 右立ち絵非表示
            else if (line.StartsWith("HideB")) {
                AddCommandEx(Command.HideB, null);
                textList.Add(str);
            }
            // 画面奥立ち絵非表示
            else if (line.StartsWith("HideC")) {
                AddCommandEx(Command.HideC, null);
                textList.Add(str);
            }
            else if (line.StartsWith("HideD")) {
                AddCommandEx(Command.HideD, null);
                textList.Add(str);
            }
            else if (line.StartsWith("HideE")) {
                AddCommandEx(Command.HideE, null);
                textList.Add(str);
            }
            else if (line.StartsWith("HideWithoutA")) {
                AddCommandEx(Command.HideWithoutA, null);
                textList.Add(str);
            }
            else if (line.StartsWith("HideWithoutB")) {
                AddCommandEx(Command.HideWithoutB, null);
                textList.Add(str);
            }
            else if (line.StartsWith("HideWithoutC")) {
                AddCommandEx(Command.HideWithoutC, null);
                textList.Add(str);
            }
            else if (line.StartsWith("HideWithoutD")) {
                AddCommandEx(Command.HideWithoutD, null);
                textList.Add(str);
            }
            else if (line.StartsWith("HideWithoutE")) {
                AddCommandEx(Command.HideWithoutE, null);
                textList.Add(str);
            }
            // 立ち絵差し替え（フェードなし）
            else if (line.StartsWith("Swap")) {
                // Swap takes parenthesised arguments, a slot letter and a one-based pool number,
                // for example Swap(B, 3).
                AddCommandEx(Command.Swap, ReadArgStrings(line));
                textList.Add(str);
            }
            else if (line.StartsWith("SwitchAndShowA")) {
                // The SwitchAndShow forms come before SwitchA and SwitchB because SwitchAndShowA
                // also starts with SwitchA.
                AddCommandEx(Command.SwitchShowA, null);
                textList.Add(str);
            }
            else if (line.StartsWith("SwitchAndShowB")) {
                AddCommandEx(Command.SwitchShowB, null);
                textList.Add(str);
            }
            else if (line.StartsWith("SwitchA")) {
                AddCommandEx(Command.SwitchA, null);
                textList.Add(str);
            }
            else if (line.StartsWith("SwitchB")) {
                AddCommandEx(Command.SwitchB, null);
                textList.Add(str);
            }
            // 表情アニメーションの再生
            else if (line.StartsWith("SetFace")) {
                // SetFace takes a slot letter and a one-based pool number, read by DecodeAction as
                // args[0] and args[1].
                AddCommandEx(Command.SetFace, ReadArgStrings(line));
                textList.Add(str);
            }
            // 立ち絵Reverse
            else if (line.StartsWith("Reverse")) {
                // Every line starting with Reverse becomes ReverseA, whatever letter follows.
                AddCommandEx(Command.ReverseA, null);
                textList.Add(str);
            }
            // 立ち絵バウンド
            else if (line.StartsWith("BounceA")) {
                AddCommandEx(Command.BounceA, null);
                textList.Add(str);
            }
            else if (line.StartsWith("BounceB")) {
                AddCommandEx(Command.BounceB, null);
                textList.Add(str);
            }
            else if (line.StartsWith("BounceC")) {
                AddCommandEx(Command.BounceC, null);
                textList.Add(str);
            }
            else if (line.StartsWith("BounceD")) {
                AddCommandEx(Command.BounceD, null);
                textList.Add(str);
            }
            else if (line.StartsWith("BounceE")) {
                AddCommandEx(Command.BounceE, null);
                textList.Add(str);
            }
            else if (line.StartsWith("BounceWithoutA")) {
                AddCommandEx(Command.BounceWithoutA, null);
                textList.Add(str);
            }
            // 立ち絵フォーカス
            else if (line.StartsWith("FocusA")) {
                AddCommandEx(Command.FocusA, null);
                textList.Add(str);
            }
            else if (line.StartsWith("FocusB")) {
                AddCommandEx(Command.FocusB, null);
                textList.Add(str);
            }
            else if (line.StartsWith("FocusC")) {
                AddCommandEx(Command.FocusC, null);
                textList.Add(str);
            }
            else if (line.StartsWith("FocusD")) {
                AddCommandEx(Command.FocusD, null);
                textList.Add(str);
            }
            else if (line.StartsWith("FocusE")) {
                AddCommandEx(Command.FocusE, null);
                textList.Add(str);
            }
            // 立ち絵踏み出し表示
            else if (line.StartsWith("AcrossA")) {
                AddCommandEx(Command.AcrossA, null);
                textList.Add(str);
            }
            else if (line.StartsWith("AcrossB")) {
                AddCommandEx(Command.AcrossB, null);
                textList.Add(str);
            }
            else if (line.StartsWith("AcrossC")) {
                AddCommandEx(Command.AcrossC, null);
                textList.Add(str);
            }
            else if (line.StartsWith("AcrossD")) {
                AddCommandEx(Command.AcrossD, null);
                textList.Add(str);
            }
            else if (line.StartsWith("AcrossE")) {
                AddCommandEx(Command.AcrossE, null);
                textList.Add(str);
            }
            // 立ち絵飛び込み表示
            else if (line.StartsWith("JumpInA")) {
                AddCommandEx(Command.JumpInA, null);
                textList.Add(str);
            }
            else if (line.StartsWith("JumpInB")) {
                AddCommandEx(Command.JumpInB, null);
                textList.Add(str);
            }
            else if (line.StartsWith("JumpInC")) {
                AddCommandEx(Command.JumpInC, null);
                textList.Add(str);
            }
            else if (line.StartsWith("JumpInD")) {
                AddCommandEx(Command.JumpInD, null);
                textList.Add(str);
            }
            else if (line.StartsWith("JumpInE")) {
                AddCommandEx(Command.JumpInE, null);
                textList.Add(str);
            }
            // 立ち絵有効化
            else if (line.StartsWith("ActiveA")) {
                AddCommandEx(Command.ActiveA, null);
                textList.Add(str);
            }
            else if (line.StartsWith("ActiveB")) {
                AddCommandEx(Command.ActiveB, null);
                textList.Add(str);
            }
            else if (line.StartsWith("ActiveC")) {
                AddCommandEx(Command.ActiveC, null);
                textList.Add(str);
            }
            else if (line.StartsWith("ActiveD")) {
                AddCommandEx(Command.ActiveD, null);
                textList.Add(str);
            }
            else if (line.StartsWith("ActiveE")) {
                AddCommandEx(Command.ActiveE, null);
                textList.Add(str);
            }
            // 立ち絵無効化
            else if (line.StartsWith("DeActiveA")) {
                AddCommandEx(Command.DeActiveA, null);
                textList.Add(str);
            }
            else if (line.StartsWith("DeActiveB")) {
                AddCommandEx(Command.DeActiveB, null);
                textList.Add(str);
            }
            else if (line.StartsWith("DeActiveC")) {
                AddCommandEx(Command.DeActiveC, null);
                textList.Add(str);
            }
            else if (line.StartsWith("DeActiveD")) {
                AddCommandEx(Command.DeActiveD, null);
                textList.Add(str);
            }
            else if (line.StartsWith("DeActiveE")) {
                AddCommandEx(Command.DeActiveE, null);
                textList.Add(str);
            }
            else if (line.StartsWith("DeActiveSp")) {
                AddCommandEx(Command.DeActiveSp, null);
                textList.Add(str);
            }
            else if (line.StartsWith("DeActiveAll")) {
                AddCommandEx(Command.DeActiveAll, null);
                textList.Add(str);
            }
            else if (line.StartsWith("ActiveOthers")) {
                AddCommandEx(Command.ActiveOthers, null);
                textList.Add(str);
            }
            // BGMファイル名
            else if (line.StartsWith("BGM")) {
                // Recorded only; PlayBGM uses it after resource loading. A later BGM line replaces
                // an earlier one.
                this.isReadBGM = true;
                this.readBgmPath = str;
            }
            // 音声再生:再生後解放
            else if (line.StartsWith("VoiceA")) {
                AddCommandEx(Command.VoiceA, null);
                textList.Add(str);
            }
            else if (line.StartsWith("VoiceB")) {
                AddCommandEx(Command.VoiceB, null);
                textList.Add(str);
            }
            else if (line.StartsWith("VoiceC")) {
                AddCommandEx(Command.VoiceC, null);
                textList.Add(str);
            }
            else if (line.StartsWith("VoiceD")) {
                AddCommandEx(Command.VoiceD, null);
                textList.Add(str);
            }
            else if (line.StartsWith("VoiceE")) {
                AddCommandEx(Command.VoiceE, null);
                textList.Add(str);
            }
            // 各種リソースのAssetBundle名
            else if (line.StartsWith("resourceID")) {
                // The resourceID line names the background bundle. It fills the Bg slot, not a
                // separate one.
                assetNames[(int)ResIndex.Bg] = str;
            }
            else if (line.StartsWith("BgColor")) {
                // Only the presence of the line matters; its value is not read. ShowAnim then
                // tints the background black until the first FadeIn fades it up.
                this.isBgColorDarkest = true; // バトルイベントかを判定する都合上背景色が指定されていればバトルと判断してしまう
            }
            else if (line.StartsWith("charaAID")) {
                // Names stored here become bundle paths in StartPreload. The same keyword
                // appearing twice keeps the later name.
                assetNames[(int)ResIndex.CharaA] = str;
            }
            else if (line.StartsWith("charaBID")) {
                assetNames[(int)ResIndex.CharaB] = str;
            }
            else if (line.StartsWith("charaCID")) {
                assetNames[(int)ResIndex.CharaC] = str;
            }
            else if (line.StartsWith("charaDID")) {
                assetNames[(int)ResIndex.CharaD] = str;
            }
            else if (line.StartsWith("charaEID")) {
                assetNames[(int)ResIndex.CharaE] = str;
            }
            // 汎用リソースID
            else if (line.StartsWith("GeneralResource10")) {
                // GeneralResource10 must be tested before GeneralResource1, since the longer name
                // also starts with GeneralResource1.
                assetNames[(int)ResIndex.GeneralResource10] = str;
            }
            else if (line.StartsWith("GeneralResource1")) {
                assetNames[(int)ResIndex.GeneralResource1] = str;
            }
            else if (line.StartsWith("GeneralResource2")) {
                assetNames[(int)ResIndex.GeneralResource2] = str;
            }
            else if (line.StartsWith("GeneralResource3")) {
                assetNames[(int)ResIndex.GeneralResource3] = str;
            }
            else if (line.StartsWith("GeneralResource4")) {
                assetNames[(int)ResIndex.GeneralResource4] = str;
            }
            else if (line.StartsWith("GeneralResource5")) {
                assetNames[(int)ResIndex.GeneralResource5] = str;
            }
            else if (line.StartsWith("GeneralResource6")) {
                assetNames[(int)ResIndex.GeneralResource6] = str;
            }
            else if (line.StartsWith("GeneralResource7")) {
                assetNames[(int)ResIndex.GeneralResource7] = str;
            }
            else if (line.StartsWith("GeneralResource8")) {
                assetNames[(int)ResIndex.GeneralResource8] = str;
            }
            else if (line.StartsWith("GeneralResource9")) {
                assetNames[(int)ResIndex.GeneralResource9] = str;
            }
            // フェードイン
            else if (line.StartsWith("FadeIn")) {
                AddCommandEx(Command.FadeIn, null);
                textList.Add(str);
            }
            else if (line.StartsWith("FadeOut")) {
                AddCommandEx(Command.FadeOut, null);
                textList.Add(str);
            }
            else if (line.StartsWith("FadeWhite")) {
                AddCommandEx(Command.FadeWhite, null);
                textList.Add(str);
            }
            // 背景変更
            else if (line.StartsWith("ChangeBGM")) {
                // ChangeBGM and ChangeBg take one parenthesised argument, a path passed on
                // unchanged as args[0].
                AddCommandEx(Command.ChangeBGM, ReadArgStrings(line));
                textList.Add(str);
            }
            else if (line.StartsWith("ChangeBg")) {
                AddCommandEx(Command.ChangeBg, ReadArgStrings(line));
                textList.Add(str);
            }
            // カメラ振動
            else if (line.StartsWith("ShakeCamera")) {
                AddCommandEx(Command.ShakeCamera, null);
                textList.Add(str);
            }
            // 睡眠用
            else if (line.StartsWith("WakeA")) {
                AddCommandEx(Command.WakeA, null);
                textList.Add(str);
            }
            else if (line.StartsWith("WakeB")) {
                AddCommandEx(Command.WakeB, null);
                textList.Add(str);
            }
            else if (line.StartsWith("WakeC")) {
                AddCommandEx(Command.WakeC, null);
                textList.Add(str);
            }
            else if (line.StartsWith("WakeD")) {
                AddCommandEx(Command.WakeD, null);
                textList.Add(str);
            }
            else if (line.StartsWith("WakeE")) {
                AddCommandEx(Command.WakeE, null);
                textList.Add(str);
            }
        }
    }
    #region リソース事前読込

    // シナリオのテキスト情報要AssetBundle名リストの作成
    private void StartPreloadScenario(string theme) {
        // A theme of abc yields the bundle path /Data/EventScenario/event_abc_jp.
        bundleNames = new string[1];
        // シナリオのターゲットAssetBundleを指定、外部リソースは無し
        bundleNames[0] = "/Data/EventScenario/event_" + theme + "_jp";

        bundleManager.LoadAssetBundles(bundleNames, true);
    }

    // 言語指定つきのプリロード
    private void StartPreloadScenario(string theme, Lang lang) {
        // Unlike the one-argument overload, this path has no event_ prefix, so a theme of abc with
        // Lang.EN gives /Data/EventScenario/abc_en.
        switch (lang) {
        case Lang.JP:
            bundleNames = new string[1];
            bundleNames[0] = "/Data/EventScenario/" + theme + "_jp";
            bundleManager.LoadAssetBundles(bundleNames, true);
            break;
        case Lang.EN:
            bundleNames = new string[1];
            bundleNames[0] = "/Data/EventScenario/" + theme + "_en";
            bundleManager.LoadAssetBundles(bundleNames, true);
            break;
        }
    }

    // シナリオテキストの読込終了チェック
    private bool IsPreloadScenario() {
        // Every state other than Success returns false, and Update calls this again on the next
        // frame.
        ABDef.LoadState status = bundleManager.UpdateLoadState();
        if (status == ABDef.LoadState.Success) {
            // Takes the first TextAsset in the bundle loaded under bundleNames[0]; this replaces
            // any TextAsset assigned in the inspector.
            textDat = bundleManager.LoaderList[bundleNames[0]].GetBundleAssets<TextAsset>()[0];
            return true;
        }

        return false;
    }

    // 総合イベントで使用するリソース（ほぼ立ち絵）を取得するAssetBundle名リストの作成
    private void StartPreload() {
        // Only the background path uses the market directory and platform suffix; character and
        // general paths are built without them.
        string marketDir = WWWDef.ToMarketDir(WWWDef.MarketType.GooglePlay);

        if (assetNames[(int)ResIndex.Bg] != null) {
            // A resourceID of x gives /Images/Event/ followed by the GooglePlay market directory,
            // then bg/x and the suffix from GetPFSuffix.
            dicBundleNames.Add((int)ResIndex.Bg, "/Images/Event/" + marketDir + "bg/" + assetNames[(int)ResIndex.Bg] + GetPFSuffix(WWWDef.MarketType.GooglePlay));
        }
        if (assetNames[(int)ResIndex.CharaA] != null) {
            dicBundleNames.Add((int)ResIndex.CharaA, "/Images/Character/Stand/" + assetNames[(int)ResIndex.CharaA]);
        }
        if (assetNames[(int)ResIndex.CharaB] != null) {
            dicBundleNames.Add((int)ResIndex.CharaB, "/Images/Character/Stand/" + assetNames[(int)ResIndex.CharaB]);
        }
        if (assetNames[(int)ResIndex.CharaC] != null) {
            dicBundleNames.Add((int)ResIndex.CharaC, "/Images/Character/Stand/" + assetNames[(int)ResIndex.CharaC]);
        }
        if (assetNames[(int)ResIndex.CharaD] != null) {
            dicBundleNames.Add((int)ResIndex.CharaD, "/Images/Character/Stand/" + assetNames[(int)ResIndex.CharaD]);
        }
        if (assetNames[(int)ResIndex.CharaE] != null) {
            dicBundleNames.Add((int)ResIndex.CharaE, "/Images/Character/Stand/" + assetNames[(int)ResIndex.CharaE]);
        }
        // Walks indexes 6 to 15, the ten general slots, and loads each declared one from the same
        // Stand folder as the characters.
        for (int i = (int)ResIndex.GeneralResource1; i <= (int)ResIndex.GeneralResource10; ++i) {
            if (assetNames[i] != null) {
                dicBundleNames.Add(i, "/Images/Character/Stand/" + assetNames[i]);
            }
        }

        foreach (string item in dicBundleNames.Values) {
            DebugEx.Log(GetType() + ": AB StartPreload(): " + item);
        }

        // Every declared resource is requested in one batch, so IsPreload succeeds only when the
        // whole batch has loaded.
        bundleManager.LoadAssetBundles(dicBundleNames.Values.ToArray(), true);

    }

    // すべての必要リソース読込終了チェック
    private bool IsPreload() {
        ABDef.LoadState status = bundleManager.UpdateLoadState();
        if (status == ABDef.LoadState.Success) {
            // For each requested slot, it takes the first Sprite from that slot's loaded bundle;
            // the background and the five characters go straight onto their images.
            foreach (int resType in dicBundleNames.Keys) {
                switch (resType) {
                case (int)ResIndex.Bg:
                    ImageBg.sprite = bundleManager.LoaderList[dicBundleNames[(int)ResIndex.Bg]].GetBundleAssets<Sprite>()[0];
                    break;
                case (int)ResIndex.CharaA:
                    ImageOperator.sprite = bundleManager.LoaderList[dicBundleNames[(int)ResIndex.CharaA]].GetBundleAssets<Sprite>()[0];
                    break;
                case (int)ResIndex.CharaB:
                    ImageOperatorOp.sprite = bundleManager.LoaderList[dicBundleNames[(int)ResIndex.CharaB]].GetBundleAssets<Sprite>()[0];
                    break;
                case (int)ResIndex.CharaC:
                    imgOther1.sprite = bundleManager.LoaderList[dicBundleNames[(int)ResIndex.CharaC]].GetBundleAssets<Sprite>()[0];
                    break;
                case (int)ResIndex.CharaD:
                    imgOther2.sprite = bundleManager.LoaderList[dicBundleNames[(int)ResIndex.CharaD]].GetBundleAssets<Sprite>()[0];
                    break;
                case (int)ResIndex.CharaE:
                    imgOther3.sprite = bundleManager.LoaderList[dicBundleNames[(int)ResIndex.CharaE]].GetBundleAssets<Sprite>()[0];
                    break;
                case (int)ResIndex.GeneralResource1:
                case (int)ResIndex.GeneralResource2:
                case (int)ResIndex.GeneralResource3:
                case (int)ResIndex.GeneralResource4:
                case (int)ResIndex.GeneralResource5:
                case (int)ResIndex.GeneralResource6:
                case (int)ResIndex.GeneralResource7:
                case (int)ResIndex.GeneralResource8:
                case (int)ResIndex.GeneralResource9:
                case (int)ResIndex.GeneralResource10:
                    // General sprites are added to the pool in key enumeration order. Pool
                    // positions used by Swap, SetFace and Transaction therefore depend on which
                    // general slots were declared.
                    spritePool.Add(bundleManager.LoaderList[dicBundleNames[resType]].GetBundleAssets<Sprite>()[0]);
                    break;
                }
            }
            return true;
        }
        return false;
    }

    #endregion
    /// <summary>
    /// イベント中に発生する命令文に代表される行為を抽出してメソッドを呼び出す
    /// </summary>
    public void DecodeAction() {
        // Reads the command at textIndex, so the caller must keep textIndex below
        // commandList.Count.
        DebugEx.Log("参照コマンド[" + textIndex + "]: " + commandList[textIndex].type);
        // Any playing voice is stopped first, so a VoiceA to VoiceE command starts its clip fresh
        // and any other command silences the previous one.
        soundManager.StopVoice();
        var type = commandList[textIndex].type;
        var args = commandList[textIndex].arg;
        switch (type) {
        case Command.ShowA:
            ShowActor(CharaPos.Left);
            break;
        case Command.ShowB:
            ShowActor(CharaPos.Right);
            break;
        case Command.ShowC:
            ShowActor(CharaPos.Other1);
            break;
        case Command.ShowD:
            ShowActor(CharaPos.Other2);
            break;
        case Command.ShowE:
            ShowActor(CharaPos.Other3);
            break;
        case Command.ShowERight:
            ShowActor(CharaPos.Other3, true);
            break;
        case Command.WakeA:
            WakeActor(CharaPos.Left);
            break;
        case Command.WakeB:
            WakeActor(CharaPos.Right);
            break;
        case Command.WakeC:
            WakeActor(CharaPos.Other1);
            break;
        case Command.WakeD:
            WakeActor(CharaPos.Other2);
            break;
        case Command.WakeE:
            WakeActor(CharaPos.Other3);
            break;
            
        case Command.HideA:
            HideActor(CharaPos.Left);
            break;
        case Command.HideB:
            HideActor(CharaPos.Right);
            break;
        case Command.HideC:
            HideActor(CharaPos.Other1);
            break;
        case Command.HideD:
            HideActor(CharaPos.Other2);
            break;
        case Command.HideE:
            HideActor(CharaPos.Other3);
            break;
        case Command.HideAll:
            HideActor(CharaPos.ALL);
            break;
        case Command.HideWithoutA:
            HideWithout(CharaPos.Left);
            break;
        case Command.HideWithoutB:
            HideWithout(CharaPos.Right);
            break;
        case Command.HideWithoutC:
            HideWithout(CharaPos.Other1);
            break;
        case Command.HideWithoutD:
            HideWithout(CharaPos.Other2);
            break;
        case Command.HideWithoutE:
            HideWithout(CharaPos.Other3);
            break;
        case Command.SwitchA: HideShowActor(CharaPos.Left); break;
        case Command.SwitchB: HideShowActor(CharaPos.Right); break;
        // Uses the pool index left by the latest Swap, or 0 if no Swap has run yet.
        case Command.SwitchShowA: SwitchAndShowActor(CharaPos.Left, spritePool[poolIndex]); break;
        case Command.SwitchShowB: SwitchAndShowActor(CharaPos.Right, spritePool[poolIndex]); break;
        case Command.Swap:
            // Swap(B, 3) selects the Right slot and poolIndex 2. HideShowActor plays its
            // hide-and-show animation, and SwitchActorImage later applies spritePool[2]. An
            // unknown letter logs an error and keeps the Left slot.
            CharaPos swapPos = CharaPos.Left;
            switch (args[0]) {
            case "A": swapPos = CharaPos.Left; break;
            case "B": swapPos = CharaPos.Right; break;
            case "C": swapPos = CharaPos.Other1; break;
            case "D": swapPos = CharaPos.Other2; break;
            case "E": swapPos = CharaPos.Other3; break;
            default: DebugEx.LogError("Undefined Argument"); break;
            }
            // int.Parse throws on a non-numeric second argument, and a missing second argument
            // makes args[1] throw.
            poolIndex = int.Parse(args[1]) - 1;
            HideShowActor(swapPos);
            SetFocus(swapPos);
            break;
        case Command.SetFace:
            // SetFace(C, 2) selects Other1 and applies spritePool[1] at once; an unknown letter
            // leaves the slot at Left.
            CharaPos facePos = CharaPos.Left;
            if (args[0] == "A") facePos = CharaPos.Left;
            if (args[0] == "B") facePos = CharaPos.Right;
            if (args[0] == "C") facePos = CharaPos.Other1;
            if (args[0] == "D") facePos = CharaPos.Other2;
            if (args[0] == "E") facePos = CharaPos.Other3;
            // The script number is one-based, so 1 means spritePool[0].
            int index = int.Parse(args[1]);
            SetFace(facePos, spritePool[index - 1]);
            SetFocus(facePos);
            break;
        case Command.BounceA: Bounce(CharaPos.Left); break;
        case Command.BounceB: Bounce(CharaPos.Right); break;
        case Command.BounceC: Bounce(CharaPos.Other1); break;
        case Command.BounceD: Bounce(CharaPos.Other2); break;
        case Command.BounceE: Bounce(CharaPos.Other3); break;
        // Passes the WithoutA group value; Bounce treats it as "everyone but slot A".
        case Command.BounceWithoutA: Bounce(CharaPos.WithoutA); break;

        case Command.ReverseA: Reverse(CharaPos.Left); break;
        case Command.ReverseB: Reverse(CharaPos.Right); break;
        case Command.ActiveA: Active(CharaPos.Left); break;
        case Command.ActiveB: Active(CharaPos.Right); break;
        case Command.ActiveC: Active(CharaPos.Other1); break;
        case Command.ActiveD: Active(CharaPos.Other2); break;
        case Command.ActiveE: Active(CharaPos.Other3); break;
        case Command.DeActiveA: DeActive(CharaPos.Left); break;
        case Command.DeActiveB: DeActive(CharaPos.Right); break;
        case Command.DeActiveC: DeActive(CharaPos.Other1); break;
        case Command.DeActiveD: DeActive(CharaPos.Other2); break;
        case Command.DeActiveE: DeActive(CharaPos.Other3); break;
        case Command.DeActiveSp: DeActiveSp(); break;
        case Command.DeActiveAll: DeActiveAll(); break;
        case Command.ActiveOthers: ActiveOthers(); break;
        case Command.VoiceA: Voice(CharaPos.Left); break;
        case Command.VoiceB: Voice(CharaPos.Right); break;
        case Command.VoiceC: Voice(CharaPos.Other1); break;
        case Command.VoiceD: Voice(CharaPos.Other2); break;
        case Command.VoiceE: Voice(CharaPos.Other3); break;
        case Command.AcrossA: Across(CharaPos.Left); break;
        case Command.AcrossB: Across(CharaPos.Right); break;
        case Command.AcrossC: Across(CharaPos.Other1); break;
        case Command.AcrossD: Across(CharaPos.Other2); break;
        case Command.AcrossE: Across(CharaPos.Other3); break;
        case Command.JumpInA: JumpIn(CharaPos.Left); break;
        case Command.JumpInB: JumpIn(CharaPos.Right); break;
        case Command.JumpInC: JumpIn(CharaPos.Other1); break;
        case Command.JumpInD: JumpIn(CharaPos.Other2); break;
        case Command.JumpInE: JumpIn(CharaPos.Other3); break;
        case Command.FadeIn: FadeIn(); break;
        case Command.FadeOut: FadeOut(); break;
        case Command.FadeWhite: FadeWhite(); break;
        // Both read args[0], so these lines need their parenthesised argument.
        case Command.ChangeBg: ChangeBg(args[0]); break;
        case Command.ChangeBGM: ChangeBgm(args[0]); break;
        case Command.FocusA: SetFocus(CharaPos.Left); break;
        case Command.FocusB: SetFocus(CharaPos.Right); break;
        case Command.FocusC: SetFocus(CharaPos.Other1); break;
        case Command.FocusD: SetFocus(CharaPos.Other2); break;
        case Command.FocusE: SetFocus(CharaPos.Other3); break;
        // The argument string selects one of the fixed cases in Transaction; an unmatched string
        // does nothing there.
        case Command.Transaction: Transaction(args[0]); break;
        case Command.ShakeCamera: ShakeCamera(); break;
        }
    }


    /// <summary>
    /// ページ更新アクションがあった時に呼ばれ、次ページの表示が無ければ表示終了を知らせる
    /// ！現在未使用
    /// </summary>
    /// <returns>True: メッセージオブジェクトに文字列送信を行う場合</returns>
    public virtual bool UpdateMessage() {
        // Returns false while loading or waiting for the show animation, so the message box is not
        // asked to advance during those steps.
        if (showStep == ShowStep.Wait
        || showStep == ShowStep.LoadResources
        || showStep == ShowStep.LoadScenario
        || showStep == ShowStep.PanelShowWait)
            return false;
        return Message.UpdateMessage();
    }
    /// <summary>
    /// ページ更新アクションがあった時に呼ばれ、次ページを表示する。
    /// </summary>
    public virtual bool ClickAction() {
        // A slot animation started by DecodeAction holds the page until layer 0 finishes its first
        // pass. The flag is cleared on the first click after that.
        if (isAnimInterrupted) {
            if (!IsPlayingAnim) {
                isAnimInterrupted = false;
            } else {
                return false;
            }
        }

        // While a fade coroutine is running, clicks are ignored.
        if (isCoroutineInterrupted) {
            return false;
        }

        // Before the page turns, the renderers that the current command hides are switched off, so
        // those images end up hidden whatever state the hide animation left them in.
        switch (commandList[textIndex].type) {
        case Command.HideA: imgOperator.enabled = false; break;
        case Command.HideB: imgOperatorOp.enabled = false; break;
        case Command.HideC: imgOther1.enabled = false; break;
        case Command.HideD: imgOther2.enabled = false; break;
        case Command.HideWithoutA:
            imgOperatorOp.enabled = false;
            imgOther1.enabled = false;
            imgOther2.enabled = false;
            imgOther3.enabled = false;
            break;
        case Command.HideWithoutB:
            imgOperator.enabled = false;
            imgOther1.enabled = false;
            imgOther2.enabled = false;
            imgOther3.enabled = false;
            break;
        case Command.Transaction:
            // This case does the same renderer work as HideWithoutA, matching the HideWithout call
            // that Transaction makes for this argument.
            if (commandList[textIndex].arg[0] == "E1_HIDE_OTHERS") {
                imgOperatorOp.enabled = false;
                imgOther1.enabled = false;
                imgOther2.enabled = false;
                imgOther3.enabled = false;
            }
            break;
        }

        // Whether the page really advances is decided by the message box; this method only runs
        // the checks above it.
        return Message.ActionNext();
    }
    /// <summary>
    /// ClickActionの返答がtrueなら呼ばれる。
    /// メッセージ送り時である。
    /// </summary>
    public virtual void ShowNext() {
        // The index moves first; going past the last entry sets EndLine and shows no more text.
        textIndex++;
        if (textIndex < textList.Count) {
            Message.ShowMessage(textList[textIndex]);
            showStep = ShowStep.TextMessage;
        } else {
            showStep = ShowStep.EndLine;
        }
    }
    /// <summary>
    /// String返答処理でこれ以上送る話が無い時trueを返す
    /// </summary>
    /// <returns>送る話が無い->true</returns>
    public virtual bool IsLastLine() {
        // With 5 lines this returns true at index 4. With an empty list, Count - 1 is -1, so it
        // returns true at every index.
        return (textIndex >= textList.Count - 1);
    }
    /// <summary>
    /// シナリオ開始時の演出だが何かの限定イベントでは発動する
    /// </summary>
    public virtual void ShowAnim() {
        // Resets which backgrounds and slots are visible before the opening animation starts; the
        // first line is shown later by FinishShowAnimation.
        DebugEx.Log("表示アニメーション（表示初期化）");
        ImageBg.gameObject.SetActive(true);
        ImageBgFade.gameObject.SetActive(true);
        // A script with a BgColor line starts on a black background, which the first FadeIn brings
        // back to full colour.
        if (isBgColorDarkest) {
            ImageBg.color = Color.black;
        }
        ImageOperator.gameObject.SetActive(is1pDefault);
        ImageOperatorOp.gameObject.SetActive(is2pDefault);
        imgOther1.gameObject.SetActive(is3pDefault);
        imgOther2.gameObject.SetActive(is4pDefault);
        imgOther3.gameObject.SetActive(is5pDefault);
        // isSpAction starts false and nothing in this class sets it, so the plain show state plays
        // unless a subclass changes the flag.
        if (isSpAction) Anim.Play("SPEventAdvShow");
        else Anim.Play("EventAdvShow");
    }
    /// <summary>
    /// シナリオ終了時の演出だが何かのイベントの中途では発動する
    /// </summary>
    public virtual void HideAnim() {
        DebugEx.Log("非表示アニメーション");

        // The FadeIn and None cases share the default's plain hide animation.
        switch (fadeControl) {
        case FadeControl.FadeOut:
            Anim.Play("EventAdvFadeHide");
            break;
        case FadeControl.None:
        case FadeControl.FadeIn:
            Anim.Play("EventAdvHide");
            break;
        default:
            Anim.Play("EventAdvHide");
            break;
        }
    }
    /// <summary>
    /// ShowAnimのEventが最後に呼ばれ、描画エリアが確定する
    /// </summary>
    public void FinishShowAnimation() {
        DebugEx.Log("表示終了アニメーション");
        // The texts hidden by ResetMsgBoxText are enabled again here, just before the first line
        // is written.
        this.Message.LabelSpeaker.enabled = true;
        this.Message.MessageText.enabled = true;
        // 話者名を表示
        this.Message.LabelSpeaker.text = this.speakerName;
        this.Message.ShowMessage(textList[textIndex]);

        // Logs both list counts and reports a mismatch as an error, but display goes on either
        // way.
        DebugEx.Log("コマンド整合性チェック：(? テキスト数: " + this.textList.Count + " == コマンド数: " + this.commandList.Count + ")");
        if (this.textList.Count != this.commandList.Count) {
            DebugEx.LogError("コマンドリスト生成エラー");
        }

        // Only the first line's command runs here. Commands for later indexes run through the
        // public DecodeAction.
        if (textIndex == 0) {
            this.DecodeAction();
        }

        // Once the step is TextMessage, UpdateMessage lets the message box advance.
        showStep = ShowStep.TextMessage;
    }
    /// <summary>
    /// HideAnimのEventが最後に呼ばれ、遷移する
    /// </summary>
    public virtual void FinishHideAnimation() {
        DebugEx.Log("非表示終了アニメーション");
        // Clears the texts before deactivating, so a reused message box would start empty.
        ResetMsgBoxText();
        gameObject.SetActive(false);
        // Home view is told with the Action given to Init. The object is destroyed right after, so
        // a new scene needs a fresh instance and a new Init.
        HomeView.SwitchAdvToEventMain(act);
        Destroy(gameObject); // ADVが終了、再ロードが必要なので破棄します
    }


    // メッセージを初期化
    protected virtual void ResetMsgBoxText() {
        // Both texts are emptied and disabled; FinishShowAnimation enables them again for the next
        // scenario.
        Message.LabelSpeaker.text = string.Empty;
        Message.MessageText.text = string.Empty;
        Message.LabelSpeaker.enabled = false;
        Message.MessageText.enabled = false;
    }

    // 括弧内の引数をカンマで分割
    private string[] ReadArgStrings(string line) {
        DebugEx.Log("line:" + line);
        // For Swap(B, 3) "text" the part after the first '(' is B, 3) "text". Cutting at ')'
        // leaves B, 3, and splitting gives B and 3. A line with no '(' makes the [1] index throw.
        string str = line.Split('(')[1];
        str = str.Split(')')[0];
        str = str.Trim();
        string[] args = str.Split(',');
        for (int i = 0; i < args.Length; ++i) {
            args[i] = args[i].Trim();
        }
        return args;
    }

    // 命令文リストに追加
    private void AddCommandEx(Command type_, string[] args_ = null) {
        // Each call appends exactly one entry. Every ReadStrings branch that calls it also appends
        // one text, which keeps the lists aligned.
        CommandEx ex;
        ex.type = type_;
        ex.arg = args_;
        commandList.Add(ex);
    }

    #endregion
    #region 未使用メソッド

    // ！現在未使用：立ち絵の登場位置を決定して移動を開始させる
    private void StartActorMove() {
        // Moves slot A to the anchored origin over one second.
        DebugEx.Log("移動処理開始");
        StartCoroutine(WaitForMove(CharaPos.Left, Vector2.zero, 1.0f));
    }

    // ！現在未使用：立ち絵を対象に移動メソッドを使う
    // オブジェクトを、コルーチン中の補完で指定位置に移動させる
    private IEnumerator WaitForMove(CharaPos target, Vector2 dest, float seconds) {
        // Goes through GetActor, so the Other3 position gets the same Image as Left.
        Image targetActor = GetActor(target);
        Vector2 startPos = targetActor.rectTransform.anchoredPosition;
        Vector2 endPos = dest;
        float timer = 0.0f;
        float normalizedTime = timer / seconds;

        while (normalizedTime < 1.0f) {
            timer += Time.deltaTime;
            normalizedTime = timer / seconds;
            // Vector2.Lerp clamps t to 1, so an overshoot on the last frame cannot move past the
            // target, and the line after the loop snaps to it exactly.
            targetActor.rectTransform.anchoredPosition = Vector2.Lerp(startPos, endPos, normalizedTime);
            yield return null;
        }

        targetActor.rectTransform.anchoredPosition = endPos;
    }

    // ！現在未使用：ばね表現で立ち絵揺れる汎用メソッド
    // 対象の立ち絵を、コルーチン中の補完でバネ表現する
    private IEnumerator WaitForMove(GameObject obj, Vector2 dest, float seconds) {
        // Assigning a Vector2 to localPosition sets z to 0, so this overload also moves the object
        // to z = 0.
        Vector2 startPos = obj.transform.localPosition;
        Vector2 endPos = dest;
        float timer = 0.0f;
        float normalizedTime = timer / seconds;

        while (normalizedTime < 1.0f) {
            timer += Time.deltaTime;
            normalizedTime = timer / seconds;
            obj.transform.localPosition = Vector2.Lerp(startPos, endPos, normalizedTime);
            yield return null;
        }

        obj.transform.localPosition = endPos;
    }

    // ！現在未使用：ばね表現で立ち絵跳ねる
    // 対象の立ち絵を、コルーチン中の補完でバネ表現する
    private IEnumerator WaitForBounce(CharaPos target, float seconds) {
        DebugEx.Log("Called WaitForBounce");
        Image targetActor = GetActor(target);
        Vector2 startPos = targetActor.rectTransform.anchoredPosition;
        float t = 0.0f;
        float normalizedTime = t / seconds;

        while (normalizedTime < 1.0f) {
            t += Time.deltaTime;
            normalizedTime = t / seconds;
            // y = -(40t - sqrt 20)^2 + 20 starts at 0, peaks at 20 around t = 0.11 s and is back
            // to 0 around t = 0.22 s, then goes negative. The value is an absolute y, not an
            // offset from startPos.y.
            float y = -(40 * t - Mathf.Sqrt(20)) * (40 * t - Mathf.Sqrt(20)) + 20;
            DebugEx.Log("y = " + y);
            targetActor.rectTransform.anchoredPosition = new Vector2(startPos.x, y);
            yield return null;
        }
        targetActor.rectTransform.anchoredPosition = startPos;
    }

    // 立ち絵位置に対応するImageを取得する
    private Image GetActor(CharaPos charaID) {
        // Only Left, Right, Other1 and Other2 have their own case; every other value, Other3
        // included, yields imgOperator.
        switch (charaID) {
        case CharaPos.Left:
            return imgOperator;
        case CharaPos.Right:
            return imgOperatorOp;
        case CharaPos.Other1:
            return imgOther1;
        case CharaPos.Other2:
            return imgOther2;
        default:
            return imgOperator;
        }
    }
    #endregion
    #region 外部から派遣されるメソッド
    #region 表示・非表示・再表示

    // 左右立ち絵を表示：表示位置の一番前に置き、アルファを0から上げていく
    private void ShowActor(CharaPos charaID, bool isInverse = false) {
        // Setting the flag makes ClickAction wait for the show animation. SetFocus first brings
        // the slot to the front and tints the others grey.
        isAnimInterrupted = true;
        SetFocus(charaID);
        // The normal path enables both the Image and its GameObject before playing the state, so
        // the animation works even on a slot hidden by DeActive.
        if (!isInverse) {
            switch (charaID) {
            case CharaPos.Left:
                imgOperator.enabled = true;
                imgOperator.gameObject.SetActive(true);
                Anim.Play("EventAdvShowA");
                break;
            case CharaPos.Right:
                imgOperatorOp.enabled = true;
                imgOperatorOp.gameObject.SetActive(true);
                Anim.Play("EventAdvShowB");
                break;
            case CharaPos.Other1:
                imgOther1.enabled = true;
                imgOther1.gameObject.SetActive(true);
                Anim.Play("EventAdvShowC");
                break;
            case CharaPos.Other2:
                imgOther2.enabled = true;
                imgOther2.gameObject.SetActive(true);
                Anim.Play("EventAdvShowD");
                break;
            case CharaPos.Other3:
                imgOther3.enabled = true;
                imgOther3.gameObject.SetActive(true);
                Anim.Play("EventAdvShowE");
                break;
            }
        } else {
            switch (charaID) {
            case CharaPos.Other3: // このシチュエーションでは画面奥立ち絵が右から登場する
                imgOther3.enabled = true;
                imgOther3.gameObject.SetActive(true);
                Anim.Play("EventAdvShowERight");
                break;
            }
        }
    }

    // 眠っている立ち絵を起こして表示する
    private void WakeActor(CharaPos charaID) {
        // Wake commands follow the same steps as ShowActor, but each slot has its own Wake state
        // and there is no mirrored variant.
        isAnimInterrupted = true;
        SetFocus(charaID);
        switch (charaID) {
        case CharaPos.Left:
            imgOperator.enabled = true;
            imgOperator.gameObject.SetActive(true);
            Anim.Play("WakeA");
            break;
        case CharaPos.Right:
            imgOperatorOp.enabled = true;
            imgOperatorOp.gameObject.SetActive(true);
            Anim.Play("WakeB");
            break;
        case CharaPos.Other1:
            imgOther1.enabled = true;
            imgOther1.gameObject.SetActive(true);
            Anim.Play("WakeC");
            break;
        case CharaPos.Other2:
            imgOther2.enabled = true;
            imgOther2.gameObject.SetActive(true);
            Anim.Play("WakeD");
            break;
        case CharaPos.Other3:
            imgOther3.enabled = true;
            imgOther3.gameObject.SetActive(true);
            Anim.Play("WakeE");
            break;
        }
    }

    // 指定した立ち絵を非表示
    private void HideActor(CharaPos charaID) {
        // The slot's object is activated first so the hide animation has a visible image to
        // animate; the renderer is switched off later by ClickAction or HideActorEvent.
        isAnimInterrupted = true;
        SetFocus(charaID);
        switch (charaID) {
        case CharaPos.Left:
            imgOperator.gameObject.SetActive(true);
            Anim.Play("EventAdvHideA");
            break;
        case CharaPos.Right:
            imgOperatorOp.gameObject.SetActive(true);
            Anim.Play("EventAdvHideB");
            break;
        case CharaPos.Other1:
            imgOther1.gameObject.SetActive(true);
            Anim.Play("EventAdvHideC");
            break;
        case CharaPos.Other2:
            imgOther2.gameObject.SetActive(true);
            Anim.Play("EventAdvHideD");
            break;
        case CharaPos.Other3:
            imgOther3.gameObject.SetActive(true);
            Anim.Play("EventAdvHideE");
            break;
        case CharaPos.ALL:
            // For ALL, SetFocus above matched no case and no object is activated; only the
            // hide-all animation state plays.
            Anim.Play("EventAdvHideAll");
            break;
        }
    }

    // 指定された立ち絵以外を非表示
    private void HideWithout(CharaPos charaID) {
        // Only the animation is started here; ClickAction switches off the renderers for
        // HideWithoutA and HideWithoutB when the page turns.
        isAnimInterrupted = true;
        SetFocus(charaID);
        switch (charaID) {
        case CharaPos.Left:
            Anim.Play("EventAdvHideWithoutA");
            break;
        case CharaPos.Right:
            Anim.Play("EventAdvHideWithoutB");
            break;
        case CharaPos.Other1:
            Anim.Play("EventAdvHideWithoutC");
            break;
        case CharaPos.Other2:
            Anim.Play("EventAdvHideWithoutD");
            break;
        case CharaPos.Other3:
            Anim.Play("EventAdvHideWithoutE");
            break;
        }
    }

    // すべての立ち絵を即座に非表示
    private void HideAll() {
        // Hides every slot at once with no animation, unlike HideActor(ALL), which plays an
        // animator state.
        ImageOperator.gameObject.SetActive(false);
        ImageOperatorOp.gameObject.SetActive(false);
        imgOther1.gameObject.SetActive(false);
        imgOther2.gameObject.SetActive(false);
        imgOther3.gameObject.SetActive(false);

        ImageOperator.enabled = false;
        ImageOperatorOp.enabled = false;
        imgOther1.enabled = false;
        imgOther2.enabled = false;
        imgOther3.enabled = false;
    }

    // 次の描画対象の立ち絵を、消えるタイミングと現在参照している立ち絵を同期している場合、
    // 立ち絵消滅中に非描画になる現象を回避する。
    public void HideActorEvent(CharaPos charaID) {
        // Turns off renderers without deactivating objects. Of the group values, only WithoutA and
        // WithoutB have a case.
        switch (charaID) {
        case CharaPos.Left:
            imgOperator.enabled = false;
            break;
        case CharaPos.Right:
            imgOperatorOp.enabled = false;
            break;
        case CharaPos.Other1:
            imgOther1.enabled = false;
            break;
        case CharaPos.Other2:
            imgOther2.enabled = false;
            break;
        case CharaPos.Other3:
            imgOther3.enabled = false;
            break;
        case CharaPos.WithoutA:
            imgOperatorOp.enabled = false;
            imgOther1.enabled = false;
            imgOther2.enabled = false;
            imgOther3.enabled = false;
            break;
        case CharaPos.WithoutB:
            imgOperator.enabled = false;
            imgOther1.enabled = false;
            imgOther2.enabled = false;
            imgOther3.enabled = false;
            break;
        }
    }

    #endregion
    #region 表情変更

    // 指定した立ち絵に対し表情を変更する（非表示対象に変更可能）
    private void SetFace(CharaPos charaID, Sprite sprite) {
        // Changes only the sprite and leaves visibility alone, so a hidden slot can be given its
        // next face in advance.
        switch (charaID) {
        case CharaPos.Left:
            imgOperator.sprite = sprite;
            break;
        case CharaPos.Right:
            imgOperatorOp.sprite = sprite;
            break;
        case CharaPos.Other1:
            imgOther1.sprite = sprite;
            break;
        case CharaPos.Other2:
            imgOther2.sprite = sprite;
            break;
        case CharaPos.Other3:
            imgOther3.sprite = sprite;
            break;
        }
    }

    // 指定した立ち絵を表示した際に、スプライトを指定のものに変更する
    private void SwitchAndShowActor(CharaPos charaID, Sprite sprite) {
        // ShowActor starts the show animation and sets the flag; the sprite is then replaced in
        // the same frame. Other3 hits the default case and keeps its sprite.
        isAnimInterrupted = true;
        ShowActor(charaID, false);
        switch (charaID) {
        case CharaPos.Left:
            imgOperator.sprite = sprite;
            break;
        case CharaPos.Right:
            imgOperatorOp.sprite = sprite;
            break;
        case CharaPos.Other1:
            imgOther1.sprite = sprite;
            break;
        case CharaPos.Other2:
            imgOther2.sprite = sprite;
            break;
        default:
            break;
        }
    }

    // 待機中つまり表示アニメーション中の立ち絵にスプライトを変更する
    public void SwitchActorImage(CharaPos charaID) {
        // Public and taking its sprite from poolIndex, so the sprite set by the latest Swap can be
        // applied mid-animation.
        DebugEx.Log("SwitchActorImage(" + charaID + ")");
        switch (charaID) {
        case CharaPos.Left:
            imgOperator.sprite = spritePool[poolIndex];
            break;
        case CharaPos.Right:
            imgOperatorOp.sprite = spritePool[poolIndex];
            break;
        case CharaPos.Other1:
            imgOther1.sprite = spritePool[poolIndex];
            break;
        case CharaPos.Other2:
            imgOther2.sprite = spritePool[poolIndex];
            break;
        case CharaPos.Other3:
            imgOther3.sprite = spritePool[poolIndex];
            break;
        }
    }
    #endregion
    #region 退場・登場演出

    // 取得した立ち絵が一度アニメーションで消え、再度現れる演出
    // 必ずスプライトを変更する前に使うメソッドである
    private void HideShowActor(CharaPos charaID) {
        // Plays only the hide-and-show state; the sprite is changed by SwitchActorImage using
        // poolIndex, which Swap sets before calling this.
        DebugEx.Log("HideShowActor(" + charaID + ") Called");
        isAnimInterrupted = true;
        switch (charaID) {
        case CharaPos.Left:
            Anim.Play("EventAdvHideShowA");
            break;
        case CharaPos.Right:
            Anim.Play("EventAdvHideShowB");
            break;
        case CharaPos.Other1:
            Anim.Play("EventAdvHideShowC");
            break;
        case CharaPos.Other2:
            Anim.Play("EventAdvHideShowD");
            break;
        case CharaPos.Other3:
            Anim.Play("EventAdvHideShowE");
            break;
        }
    }
    // ばね表現で立ち絵揺れる
    private void Bounce(CharaPos charaID) {
        // Active re-enables the slot and moves it to child index 7 before the bounce state plays;
        // neither call does anything for WithoutA.
        SetFocus(charaID);
        Active(charaID);
        switch (charaID) {
        case CharaPos.Left:
            // isSpAction changes the bounce state only for slot A.
            if (isSpAction) {
                Anim.Play("SPEventAdvBounceA");
            } else {
                Anim.Play("EventAdvBounceA");
            }
            break;
        case CharaPos.Right:
            Anim.Play("EventAdvBounceB");
            break;
        case CharaPos.Other1:
            Anim.Play("EventAdvBounceC");
            break;
        case CharaPos.Other2:
            Anim.Play("EventAdvBounceD");
            break;
        case CharaPos.Other3:
            Anim.Play("EventAdvBounceE");
            break;
        // The reverse of a normal focus: slot A turns grey and every other slot is set to full
        // colour.
        case CharaPos.WithoutA:
            Anim.Play("EventAdvBounceWithoutA");
            imgOperator.color = Color.gray;
            imgOperatorOp.color = Color.white;
            imgOther1.color = Color.white;
            imgOther2.color = Color.white;
            imgOther3.color = Color.white;
            break;
        }
    }
    // 立ち絵の体の向きを左右どちらかに転換する
    // どちらに変更してもチャラいのは気にしない
    private void Reverse(CharaPos charaID) {
        // Left is set back to an unmirrored scale of 1; every other slot is mirrored with an x
        // scale of -1. Repeating the command does not toggle it.
        SetFocus(charaID);
        switch (charaID) {
        case CharaPos.Left:
            ImageOperator.rectTransform.localScale = new Vector3(1, 1, 1);
            break;
        case CharaPos.Right:
            ImageOperatorOp.rectTransform.localScale = new Vector3(-1, 1, 1);
            break;
        case CharaPos.Other1:
            imgOther1.rectTransform.localScale = new Vector3(-1, 1, 1);
            break;
        case CharaPos.Other2:
            imgOther2.rectTransform.localScale = new Vector3(-1, 1, 1);
            break;
        case CharaPos.Other3:
            imgOther3.rectTransform.localScale = new Vector3(-1, 1, 1);
            break;
        }
    }
    // 非表示位置で非表示にしているが、再表示後に元の位置に戻す命令
    private void Active(CharaPos charaID) {
        // Enables both the Image and its GameObject and moves it to child index 7; in a UI canvas
        // later siblings draw over earlier ones.
        switch (charaID) {
        case CharaPos.Left:
            imgOperator.enabled = true;
            imgOperator.gameObject.SetActive(true);
            imgOperator.transform.SetSiblingIndex(7);
            break;
        case CharaPos.Right:
            imgOperatorOp.enabled = true;
            imgOperatorOp.gameObject.SetActive(true);
            imgOperatorOp.transform.SetSiblingIndex(7);
            break;
        case CharaPos.Other1:
            imgOther1.enabled = true;
            imgOther1.gameObject.SetActive(true);
            imgOther1.transform.SetSiblingIndex(7);
            break;
        case CharaPos.Other2:
            imgOther2.enabled = true;
            imgOther2.gameObject.SetActive(true);
            imgOther2.transform.SetSiblingIndex(7);
            break;
        case CharaPos.Other3:
            imgOther3.enabled = true;
            imgOther3.gameObject.SetActive(true);
            imgOther3.transform.SetSiblingIndex(7);
            break;
        }
    }
    // 立ち絵を非表示に表示させるだけ（単体で使用する又はAnimation終了後に使用）
    private void DeActive(CharaPos charaID) {
        // Turns off both the object and the renderer; a later show, wake, jump-in or Active call
        // turns both back on.
        switch (charaID) {
        case CharaPos.Left:
            imgOperator.gameObject.SetActive(false);
            imgOperator.enabled = false;
            break;
        case CharaPos.Right:
            imgOperatorOp.gameObject.SetActive(false);
            imgOperatorOp.enabled = false;
            break;
        case CharaPos.Other1:
            imgOther1.gameObject.SetActive(false);
            imgOther1.enabled = false;
            break;
        case CharaPos.Other2:
            imgOther2.gameObject.SetActive(false);
            imgOther2.enabled = false;
            break;
        case CharaPos.Other3:
            imgOther3.gameObject.SetActive(false);
            imgOther3.enabled = false;
            break;
        }
    }
    // 非表示位置に移動
    private void DeActiveSp() {
        // Deactivates the Left and Other1 objects only and leaves their renderer flags as they
        // are.
        imgOperator.gameObject.SetActive(false);
        imgOther1.gameObject.SetActive(false);
    }
    // すべての立ち絵を非表示
    private void DeActiveAll() {
        // Same effect as HideAll, but it reaches the two operator images through their properties.
        this.ImageOperator.gameObject.SetActive(false);
        this.ImageOperatorOp.gameObject.SetActive(false);
        imgOther1.gameObject.SetActive(false);
        imgOther2.gameObject.SetActive(false);
        imgOther3.gameObject.SetActive(false);

        this.ImageOperator.enabled = false;
        this.ImageOperatorOp.enabled = false;
        imgOther1.enabled = false;
        imgOther2.enabled = false;
        imgOther3.enabled = false;
    }
    // 画面奥の立ち絵以外の立ち絵を隠すモード
    private void ActiveOthers() {
        // Shows Other1 and Other2 in full colour and turns Left and Right grey; Other3 is left as
        // it is.
        imgOther1.color = Color.white;
        imgOther2.color = Color.white;

        imgOperator.color = Color.gray;
        imgOperatorOp.color = Color.gray;

        imgOther1.gameObject.SetActive(true);
        imgOther2.gameObject.SetActive(true);
    }
    #endregion
    #region 音声再生

    /// <summary>
    /// A script BGM path is tried first. When there is no BGM line, or the clip is not found, the
    /// home view plays the BGM for the scenario name.
    /// </summary>
    private void PlayBGM() {
        if (isReadBGM) {
            var clip = Resources.Load<AudioClip>(readBgmPath);
            if (clip != null)
                Quarotor.Foundation.SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(clip);
            else
                HomeView.PlayAdvBgm(scenarioName);
        } else {
            HomeView.PlayAdvBgm(scenarioName);
        }
    }

    // 指定した立ち絵にフォーカスしてからその音声を再生する
    private const string MgGuardsVoice = "Sounds/Voice/mg_guards/mg_50022_event_call";
    /// <summary>
    /// The slot is focused and bounced with the plain bounce state, isSpAction or not.
    /// </summary>
    private void Voice(CharaPos charaID) {
        SetFocus(charaID);
        switch (charaID) {
        case CharaPos.Left:
            imgOperator.gameObject.SetActive(true);
            Anim.Play("EventAdvBounceA");
            break;
        case CharaPos.Right:
            imgOperatorOp.gameObject.SetActive(true);
            Anim.Play("EventAdvBounceB");
            break;
        case CharaPos.Other1:
            imgOther1.gameObject.SetActive(true);
            Anim.Play("EventAdvBounceC");
            break;
        case CharaPos.Other2:
            imgOther2.gameObject.SetActive(true);
            Anim.Play("EventAdvBounceD");
            break;
        case CharaPos.Other3:
            imgOther3.gameObject.SetActive(true);
            Anim.Play("EventAdvBounceE");
            break;
        }
        // Every slot plays the same clip from MgGuardsVoice; the slot only picks which image
        // bounces.
        soundManager.PlayVoice(Resources.Load<AudioClip>(MgGuardsVoice));
    }

    #endregion
    #region 移動進行

    // 指定した立ち絵をスライド移動、登場させる
    private void JumpIn(CharaPos charaID) {
        // Activates the object before enabling its Image, then plays the slot's jump-in state; the
        // flag makes ClickAction wait for it.
        isAnimInterrupted = true;
        SetFocus(charaID);
        switch (charaID) {
        case CharaPos.Left:
            imgOperator.gameObject.SetActive(true);
            imgOperator.enabled = true;
            Anim.Play("EventAdvJumpInA");
            break;
        case CharaPos.Right:
            imgOperatorOp.gameObject.SetActive(true);
            imgOperatorOp.enabled = true;
            Anim.Play("EventAdvJumpInB");
            break;
        case CharaPos.Other1:
            imgOther1.gameObject.SetActive(true);
            imgOther1.enabled = true;
            Anim.Play("EventAdvJumpInC");
            break;
        case CharaPos.Other2:
            imgOther2.gameObject.SetActive(true);
            imgOther2.enabled = true;
            Anim.Play("EventAdvJumpInD");
            break;
        case CharaPos.Other3:
            imgOther3.gameObject.SetActive(true);
            imgOther3.enabled = true;
            Anim.Play("EventAdvJumpInE");
            break;
        }
    }

    // 指定した立ち絵をスライド移動、登場させる
    private void Across(CharaPos charaID) {
        // Activates only the GameObject, so a slot whose Image renderer is disabled stays
        // invisible while the state plays.
        isAnimInterrupted = true;
        SetFocus(charaID);
        switch (charaID) {
        case CharaPos.Left:
            imgOperator.gameObject.SetActive(true);
            Anim.Play("EventAdvAcrossA");
            break;
        case CharaPos.Right:
            imgOperatorOp.gameObject.SetActive(true);
            Anim.Play("EventAdvAcrossB");
            break;
        case CharaPos.Other1:
            imgOther1.gameObject.SetActive(true);
            Anim.Play("EventAdvAcrossC");
            break;
        case CharaPos.Other2:
            imgOther2.gameObject.SetActive(true);
            Anim.Play("EventAdvAcrossD");
            break;
        case CharaPos.Other3:
            imgOther3.gameObject.SetActive(true);
            Anim.Play("EventAdvAcrossE");
            break;
        }
    }

    // 指定した立ち絵を、飛び込むアニメーションではなく即座に退場させる
    public void DisappearActor(CharaPos charaID) {
        // Deactivates the object only; the Image enabled flag is kept for the next time the slot
        // is shown.
        switch (charaID) {
        case CharaPos.Left:
            imgOperator.gameObject.SetActive(false);
            break;
        case CharaPos.Right:
            imgOperatorOp.gameObject.SetActive(false);
            break;
        case CharaPos.Other1:
            imgOther1.gameObject.SetActive(false);
            break;
        case CharaPos.Other2:
            imgOther2.gameObject.SetActive(false);
            break;
        case CharaPos.Other3:
            imgOther3.gameObject.SetActive(false);
            break;
        }
    }

    #endregion
    #region 背景演出

    // フェードイン（暁のタイミングで使われることが多い、メソッド名はズレている）
    private void FadeIn() {
        // The first FadeIn after a BgColor script fades the background tint and clears the flag;
        // every later call fades the full-screen overlay from black to clear.
        if (isBgColorDarkest) {
            isBgColorDarkest = false;
            // This coroutine is not stored in coroutine and does not set isCoroutineInterrupted,
            // so clicks are not held while it runs.
            StartCoroutine(AsyncFadeInBgColor(1.0f));
        } else {
            if (coroutine != null)
                StopCoroutine(coroutine);
            // A running fade is stopped before the new one starts. Passing true re-enables the
            // Animator when the fade ends, which undoes the Animator disable done by FadeOut.
            coroutine = StartCoroutine(AsyncFade(0.5f, Color.black, Color.clear, true));
        }
    }

    // フェードアウト：全画面で黒くする
    private void FadeOut() {
        // The Animator stays off after this fade and is switched back on only when a later overlay
        // FadeIn finishes.
        Anim.enabled = false;
        if (coroutine != null)
            StopCoroutine(coroutine);
        coroutine = StartCoroutine(AsyncFade(1.0f, Color.clear, Color.black));
    }
    // フェードホワイト：全画面で白くする
    private void FadeWhite() {
        // Same overlay fade as FadeOut but to white, and the Animator is left running.
        if (coroutine != null)
            StopCoroutine(coroutine);
        coroutine = StartCoroutine(AsyncFade(1.0f, Color.clear, Color.white));
    }
    // フェードの処理
    private IEnumerator AsyncFade(float seconds, Color startColor, Color endColor, bool isFadeIn = false) {
        // With seconds at 0.5 and about 60 frames per second, the overlay reaches its end colour
        // after roughly 30 frames; Color.Lerp clamps the overshoot on the last frame.
        float timer = 0.0f;
        float normalizedTime = timer / seconds;

        // Set before the first yield, so a click in the same frame is already blocked.
        isCoroutineInterrupted = true;
        ImageBgFadeOut.gameObject.SetActive(true);
        ImageBgFadeOut.enabled = true;
        while (normalizedTime < 1.0f) {
            timer += Time.deltaTime;
            normalizedTime = timer / seconds;
            ImageBgFadeOut.color = Color.Lerp(startColor, endColor, normalizedTime);
            yield return null;
        }
        // Only fade-ins re-enable the Animator; fade-outs leave it as they found it.
        if (isFadeIn) {
            Anim.enabled = true;
        }
        isCoroutineInterrupted = false;
    }

    // 背景色を黒から白にフェードインさせる→FadeIn以降禁止仕様
    // 黒ベースの背景差し替え等では、差し替え前の背景が見えるので黒からフェードインさせる。前の背景が背景色に出る効果を消す。
    private IEnumerator AsyncFadeInBgColor(float seconds) {
        // Lerps the background tint from black to white; a white tint shows the sprite in its own
        // colours.
        float timer = 0.0f;
        float normalizedTime = timer / seconds;

        while (normalizedTime < seconds) {
            timer += Time.deltaTime;
            normalizedTime = timer / seconds;
            ImageBg.color = Color.Lerp(Color.black, Color.white, normalizedTime);
            yield return null;
        }
    }

    // バトル系のみ呼び出している。シナリオからの命令文は未設定FadeOut。遷移応答を良くしたいのと、気候を誤魔化すため
    public void SetFadeOutBg(int fadeFlag) {
        // A positive flag shows the overlay and zero or less hides it. The Unity null test skips
        // everything while the field is still unset, since the lazy property is not used here.
        if (imgBgFadeOut) {
            imgBgFadeOut.enabled = (fadeFlag > 0);
            imgBgFadeOut.gameObject.SetActive((fadeFlag > 0));
        }
    }
    //指令借問に記述する背景変更
    private void ChangeBg(string assetPath) {
        // Resources.Load takes a path relative to a Resources folder; if no sprite is found there,
        // the background is left with no sprite.
        imgBg.sprite = Resources.Load<Sprite>(assetPath);
    }

    // 指令借問に記述するBGM変更
    private void ChangeBgm(string assetPath) {
        // The path is passed to the home view unchanged; this class does not load it.
        HomeView.ChangeBgm(assetPath);
    }
    #endregion
    #region フォーカス演出

    // 指定した立ち絵をフォーカスさせる
    private void SetFocus(CharaPos charaID) {
        // The chosen slot goes to child index 7 to draw on top and keeps a white tint; the other
        // four turn grey. A value without a case changes nothing.
        switch (charaID) {
        case CharaPos.Left:
            imgOperator.transform.SetSiblingIndex(7);
            imgOperator.color = Color.white;
            imgOperatorOp.color = Color.gray;
            imgOther1.color = Color.gray;
            imgOther2.color = Color.gray;
            imgOther3.color = Color.gray;
            break;
        case CharaPos.Right:
            imgOperatorOp.transform.SetSiblingIndex(7);
            imgOperator.color = Color.gray;
            imgOperatorOp.color = Color.white;
            imgOther1.color = Color.gray;
            imgOther2.color = Color.gray;
            imgOther3.color = Color.gray;
            break;
        case CharaPos.Other1:
            imgOther1.transform.SetSiblingIndex(7);
            imgOperator.color = Color.gray;
            imgOperatorOp.color = Color.gray;
            imgOther1.color = Color.white;
            imgOther2.color = Color.gray;
            imgOther3.color = Color.gray;
            break;
        case CharaPos.Other2:
            imgOther2.transform.SetSiblingIndex(7);
            imgOperator.color = Color.gray;
            imgOperatorOp.color = Color.gray;
            imgOther1.color = Color.gray;
            imgOther2.color = Color.white;
            imgOther3.color = Color.gray;
            break;
        case CharaPos.Other3:
            imgOther3.transform.SetSiblingIndex(7);
            imgOperator.color = Color.gray;
            imgOperatorOp.color = Color.gray;
            imgOther1.color = Color.gray;
            imgOther2.color = Color.gray;
            imgOther3.color = Color.white;
            break;
        }
    }
    // ！現在未使用
    private void SetFocusAll() {
        // Gives all five slots a white tint, so none looks dimmed.
        imgOperator.color = Color.white;
        imgOperatorOp.color = Color.white;
        imgOther1.color = Color.white;
        imgOther2.color = Color.white;
        imgOther3.color = Color.white;
    }
    #endregion

    // トランザクション・ボスADV戦指令文「汎用リソースID2」に使う
    // トランザクション・総合ADVでは遷移する前のシーンに依る演出
    private void Transaction(string arg) {
        // Pool positions here are fixed and zero-based, so each case needs enough general sprites:
        // ED_WARP reads spritePool[9] and needs all ten general resources loaded.
        switch (arg) {
        case "OP_SEKKOU_1":
            ChangeBg("Images/HomeView/Event/bg_event6");
            SetFace(CharaPos.Left, spritePool[0]);
            FadeIn();
            break;
        case "OP_SEKKOU_2":
            SetFace(CharaPos.Other1, spritePool[1]);
            ChangeBg("Images/HomeView/Event/bg_event7");
            break;
        case "OP_FUURAN":
            SetFace(CharaPos.Right, spritePool[2]);
            HideAll();
            Bounce(CharaPos.Right);
            break;
        case "OP_HONTAI":
            ChangeBg("Images/InvestigationView/giken_bg");
            HideAll();
            SetFace(CharaPos.Left, spritePool[3]);
            SetFace(CharaPos.Right, spritePool[4]);
            FadeIn();
            break;
        case "S3_KIGAE":
            HideAll();
            SetFace(CharaPos.Other1, spritePool[4]);
            SetFace(CharaPos.Other2, spritePool[5]);
            SetFace(CharaPos.Right, spritePool[6]);
            break;
        case "E1_HIDE_OTHERS":
            HideWithout(CharaPos.Left);
            SetFace(CharaPos.Left, spritePool[2]);
            break;
        case "E2_BOSS":
            ChangeBgm("Sounds/BGM/Muramasa/bgm_mura_ev_adv3");
            ShowActor(CharaPos.Other2);
            break;
        case "ED_WARP":
            SetFace(CharaPos.Left, spritePool[8]);
            SetFace(CharaPos.Other2, spritePool[9]);
            DeActive(CharaPos.Right);
            break;
        }
    }

    // カメラ振動処理
    private void ShakeCamera() {
        // Vertical shake with amplitude 10, frequency 12 and a length of 2 seconds.
        StartCoroutine(WaitForShakeCamera(10.0f, 12.0f, 2.0f, false));
    }

    // カメラ振動演出
    private IEnumerator WaitForShakeCamera(float amp, float freq, float exitSeconds, bool isHorizontal) {
        float currentSeconds = 0.0f;
        // The start position is kept so the object can be put back exactly when the shake ends.
        Vector3 initCameraPos = transform.localPosition; ;
        while (currentSeconds < exitSeconds) {
            // The normalised time is taken before the time is advanced, so the first frame uses 0
            // and the sine starts at zero.
            float normalizedTime = currentSeconds / exitSeconds;
            currentSeconds += Time.deltaTime;

            if (isHorizontal) {
                float x = amp * Mathf.Sin(2.0f * Mathf.PI * freq * normalizedTime);
                Vector3 freqPos = new Vector3(x, initCameraPos.y, initCameraPos.z);
                transform.localPosition = freqPos;
            } else {
                // With frequency 12 over a normalised 0 to 1, the object makes 12 full up-down
                // cycles in 2 seconds. y is set absolutely to between -10 and 10, not added to the
                // starting y.
                float y = amp * Mathf.Sin(2.0f * Mathf.PI * freq * normalizedTime);
                Vector3 freqPos = new Vector3(initCameraPos.x, y, initCameraPos.z);
                transform.localPosition = freqPos;
            }

            yield return null;
        }
        // The object is put back at its saved position after the last frame, whatever offset the
        // loop reached.
        transform.localPosition = initCameraPos;
    }

    #endregion
}
