/*
 * Holds resource paths and lookups: fixed paths for icons, prefabs and status icons, clerk and
 * operator stand images, and functions that build asset bundle paths for item and shop icons. The
 * icon functions compose a name from kind and ID, ask the AssetBundlesManager singleton whether
 * that bundle exists, and fall back to a default name when it does not. Operator image paths come
 * from summing three enum values into a two-digit number. Every path these functions return starts
 * with "/".
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Resource;

public class CommonRes
{
    //==============================================
    // Item
    //==============================================
    public const string IconImageRootPath = "Images/Icons/";
    /// <summary>
    /// Item icon bundles are named "ItemIcon_{kind}_{id}" in this folder; ItemIconSuffix is placed
    /// at the front of the name.
    /// </summary>
    public const string ItemIconImageRootPath = "Images/Icons/ItemIcon/";
    public const string ShopIconImageRootPath = "Images/Icons/ShopIcon/";
    public const string ItemIconSuffix = "ItemIcon_";
    public const string ShopIconSuffix = "ShopIcon_";
    //
    const int SPMakeItemID = 23;
    const int SP74MakeItemID = 24;
    
    //==============================================
    // Status Icon
    //==============================================
    #region Status Icon

    public const string StatusIconResourceRootPath  = "Images/Common/StatusIcon/";
    //プレイヤー名
    public const string StatusIconName_01_name      = "01_name";
    //個人区分
    public const string StatusIconName_02_kind      = "02_kind";
    //個人区分_サブ
    public const string StatusIconName_03_kind_sub  = "03_kind_sub";
    //対装甲攻撃力
    public const string StatusIconName_04_atk_amr   = "04_atk_amr";
    //対ソフト攻撃力
    public const string StatusIconName_05_atk_sol   = "05_atk_sol";
    //対空攻撃力
    public const string StatusIconName_06_atk_fly   = "06_atk_fly";
    //生産コスト(=kind==2以下は0)
    public const string StatusIconName_07_cost      = "07_cost";
    //命中率
    public const string StatusIconName_08_hit       = "08_hit";
    //最小射程
    public const string StatusIconName_09_range_short = "09_range_short";
    //最大射程
    public const string StatusIconName_10_range_long = "10_range_long";
    //弾数(=kind==1以下は0)
    public const string StatusIconName_11_bullet    = "11_bullet";
    //装填(=kind==1以下は0)
    public const string StatusIconName_12_reload    = "12_reload";
    //小銃装備可能か
    public const string StatusIconName_13_equip_rifle = "13_equip_rifle";
    //対戦車戦を装備可能か
    public const string StatusIconName_14_equip_AntiArmorWeapon = "14_equip_AntiArmorWeapon";
    //対空砲火を装備可能か
    public const string StatusIconName_15_equip_AntiAircraftFire = "15_equip_AntiAircraftFire";
    //偵察を装備可能か
    public const string StatusIconName_16_equip_Reconnaissance = "16_equip_Reconnaissance";
    //妖精飛行を装備可能か
    public const string StatusIconName_17_equip_Vehicle_Helicopter = "17_equip_Vehicle-Helicopter";
    //自動車化支援を装備可能か
    public const string StatusIconName_18_equip_AutomotiveWeapon = "18_equip_AutomotiveWeapon";
    //謎のお守りを装備可能か
    public const string StatusIconName_19_equip_Amulet = "19_equip_Amulet";
    //主兵装を装備可能か
    public const string StatusIconName_20_equip_MainArmament = "20_equip_MainArmament";
    //副兵装を装備可能か
    public const string StatusIconName_21_equip_AuxiliaryArmament = "21_equip_AuxiliaryArmament";
    //装甲を装備可能か
    public const string StatusIconName_22_equip_Armor = "22_equip_Armor";
    //副装甲を装備可能か
    public const string StatusIconName_23_equip_AuxiliaryArmor = "23_equip_AuxiliaryArmor";
    //その他を装備可能か
    public const string StatusIconName_24_equip_Other = "24_equip_Other";

    //回避
    public const string StatusIconName_prm_Avoidance = "prm_Avoidance";
    //命中
    public const string StatusIconName_prm_hit = "prm_hit";
    //HP
    public const string StatusIconName_prm_hp = "prm_hp";
    //運
    public const string StatusIconName_prm_luck = "prm_luck";
    //移動
    public const string StatusIconName_prm_move = "prm_move";
    //捜索
    public const string StatusIconName_prm_search = "prm_search";
    
    #endregion
    //==============================================
    

    //==============================================
    // Prefab
    //==============================================
    public const string YahooMobageJSCallerPrefabPath   = "Prefabs/Common/YahooMobageJSCaller"; 
    public const string LoadingViewPrefabPath           = "Prefabs/Common/View/LoadingView"; 
    public const string GlobalBoxPrefabPath             = "Prefabs/Common/GlobalBox";
    public const string UpdatePopupPrefabPath           = "Prefabs/Common/Popup/UpdatePopup";
    public const string GeneralPopupPrefabPath          = "Prefabs/Common/Popup/GeneralInfoPopup";
    public const string ConfirmPopupPrefabPath          = "Prefabs/Common/Popup/GeneralConfirmPopup";
    public const string BlickEffPrefabPath              = "Prefabs/Common/Effect/BlinkStarEff";
    public const string StandHalfDamageSmokePrefPath    = "Prefabs/Common/Effect/Unit/Mobile/StandHalfDamageSmoke";
    public const string StandBadlyDamageSmokePrefPath   = "Prefabs/Common/Effect/Unit/Mobile/StandBadlyDamageSmoke";
    //==============================================

    public const string SceneAssetBundleRoot = "/Scenes/";
    

    //==============================================
    // Tutorial Scenario
    //==============================================

    /// <summary>
    /// クラークの表情画像AssetBundlePath.
    /// </summary>
    public static readonly string[] ClerkImageBundlePaths = new string[]{
        "/Images/Character/Stand/clerk_01",
        "/Images/Character/Stand/clerk_02",
        "/Images/Character/Stand/clerk_03",
        "/Images/Character/Stand/clerk_04"
    };
    /// <summary>
    /// クラークの表情画像Asset名.
    /// </summary>
    public static readonly string[] ClerkImageAssetPaths = new string[]{
        "clerk_01",
        "clerk_02",
        "clerk_03",
        "clerk_04"
    };
    // クラーク表情画像種類
    public enum ClerkImage
    {
        /// <summary>
        /// These values match the indices of ClerkImageBundlePaths and ClerkImageAssetPaths, e.g.
        /// Damaged (3) selects clerk_04.
        /// </summary>
        Normal = 0,
        Smile = 1,
        Shame = 2,
        Damaged = 3,
    }
    /// <summary>
    /// クラークの音声AssetBundlePath.
    /// </summary>
    public static string ClerkVoiceBundlePath = "/Voices/salesclerk_voices/salesclerk_usualy_voice";


    //==============================================
    // Common Character Image
    //==============================================

    #region About Operator Image

    /// <summary>
    /// オペレータの表情.
    /// </summary>
    public enum OperatorExpression
    {
        /// <summary>
        /// Expressions 1 to 4 are the low part of the operator image number. Pose adds 0 or 4 and
        /// accessory adds 0 or 8, so each combination sums to a distinct value from 1 to 16.
        /// </summary>
        Smile = 1,
        Normal = 2,
        Angly = 3,
        Sad = 4
    }

    /// <summary>
    /// オペレータのポーズ.
    /// </summary>
    public enum OperatorPoseType
    {
        HandOnHip = 0,
        Salute = 4
    }    

    /// <summary>
    /// オペレータの装飾品.
    /// </summary>
    public enum Accessories
    {
        None = 0,
        Cap = 8
    }

    /// <summary>
    /// オペレータの画像AssetBundlePath.
    /// </summary>
    public static string OperatorImageBaseName = "bg_00001_StandL_";

    /// <summary>
    /// オペレータの画像パタン数（OperatorPoseType * Accessories * OperatorExpression）
    /// </summary>
    public static int NumOfOperatorImagePattern= 16;

    /// <summary>
	/// オペレータの画像AssetBundlePath取得して返す
	/// </summary>
    /// <param name="pose">オペレータのポーズ指定</param>
    /// <param name="acce">オペレータの装飾品指定</param>
    /// <param name="expression">オペレータの表情指定</param>
	public static string GetOperatorImagePath(OperatorPoseType pose, Accessories acce, OperatorExpression expression)
	{
		// Example: Salute (4) + Cap (8) + Sad (4) = 16 gives
		// "/Images/Character/Stand/bg_00001_StandL_16". HandOnHip + None + Smile = 1 gives
		// "..._01" because of the "00" format.
		string path = "/Images/Character/Stand/" + OperatorImageBaseName;
        int addNum = (int)pose + (int)acce + (int)expression;
		path += addNum.ToString("00");
		return path;
    }

    /// <summary>
	/// オペレータの画像AssetBundlePath パターンすべてを取得して返す
	/// </summary>
    /// <returns>The operator all image path.</returns>
    public static string[] GetOperatorAllImagePath()
    {
        // NumOfOperatorImagePattern matches 2 poses × 2 accessories × 4 expressions. Each sum
        // minus one is its slot, so all 16 slots from 0 to 15 are filled.
        string[] returnPaths = new string[NumOfOperatorImagePattern];

        // GetValues returns an array of the enum type; the runtime allows the cast to int[]
        // because these enums are backed by int.
        int[] arr_HandOnHip_Salute = (int[])System.Enum.GetValues(typeof(OperatorPoseType));
        int[] arr_defaultCape = (int[])System.Enum.GetValues(typeof(Accessories));
        int[] arr_Expression = (int[])System.Enum.GetValues(typeof(OperatorExpression));

        for (int i = 0; i < arr_HandOnHip_Salute.Length; i++)
        {
            for (int j = 0; j < arr_defaultCape.Length; j++)
            {
                for (int k = 0; k < arr_Expression.Length; k++)
                {
                    var path = "/Images/Character/Stand/" + OperatorImageBaseName;
                    int addNum = arr_HandOnHip_Salute[i] + arr_defaultCape[j] + arr_Expression[k];
                    path += addNum.ToString("00");
                    returnPaths[addNum - 1] = path;
                }
            }
        }

        return returnPaths;
    }

    #endregion

    //　Icon種類
    public enum IconKind
    {
        /// <summary>
        /// The icon functions take kind as an int and cast it to this enum, so these explicit
        /// numbers are the values that matter. Kinds 1 to 3 are raw resources.
        /// </summary>
        Fuel = 1,
        Steel = 2,
        Ammo = 3,
        Item = 4,
        Character = 5,
        Weapon = 6,
        Vehicle = 7,
        Armor = 8,
        EquipItem = 9,
        ExtendItem = 10,
        Plant = 11,
        Other = 12
    }

    /// <summary>
    /// Returns a path for IconsPath assetbundle from kind and id
    /// </summary>
    public static string GetItemIconsBundlePath(int kind, int itemID = 0)
    {
        itemID = ConvertItemID(itemID);
        string bundlename = ItemIconSuffix + kind.ToString();
        // Fuel, Steel and Ammo have one icon per kind, so the ID is forced to 0; e.g. kind 2 with
        // any ID looks up "ItemIcon_2_0".
        switch ((IconKind)kind) {
		case IconKind.Fuel:
		case IconKind.Steel:
		case IconKind.Ammo:
			bundlename += "_" + 0.ToString();
			break;
		default:
			bundlename += "_" + itemID.ToString();
			break;
		}
		string bundlepath = ItemIconImageRootPath + bundlename;
        // If IsAssetExist reports the bundle missing, Item, Weapon, Vehicle and Armor fall back to
        // a fixed ID of their own kind (0, 100, 200 or 300). Every other kind, kinds 1 to 3
        // included, falls back to "ItemIcon_12_0". Example: kind 7 with ID 999 missing becomes
        // "ItemIcon_7_200".
        if (!SingletonMonoBehaviour<AssetBundlesManager>.Instance.IsAssetExist(bundlepath)) {
			bundlename = ItemIconSuffix;
			switch ((IconKind)kind) {
			case IconKind.Item:
				bundlename += kind + "_" + 0;
				break;
			case IconKind.Weapon:
				bundlename += kind + "_" + 100;
				break;
			case IconKind.Vehicle:
				bundlename += kind + "_" + 200;
				break;
			case IconKind.Armor:
				bundlename += kind + "_" + 300;
				break;
			default:
				bundlename += ((int)IconKind.Other) + "_" + 0;
				break;
			}
			
			bundlepath = ItemIconImageRootPath + bundlename;
		}

        // The leading "/" is added only here, so the existence check above uses the path without
        // it.
        return "/" + bundlepath;
    }

    /// <summary>
    /// Returns a path for IconsPath assetbundle from kind and id
    /// </summary>
    public static string GetItemIconsBundlePath(int kind, int itemID, int num)
    {
        // Same lookup as the two-argument overload; only the count suffix below is extra.
        itemID = ConvertItemID(itemID);
        string bundlename = ItemIconSuffix + kind;
        switch ((IconKind)kind) {
        case IconKind.Fuel:
        case IconKind.Steel:
        case IconKind.Ammo:
			bundlename += "_" + 0.ToString();
            break;
        default:
			bundlename += "_" + itemID.ToString();
            break;
        }
        string bundlepath = ItemIconImageRootPath + bundlename;
		if (!SingletonMonoBehaviour<AssetBundlesManager>.Instance.IsAssetExist(bundlepath)) {
			bundlename = ItemIconSuffix;
			switch ((IconKind)kind) {
			case IconKind.Item:
				bundlename += kind + "_" + 0;
				break;
			case IconKind.Weapon:
				bundlename += kind + "_" + 100;
				break;
			case IconKind.Vehicle:
				bundlename += kind + "_" + 200;
				break;
			case IconKind.Armor:
				bundlename += kind + "_" + 300;
				break;
			default:
				bundlename += ((int)IconKind.Other) + "_" + 0;
				break;
			}
			
			bundlepath = ItemIconImageRootPath + bundlename;
		}
		// The suffix is added after any fallback, so fallback icons get it too; e.g. kind 1 with
		// num 3 gives "/Images/Icons/ItemIcon/ItemIcon_1_0_3", while num 1 adds nothing.
		if (num != 1) {
			bundlepath = string.Format("{0}_{1}", bundlepath, num);
		}

		return "/" + bundlepath;
    }

    /// <summary>
    /// kindとitemIDからkind_itemIDの文字列を返す
    /// </summary>
    public static string GetItemKindID(int kind, int itemID = 0)
    {
        // Returns the "kind_id" part of the icon the path functions would pick, with the same
        // forced 0 for kinds 1 to 3 and the same fallbacks. Unlike those functions, it uses itemID
        // as given, without ConvertItemID.
        string returnID = kind.ToString();
        string bundlename = ItemIconSuffix + kind.ToString();
        switch ((IconKind)kind) {
        case IconKind.Fuel:
        case IconKind.Steel:
        case IconKind.Ammo:
            bundlename += "_" + 0.ToString();
            returnID += "_" + 0.ToString();
            break;
        default:
            bundlename += "_" + itemID.ToString();
            returnID += "_" + itemID.ToString();
            break;
        }
        string bundlepath = ItemIconImageRootPath + bundlename;
        // The returned ID depends on whether the icon bundle exists; e.g. kind 8 with a missing
        // icon yields "8_300".
        if (!SingletonMonoBehaviour<AssetBundlesManager>.Instance.IsAssetExist(bundlepath)) {
            bundlename = ItemIconSuffix;
            switch ((IconKind)kind) {
            case IconKind.Item:
                returnID = kind + "_" + 0;
                break;
            case IconKind.Weapon:
                returnID = kind + "_" + 100;
                break;
            case IconKind.Vehicle:
                returnID = kind + "_" + 200;
                break;
            case IconKind.Armor:
                returnID = kind + "_" + 300;
                break;
            default:
                returnID = ((int)IconKind.Other) + "_" + 0;
                break;
            }
        }

        return returnID;
    }

    /// <summary>
    /// exampleで返却されているデータに実際と異なるデータがあるため該当するものを入れ替える。
    /// </summary>
    static int ConvertItemID(int itemID)
    {
        // Only ID 24 is remapped, to 23; every other ID passes through unchanged.
        if (itemID == SP74MakeItemID) {
            return SPMakeItemID;
        }

        return itemID;
    }


    //　ゲーム内Imageアセット名取得
    public static string GetShopIconBundlePath(SHPItem goods){
        // Shop goods use their no field as the icon ID; kind is passed on but the path builder
        // ignores it.
        return GetShopIconBundlePath(goods.kind, goods.no);
    }
    public static string GetShopIconBundlePath(int id){
        return GetShopIconBundlePath(-1, id);
    }
    public static string GetShopIconBundlePath(int kind, int id)
    {
        // Example: id 5 gives "Images/Icons/ShopIcon/ShopIcon_5". If that bundle is not reported
        // as existing, the shared "ShopIcon_0000" is used, and "/" is prefixed either way.
        string bundlepath = ShopIconImageRootPath + ShopIconSuffix + id.ToString();
        if (!SingletonMonoBehaviour<AssetBundlesManager>.Instance.IsAssetExist(bundlepath)) {
            bundlepath = ShopIconImageRootPath + ShopIconSuffix + "0000";
        }
        return "/" + bundlepath;
    }

    public const string TextList_GeneralFilePath = "Texts/GenInfoTexts_jp";

    public enum GenInfoText
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order, so inserting or reordering
        /// entries shifts the value of every member after them.
        /// </summary>
        SallyErrorTytle,
        EquipOverErrorMessgae,
        UnitOverErrorMessage,
        LeaderAbsenceMessage,
        PlayerNameInputError,
        
    	ConnectionErrorTitle,
    	ServerMaintenanceTitle,
    	ServerErrorTitle,
    	
    	ConnectionTimeOutMessage,
    	ConnectionErrorMessage,
        ServerMaintenanceMessage,
        
        BackToTitle,
        BackToHome,
        ReloadPage,
        ReloadApp,
        NewVersion,
    }


}
