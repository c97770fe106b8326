using UnityEngine;
using Quarotor.Common.Network;

/// <summary>
/// 陸ショップの定義用クラス
/// </summary>
public class SHPDefine : MonoBehaviour {

    // <summary>
    // ショップモードの列挙型
    // </summary>
    public const int SHPGM_INIT              = 0;    // ショップの初期化処理
    /// <summary>
    /// Sub-state codes share the numeric space with the mode codes, so SHPGS_INIT and SHPGM_INIT
    /// are both 0 and are told apart only by which variable holds them.
    /// </summary>
    public const int SHPGS_INIT              = 0;    // ショップの初期化処理
    public const int SHPGM_SHOP_LIST         = 1;    // ショップリスト表示
    public const int SHPGS_SHP_LIST_INIT     = 10;   // リスト表示フェーズ

    /// <summary>
    /// Resource, web and icon setup phases sit at 1000 and above so they stay clear of the list and
    /// buy phases that run from 10 upward.
    /// </summary>
    public const int SHPGS_SHP_RESOURCE_INIT = 1000; // リソースの初期化フェーズ
    public const int SHPGS_SHP_WWW_INIT      = 1001; // Web通信の初期化フェーズ
    public const int SHPGS_SHP_ICON_INIT     = 1002; // アイコンの初期化フェーズ
    public const int SHPGS_SHP_SHOPGIRL_EFF  = 11;   // ショップガール演出フェーズ
    /// <summary>
    /// After a successful purchase the list is fetched again, and this phase covers the screen
    /// until the refreshed list is shown.
    /// </summary>
    public const int SHPGS_SHP_LIST_DISP     = 12;   // 購入成功時のリストの再取得からリスト表示までの画面良い入れる用。
    public const int SHPGS_SHP_LIST_CHANGE   = 13;   // 購入処理直前　リストの操作が可能な状態から各アイテムのボタンも操作できなくするフェーズ
    public const int SHPGS_SHP_BUY_CONF      = 14;   // 購入確認フェーズ
    public const int SHPGS_SHP_BUY           = 15;   // 購入フェーズ
    public const int SHPGS_SHP_BUY_DONE      = 16;   // 購入結果表示フェーズ
    public const int SHPGS_SHP_BUY_EQUIPMENT_EFF = 17; // 装備アイテム購入時演出フェーズ
    public const int SHPGS_SHP_BUY_UNIT_EFF      = 18; // 養成ユニット購入時演出フェーズ
    public const int SHPGS_SHP_BUY_SHOPGIRL_EFF  = 19; // その他アイテム購入時演出フェーズ
    /// <summary>
    /// Values 20 and 21 are also used by SHPGS_ITM_LIST_INIT and SHPGS_ITM_LIST_DISP, so a code
    /// alone does not say which flow it belongs to.
    /// </summary>
    public const int SHPGS_SHP_BUY_DONE_EFFECT   = 20; // プリセットボイス
    //通常アイテム　リスト＞　ポップアップ　ここから----------------------------------------------------------------------
    public const int SHPGS_SHP_BUY_WAIT     = 21;
    //通常アイテム　リスト＞　ポップアップ　ここまで----------------------------------------------------------------------
    public const int SHPGM_HAVING_ITEM_DISP = 2;    // 所持アイテム表示
    /// <summary>
    /// Equal to SHPGS_SHP_BUY_DONE_EFFECT; it only means the owned-item phase while the mode is
    /// SHPGM_HAVING_ITEM_DISP.
    /// </summary>
    public const int SHPGS_ITM_LIST_INIT    = 20;   // 所持アイテム表示フェーズ
    public const int SHPGS_ITM_LIST_DISP    = 21;   // ボタン待機
    public const int SHPGM_TUTORIAL         = 3;    // チュートリアル（日本MONEYのみ表示）
    public const int SHPGM_VM_LIST          = 4;    // リスト表示
    public const int SHPGS_VM_LIST_DISP     = 41;   // ボタン待機
    public const int SHPGS_VM_LIST_WAIT     = 42;   // ボタンが押された初期
    /// <summary>
    /// Shares the value 5 with SHP_MENU_OWNITEM below.
    /// </summary>
    public const int SHPGM_CHANGE_SCENE_HOME = 5;    // メニューの遷移先の番号

    public const int SHP_MENU_OWNITEM = 5;

    // 装備品購入確認画面プレファブ名
    public const string ConfirmPopupPrefab = "Prefabs/ShopView/Popup/popupItemBuyConf";

    // 装備品購入結果画面プレファブ名
    public const string DonePopupPrefab = "Prefabs/ShopView/Popup/popupItemBuyDone";

    // 養成ユニット関連 -------------------------------------------------------------------------------------
    // 養成用ユニット購入確認画面プレファブ名
    public const string VMConfirmPopupPrefab = "Prefabs/ShopView/Popup/PopupVMList";

    // 養成用ユニット購入結果画面プレファブ名
    public const string VMDonePopupPrefab = "Prefabs/ShopView/Popup/PopupVMDone";
    // 養成ユニット関連 -------------------------------------------------------------------------------------

    // アイテムの中にユニットまたは装備コードが混在しているか判定
    public static bool IsContainCharacter( SHPItem item )
    {
        // A null detail array throws here, so callers must pass items whose detail is filled.
        foreach( SHPItemDetail detail in item.detail ) {
            // A character counts unless UODef marks its img_cid as a remodeling-material unit;
            // material units are not treated as characters.
            if ( detail.kind == SHPUtil.DetailKindChara && UODef.IsRemodelingMaterialUnit( detail.img_cid ) == false ) {
                return true;
            }
        }
        // An empty detail array gives false.
        return false;
    }

    // アイテムの中にユニットまたは装備コードが混在しているか判定
    public static bool IsContainEquipment( SHPItem item )
    {
        foreach( SHPItemDetail detail in item.detail ) {
            // The order of the checks does not affect the result.
            if ( detail.kind == SHPUtil.DetailKindArms || detail.kind == SHPUtil.DetailKindOmamori || detail.kind == SHPUtil.DetailKindVehicle || detail.kind == SHPUtil.DetailKindSoukou ) {
                return true;
            }
        }
        return false;
    }

	// GetMarketMoneyName代わりにSHPDefineに書く
	public static string GetMarketMoneyName()
	{
		// This value is always replaced by the switch below, because every branch assigns a name.
		string name = "金額";

		// The market type is fixed to GooglePlay, so this method always returns the GooglePlay
		// label and the other branches do not run.
		WWWDef.MarketType marketType = WWWDef.MarketType.GooglePlay;
		switch( marketType ) {
		case WWWDef.MarketType.Yabage:   name = "モバコイン"; break;
		case WWWDef.MarketType.Nijiyome: name = "コイン"; break;
		case WWWDef.MarketType.Mixi:     name = "mixiポイント"; break;
		case WWWDef.MarketType.Gesoten:  name = "ゲソコイン"; break;
		case WWWDef.MarketType.GameCity:  name = "GCコイン"; break;
		case WWWDef.MarketType.Hangame:  name = "ハンコイン"; break;
		case WWWDef.MarketType.AppStore:
		case WWWDef.MarketType.QooApp:
		case WWWDef.MarketType.GooglePlay:
			name = "陸貨";
			break;
		case WWWDef.MarketType.None:
		case WWWDef.MarketType.Rakuten:
		default:
			// Unknown markets get a label with a full-width space, which differs from the initial
			// "金額".
			name = "金 額";
			break;
		}
		return name;
	}

	public static string GetPriceSuffix()
	{
		string srt = string.Empty;
		// The market is fixed to GooglePlay, so the Mixi suffix is never chosen and the result is
		// always an empty string.
		WWWDef.MarketType marketType = WWWDef.MarketType.GooglePlay;
		switch( marketType ) {
		case WWWDef.MarketType.Mixi:     srt = "Pt"; break;
		}
		return srt;
	}
}
