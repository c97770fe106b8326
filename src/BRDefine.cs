/*
 * Holds the constants shared by the battle result screen: integer phase IDs and the state IDs
 * within each phase, display timings and positions, fixed message text, small enums, and Resources
 * paths for images and prefabs. BRGM values name phases and BRGS values name states within a
 * phase. For most phases a state value carries the phase number as its tens digit, so phase 2 owns
 * states 20 to 23. Nothing here holds state or runs code.
 */
using UnityEngine;

//================================
// 戦闘マネージャ定義クラス
//================================
public class BRDefine {

	//--------------------------------
	// リザルトマネージャ用定義
	//--------------------------------
	public const	int		BRGM_INIT	= 0;			// リザルト共通形態

	/// <summary>
	/// Error is -1, the only negative value, placed below the startup states 0 to 4.
	/// </summary>
	public const	int		BRGS_ERROR					= -1;		// エラー
	public const	int		BRGS_INIT					= 0;		// 初期状態
	public const	int		BRGS_DOWNLOAD				= 1;		// ダウンロード中
	public const	int		BRGS_AUTH					= 2;		// 認証中
	public const	int		BRGS_LOAD					= 3;		// ロード中
	public const	int		BRGS_LOADCHECK				= 4;		// ロード確認中

	public const	int		BRGM_EXP_DISP = 1;					// キャラ経験値表示フェーズ

	public const	int		BRGS_EXP_DISP_RES_LOAD				= 10;		// 経験値リソースロード
	public const	int		BRGS_EXP_DISP_INIT					= 11;		// 初期状態
	public const	int		BRGS_EXP_DISP_MVP_EFF				= 12;		// MVPエフェクト演出中
	public const	int		BRGS_EXP_DISP_MVP					= 13;		// MVPキャラ表示中
	public const	int		BRGS_EXP_DISP_EFF_WAIT				= 14;		// エフェクト待機中
	public const	int		BRGS_EXP_DISP						= 15;		// 獲得経験値表示中
	public const	int		BRGS_EXP_DISP_TUTORES_LOAD			= 16;		// チュートリアルリソースロード

	public const	int		BRGM_SPOILS_DISP = 2;				// 戦利品表示フェーズ

	public const	int		BRGS_SPOILS_DISP_INIT				= 20;		// エフェクト挿入開始
	public const	int		BRGS_SPOILS_DISP_EFF				= 21;		// リウィードエフェクト挿入中
	public const	int		BRGS_SPOILS_DISP					= 22;		// 戦利品表示中
	public const	int		BRGS_SPOILS_FIN_EFF					= 23;		// リウィードエフェクト消失中

	public const	int		BRGM_CHARA_DISP = 3;				// キャラ表示フェーズ

	public const	int		BRGS_CHARA_DISP_INIT				= 30;		// エフェクト挿入開始
	public const	int		BRGS_CHARA_DISP_JINGLE				= 31;		// ジングル再生中
	public const	int		BRGS_CHARA_DISP_VOICE				= 32;		// 音声再生中
	public const	int		BRGS_CHARA_DISP_EFF					= 33;		// 入手キャラ演出エフェクト挿入中
	public const	int		BRGS_CHARA_DISP						= 34;		// 入手キャラ表示中

	public const	int		BRGM_COMP_DISP = 4;					// コンプリート表示フェーズ

	public const	int		BRGS_COMP_DISP_INIT					= 40;		// エフェクト挿入開始
	public const	int		BRGS_COMP_DISP_EFF					= 41;		// コンプリートエフェクト挿入中
	public const	int		BRGS_COMP_DISP						= 42;		// コンプリート表示中
	public const	int		BRGS_COMP_FIN_EFF					= 43;		// コンプリートエフェクト消失中
	public const	int		BRGS_COMP_COUNTER_DISP_EFF			= 44;		// バトルカウンター獲得エフェクト挿入中
	public const	int		BRGS_COMP_COUNTER_DISP				= 45;		// バトルカウンター獲得表示中
	public const	int		BRGS_COMP_COUNTER_FIN_EFF			= 46;		// バトルカウンター獲得エフェクト消失中

	public const	int		BRGM_OPEN_AREA_DISP = 5;			// 解放エリア表示フェーズ

	/// <summary>
	/// Despite the BRGM prefix, 50 and 51 are states of phase 5, not phases.
	/// </summary>
	public const	int		BRGM_OA_DISP_INIT					= 50;		// エリア解放演出文挿入開始
	public const	int		BRGM_OA_DISP_EFF					= 51;		// エリア解放エフェクト挿入中
	public const	int		BRGS_OA_DISP						= 52;		// エリア解放表示中
	public const	int		BRGS_OA_FIN_EFF						= 53;		// エリア解放エフェクト消失中

	public const	int		BRGM_PVP_POINT_DISP = 6;			// PVP勝敗演出表示フェーズ

	/// <summary>
	/// PVP states run 60 to 63 and 65 to 69, and no constant has the value 64. After 69 the values
	/// continue as 610, 611 and 612 by appending a digit to 6, because 70 is already the raid
	/// phase's first state.
	/// </summary>
	public const	int		BRGS_BRGM_PVP_POINT_DISP_RES_LOAD	= 60;		// PVP勝敗演出リソースロード
	public const	int		BRGS_BRGM_PVP_POINT_DISP_INIT		= 61;		// 初期状態
	public const	int		BRGS_BRGM_PVP_POINT_DISP_MVP_EFF	= 62;		// MVPエフェクト演出中
	public const	int		BRGS_BRGM_PVP_POINT_DISP_MVP		= 63;		// MVPキャラ表示中
	public const	int		BRGS_BRGM_PVP_POINT_DISP_POINT_UP	= 65;		// 獲得ポイント表示中
	public const	int		BRGS_BRGM_PVP_POINT_DISP_POINT_WAIT	= 66;		// 獲得ポイント表示中
	public const	int		BRGS_BRGM_PVP_POINT_DISP_CLASS_UP	= 67;		// 階級アップ表示中
	public const	int		BRGS_BRGM_PVP_POINT_DISP_CLASS_WAIT	= 68;		// 階級表示中
	public const	int		BRGS_BRGM_PVP_POINT_DISP_EFF_WAIT	= 69;		// エフェクト待機中
	public const	int		BRGS_BRGM_PVP_POINT_DISP_FIN_EFF	= 610;		// エフェクト待機中
	/// <summary>
	/// These enemy information states use a GS prefix but sit in the PVP phase's 6xx range.
	/// </summary>
	public const	int		GSEnemyUnitInit				= 611;	// 敵情報の初期化


	public const	int		GSpvpEnemyUnitDisp			= 612;	// 敵情報表示

	public const	int		BRGM_RAID_APPEAR_DISP = 7;			// ボス出現表示フェーズ

	public const	int		BRGS_RAID_APPEAR_DISP_INIT			= 70;		// 初期状態
	public const	int		BRGS_RAID_APPEAR_DISP_RES_LOAD		= 71;		// リソースロード
	public const	int		BRGS_RAID_APPEAR_DISP_FIN_WAIT		= 72;		// 終了演出完了待ち

	/// <summary>
	/// From phase 8 on, names use mixed-case BrGm and BrGs prefixes, and values keep the tens-digit
	/// pattern, for example 80 and 81 for phase 8.
	/// </summary>
	public const	int		BrGmRaidRewrdDisp					= 8;		// レイドバトル報酬表示フェーズ

	public const	int		BrGsRaidRwdInit						= 80;		// 初期状態
	public const	int		BrGsRaidRwdWait						= 81;		// 獲得レイドバトル報酬表示中

	public const	int		BrGmRewardItemDisp					= 9;		// 獲得アイテム表示フェーズ

	public const	int		BrGsRewardItemResLoad				= 90;		// アイテムリソースロード
	public const	int		BrGsRewardItemWait					= 91;		// アイテムエフェクト待機
	public const	int		BrGsRewardItemInit					= 92;		// アイテム表示初期化
	public const	int		BrGsRewardItemDisplay				= 93;		// アイテム表示

	/// <summary>
	/// Phases 10 to 13 each move to another scene and have no states listed here.
	/// </summary>
	public const	int		BRGM_CHANGE_SCENE = 10;				// シーン遷移フェーズ

	public const	int		BRGM_CHANGE_PVP_SCENE = 11;				// シーン遷移フェーズ

	public const	int		BrGMChangeRaidScene					= 12;		// レイドバトルシーン遷移フェーズ

	public const	int		BrGMChangeAreaSelect				= 13;		// マップシーン遷移フェーズ

	/// <summary>
	/// Phase 14 has two digits, so its states are 141 and 142: the phase number followed by one
	/// digit.
	/// </summary>
	public const	int		BrGmEventPointGet					= 14;		// ガチャポイントGET表示フェーズ

	public const	int		BrGsEventInit						= 141;		// 初期化
	public const	int		BrGsEventWait						= 142;		// GET表示


	//--------------------------------
	// 定義定数
	//--------------------------------
	public const    int     MAX_OF_UNIT_CHARA                 = 6;	// 獲得可能キャラ数

	public const	float	DispMVPCharaTime					= 0.5f;			// MVPキャラの表示時間
	public const	float	MVPCharaMoveTime					= 1.0f;			// MVPキャラの移動演出時間
	public const    float   ClassUpTime							= 3.0f;         // クラスアップ演出時間

	public const	float	LeargeRewardItemHeight				= 100.0f;		// 報酬アイテムリストの高さ

	/// <summary>
	/// Vector3 is a struct and cannot be const in C#, so the positions are static readonly fields
	/// instead.
	/// </summary>
	public static readonly Vector3 RankUpResultImgPos			= new Vector3( 0.0f, 65.0f, 0.0f);
	public static readonly Vector3 RankUpClassPos				= new Vector3( -440.0f, -80.0f, 0.0f);
    
	public static readonly Vector3 BRRwdBasePos  = new Vector3( 0.0f, -85.0f,  0.0f );
    
	public const	string	RaidRwdDamage						= "今回与えたダメージ：";
	public const	string	RaidRwdTotalDmg						= "与えたダメージ合計：";
	/// <summary>
	/// Each success and failure word is held as two single-character strings; Success1 plus
	/// Success2 gives the whole word.
	/// </summary>
	public const	string	RaidRwdSuccess1						= "成";
	public const	string	RaidRwdSuccess2						= "功";
	public const	string	RaidRwdFailure1						= "失";
	public const	string	RaidRwdFailure2						= "敗";
	/// <summary>
	/// The embedded newline splits this message over two lines.
	/// </summary>
	public const	string	RaidRwdFailureMsg					= "手ごわい相手でしたね…！\n態勢を整えてから再び挑みましょう！";

	/// <summary>
	/// Values are set explicitly, so converting these members to and from int gives exactly 0, 1
	/// and 2.
	/// </summary>
	public enum BRTutorialStep{
		none        = 0,
		getUnit     = 1,
		finish      = 2,
	}
	/// <summary>
	/// This enum has one member, and its value is 2, not 0.
	/// </summary>
	public enum BRTutorialPageNum{
		first       = 2,
	}

	/// <summary>
	/// Members take the default values normal 0 and capture 1. BRGetCharaDisp casts them to int to
	/// compare with the drop_kind field of the result data.
	/// </summary>
	public enum dropKind
	{
		normal,
		capture,
	}
	/// <summary>
	/// These suffixes are appended straight after the dropped unit's name, with no space, in
	/// BRGetCharaDisp.CreateMsgWindow.
	/// </summary>
	public const	string	NormalDropMsg						= "を獲得しました！";
	public const	string	CaptureDropMsg						= "を鹵獲しました！";


	/// <summary>
	/// Values follow declaration order, with none as 0.
	/// </summary>
	public enum SelectesAction
	{
		none,
		RaidBattle,
		Home,
		Sally,
	}


	//--------------------------------
	// パス
	//--------------------------------
	public const	string	BRImagePath							= "Images/BattleResult/";
	public const	string	ClassDownPath						= "Images/BattleResult/PointGet/class_down";
	public const	string	ClassUpPath							= "Images/BattleResult/PointGet/class_up";

	public const	string	IchigayaMini2						= "Images/LoadingView/Tips/ichigaya_02";
	public const	string	IchigayaMini3						= "Images/LoadingView/Tips/ichigaya_03";
	public const    string  BtlBtnImagePath				        = "Images/ManeuverView/Btn/ensyu_enemy_select_btn";

	public const	string	BRPrefbPath							= "Prefabs/BattleResult/";
	public const	string	DtlPointPrefbPath					= "Prefabs/BattleResult/DetailPoint";
	public const    string  RaidBossAppeaPrefabPath             = "Prefabs/BattleResult/Raid/RaidBossAppea";
	public const    string  RaidPVPRwdPrefabPath                = "Prefabs/BattleResult/Raid/RaidReward";
	public const    string  RaidBossVanishPath                  = "Prefabs/BattleResult/Raid/RaidBossVanish";
	public const	string	GetRewardPrefabPath					= "Prefabs/BattleResult/GetReward";
	public const	string	LargeRewardItemPrefabPath			= "Prefabs/BattleResult/RewardItemLarge";
	public const    string  CommonBtnPrefabPath                 = "Prefabs/Common/GUI/Button";
	public const string BackHomeBtnPrefabPath               = "Prefabs/BattleResult/Btn/backHomeBtn";
	public const string NextResultBtnPrefabPath               = "Prefabs/BattleResult/Btn/battleResultNextBtn";

	public const    string  UnitDispWindowPrefabPath            = "Prefabs/BattleResult/UnitDispWindow";

}
