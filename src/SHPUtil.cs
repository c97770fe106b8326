/*
 * Static constants and lookups for the shop screens. The integer constants are the detail-kind,
 * shop-kind, clerk-face and damage codes that the lookups switch on. The lookups turn those codes,
 * or item numbers, into display strings and into sprites loaded through Resources from two fixed
 * folders, and several of them fall back to a default icon or clerk. The IsContain and Is
 * predicates sort an SHPItem, or one of its details, into characters or equipment by kind and by
 * UODef checks on the detail's cid.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Network;

public class SHPUtil : MonoBehaviour {

	public enum PagerColorType {
		NotActive = 0,
		Active,
		Head,
		Tail
	}
	
	public enum DispType {
		Default = 0,
		Limited,
	}
	/// <summary>
	/// Faces 1 to 4 are the only values GetClerkSprite matches; any other value gets the default
	/// clerk.
	/// </summary>
	public const int ClerkNormal = 1;
	public const int ClerkSmile = 2;
	public const int ClerkEmbarrassed = 3;
	public const int ClerkSmallDamaged = 4;
	/// <summary>
	/// Codes 1 to 12 are compared with SHPItemDetail.kind; Heisha and Plant share a display name in
	/// GetNewKindName but load different icons.
	/// </summary>
	public const int DetailKindFuel = 1;
	public const int DetailKindSteel = 2;
	public const int DetailKindAmmunition = 3;
	public const int DetailKindItem = 4;
	public const int DetailKindChara= 5;
	public const int DetailKindArms = 6;
	public const int DetailKindVehicle = 7;
	public const int DetailKindSoukou= 8;
	public const int DetailKindOmamori= 9;
	public const int DetailKindHeisha = 10;
	public const int DetailKindPlant = 11;
	public const int DetailKindOther = 12;
	/// <summary>
	/// Codes 13 to 21 and 29 have icons in GetDetailIconSprite but no entry in GetNewKindName,
	/// while 51 to 54 have names but reach the default icon.
	/// </summary>
	public const int DetailIVAddLine = 13;
	public const int DetailIVMake = 14;
	public const int DetailIVMakeSP1 = 15;
	public const int DetailIVMakeSP2 = 16;
	public const int DetailBCRecovery = 17;
	public const int DetailIVFastMake = 18;
	public const int DetailIVMakeSP3 = 19;
	public const int DetailIVMakeSP4 = 20;
	public const int DetailRCRecovery = 21;
	public const int DetailIVMakeSP5 = 29;
	public const int DetailIVLimited = 51;
	public const int DetailIVAffordable = 52;
	public const int DetailIVRecommended = 53;
	public const int DetailIVSet = 54;
	
	/// <summary>
	/// These line up with the first five entries of GetKindName's array, e.g. ShopKindOwn 5 gives
	/// index 4, "所持品".
	/// </summary>
	public const int ShopKindResources= 1;
	public const int ShopKindArms = 2;
	public const int ShopKindEquipment = 3;
	public const int ShopKindLowPrice = 4;
	public const int ShopKindOwn = 5;

	/// <summary>
	/// The three levels run 0 to 2, and NumOfDamageConditions is their count, so it fits as an
	/// array length.
	/// </summary>
	public const int LightDamaged = 0;
	public const int HalfDamaged = 1;
	public const int ExtremelyDamaged = 2;
	public const int NumOfDamageConditions = 3;
    
    /// <summary>
    /// Both paths are relative to a Resources folder and carry no file extension, as Resources.Load
    /// expects.
    /// </summary>
    private static readonly string LoadItemImageDir = "Images/Common/ItemIcon/";
    private static readonly string LoadClerkImageDir = "Images/ShopView/";

	private static readonly string DefaultIcon = "item_icon_01s";
	private static readonly string DefaultClerk = "clerk_01";
	
	/// <summary>
	/// Built once at type initialisation by joining the clerk folder with a file name.
	/// </summary>
	public static string ProductPanelImagePath = LoadClerkImageDir + "koubai_syouhin_status_partition";
	public static string ItemPanelImagePath = LoadClerkImageDir + "koubai_syouhin_status";

	/// <summary>
	/// TxtPurchaseNum is the default label, and GetPurchaseUnitNum swaps in TxtBarracksNum for the
	/// goods numbers in PURCHASE_UNIT_NUM.
	/// </summary>
	public static string TxtPurchaseNum = "購入数";
	public static string TxtBarracksNum = "枠";
	public static string TxtPurchaseNoLimit = "購入制限無し";
    // コインの名前
	public static string TxtUnitYm = "ﾓﾊﾞｺｲﾝ";
	public static string TxtUnitRktn = "円";
	public static string TxtUnitNiji = "にじｺｲﾝ";
	public static string TxtUnitGstn = "ｹﾞｿｺｲﾝ";
	public static string TxtUnitGcity = "GCｺｲﾝ";
	public static string TxtUnitHang = "ﾊﾝｺｲﾝ";
    /// <summary>
    /// GetCurrencyUnit returns this for GooglePlay, AppStore and QooApp.
    /// </summary>
    public static string TxtUnitVirtualMoney = "陸貨";

	// ページャの色
	public static Color[] PagerColor = new Color[] {
		new Color32(169,169,169,255),//NotActive
		new Color32(255,255,255,255),//Active
		new Color32(32,96,201,255),//Head
		new Color32(32,96,201,255)//Tail
	};

    // 種別名を返す
	public static string GetKindName(int kind) {
		// The array is rebuilt on every call and indexed one-based, e.g. kind 2 gives "武器"; a kind
		// below 1 or above 10 throws IndexOutOfRangeException.
		string[] kinds = new string[] {"資材", "武器", "設備", "お得品", "所持品", "???", "???", "???", "???", "???"};
		return kinds[kind-1];
	}

	public static string GetNewKindName(int kind){
		// The dictionary is rebuilt on every call, and a code without an entry, such as
		// DetailIVMake 14, throws KeyNotFoundException from the indexer.
		Dictionary<int, string> type = new Dictionary<int, string> ();
		type.Add(DetailKindFuel, "燃料");
		type.Add(DetailKindSteel, "鋼材");
		type.Add(DetailKindAmmunition, "弾薬");
		type.Add(DetailKindItem, "消耗品");
		type.Add(DetailKindChara, "陸自娘");
		type.Add(DetailKindArms, "武器");
		type.Add(DetailKindVehicle, "車両");
		type.Add(DetailKindSoukou, "装甲");
		type.Add(DetailKindOmamori, "携行品");
		type.Add(DetailKindHeisha, "設備");
		type.Add(DetailKindPlant, "設備");
		type.Add(DetailKindOther, "その他");
		
		type.Add(DetailIVLimited, "期間限定");
		type.Add(DetailIVAffordable, "お買得品");
		type.Add(DetailIVRecommended, "おすすめ！");
		type.Add(DetailIVSet, "セット品");
		return type[kind];
	}
	
	// アイコン画像を取得する
	public static Sprite GetItemIcon(string filename) {
		// If the default icon is also missing, Resources.Load returns null and so does this
		// method.
		Sprite icon = Resources.Load<Sprite>(LoadItemImageDir + filename);

		if(icon == null) {
			DebugEx.Log("Not Found Image");
			icon = Resources.Load<Sprite>(LoadItemImageDir + DefaultIcon);
		}
		return icon;
	}

    public static Sprite GetItemIcon(int gno)
    {
        // Example: gno 1001 loads "Images/Common/ItemIcon/item_icon_1001", falling back to the
        // default icon without logging.
        string path = LoadItemImageDir + "item_icon_" + gno;
        Sprite icon = Resources.Load<Sprite>(path);
        if (icon == null)
        {
            icon = Resources.Load<Sprite>(LoadItemImageDir + DefaultIcon);
        }
        return icon;
    }

    /// <summary>
    /// Same lookup and fallback as GetItemIcon(string), minus the log message.
    /// </summary>
    public static Sprite GetOwnItemIcon(string filename) {
		string path = LoadItemImageDir + filename;
		Sprite icon = Resources.Load<Sprite>(path);
		if(icon == null) {
			icon = Resources.Load<Sprite>(LoadItemImageDir + DefaultIcon);
		}
		return icon;
	}
	
	// 種別ごとのアイコン
    public static Sprite GetDetailIconSprite(int kind)
    {
        // Several codes share a sprite (Chara, Arms and Vehicle use item_icon_2002; SP1 and SP5
        // use item_icon_1010; SP2 and SP3 use goods_icon_1010), and a named case returns whatever
        // Resources.Load gives without falling back.
        switch (kind)
        {
                // 燃料
            case DetailKindFuel:
                return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_1001");
                // 鋼材
            case DetailKindSteel:
                return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_1002");
                // 弾薬
            case DetailKindAmmunition:
                return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_1003");
                // 消耗品
            case DetailKindItem:
                return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_2001");
                //陸自娘
            case DetailKindChara:
                return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_2002");
			case DetailKindArms:
				return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_2002");
			case DetailKindVehicle:
				return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_2002");
			case DetailKindSoukou:
				return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_1006");
			case DetailKindOmamori:
				return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_2004");
                //設備 item_icon_3003
            case DetailKindHeisha:
                return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_3003");
                //設備 item_icon_3002
            case DetailKindPlant:
                return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_3002");
                //追加：生産ライン(New)   item_icon_3001
            case DetailIVAddLine:
                return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_3001");
                //通常建造：アイコンが違うので注意 item_icon_1004
            case DetailIVMake:
                return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_1004");
                //特別時間建造１
            case DetailIVMakeSP1:
                return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_1010");
                //特別時間建造２
            case DetailIVMakeSP2:
                return Resources.Load<Sprite>(LoadItemImageDir + "goods_icon_1010");
                //特別建造
            case DetailBCRecovery:
                return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_5001");
                //即時建造(FAST)
            case DetailIVFastMake:
                return Resources.Load<Sprite>(LoadItemImageDir + "ItemIcon_4_12");
                //特別時間建造３
            case DetailIVMakeSP3:
                return Resources.Load<Sprite>(LoadItemImageDir + "goods_icon_1010");
                //特別時間建造４
            case DetailIVMakeSP4:
                return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_4188");
                //修復
            case DetailRCRecovery:
                return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_5002");
                //特別限定
            case DetailIVMakeSP5:
                return Resources.Load<Sprite>(LoadItemImageDir + "item_icon_1010");
                //その他
            default:
                // Reached by DetailKindOther 12 and by codes 51 to 54, among any other unmatched
                // value.
                DebugEx.Log("Not Found Image");
                return Resources.Load<Sprite>(LoadItemImageDir + DefaultIcon);
        }
    }
	
	// 店員の立ち絵
	public static Sprite GetClerkSprite(int face) {
		// The default loads DefaultClerk, which is the same file as ClerkNormal.
		switch(face) {
			case ClerkNormal:
				return Resources.Load<Sprite>(LoadClerkImageDir + "clerk_01");
			case ClerkSmile:
				return Resources.Load<Sprite>(LoadClerkImageDir + "clerk_02");
			case ClerkEmbarrassed:
				return Resources.Load<Sprite>(LoadClerkImageDir + "clerk_03");
			case ClerkSmallDamaged:
				return Resources.Load<Sprite>(LoadClerkImageDir + "clerk_04");
				
			default:
				DebugEx.Log("Not Found Image");
				return Resources.Load<Sprite>(LoadClerkImageDir + DefaultClerk);
		}
	}

	// 通貨の単位を返す
	public static string GetCurrencyUnit() {
		string txtUnit = string.Empty;
		// With the local fixed to GooglePlay, the method returns TxtUnitVirtualMoney; the other
		// cases are reached only if this value changes.
		WWWDef.MarketType kind = WWWDef.MarketType.GooglePlay;
		switch (kind) {
		case WWWDef.MarketType.Yabage:
			txtUnit = "モバコイン";
			break;
		case WWWDef.MarketType.Nijiyome:
			txtUnit = "コイン";
			break;
        case WWWDef.MarketType.Mixi:
            txtUnit = "mixiポイント";
            break;
		case WWWDef.MarketType.Gesoten:
			txtUnit = "ゲソコイン";
			break;
		case WWWDef.MarketType.GameCity:
			txtUnit = "GCコイン";
			break;
		case WWWDef.MarketType.Hangame:
			txtUnit = "ハンコイン";
			break;
		case WWWDef.MarketType.GooglePlay:
        case WWWDef.MarketType.AppStore:
        case WWWDef.MarketType.QooApp:
			txtUnit = TxtUnitVirtualMoney;
			break;		
		default:
			txtUnit = "金 額";
			break;
		}
		return txtUnit;
	}
	// 商品idから購入数のラベルを返す
    private static readonly int[] PURCHASE_UNIT_NUM={
        3003,
        3004
        
    };
    /// <summary>
    /// Linear scan of PURCHASE_UNIT_NUM: goods 3003 gives "枠", while goods 1001 gives "購入数".
    /// </summary>
    public static string GetPurchaseUnitNum(int goosNo)
    {
        string unit_num_str=TxtPurchaseNum;
        foreach(int unit_num_no in PURCHASE_UNIT_NUM){
            if(goosNo==unit_num_no){
                unit_num_str=TxtBarracksNum;
                break;
            }
        }
        return unit_num_str;
        
    }
	
    /// <summary>
    /// 陸上自衛官を含んでいるか判定する
    /// (修復資材以外)
    /// </summary>
    public static bool IsContainCharacter(SHPItem item)
    {
        // Returns at the first detail of kind Chara whose img_cid is neither a remodeling material
        // nor a once-mercenary unit; an empty detail array gives false, and item and item.detail
        // must be non-null.
        foreach (SHPItemDetail detail in item.detail)
        {
            if (detail.kind == SHPUtil.DetailKindChara 
                && !UODef.IsRemodelingMaterialUnit(detail.img_cid)
                && !UODef.IsOnceMercenaryUnit(detail.img_cid)
                )
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsContainCharacter(int kind, string cid)
    {
        // Applies the same rule to one kind and cid pair, and the cid is checked only when kind is
        // Chara, because || stops at the first true operand.
        if (kind != SHPUtil.DetailKindChara || 
           UODef.IsRemodelingMaterialUnit(cid) || UODef.IsOnceMercenaryUnit(cid)
            )
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 装備を含んでいるか判定する
    /// </summary>
    public static bool IsContainEquipment(SHPItem item)
    {
        // Arms, Omamori, Vehicle and Soukou count as equipment; the first match returns true, and
        // an empty array gives false.
        foreach (SHPItemDetail detail in item.detail)
        {
            if (   detail.kind == SHPUtil.DetailKindArms 
                || detail.kind == SHPUtil.DetailKindOmamori
                || detail.kind == SHPUtil.DetailKindVehicle
                || detail.kind == SHPUtil.DetailKindSoukou)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsCharacter(SHPItemDetail detail)
    {
        // A null detail is treated as not a character; otherwise it uses the same rule as
        // IsContainCharacter applied to one detail.
        if (detail == null)
        {
            return false;
        }
        if (detail.kind == SHPUtil.DetailKindChara 
            && !UODef.IsRemodelingMaterialUnit(detail.img_cid) && !UODef.IsOnceMercenaryUnit(detail.img_cid)
            )
        {
            return true;
        }
        return false;
    }

    public static  bool IsEquipment(SHPItemDetail detail)
    {
        if (detail == null)
        {
            return false;
        }
        if (detail.kind == SHPUtil.DetailKindArms
            || detail.kind == SHPUtil.DetailKindOmamori
            || detail.kind == SHPUtil.DetailKindVehicle
            || detail.kind == SHPUtil.DetailKindSoukou)
        {
            return true;
        }
        return false;
    }

    public static bool IsMixi
    {
        get
        {
            // With the local fixed to GooglePlay, no case matches and the getter returns false.
            WWWDef.MarketType kind = WWWDef.MarketType.GooglePlay;
            switch (kind)
            {
                case WWWDef.MarketType.Mixi:
                    return true;
            }
            return false;
        }
    }
}
