/*
 * Holds the home screen's shared constants: integer major and minor state codes, prefab, image and
 * sound paths, display strings, layout positions and sizes, colors, and step enums. Several lists
 * have the same length as an enum declared here, so their lengths and orders must stay aligned
 * when either side changes. Static readonly fields hold values C# cannot make const, such as
 * vectors, colors, lists and results of method calls, and they are built once at type
 * initialization.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 定数定義クラス
/// </summary>
public static class HMDefine
{
	/// <summary>
	/// メジャー状態初期値（HMGM_INIT）
	/// </summary>
	public const int HMGM_INIT = 0;
	/// <summary>
	/// マイナー状態初期値（HMGS_INIT）
	/// </summary>
	public const int HMGS_INIT = 0;

	/// <summary>
	/// メジャー状態メイン（HMGM_MMAIN）
	/// </summary>
	public const int HMGM_MAIN = 1;

	//メイン状態ステート

	/// <summary>
	/// マイナー状態メイン初期化（HMGS_MAIN_INIT）
	/// </summary>
	public const int HMGS_MAIN_INIT = 10;
	/// <summary>
	/// マイナー状態メイン表示中（HMGS_MAIN_DISP）
	/// </summary>
	public const int HMGS_MAIN_DISP = 11;
	/// <summary>
	/// Minor codes are major × 10 plus a step: main 1 has 10 to 13, reward 2 has 20 to 22, submenu
	/// 3 keeps its lifecycle code at 37, and init pairs 0 with 0. Keep new minor codes inside their
	/// major's decade and unique.
	/// </summary>
	public const int HMGS_MAIN_HIDE = 12;
	public const int HMGS_MAIN_WAIT = 13;
	//報酬ステート
	public const int HMGM_REWARD = 2;
	/// <summary>
	/// マイナー状態報酬初期データ読み込み中（HMGS_REWARD_INIT）
	/// </summary>
	public const int HMGS_REWARD_INIT = 20;
	/// <summary>
	/// マイナー状態報酬読み込み中（HMGS_REWARD_LIST_DISP）
	/// </summary>
	public const int HMGS_REWARD_LIST_DISP = 21;
	/// <summary>
	/// マイナー状態報酬確認中（HMGS_REWARD_CONF）
	/// </summary>
	public const int HMGS_REWARD_CONF = 22;

	//サブメニューステート

	/// <summary>
	/// メジャー状態サブメニュー（HMGM_SUBMENU）
	/// </summary>
	public const int HMGM_SUBMENU = 3;
	/// <summary>
	/// マイナー状態サブメニュー初期化（HMGS_SUBMENU_INIT）
	/// </summary>
	public const int HMGS_SUBMENU_INIT = 30;
	/// <summary>
	/// マイナー状態サブメニュー表示中（HMGS_SUBMENU_DISP）
	/// </summary>
	public const int HMGS_SUBMENU_DISP = 31;
	/// <summary> HMGS_SUBMENU_LIFECYCLE </summary>
	public const int HMGS_SUBMENU_LIFECYCLE = 37;

	public static readonly Vector3 focusAblPos = new Vector3( 395, -56f, 0 );

	//ミッションビンゴステート
	public const int HMGM_MISSIONBINGO = 4;
	/// <summary>
	/// Tutorial finish is 40, below INIT at 41, so the bingo minor codes do not start at their init
	/// code.
	/// </summary>
	public const int HMGS_MISSIONBINGO_PF_TUTOFIN = 40;
	public const int HMGS_MISSiONBINGO_INIT = 41;
	public const int HMGS_MISSIONBINGO_DISP = 42;

	//ニュースステート
	public const int HMGM_NEWS = 6;
	public const int HMGS_NEWS_INIT = 60;
	public const int HMGS_NEWS_DISP = 61;
	public const int HMGS_NEWS_CLOSE = 62;

	//イベントステート
	public const int HMGM_EVENT_MAIN = 7;
	public const int HMGS_EVENT_INIT = 70;
	public const int HMGS_EVENT_DISP = 71;
	public const int HMGS_EVENT_DETAIL_DISP = 72;
	public const int HMGS_EVENT_CHARA_RECOVER_CONF = 73;
	public const int HMGS_EVENT_CHARA_RECOVER_DONE = 74;
	/// <summary>
	/// Serial code list is 76 while close is 75, so declaration order does not match numeric order
	/// here.
	/// </summary>
	public const int HMGS_EVENT_SERIALCODE_LIST = 76;
	public const int HMGS_EVENT_CLOSE = 75;

	//ライフサイクルステート
	public const int HMGM_LIFECYCLE = 8;
	/// <summary>
	/// Lifecycle minors 80 to 82 are separate from the submenu lifecycle code 37.
	/// </summary>
	public const int HMGS_LIFECYCLE_INIT = 80;
	public const int HMGS_LIFECYCLE_DISP = 81;
	public const int HMGS_LIFECYCLE_CLOSE = 82;

	//ニュース一覧ステート
	public const int HMGM_NEWSLIST = 9;
	public const int HMGS_NEWSLIST_INIT = 90;
	public const int HMGS_NEWSLIST_DISP = 91;
	public const int HMGS_NEWSLIST_CLOSE = 92;

	/// <summary>
	/// Width and height pairs; the main and event widths differ from daily and weekly, and all four
	/// are 28 high.
	/// </summary>
	public static readonly Vector2 MainIconSize = new Vector2( 28f, 28f );
	public static readonly Vector2 DailyIconSize = new Vector2( 25f, 28f );
	public static readonly Vector2 WeeklyIconSize = new Vector2( 25f, 28f );
	public static readonly Vector2 EventIconSize = new Vector2( 30f, 28f );

	/// <summary>
	/// Prefab paths as plain strings; moving or renaming a prefab needs the matching string changed
	/// here, since the compiler cannot check them.
	/// </summary>
	public const string SysConfPopupPrefabPath   = "Prefabs/HomeView/Popup/SysConfPopup";
	public const string CreditPopupPrefabPath    = "Prefabs/HomeView/Popup/CreditPopup";
	public const string CreateTakeoverCodePrefabPath = "Prefabs/Takeover/CreateTakeoverCodePopup";
	public const string CreateSerialCodePrefabPath = "Prefabs/SerialCode/CreateSerialCodePopup";
	public const string DispatchResultPopupPath  = "Prefabs/HomeView/Popup/DispatchResultPopup";
	public const string CombatResumePopupPath    = "Prefabs/HomeView/Popup/CombatResumePopup";
	public const string ConfirmDownloadBundlePopupPath = "Prefabs/HomeView/Popup/ConfirmDownloadBundlePopup";
	public const string OtherMenusPopupPrefPath  = "Prefabs/HomeView/Popup/OtherMenusPopup";
	public const string RecodePopupPrefPath      = "Prefabs/HomeView/Popup/PopupRecord";
	public const string LoginBonusPopupPath = "Prefabs/HomeView/Popup/LoginBonusPopup";
	public const string TotalLoginBonusPopupPath = "Prefabs/HomeView/Popup/ShortLoginBonusPopup";
	public const string StampCardLBPopupPath = "Prefabs/HomeView/Popup/StampCardLBPopup";
	public const string NewsPopupPath = "Prefabs/HomeView/Popup/EventPopup/PopupNews";
    public const string ScrollNewsPopupPath = "Prefabs/HomeView/Popup/EventPopup/PopupScrollNews";
	public const string LifeCyclePath = "Prefabs/HomeView/Popup/PopupLifeCycle";

	/// <summary>
	/// Key strings compared by exact text, so case and spelling must match wherever they are read.
	/// </summary>
	public const string InfoPanelKeyShowDispatch   = "ShowUpDispatch";
	public const string InfoPanelKeyShowRepairLine = "ShowUpRepairLine";
	public const string InfoPanelKeyShowInvestigation = "ShowUpInvestigation";
	public const string InfoPanelKeyShowOrder = "ShowUpOrder";

	public const string ResultEvPopupPrefabPath  = "Prefabs/HomeView/Popup/EventPopup/ResultDispPopup";
	public const string EventPointExchangePrefabPath = "Prefabs/HomeView/Popup/EventPopup/EventPointExchange/HMEventPointExModal";
	public const string EventPointExchangePopupPrefabPath = "Prefabs/HomeView/Popup/EventPopup/EventPointExchange/HMEventPointExPopup";

	/// <summary>
	/// Three separate constants share one value, so changing one does not change the others.
	/// </summary>
	public const string AbsenceLeaderResID = "bg_00001";
	public const string AbsenceLeaderVoiceID = "bg_00001";
	public const string AbsenceLeaderStandPath = "bg_00001_StandL_01";

	/// <summary>
	/// Plain string keys; a typo still compiles but no longer matches the name it is compared with.
	/// </summary>
	public const string AnimatorKeyHideAllUI = "HideAllUIFlag";
	public const string AnimatorKeyShowAllUI = "ShowAllUIFlag";

	public const string MariageCharaEff = "Prefabs/UnitOrganizationView/Organization/Eff/CharacterMarriageEffect";

	// キャラ切替画面
	public const string HomeCharacterSwitchPopup = "Prefabs/HomeView/Popup/HomeCharacterSwitchPopup";

	public const string FocusAbilityShowPrefabPath = "Prefabs/Common/FocusAblShow";
	/// <summary>タイトル終了文の枚数</summary>
	public const int TutorialFinishTextPageNum = 10;

	/// <summary>
	/// 作戦情報の接尾詞（ライン{0}）
	/// </summary>
	public const string LineRemainInfoStr = " 残り";
	/// <summary>
	/// Holds one {0} slot, e.g. string.Format(LineNumberStr, 2) yields the label followed by 2.
	/// </summary>
	public const string LineNumberStr = "ライン{0}";
	public const string LineWorkFinished = "完了";
	public const string DispatchFinished = "帰還中";
	/// <summary>
	/// Indexed by InfoType: Investigation and RepairLine both use LineNumberStr, Dispatch the unit
	/// label, Order an empty string; None is -1 and indexes nothing.
	/// </summary>
	public static readonly string[] InfoTypeLineName = new string[] { LineNumberStr, LineNumberStr,"部隊{0}",string.Empty };
	/// <summary>
	/// Three entries, covering InfoType values 0 to 2.
	/// </summary>
	public static readonly string[] InfoFinishedStrs = new string[] { LineWorkFinished, LineWorkFinished, DispatchFinished };
	public enum InfoType
	{
		None = -1,
		Investigation = 0,
		RepairLine,
		Dispatch,
		Order,
	}
	/// <summary>
	/// Zero-pads each of three values to two digits, e.g. 1, 5, 9 format as 01:05:09.
	/// </summary>
	public const string TimeInfoFormat = "{0:00}:{1:00}:{2:00}";

	//戦闘復帰
	public const string CombatResumeInfo = "中断データ";
	/// <summary>
	/// Static readonly rather than const because the value comes from a method call, evaluated once
	/// at type initialization.
	/// </summary>
	public static readonly string CombatResumeMessage = "中断された戦闘データがあります。\n復帰しますか？" + "\n\n" + ( "※復帰しない場合撤退扱いになります。" ).Color( Color.yellow );

    //警報
    /// <summary>警報ラベル小</summary>
    public const string RaidAlarmSmallStr = "警報値【低】マグマ軍の遊撃要塞を観測しました。";
    /// <summary>警報ラベル中</summary>
    public const string RaidAlarmMiddleStr = "警報値【中】マグマ軍の遊撃要塞を観測しました。";
    /// <summary>警報ラベル高</summary>
    public const string RaidAlarmHighStr = "警報値【高】マグマ軍の遊撃要塞を観測しました。";
    /// <summary>警報ラベル大</summary>
    public const string RaidAlarmBigStr = "警報値【危】マグマ軍の遊撃要塞を観測しました。";
    /// <summary>警報ラベル出現中</summary>
    public const string RaidAlarmEncStr = "マグマ軍の遊撃要塞出現中";

    /// <summary>警報間隔小</summary>
    public const int AlarmBigProbability = 100;
    /// <summary>警報間隔小</summary>
    public const int AlarmHighProbability = 80;
    /// <summary>警報間隔小</summary>
    public const int AlarmMiddleProbability = 60;

    /// <summary>
    /// Five entries, matching the five AlarmColor members.
    /// </summary>
    public static readonly List<Color> RaidAlarmColor = new List<Color>
	{
		new Color(0.51f, 0.98f, 1f),
		new Color(0.09f, 1f, 0.6f),
		new Color(1f, 0.85f, 0.17f),
		new Color(1f, 0.54f, 0.17f),
		new Color(0.89f, 0.23f, 0.23f),
	};
	/// <summary>
	/// Also five entries, labelled none through danger in the same order as AlarmColor.
	/// </summary>
	public static readonly List<Color> RaidAlarmDarkColor = new List<Color>
	{
		new Color( 1f, 1f, 1f ),//無
		new Color( 0.09f, 0.29f, 0.2f ),//低
		new Color( 0.29f, 0.29f, 0.08f ),//中
		new Color( 0.29f, 0.18f, 0.08f ),//高
		new Color( 0.39f, 0.04f, 0.04f ),//危
	};

	public const float waitStartTime = 0.5f;
	public const float waitShowItemTime = 3;
	public const float waitOpenPanelTime = 1;

	/// <summary>
	/// Three entries, like the three EventPanel members and EventTxtColor; keep all three in the
	/// same order and length if they are indexed together.
	/// </summary>
	public static readonly List<string> EventPanelPath = new List<string>
	{
		"Images/HomeView/Event/event_panel_9slice",
		"Images/HomeView/NoticePopup/event_panel_9slice_c3",
		"Images/HomeView/LoginBonus/event_panel_9slice_c5",
	};

	public enum EventPanel
	{
		red ,
		yellow ,
		blue,
	}
	public static readonly List<Color> EventTxtColor = new List<Color>
	{
		new Color(1f, 0.23f, 0.23f),
		new Color(0.87f, 0.95f, 0.53f),
		new Color(0.54f, 1f, 0.96f),
	};

	public static readonly Vector3 MissionBingoBtnPos = new Vector3( -230, 363 , 0);

	/// <summary>
	/// None takes 0 here, so LoadStep.Start is 1 while Start in the two reload step enums below is
	/// 0; don't convert between them by int value.
	/// </summary>
	public enum LoadStep
	{
		None,//＜＜疑似

		Start,
		Load,
		Finish
	}

	/// <summary>
	/// ステッパー
	/// </summary>
	public enum DisPatchReloadStep
	{
		/// <summary>
		/// 開始時のステップ
		/// </summary>
		Start,
		/// <summary>
		/// ロード終わるまでのステップ
		/// </summary>
		Load,
		/// <summary>
		/// 終了時のステップ
		/// </summary>
		Finish,
	}

	/// <summary>
	/// ステッパー
	/// </summary>
	public enum RepairReloadStep
	{
		/// <summary>
		/// 開始時のステップ
		/// </summary>
		Start,
		/// <summary>
		/// ロード終わるまでのステップ
		/// </summary>
		Load,
		/// <summary>
		/// 終了時のステップ
		/// </summary>
		Finish,
	}
	/// <summary>
	/// 配備のレスポンスの取得が終わってからボイスとアセットのロードを行うまでに
	/// ボイスのロードを行うためのステート
	/// </summary>
	public const int DispatchResVoiceReloadPhase = 4;

	/// <summary>
	/// 作戦完了のレスポンスの取得が終わってからボイスとアセットのロードを行うまでに
	/// アセットのロードを行うためのステート
	/// </summary>
	public const int LeaderResReloadPhase = 5;


	public static readonly Vector2 MisItemBaseDefSize = new Vector2( 550f , 90f );
	public static readonly Vector2 MisItemBaseAdjus = new Vector2( 0f, 60f );
	/// <summary>
	/// Computed from MisItemBaseAdjus, giving 60 / 2 = 30; static initializers run in textual
	/// order, so moving this above MisItemBaseAdjus would read a zero vector and yield 0.
	/// </summary>
	public static readonly float MisItemBaseHalfHeight = MisItemBaseAdjus.y / 2f;
	/// <summary>ビンゴボタンの位置</summary>
	public static readonly List<Vector3> missionPanelPos = new List<Vector3>
	{
		new Vector3(-290f,110f,0f),
		new Vector3(   0f,110f,0f),
		new Vector3( 290f,110f,0f),

		new Vector3(-290f, -50f,0f),
		new Vector3(   0f, -50f,0f),
		new Vector3( 290f, -50f,0f),

		new Vector3(-290f,-210f,0f),
		new Vector3(   0f,-210f,0f),
		new Vector3( 290f,-210f,0f),
	};


	public const string HomeBtnMission = "Prefabs/HomeView/btnMissionBingo";
	public const string MissionBtnPath = "Prefabs/HomeView/Popup/MissionBtn";

	/// <summary>
	/// Hashed once at type initialization so Animator calls can take an int; the name matches the
	/// Action state that HomeManeuversButton plays by string.
	/// </summary>
	public static readonly int HashIDBaloonAnim = Animator.StringToHash( "Action" );
	//ビンゴ関連
	//------------------------ビンゴ関連
    public const string MisBngFolder = "Images/HomeView/MissionBingo/";
	
    public const float WaitStumpAnimTime = 1.0f;
    public const float WaitStumpSETIme = 0.5f;
    public const float WaitBingAnimTime = 4.0f;
    public const float WaitAllCmpSE = 1.0f;
    public const float WaitAllCmpAnimTime = 3.0f;
    /// <summary>
    /// Members take values in declaration order, none 0 to wait 11, so inserting one shifts every
    /// later value.
    /// </summary>
    public enum BingoStep
    {
        none,
        init,
        reflection,
        /// <summary> ストーリー画面へ遷移 </summary>
        misAchieveGetItem,
        /// <summary> 獲得演出 </summary>
        pnlAchievePerform, 
        /// <summary> 成し遂げ演出 </summary>
        bingoStumpPerfom, 
        /// <summary> 成し遂げ演出 </summary>
        bingoStumpSE, 
        /// <summary> ビンゴ報酬獲得表示画面 </summary>
        bingoGetItem,
        /// <summary> バトン区切り演出 </summary>
        binegoPerformEnd, 
        /// <summary> 一区切りSE再生 </summary>
        AllCmpPlaySE, 
        /// <summary> ビンゴ終了演出 </summary>
        AllComp,
        /// <summary>待機 </summary>
        wait,
    }
    /// <summary>
    /// Three states, values 0 to 2; bubbleBGColor and mbBtnColor below each have three entries.
    /// </summary>
    public enum missionState
    {
        NotAchieved,
        Achievement,
        Achieved,
    }

    /// <summary>
    /// Index 0 of both color lists is black.
    /// </summary>
    public static readonly List<Color> bubbleBGColor = new List<Color>
                                       {
                                           new Color(0f, 0f, 0f),
                                           new Color(0.609f, 1f, 0.949f),
                                           new Color(1f, 0.6196f, 0.988f),
                                       };
    public static readonly List<Color> mbBtnColor = new List<Color>
                                    {
                                        new Color(0f, 0f, 0f),//黒
                                        new Color(0.3098f, 0.7019f, 0.4745f),//緑
                                        new Color(0.572549f, 0.380392f, 0.47451f),//ピンク
                                    };

	//---------------------------------------------------
	//  処理済み

	public enum AlarmColor
	{
		/// <summary>
		/// Values 0 to 4, the same count as both raid alarm color lists.
		/// </summary>
		None,
		Small,
		Middle,
		High,
		Danger,
	}

	/// <summary>
	/// Alpha 0.09 leaves the icon nearly transparent.
	/// </summary>
	public static readonly Color PVPIconHideColor = new Color( 0.26f, 1, 1, 0.09f );

	#region 自動送迎
	//--------------自動送迎
	/// <summary>
	/// キャラ切替時のキャラのバウンド時間
	/// </summary>
	public const float HMCharaBoundTime = 0.5f;
	#endregion

	#region コストペンライト
	/// <summary>
	/// プレハブ
	/// </summary>
	public const string CostLightPrefabPath = "Prefabs/HomeView/CostLight";

	/// <summary>
	/// 1ボタン分の間隔
	/// </summary>
	public const int BCLightGapX = 20;

	#endregion コストペンライト


	/// <summary>
	/// LB_SE_NUM fixes the size of LBSeNames, whose initializer must list exactly that many paths
	/// or it will not compile; CHECK and STAMP are the indexes 0 and 1 into it.
	/// </summary>
	public const int LB_SE_NUM = 2;
	public const int LB_SE_CHECK = 0;
	public const int LB_SE_STAMP = 1;
	/// <summary>
	/// ログインボーナスのSEパス
	/// </summary>
	public static readonly string[] LBSeNames
		= new string[LB_SE_NUM]
		{
			"Sounds/SE/Common/se_decide_main_1",
			"Sounds/SE/Common/se_decide_main_3"
		};
    /// <summary>
    /// ラグナート帰還時再生用
    /// </summary>
    public const string RagnaNormalBgmPath = "Sounds/BGM/Ragna/ragna_normal";
}
