using System;
using UnityEngine;

namespace Quarotor.Common.Network
{
	/// <summary>
	/// 通信定義
	/// </summary>
	public static class WWWDef
	{
		/// <summary>
		/// ネットワーク結果を定義
		/// </summary>
		public enum Result
		{
			/// <summary>
			/// 初期値
			/// </summary>
			None = -2,

			/// <summary>
			/// 成功
			/// </summary>
			Success = -1,

			/// <summary>
			/// タイムアウト
			/// </summary>
			TimeOut = 0,

			/// <summary>
			/// HTTP通信エラー
			/// </summary>
			GenericError,

			/// <summary>
			/// メンテナンス中
			/// </summary>
			Maintenance,

			/// <summary>
			/// サーバーエラー
			/// </summary>
			SurverError,

			/// <summary>
			/// シリアルコードエラー
			/// </summary>
			SerialCodeError
		}

		/// <summary>
		/// エラー発生時の実行アクションを定義
		/// </summary>
		public enum ErrorHandledAct
		{
			/// <summary>
			/// ダイアログ表示のみ
			/// </summary>
			None = 0,
			/// <summary>
			/// シーン再読み込み
			/// </summary>
			SceneLoad,

			/// <summary>
			/// 強制リロード
			/// </summary>
			ForceReload,

			/// <summary>
			/// アプリケーションアップデート
			/// </summary>
			AppUpdate,
		}

		/// <summary>
		/// スクリプト呼び出し種類
		/// </summary>
		public enum APIType
		{
			/// <summary>
			/// ErrorApi and None are negative so that they never collide with a ScriptNames index.
			/// GetAPIPath checks only for ErrorApi, so None must not reach it.
			/// </summary>
			ErrorApi = -2,
			/// <summary>
			/// Every value from PlayerCheck (0) onward is used as an index into ScriptNames.
			/// Adding, removing or reordering a member here needs the same change at the same
			/// position in that table, or every later request goes to the wrong script.
			/// </summary>
			None = -1,

			/// <summary>
			/// 初回起動（ユーザー作成確認）
			/// </summary>
			PlayerCheck = 0,															// rte_player_check.php

			/// <summary>
			/// アプリケーション起動（セッション開始）
			/// </summary>
			SessionStart,																// rte_session_start.php

			/// <summary>
			/// プレイヤー情報登録
			/// </summary>
			PlayerMake,																	// rte_player_make.php

			/// <summary>
			/// 卒寮者一覧
			/// </summary>
			MakeCharaSelect,															// rte_player_make_chara_select.php

			/// <summary>
			/// チュートリアル戦闘部隊情報取得
			/// </summary>
			TutorialCombatPlayerUnitList = 4,											// rte_player_sortie_unit_tutorial.php

			/// <summary>
			/// TOP画面情報取得
			/// </summary>
			HomeInfo,																	// rte_home.php

			/// <summary>
			/// 　依頼基本情報
			/// </summary>
			OederBaseInfo,																// rte_order_baseinfo.php

			/// <summary>
			/// 依頼クリア報酬受け取り
			/// </summary>
			OrderGetReward,																// rte_order_getreward.php

			/// <summary>
			/// 出撃エリア一覧
			/// </summary>
			SortieAllowList,															// rte_player_sortie_list.php

			/// <summary>
			/// エリア毎GLID一覧
			/// </summary>
			SortieAreaGlidList,															// rte_player_sortie_pref_grid.php

			/// <summary>
			/// 兵団設定
			/// </summary>
			OrganizationChangeMember,													// rte_player_unit_member_do.php

			/// <summary>
			/// 出撃兵団情報取得
			/// </summary>
			SortieUnitList,																// rte_player_unit_info.php

			/// <summary>
			/// 戦闘部隊情報取得
			/// </summary>
			CombatPlayerUnitList,														// rte_player_sortie_unit.php

			/// <summary>
			/// 敵部隊情報取得
			/// </summary>
			CombatEnemyUnitList,														// rte_sortie_enemy_unit.php

			/// <summary>
			/// 戦闘開始
			/// </summary>
			CombatStart,																// rte_sortie_start.php

			/// <summary>
			/// 戦闘終了
			/// </summary>
			CombatResult,																// rte_player_sortie_result.php

			/// <summary>
			/// 演習場一覧
			/// </summary>
			ManeuverList,																// rte_player_maneuver_list.php

			/// <summary>
			/// 演習場戦闘終了
			/// </summary>
			ManeuverResult,																// rte_maneuver_result.php

			/// <summary>
			/// 演習場戦闘開始
			/// </summary>
			ManeuverStart,																// rte_maneuver_start.php

			/// <summary>
			/// 演習場戦闘プレイヤー部隊取得
			/// </summary>
			ManeuverPlayerUnitList,														// rte_player_sortie_unit_maneuver.php

			/// <summary>
			/// 遠征一覧
			/// </summary>
			DispatchList,																// rte_player_dispatch_list.php

			/// <summary>
			/// 遠征出撃選択
			/// </summary>
			DispatchDo,																	// rte_player_dispatch_do.php

			/// <summary>
			/// 研究基本情報
			/// </summary>
			InvResearchBaseInfo,														// rte_research_baseinfo.php

			/// <summary>
			/// 技術投資
			/// </summary>
			InvResearchTechLevelUpdate,													// rte_research_techlv_update.php

			/// <summary>
			/// 金剛ガール譲渡
			/// </summary>
			InvWeaponGirlGet,															// rte_weapongirl_receive.php

			/// <summary>
			/// 金剛ガール生成ライン状態情報
			/// </summary>
			InvWeaponGirlLineInfo,														// rte_weapongirl_line_info.php

			/// <summary>
			/// 金剛ガール生成
			/// </summary>
			InvWeaponGirlMake,															// rte_weapongirl_make.php

			/// <summary>
			/// リミテッド金剛ガール生成
			/// </summary>
			InvWeaponGirlMakeLimited,													// rte_weapongirl_make_limited.php

			/// <summary>
			/// 金剛ガール一括生成
			/// </summary>
			InvWeaponGirlMake10Limited,													// rte_weapongirl_make_limited_multi.php

			/// <summary>
			/// 金剛ガール生成（投資リセット）
			/// </summary>
			InvWeaponGirlRapidMake,														// rte_weapongirl_rapid_make.php

			/// <summary>
			/// 金剛ガール生成可能情報
			/// </summary>
			InvWeaponGirlList,															// rte_weapongirl_make_list.php

			/// <summary>
			/// リミテッド金剛ガール生成可能情報
			/// </summary>
			InvWeaponGirlLimitedList,													// rte_weapongirl_make_limited_list.php

			/// <summary>
			/// 工廠装備廃棄
			/// </summary>
			InvArmsDestroy,																// rte_arms_discharge_do.php

			/// <summary>
			/// 工廠装備生成
			/// </summary>
			InvArmsMake,																// rte_arms_make.php

			/// <summary>
			/// リミテッド工廠装備生成
			/// </summary>
			InvArmsMakeLimited,															// rte_arms_make_limited.php

			/// <summary>
			/// 工廠装備生成可能情報
			/// </summary>
			InvArmsList,																// rte_arms_make_list.php

			/// <summary>
			/// 工廠装備生成可能情報（リミテッド）
			/// </summary>
			InvArmsListLimited,															// rte_arms_make_list_limited.php

			/// <summary>
			/// 所持装備品情報
			/// </summary>
			InvArmsOwnList,																// rte_arms_discharge_list.php

			/// <summary>
			/// 兵器コア工廠情報　
			/// </summary>
			InvArmsDevTree,																// rte_arms_tree.php

			/// <summary>
			/// 工廠研究
			/// </summary>
			InvArmsTreeUnlock,															// rte_arms_tree_unlock.php

			/// <summary>
			/// 補充コイン交換情報
			/// </summary>
			InvExchangeItem,															// rte_wgm_point_exchange_list.php

			/// <summary>
			/// 補充コイン交換
			/// </summary>
			InvExchangeDo,																// rte_wgm_point_exchange_do.php

			/// <summary>
			/// 兵団設定基本情報
			/// </summary>
			OrganizationUnitInfo,														// rte_player_unit_info.php

			/// <summary>
			/// 兵団解除	
			/// </summary>
			OrganizationUnitDisband,													// rte_player_unit_disband.php

			/// <summary>
			/// 所持者リスト　
			/// </summary>
			OrganizationCharaList,														// rte_player_chara_list.php

			/// <summary>
			/// 兵団メンバー変更情報	
			/// </summary>
			OrganizationUnitMemberChangeList,											// rte_player_unit_member_changelist.php

			/// <summary>
			/// メンバー変更
			/// </summary>
			OrganizationUnitMemberDo,													// rte_player_unit_member_do.php

			/// <summary>
			/// 解放可能者リスト
			/// </summary>
			OrganizationCharaDischargeList,												// rte_player_chara_discharge_list.php

			/// <summary>
			/// 解放実行
			/// </summary>
			OrganizationCharaDischargeDo,												// rte_player_chara_discharge_do.php

			/// <summary>
			/// カスタマイズリスト
			/// </summary>
			OrganizationCharaCustomList,												// rte_player_chara_custom_list.php

			/// <summary>
			/// カスタマイズ
			/// </summary>
			OrganizationCharaCustomDo,													// rte_player_chara_custom_do.php

			/// <summary>
			/// 解放最適化
			/// </summary>
			OrganizationCharaDischargeOne,												// rte_player_chara_discharge_one.php

			/// <summary>
			/// 装備確認
			/// </summary>
			OrganizationCharaEquipList,													// rte_player_chara_equip_list.php

			/// <summary>
			/// 装備
			/// </summary>
			OrganizationCharaEquipDo,													// rte_player_chara_equip_do.php

			/// <summary>
			/// ランクアップ確認
			/// </summary>
			OrganizationCharaRankup,													// rte_player_chara_rankup_one.php

			/// <summary>
			/// ランクアップ
			/// </summary>
			OrganizationCharaRankupDo,													// rte_player_chara_rankup_do.php

			/// <summary>
			/// パージ確認
			/// </summary>
			OrganizationCharaPurgation,													// rte_purgation_confirm.php

			/// <summary>
			/// パージ
			/// </summary>
			OrganizationCharaPurgationDo,												// rte_purgation_do.php

			/// <summary>
			/// プロテクト
			/// </summary>
			OrganizationCharaProtect,													// rte_player_chara_protect.php

			/// <summary>
			/// 好感度アイテム
			/// </summary>
			OrganizationIetmList,														// rte_affection_confirm.php

			/// <summary>
			/// 好感度アイテム
			/// </summary>
			OrganizationUseItem,														// rte_affection_do.php

			/// <summary>
			/// ケッコン確認
			/// </summary>
			OrganizationMarriageItem,													// rte_marriage_confirm.php

			/// <summary>
			/// ケッコン
			/// </summary>
			OrganizationMarriageDo,														// rte_marriage_do.php

			/// <summary>
			/// ボーナスリスト
			/// </summary>
			OrganizationBonusList,														// rte_bonus_list.php

			/// <summary>
			/// ボーナス解放
			/// </summary>
			OrganizationBonusDo,														// rte_bonus_do.php

			/// <summary>
			/// ボーナス再設定
			/// </summary>
			OrganizationBonusReset,														// rte_bonus_reset.php

			/// <summary>
			/// 修復情報
			/// </summary>
			RepairInfo,																	// rte_repair_info.php

			/// <summary>
			/// 修復
			/// </summary>
			RepairDo,																	// rte_repair_do.php

			/// <summary>
			/// 修復（投資リセット）
			/// </summary>
			RepairRapid,																// rte_repair_rapid.php

			/// <summary>
			/// 戦闘終了（修復）
			/// </summary>
			RepairUnitDo,																// rte_repair_unit_do.php

			/// <summary>
			/// 戦闘記録情報
			/// </summary>
			RecordListInfo,																// rte_result_list.php

			/// <summary>
			/// 再編可能な足りない装備情報一覧
			/// </summary>
			RearrangeListInfo,															// rte_rearrange_list.php

			/// <summary>
			/// 兵団再編成
			/// </summary>
			RearrangeExecute,															// rte_rearrange_exec.php

			/// <summary>
			/// 兵団再編成での不足装備分購入
			/// </summary>
			RearrangeBuying,															// rte_rearrange_buy.php

			/// <summary>
			/// ライセンス情報取得
			/// </summary>
			PurchaseLicense,															// rte_purchase_lickey.php

			/// <summary>
			/// 購入記録情報要求
			/// </summary>
			PurchaseStart,																// rte_purchase_start.php

			/// <summary>
			/// 購入記録情報登録
			/// </summary>
			PurchaseUpdate,																// rte_purchase_update.php

			/// <summary>
			/// 購入終了
			/// </summary>
			PurchaseFinish,																// rte_purchase_finish.php

			/// <summary>
			/// トークン取得（DoPaymentStart後）
			/// </summary>
			PurchaseResumeToken,														// rte_purchase_resume.php

			/// <summary>
			/// ビットキャットコイン情報
			/// </summary>
			VMPurchaseCoinsInfo,														// rte_shop_vm_list.php

			/// <summary>
			/// ビットキャットマネー情報
			/// </summary>
			VMInfo,																		// rte_player_vmoney.php

			/// <summary>
			/// ビットキャットマネー課金開始
			/// </summary>
			VMPurchaseStart,															// vm_mobile/rte_purchase_start.php

			/// <summary>
			/// ビットキャットマネー課金情報更新
			/// </summary>
			VMPurchaseUpdate,															// vm_mobile/rte_purchase_update.php

			/// <summary>
			/// ビットキャットマネー課金終了
			/// </summary>
			VMPurchaseFinish,															// vm_mobile/rte_purchase_finish.php

			/// <summary>
			/// 誕生日登録
			/// </summary>
			RegisterBirth,																// vm_mobile/rte_register_birth.php

			/// <summary>
			/// 商店一覧情報
			/// </summary>
			ShopList,																	// rte_shop_list.php

			/// <summary>
			/// 購入　北門で敵を倒す確認
			/// </summary>
			ShopSelect,																	// rte_shop_seq.php

			/// <summary>
			/// 購入実行
			/// </summary>
			ShopConfirm,																// rte_shop_confirm.php

			/// <summary>
			/// 図鑑一覧情報
			/// </summary>
			CharaDictionaryList,														// rte_book_list.php

			/// <summary>
			/// 図鑑詳細情報
			/// </summary>
			CharaDictionaryDetail,														// rte_book_detail.php

			/// <summary>
			/// 　獲得可能報酬一覧
			/// </summary>
			RewardList,																	// rte_reward_list.php

			/// <summary>
			/// 報酬取得
			/// </summary>
			RewardGet,																	// rte_reward_get.php

			/// <summary>
			/// 全報酬取得
			/// </summary>
			RewardGetAll,																// rte_reward_get_all.php

			/// <summary>
			/// ミッション説明
			/// </summary>
			MissionBingoGet,															// rte_player_mission_bingo_start.php

			/// <summary>
			/// プレイヤー管理詳細画面
			/// </summary>
			HomeList,																	// rte_home_list.php

			/// <summary>
			/// シリアルコード引きつぎ要求
			/// </summary>
			TakeoverStart,																// rte_takeover_start.php

			/// <summary>
			/// シリアルコード引きつぎ
			/// </summary>
			TakeoverInput,																// rte_takeover_input.php

			/// <summary>
			/// シリアルコード引きつぎ終了
			/// </summary>
			TakeoverFinish,																// rte_takeover_finish.php

			/// <summary>
			/// 　プラットフォーム引きつぎ（シリアル替わり）の実行
			/// </summary>
			PFTakeoverInput,															// rte_pftakeover_input.php

			/// <summary>
			/// プラットフォーム引きつぎの終了
			/// </summary>
			PFTakeoverFinish,															// rte_pftakeover_finish.php

			/// <summary>
			/// プラットフォーム引きつぎ初期チュートリアル終了
			/// </summary>
			PFTutorialFinish,															// rte_pfevent_tutorial_finish.php

			/// <summary>
			/// 非表示ゆうべのできごと解除
			/// </summary>
			HiddenNews,																	// rte_player_news_hidden.php

			/// <summary>
			/// エリア説明
			/// </summary>
			EventRule,																	// rte_event_rule.php

			/// <summary>
			/// エリア別ユニオンポイント
			/// </summary>
			EventReport,																// rte_event_report.php

			/// <summary>
			/// エリアマップ情報取得
			/// </summary>
			EventSortieMap,																// rte_sortie_map_data.php

			/// <summary>
			/// 残機復帰　広告確認済み報告
			/// </summary>
			EventAdvWatched,															// rte_player_event_adv_watched.php

			/// <summary>
			/// 残機復帰
			/// </summary>
			EventReviveConfirm,															// rte_revive_confirm.php

			/// <summary>
			/// 残機復帰使用
			/// </summary>
			EventReviveDo,																// rte_revive_do.php

			/// <summary>
			/// ポイント交換情報取得
			/// </summary>
			EventPointExchangeList,														// rte_event_exchange_list.php

			/// <summary>
			/// ポイントを交換
			/// </summary>
			EventPoineExchangeDo,														// rte_event_exchange_do.php

			/// <summary>
			/// シリアルコード発行数取得
			/// </summary>
			EventSerialCodeListStat,													// rte_player_serial_list.php

			/// <summary>
			/// シリアルコード入力
			/// </summary>
			SerialCodeInput,															// rte_serial_input.php

			/// <summary>
			/// PVPホーム
			/// </summary>
			PVPHome,																	// rte_pvp_home.php

			/// <summary>
			/// PVP戦闘開始
			/// </summary>
			PVPBattleStart,																// rte_pvp_battle_start.php

			/// <summary>
			/// PVP戦闘終了
			/// </summary>
			PVPResult,																	// rte_pvp_battle_result.php

			/// <summary>
			/// PVPランキング
			/// </summary>
			PVPRanking,																	// rte_pvp_view_ranking.php

			/// <summary>
			/// ポイント交換情報
			/// </summary>
			PVPItemExchangeList,														// rte_pvp_item_exchange_list.php

			/// <summary>
			/// 交換する
			/// </summary>
			PVPItemExchangeDo,															// rte_pvp_item_exchange_do.php

			/// <summary>
			/// PVPルール説明
			/// </summary>
			PVPRule,

			/// <summary>
			/// 兵団設定画面情報取得
			/// </summary>
			PvPOrganizationUnitInfo,													// rte_pvp_unit_info.php

			/// <summary>
			/// 兵団名変更
			/// </summary>
			PvPChangeBattalionName,														// rte_pvp_unit_change_name.php

			/// <summary>
			/// 兵団メンバー変更
			/// </summary>
			PvPOrganizationUnitMemberChangeList,										// rte_pvp_unit_member_list.php

			/// <summary>
			/// 兵団員変更を実行
			/// </summary>
			PvPOrganizationUnitMemberDo,												// rte_pvp_unit_member_do.php

			/// <summary>
			/// 兵団解除
			/// </summary>
			PvPOrganizationUnitDisband,													// rte_pvp_unit_disband.php

			/// <summary>
			/// 任命一覧情報
			/// </summary>
			AbilityList,																// rte_player_ability_list.php

			/// <summary>
			/// 任命実行
			/// </summary>
			AbilityAcquireDo,															// rte_player_ability_do.php

			/// <summary>
			/// 興国さに戻る
			/// </summary>
			AbilityReset,																// rte_player_ability_reset.php

			/// <summary>
			/// レイドホーム情報取得
			/// </summary>
			RaidHome,																	//  rte_raid_home.php

			/// <summary>
			/// レイド報酬取得
			/// </summary>
			RaidGetReward,																// rte_raid_getreward.php

			/// <summary>
			/// 救出報酬取得
			/// </summary>
			RaidRescue,																	// rte_raid_rescue.php

			/// <summary>
			/// 参加戦績情報取得
			/// </summary>
			RaidRecord,																	// rte_raid_result.php

			/// <summary>
			/// レイド戦闘開始
			/// </summary>
			RaidBattleStart,															// rte_raid_battle_start.php

			/// <summary>
			/// レイド戦闘終了
			/// </summary>
			RaidResult,																	// rte_raid_battle_result.php

			/// <summary>
			/// フレンド一覧情報取得
			/// </summary>
			FriendList,																	// rte_friend_list.php

			/// <summary>
			/// フレンド検索
			/// </summary>
			FriendSearch,																// rte_friend_search.php

			/// <summary>
			/// フレンド詳細情報取得
			/// </summary>
			FriendDetail,																// rte_pvp_unit_info_other.php

			/// <summary>
			/// フレンド申請する
			/// </summary>
			FriendRequest,																// rte_friend_request.php

			/// <summary>
			/// フレンド申請を承認する
			/// </summary>
			FriendApprove,																// rte_friend_approve.php

			/// <summary>
			/// フレンド削除
			/// </summary>
			FriendDelete,																// rte_friend_delete.php

			/// <summary>
			/// やる気情報取得
			/// </summary>
			ElectionList,																// rte_election_list.php

			/// <summary>
			/// やる気消費
			/// </summary>
			ElectionDo,																	// rte_election_do.php

			/// <summary>
			/// 図鑑基本情報
			/// </summary>
			CharacterInfo,																// rte_info_character.php

			/// <summary>
			/// 装備一覧情報取得　
			/// </summary>
			EquipmentInfo,																// rte_info_equipment.php

			/// <summary>
			/// 戦闘中チェック
			/// </summary>
			BattleProgress,																// rte_battle_still_in_progress.php

			/// <summary>
			/// PVP戦闘準備（PVPView の送信分岐にあるのみ。スクリプトは無い）
			/// </summary>
			PVPBattleInit
		};

		/// <summary>
		/// 送受信の結果状態。
		/// </summary>
		public enum WWWState
		{
			/// <summary>
			/// The explicit numbers keep the states stable if the value is stored or compared as an
			/// int. Ready is 0, so it is also the default for an unassigned field of this type.
			/// </summary>
			Ready = 0,
			Connecting = 1,
			ErrorEvent = 2,
			Finish = 3,
		}

		/// <summary>
		/// WWWレスポンス
		/// </summary>
		public enum ResponseCode
		{
			/// <summary>
			/// 成功
			/// </summary>
			Succes = 1,

			/// <summary>
			/// アプリケーション更新必要
			/// </summary>
			NeedUpdate = 2,

			/// <summary>
			/// メンテナンス中
			/// </summary>
			Maintenance = 3,

			/// <summary>
			/// 緊急メンテナンス
			/// </summary>
			EmergencyMaintenance = 4,

			// 汎用・セーブデータ関連
			#region 汎用・セーブデータ関連
			/// <summary>
			/// プレイヤーが見つからない。
			/// </summary>
			PlayerMissing = 11,

			/// <summary>
			/// 作成数限界。
			/// </summary>
			UnitOver = 12,

			/// <summary>
			/// 装備種類別所持数限界
			/// </summary>
			ArmsOver = 13,

			/// <summary>
			/// NGワード
			/// </summary>
			NGWord = 14,

			/// <summary>
			/// 兵団選択せずに出撃しようとした。
			/// </summary>
			NoBattalion = 21,

			/// <summary>
			/// 兵団からリーダーを解任しようとした。
			/// </summary>
			LeaderAbsence = 22,

			/// <summary>
			/// 編成や入れ替えにて、最も若い配列IDを上回る、より良い配列IDを指定してきた（想定外の挙動）
			/// </summary>
			WrongIDXUnit = 23,

			/// <summary>
			/// DatabaseにUnitIDが存在しない。
			/// </summary>
			UnitCantFound = 24,

			/// <summary>
			/// 武装携行限界に引っかかっている。（金剛ガールが増えると過積載となり、出撃できなくなる。）
			/// </summary>
			NoEquipSlot = 25,

			/// <summary>
			/// 新規で兵団を組み、その兵団に配備しようとした。
			/// </summary>
			NoBattalionSelect = 26,

			/// <summary>
			/// 対象が見つからない。（補充コイン）
			/// </summary>
			NotWorthMaterial = 30,

			/// <summary>
			/// 補充コインが限界に達している。
			/// </summary>
			LifeAlreadyMax = 31,

			/// <summary>
			/// 生成ラインに空きがない。
			/// </summary>
			NoSpaceRepairLine = 32,
			#endregion

			// 共通・生産設備系
			#region 共通・生産系
			/// <summary>
			/// 選択中装備の強化が限界に達している。
			/// </summary>
			EquipLevelAlreadyMax = 40,

			/// <summary>
			/// 使用中生産設備のスロットが一杯で、これ以上使用できない。
			/// </summary>
			NoSpaceMakeLine = 41,

			/// <summary>
			/// 選択中ラインの能力がゼロ以下である。
			/// </summary>
			NonOperationalMakeLine = 42,

			/// <summary>
			/// 選択中ラインが使用中である。
			/// </summary>
			BusyMakeLineSelect = 43,

			/// <summary>
			/// 対象装備設計図を所持していない。
			/// </summary>
			HaveNoMakeItem = 44,

			/// <summary>
			/// 対象のリフレッシュキーを所持していない。
			/// </summary>
			HaveNoRapidMakeItem = 45,

			/// <summary>
			/// 選択した装備は既に解放済みであった。（工廠）
			/// </summary>
			AlreadyUnlockArms = 46,
			#endregion

			// 北門系
			#region 北門
			/// <summary>
			/// 指定の北方での戦闘が許可されていない。
			/// </summary>
			NoTrespassingSorty = 50,

			/// <summary>
			/// 指定の遠征部隊のデータが見つからなかった。
			/// </summary>
			DispatchCantFound = 51,
			#endregion

			// 購入系（VM込み）
			#region 購入系
			/// <summary>
			/// 商店に指定のアイテムがない。
			/// </summary>
			CantFoundProduct = 60,

			/// <summary>
			/// 補充コイン等、お金が足りない。
			/// </summary>
			ShortageCoin = 61,

			/// <summary>
			/// 既に所持している家具を選択した。
			/// </summary>
			AlreadyHaveFurniture = 62,

			/// <summary>
			/// 選択した家具は、既に誰かに設置して貰っている家具だった。
			/// </summary>
			NoFurnitureSelected = 63,
			#endregion

			// 依頼系
			#region 依頼系
			/// <summary>
			/// 指定の依頼IDが見つからなかった。
			/// </summary>
			CantFindOrder = 70,

			/// <summary>
			/// 未解決の依頼に対して、訓練成果報告をしようとした。
			/// </summary>
			OrderNotClearYet = 71,

			/// <summary>
			/// 解決済みの依頼に対して、訓練成果報告をしようとした。
			/// </summary>
			AlreadyClearOrder = 72,
			#endregion

			// 演習場
			#region 演習場
			/// <summary>
			/// 指定の演習場が見つからなかった。
			/// </summary>
			CantFindReward = 80,

			/// <summary>
			/// 報酬を受け取れない。
			/// </summary>
			NoReceiveReward = 81,

			#endregion

			/// <summary>
			/// Database接続、Tran終了エラー。
			/// </summary>
			DB_Error = 91,

			/// <summary>
			/// ライセンスキーが一致しない（セッションチェック）
			/// </summary>
			OtherSessionDetection = 100,

			/// <summary>
			/// ライセンスキーが一致しない（セッションチェック）
			/// </summary>
			FailureStartSession = 101,

			/// <summary>
			/// 値として予期せぬものが渡ってきた。
			/// </summary>
			InvalidParameters = 102,

			/// <summary>
			/// シリアルコード入力エラー
			/// </summary>
			SerialCodeError = 120,

			/// <summary>
			/// シリアルコード入力回数制限中
			/// </summary>
			SerialCodeLocked = 121
		};

		#region プラットフォーム録
		/// <summary>
		/// プラットフォーム録
		/// </summary>
		public enum Platform
		{
			/// <summary>
			/// Explicit values matter here because GetPlatformCode sends the integer. Members after
			/// All are numbered implicitly from 1, so inserting one in the middle shifts every
			/// later code.
			/// </summary>
			All = 0,
			Rakuten,
			YahooMobage,
			IOS,
			Nijiyome,
			Gesoten,
			Mixi,
			GameCity,
			Hangame,
			QooApp,
            /// <summary>
            /// Plala falls in order after QooApp and so has the value 10.
            /// </summary>
            Plala,
			/// <summary>
			/// PoleToWin is pinned to 99, so it does not move when members are added before it.
			/// </summary>
			PoleToWin = 99,
		}

		/// <summary>
		/// 配信マーケット
		/// </summary>
		/// <remarks>
		/// 配信マーケット種別です。
		/// プラットフォーム、ストアDLや定期配信に対するフォルダ構成で
		/// 今後の成長に合わせて変更がされる可能性があります。
		/// </remarks>
		public enum MarketType
		{
			/// <summary>
			/// The numeric value of each member is the index into ToMarketDir's folder array. The
			/// order here must stay in step with that array; for example, Mixi and Gesoten are in
			/// the opposite order to Platform.
			/// </summary>
			None = 0,
			Rakuten,
			Yabage,
			AppStore,
			Nijiyome,
			Mixi,
			Gesoten,
			GameCity,
			Hangame,
			QooApp,
			/// <summary>
			/// GooglePlay is 10 and maps to the last folder entry, "google/". A member added after
			/// it needs a matching folder string, or ToMarketDir throws for it.
			/// </summary>
			GooglePlay,
		}
		#endregion

		/// <summary>
		/// ベースURL
		/// </summary>
		public const string SCHEME = "https://";
		/// <summary>
		/// The scheme, host and document root are kept as separate constants. A full request URL is
		/// built by joining them with a ScriptNames entry; for example, HttpDocRoot ends with "/",
		/// so a script path is appended without another slash.
		/// </summary>
		public const string ServerHostName = "mobile.game-server.example";
        /// <summary>
        /// ScriptNames entries are relative to this root, and some of them start with a market
        /// folder such as "google/" or "vm_mobile/".
        /// </summary>
        public const string HttpDocRoot = "/api/";

		/// <summary>
		/// ビルドを切り分ける
		/// </summary>
		public const MarketType TargetMarket = MarketType.GooglePlay;

		/// <summary>
		/// APIType からスクリプト名配列を参照する
		/// </summary>
		public static readonly string[] ScriptNames = 
		{
			"rte_player_check.php",
			"rte_session_start.php",
			"rte_player_make.php",		
			"rte_player_make_chara_select.php",
			"rte_player_sortie_unit_tutorial.php",
			"rte_home.php",
			"rte_order_baseinfo.php",
			"rte_order_getreward.php",
			"rte_player_sortie_list.php",
			"rte_player_sortie_pref_grid.php",
			"rte_player_unit_member_do.php",
			"rte_player_unit_info.php",
			"rte_player_sortie_unit.php",
			"rte_sortie_enemy_unit.php",
			"rte_sortie_start.php",
			"rte_player_sortie_result.php",
			"rte_player_maneuver_list.php",
			"rte_maneuver_result.php",
			"rte_maneuver_start.php",
			"rte_player_sortie_unit_maneuver.php",
			"rte_player_dispatch_list.php",
			"rte_player_dispatch_do.php",
			"rte_research_baseinfo.php",
			"rte_research_techlv_update.php",
			"rte_weapongirl_receive.php",
			"rte_weapongirl_line_info.php",
			"rte_weapongirl_make.php",
			"rte_weapongirl_make_limited.php",
			"rte_weapongirl_make_limited_multi.php",
			"rte_weapongirl_rapid_make.php",
			"rte_weapongirl_make_list.php",
			"rte_weapongirl_make_limited_list.php",
			"rte_arms_discharge_do.php",
			"rte_arms_make.php",
			"rte_arms_make_limited.php",
			"rte_arms_make_list.php",
			"rte_arms_make_list_limited.php",
			"rte_arms_discharge_list.php",
			"rte_arms_tree.php",
			"rte_arms_tree_unlock.php",
			"rte_wgm_point_exchange_list.php",
			"rte_wgm_point_exchange_do.php",
			"rte_player_unit_info.php",
			"rte_player_unit_disband.php",
			"rte_player_chara_list.php",
			"rte_player_unit_member_changelist.php",
			"rte_player_unit_member_do.php",
			"rte_player_chara_discharge_list.php",
			"rte_player_chara_discharge_do.php",
			"rte_player_chara_custom_list.php",
			"rte_player_chara_custom_do.php",
			"rte_player_chara_discharge_one.php",
			"rte_player_chara_equip_list.php",
			"rte_player_chara_equip_do.php",
			"rte_player_chara_rankup_one.php",
			"rte_player_chara_rankup_do.php",
			"rte_purgation_confirm.php",
			"rte_purgation_do.php",
			"rte_player_chara_protect.php",
			"rte_affection_confirm.php",
			"rte_affection_do.php",
			"rte_marriage_confirm.php",
			"rte_marriage_do.php",
			"rte_bonus_list.php",
			"rte_bonus_do.php",
			"rte_bonus_reset.php",
			"rte_repair_info.php",
			"rte_repair_do.php",
			"rte_repair_rapid.php",
			"rte_repair_unit_do.php",
			"rte_result_list.php",
			"rte_rearrange_list.php",
			"rte_rearrange_exec.php",
			"rte_rearrange_buy.php",
			MarketType.GooglePlay.ToMarketDir() + "rte_purchase_lickey.php",
			MarketType.GooglePlay.ToMarketDir() + "rte_purchase_start.php",
			MarketType.GooglePlay.ToMarketDir() + "rte_purchase_update.php",
			MarketType.GooglePlay.ToMarketDir() + "rte_purchase_finish.php",
			MarketType.GooglePlay.ToMarketDir() + "rte_purchase_resume.php",
			"rte_shop_vm_list.php",
			"rte_player_vmoney.php",
			"vm_mobile/rte_purchase_start.php",
			"vm_mobile/rte_purchase_update.php",
			"vm_mobile/rte_purchase_finish.php",
			"vm_mobile/rte_register_birth.php",
			"rte_shop_list.php",
			"rte_shop_seq.php",
			"rte_shop_confirm.php",
			"rte_book_list.php",
			"rte_book_detail.php",
			"rte_reward_list.php",
			"rte_reward_get.php",
			"rte_reward_get_all.php",
			"rte_player_mission_bingo_start.php",
			"rte_home_list.php",
			"rte_takeover_start.php",
			"rte_takeover_input.php",
			"rte_takeover_finish.php",
			MarketType.GooglePlay.ToMarketDir() + "rte_pftakeover_input.php",
			MarketType.GooglePlay.ToMarketDir() + "rte_pftakeover_finish.php",
			MarketType.GooglePlay.ToMarketDir() + "rte_pfevent_tutorial_finish.php",
			"rte_player_news_hidden.php",
			"rte_event_rule.php",
			"rte_event_report.php",
			"rte_sortie_map_data.php",
			"rte_player_event_adv_watched.php",
			"rte_revive_confirm.php",
			"rte_revive_do.php",
			"rte_event_exchange_list.php",
			"rte_event_exchange_do.php",
			"rte_player_serial_list.php",
			"rte_serial_input.php",
			"rte_pvp_home.php",
			"rte_pvp_battle_start.php",
			"rte_pvp_battle_result.php",
			"rte_pvp_view_ranking.php",
			"rte_pvp_item_exchange_list.php",
			"rte_pvp_item_exchange_do.php",
			string.Empty,
			"rte_pvp_unit_info.php",
			"rte_pvp_unit_change_name.php",
			"rte_pvp_unit_member_list.php",
			"rte_pvp_unit_member_do.php",
			"rte_pvp_unit_disband.php",
			"rte_player_ability_list.php",
			"rte_player_ability_do.php",
			"rte_player_ability_reset.php",
			"rte_raid_home.php",
			"rte_raid_getreward.php",
			"rte_raid_rescue.php",
			"rte_raid_result.php",
			"rte_raid_battle_start.php",
			"rte_raid_battle_result.php",
			"rte_friend_list.php",
			"rte_friend_search.php",
			"rte_pvp_unit_info_other.php",
			"rte_friend_request.php",
			"rte_friend_approve.php",
			"rte_friend_delete.php",
			"rte_election_list.php",
			"rte_election_do.php",
			"rte_info_character.php",
			"rte_info_equipment.php",
			"rte_battle_still_in_progress.php",
			string.Empty

		};

		/// <summary>
		/// プラットフォームによるマーケットコード取得
		/// </summary>
		/// <returns>成功時マーケットコード</returns>
		public static int GetPlatformCode()
		{
			// The initial value is overwritten on the next line, so this method always returns
			// (int)Platform.Plala, which is 10.
			var ret = Platform.All;
			ret = Platform.Plala;
			return (int)ret;
		}

		/// <summary>
		/// マーケット種別にもとづいてディレクトリ名を返す
		/// </summary>
		/// <param name="market"></param>
		/// <returns></returns>
		public static string ToMarketDir(this MarketType market)
		{
			// The order of this array must follow MarketType's numeric values, because the enum
			// value is used as the index. For example, GooglePlay = 10 gives "google/" and None =
			// 0 gives "dummy/".
			var ret = new []
			{
				"dummy/",
				"rakuten/",
				"mobage/",
				"ios/",
				"nijiyome/",
				"mixi/",
				"gesoten/",
				"gamecity/",
				"hangame/",
				"qooapp/",
				"google/",
			};
			// A MarketType cast from an integer outside 0..10 throws IndexOutOfRangeException
			// here, because no range check comes first.
			return ret[(int)market];
		}

		/// <summary>
		/// マーケット依存のAPIについて
		/// マーケットパスを更新する。
		/// </summary>
		public static void RefreshMarketPath()
		{
			// This overwrites entries in the shared static array, so it affects every later
			// GetAPIPath call. readonly fixes only the array reference, not its elements. For
			// PlayerCheck and PlayerMake the initializer holds the path without a market folder,
			// so those two requests only get the "google/" prefix after this has run. The purchase
			// and PF takeover entries already carry the prefix, so rewriting them leaves them
			// unchanged.
			ScriptNames[(int)APIType.PlayerCheck] = ToMarketDir(MarketType.GooglePlay) + "rte_player_check.php";
			ScriptNames[(int)APIType.PlayerMake] = ToMarketDir(MarketType.GooglePlay) + "rte_player_make.php";
			// PurchaseResumeToken is not listed here. It keeps the prefixed path that the
			// initializer gave it.
			ScriptNames[(int)APIType.PurchaseLicense] = ToMarketDir(MarketType.GooglePlay) + "rte_purchase_lickey.php";
			ScriptNames[(int)APIType.PurchaseStart] = ToMarketDir(MarketType.GooglePlay) + "rte_purchase_start.php";
			ScriptNames[(int)APIType.PurchaseUpdate] = ToMarketDir(MarketType.GooglePlay) + "rte_purchase_update.php";
			ScriptNames[(int)APIType.PurchaseFinish] = ToMarketDir(MarketType.GooglePlay) + "rte_purchase_finish.php";
			ScriptNames[(int)APIType.PFTakeoverInput] = ToMarketDir(MarketType.GooglePlay) + "rte_pftakeover_input.php";
			ScriptNames[(int)APIType.PFTakeoverFinish] = ToMarketDir(MarketType.GooglePlay) + "rte_pftakeover_finish.php";
			ScriptNames[(int)APIType.PFTutorialFinish] = ToMarketDir(MarketType.GooglePlay) + "rte_pfevent_tutorial_finish.php";
		}

		/// <summary>
		/// APITypeから送受信対象URL文字列を得る
		/// </summary>
		/// <param name="apiType"></param>
		/// <returns></returns>
		public static string GetAPIPath(APIType apiType)
		{
			// ErrorApi maps to an empty path without touching the table. Any other value is used
			// directly as an index into ScriptNames, so None (-1), or any value past the last
			// entry, throws IndexOutOfRangeException. Callers must pass a real API type or
			// ErrorApi.
			return apiType == APIType.ErrorApi ? string.Empty : ScriptNames[(int)apiType];
		}

		/// <summary>
		/// サーバーのURL: the setting GAME_SERVER_URL (environment variable) followed by path, or
		/// defaultURL, the address written in the code, when it is not set.
		/// </summary>
		public static string GetServerURL(string path, string defaultURL)
		{
			string serverURL = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			return string.IsNullOrEmpty(serverURL) ? defaultURL : serverURL.TrimEnd('/') + path;
		}

		/// <summary>
		/// VM決済を使用しているか
		/// </summary>
		/// <value></value>
		public static bool IsVMPaymentOnBuyItem
		{
			get
			{
				// The false default is always replaced before it is returned, so this property
				// always yields true.
				var ret = false;
				// ビットキャットマネー機能追加項目
				ret = true;
				return ret;
			}
		}

		/// <summary>
		/// URlQuery取得
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public static string GetMobileQuery(string url)
		{
			var query = string.Empty;

			// Only the first separator depends on the URL. With no "?" present the version starts
			// the query string; otherwise it is appended as another parameter. For example,
			// "a.php" yields "?v=g" plus the version, and "a.php?x=1" yields "&v=g" plus the
			// version. A null url throws at IndexOf.
			if(url.IndexOf("?") < 0)
			{
				query = "?";
			}
			else
			{
				query = "&";
			}

			var ostype = string.Empty;
			// The single letter placed before the version is fixed for this build. The server
			// receives it as part of the same v parameter, with no separator between the letter
			// and the version.
			ostype = "g";

			// The result is only the suffix, not the full URL, so the caller must append it to the
			// same url that was passed in. Otherwise the choice of "?" or "&" will not match.
			query = query + "v=" + ostype + AppData.GetVersion(false);

			return query;
		}
	}
}
