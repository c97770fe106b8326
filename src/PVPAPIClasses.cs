/// <summary>
/// 対人戦API
/// </summary>	
/// ・PVP_url	/api/pvp
/// 
/// ・pvp_home	PvP Home API	Ver2.0以降対応
/// ・pvp_ranking	PvP ランキング API	Ver2.0以降対応
/// ・pvp_battle_init	PvP バトル開始情報 API	Ver2.0以降対応
/// ・pvp_battle_start	PvP バトル開始 API	Ver2.0以降対応

using System.Collections.Generic;
using Quarotor.Common.Network;

/// <summary>
/// Home response of the PvP API: cooldown, ranking data, stamina, unit, stamina purchase item,
/// rewards and repair data.
/// </summary>
public class ResPVPBase {
	public ResPVPBase() {
	}
	
	//クールダウン情報
	public CoolTime cool {get; set; }
	
	//PvP情報
	public PVPInfo info { get; set; }

	//必要なライフ
	public CostInfo life { get; set; }

	//ユニット情報
	public PVPUnitInfo unit { get; set; }
	
	//購入情報
	public BCPurchase purchase {get; set; }
	
	//配信報酬情報
	public List<RewardItem> rwd { get; set; }
	
	//チュートリアル情報
	public int tuto { get; set; }

	//修理アイテム情報
	public ResRepairUnitsAll repair { get; set; }
}

/// <summary>
/// Start and end of the cooldown as strings exactly as sent.
/// </summary>
public class CoolTime {
	public CoolTime() {
	}
	
	/// <summary>
	/// 終了時間
	/// </summary>
	public string end { get; set; }
	
	/// <summary>
	/// 開始時間
	/// </summary>
	public string start { get; set; }

}

public class PVPInfo {
	public PVPInfo() {
	}
	/// <summary>
	/// 開放条件
	/// 0：開放するな
	/// 1：開放条件合格
	/// </summary>
	public int is_open {get; set;}
		
	public int id {get; set;}
	
	/// <summary>
	/// PvPランキング
	/// 1:プレイヤーの前にランキングユーザが居る
	/// 2:プレイヤーの後にランキングユーザが居る
	/// </summary>
	public int idx {get; set;}
	
	/// <summary>
	/// PvP番号
	/// </summary>
	public int medal {get; set;}
	
	public string name {get; set;}
	
	public int next_id {get; set;}
	
	public int point {get; set;}
	
	public int rankdown {get; set;}
	
	/// <summary>
	/// プレイヤーのpvpランキング
	/// </summary>
	public int ranking {get; set;}
	
	/// <summary>
	/// プレイヤーの前のpvpユーザーとの距離
	/// </summary>
	public int rankup {get; set;}
	
	/// <summary>
	/// pvp報酬情報
	/// 0：報酬必要しない
	/// 1：PvP報酬を渡す必要要る
	/// </summary>
	public int reward {get; set;}
	
	/// <summary>
	/// 総合力
	/// </summary>
	public int total {get; set;}
	
	/// <summary>
	/// 連続勝利回数
	/// </summary>
	public int win {get; set;}
	
	/// <summary>
	/// ランキング入りアナウンス表示判断フラグ
	/// 0：デフォルト値
	/// 1：処理済みフラグ
	/// </summary>
	public int start_noticed {get; set;}
	
	/// <summary>
	/// 交換可能なコイン数
	/// </summary>
	public int get_coin {get; set;}
	
	/// <summary>
	/// 交換可能なアイテム情報
	/// </summary>
	public List<ItemInfo> get_item { get; set; } 
} 

public class CostInfo {
	public CostInfo() {
	}
	
	/// <summary>
	/// ライフ上限
	/// </summary>
	public int max {get; set;}

	/// <summary>
	/// 現在のライフ
	/// </summary>
	public int now {get; set;}

	/// <summary>
	/// 消費したライフ
	/// </summary>
	public int remain {get; set;}
	
	/// <summary>
	/// 回復
	/// </summary>
	public int recovery {get; set;}
}

/// <summary>
/// The player's PvP unit as returned by the home API; ptl is its total power.
/// </summary>
public class PVPUnitInfo {
	public PVPUnitInfo() {
	}
	
	/// <summary>
	/// 遠征チェック情報
	/// </summary>
	public CheckInfo check {get; set; }
	
	/// <summary>
	/// ユニット名
	/// </summary>
	public string name {get; set; }
	
	/// <summary>
	/// リーダのcid
	/// </summary>
	public int leader {get; set; }
	
	/// <summary>
	/// メンバ
	/// </summary>
	public List<UnitMember> member {get; set; }
	
	/// <summary>
	/// 総合力
	/// </summary>
	public TotalPower ptl {get; set; }
}

public class CheckInfo {
	public CheckInfo() {
	}
	
	/// <summary>
	/// エラーメッセージ
	/// </summary>
	public string msg {get; set; }
	
	/// <summary>
	/// 編成NGフラグ
	/// 0：OK
	/// 1：NG
	/// </summary>
	public int ng_num {get; set; }
}

/// <summary>
/// Per-character data; state uses the listed codes 0 to 4, and only 2 allows stamina recovery.
/// </summary>
public class PVPMemberInfo {
	public PVPMemberInfo() {
	}
	
	/// <summary>
	/// キャラクターID
	/// </summary>
	public int cid {get; set; }
	
	/// <summary>
	/// テクスチャキー
	/// </summary>
	public string img {get; set; }

	/// <summary>
	/// kind
	/// </summary>
	public int kind {get; set;}
	
	/// <summary>
	/// HP最大値
	/// </summary>
	public int hp_max {get; set; }
	
	/// <summary>
	/// 現在のhp
	/// </summary>
	public int hp {get; set; }
	
	/// <summary>
	/// キャラクターの現在のレベル
	/// </summary>
	public int lv {get; set; }
	
	/// <summary>
	/// 配置順
	/// </summary>
	public int idx {get; set; }
	
	/// <summary>
	/// キャラクター名
	/// </summary>
	public string name {get; set;}

	/// <summary>
	/// 配置キャラクターの愛称
	/// </summary>
	public string nickname {get; set;}
	
	/// <summary>
	/// スキル情報
	/// </summary>
	public List<SkillInfo> skill {get; set; }
	
	/// <summary>
	/// キャラ状態
	/// 0:出撃可能、1:出撃不可、2:回復中かつ出撃不可（BC回復可能）、3:修理中、4:出撃中
	/// </summary>
	public int state {get; set; }
}

public class SkillInfo {
	public SkillInfo() {
	}

	/// <summary>
	/// ユニークID
	/// </summary>
	public int uid {get; set;}
	
	/// <summary>
	/// スキルタイトル
	/// </summary>
	public string title {get; set;}

	/// <summary>
	/// スキルテキスト
	/// </summary>
	public string info {get; set;}

	/// <summary>
	/// スキルタイプ
	/// 各スキルの TYPE 値参照
	/// </summary>
	public int type {get; set;}

	/// <summary>
	/// スキル発動範囲
	/// 各スキルの KIND 値参照
	/// </summary>
	public int kind {get; set;}
	
	/// <summary>
	/// スキル発動条件
	/// 各スキルの TARGET 値参照
	/// </summary>
	public int target {get; set;}
	
	/// <summary>
	/// スキル変動値
	/// </summary>
	public int var1 {get; set;}
	
	/// <summary>
	/// スキル対象兵科
	/// </summary>
	public int var2 {get; set;}
	
	/// <summary>
	/// 未定義
	/// </summary>
	public int var3 {get; set;}

}

/// <summary>
/// Stamina purchase product; sku, num, price, name and gno are copied unchanged into the store
/// request.
/// </summary>
public class BCPurchase {
	public BCPurchase() {
	}
	
	/// <summary>
	/// ゲームマネー番号
	/// </summary>
	public int gno {get; set;}
	
	/// <summary>
	/// プロダクトID
	/// </summary>
	public string sku {get; set;}

	/// <summary>
	/// 名前
	/// </summary>
	public string name {get; set;}
	
	/// <summary>
	/// 金額
	/// </summary>
	public int price {get; set;}
	
	/// <summary>
	/// 販売数
	/// </summary>
	public int num { get; set; }
}



/// <summary>
/// Battle-start response; token is copied into the sortie data so the battle can be started with
/// it.
/// </summary>
public class ResPVPBtlConf {
	public ResPVPBtlConf() {
	}
	
	/// <summary>
	/// api実行の成否結果
	/// </summary>
	public Api_Res api_res { get; set; }
	
	/// <summary>
	/// 遠征開始token
	/// </summary>
	public int token { get; set; }
	
	/// <summary>
	/// プレイヤー勢力情報
	/// </summary>
	public PVPPlayerInfo player { get; set; }
	
	/// <summary>
	/// 敵勢力情報
	/// </summary>
	public PVPRivalInfo rival { get; set; }
	
	/// <summary>
	/// 遠征前及び戦闘中に流れるメッセージ情報
	/// </summary>
	public SortieTips word { get; set; }
}

/// <summary>
/// 遠征開始情報プレイヤー勢力情報
/// </summary>
public class PVPPlayerInfo {
	public PVPPlayerInfo() {
	}
	
	/// <summary>
	/// プレイヤー名
	/// </summary>
	public string name { get; set; }
	
	/// <summary>
	/// 総司令官レベル
	/// </summary>
	public int lv { get; set; }
	
	/// <summary>
	/// 総司令官称号
	/// </summary>
	public string title { get; set; }
	
	public int hq_life { get; set; }
	
	public int hq_def { get; set; }
	
	/// <summary>
	/// ユニット情報
	/// </summary>
	public PVPBtlUnitInfo unit { get; set; }

}

/// <summary>
/// A rival carries the player fields plus the ability list that is passed on to the battle as abl.
/// </summary>
public class PVPRivalInfo : PVPPlayerInfo {
	public PVPRivalInfo() {
	}
	
	/// <summary>
	/// 配置能力情報
	/// </summary>
	public List<Quarotor.Common.Network.PlayerAbility> abl { get; set; }
	
}

/// <summary>
/// 遠征開始ユニット情報
/// </summary>
public class PVPBtlUnitInfo {
	/// <summary>
	/// Unit sent in the battle response; leader, member and name feed the sortie, and the rival's
	/// ptl replaces the enemy total power.
	/// </summary>
	public PVPBtlUnitInfo() {
	}
	
	/// <summary>
	/// ユニット名
	/// </summary>
	public string name { get; set; }
	
	/// <summary>
	/// リーダのcid
	/// </summary>
	public int leader { get; set; }
	
	/// <summary>
	/// メンバ
	/// </summary>
	public List<UnitMember> member { get; set; }
	
	/// <summary>
	/// 遠征チェック情報
	/// </summary>
	public SallyCheck check { get; set; }
	
	/// <summary>
	/// 戦闘タクティクス
	/// </summary>
	public PVPTacticsSkill skill { get; set; }
	
	/// <summary>
	/// 総合力
	/// </summary>
	public TotalPower ptl { get; set; }
}

/// <summary>
/// 遠征開始スキル情報
/// </summary>
public class PVPTacticsSkill {
	/// <summary>
	/// Tactics skills grouped as buffs, debuffs and opening support, each an array that may arrive
	/// empty.
	/// </summary>
	public PVPTacticsSkill() {
	}
	
	/// <summary>
	/// バフ
	/// </summary>
	public SkillInfo []buff { get; set; }
	
	/// <summary>
	/// デバフ
	/// </summary>
	public SkillInfo []debuff { get; set; }
	
	/// <summary>
	/// 開戦支援
	/// </summary>
	public SkillInfo []battle { get; set; }
	
}
