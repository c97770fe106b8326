using UnityEngine;

/// <summary>
/// BR用のリソース定義
/// </summary>
public class BRResDefine : MonoBehaviour
{
  /// <summary>
  /// kpi用の定数
  /// </summary>
  public const string KPI_BR_GET_SPOILS = "BRGetSpoils";
  /// <summary>
  /// KPI event names; the string values are what get reported, so renaming them changes the
  /// recorded key.
  /// </summary>
  public const string KPI_BR_GET_CHARA = "BRGetChara";
  public const string KPI_BR_OPEN_AREA = "BROpenArea";
  public const string KPI_BR_DEF_BTL = "BRCounter";

  /// <summary>
  /// オペレーターボイス配列数
  /// </summary>
  public const int BR_OPERATOR_VOICE_NUM = 2;

  /// <summary>
  /// オペレーターボイス配列0：全滅
  /// </summary>
  public const int BR_OPERATOR_VOICE_ALL_CLEAR = 0;
  /// <summary>
  /// オペレーターボイス配列1：防衛戦
  /// </summary>
  public const int BR_OPERATOR_VOICE_DEFENSE_WAR = 1;

  /// <summary>
  /// 演出時の効果音
  /// </summary>
  public enum SEName
  {
    /// <summary>
    /// Values are used as indexes, so keep them 0-based and contiguous.
    /// </summary>
    LvUp = 0,
    OpenArea = 1
  }
  /// <summary>
  /// ダメージタイプ
  /// </summary>
  public enum DamageType
  {
    /// <summary>
    /// -1 means no damage; S to Captured run 0 to 4 and match the order of DAMAGE_ICON_INFO.
    /// </summary>
    DamageNone = -1,   //カム艦用
    DamageS = 0,
    DamageM = 1,
    DamageL = 2,
    Crush = 3,
    Captured = 4,
  }

  /// <summary>
  /// ダメージ文字表示用アイコン
  /// </summary>
  public static string[] DAMAGE_ICON_INFO =
  {
    "s_syouha",
    "s_chuha",
    "s_taiha",
    "s_gekiha",
    "s_rokaku"
  };
  /// <summary>
  /// ダメージ文字表示用アイコンを管理してるフォルダのパス
  /// </summary>
  public static string DAMAGE_ICON_IMG_PATH = "Images/BattleResult/textParts/";

  /// <summary>
  /// 解放都道府県表示用画像とフォルダ名
  /// </summary>
  public static string LIBERATE_PREF_IMG_PATH = @"Images/AreaSelect/PrfAreaSelect/";
  /// <summary>
  /// Column 0 is the area id as text, column 1 the sprite name; every id here must also have a case
  /// in GetAreaPath or the load path is empty.
  /// </summary>
  public static string[,] LIBERATE_PREF_IMG_INFO =
  {
    {"16", "Toyama"} ,
    {"17", "Ishikawa"} ,
    {"18", "Fukui"} ,
    {"21", "Gifu"} ,
    {"23", "Aichi"} ,
    {"24", "Mie"} ,
    {"9", "Tochigi"} ,
    {"10", "Gunma"} ,
    {"151", "NigataJochuetsu"} ,
    {"152", "NigataKaetsu"} ,
    {"201", "NaganoHokuchubu"} ,
    {"202", "NaganoChunanbu"} ,
    {"8", "Ibaraki"} ,
    {"11", "Saitama"} ,
    {"12", "Chiba"} ,
    {"13", "Tokyo"} ,
    {"14", "Kanagawa"} ,
    {"19", "Yamanashi"} ,
    {"221", "ShizuokaNishi"} ,
    {"222", "ShizuokaHigashi"} ,
    {"6", "Yamagata"} ,
    {"7", "Fukushima"} ,
    {"4", "Miyagi"} ,
    {"40", "Fukuoka"} ,
    {"41", "Saga"} ,
    {"42", "Nagasaki"} ,
    {"44", "Ohita" }
  };

  /// <summary>
  /// 解放した地方都市名から、管理します
  /// </summary>
  /// <param name="PrfAreaID">渡された解放都市</param>
  /// <returns></returns>
  public static string GetAreaPath(int PrfAreaID)
  {
    // Maps an area id to the sprite sheet holding its map chip; ids 151/152, 201/202 and 221/222
    // are split areas.
    switch (PrfAreaID)
    {
      // 関東
      case 8:     //茨城県
      case 11:    //埼玉県
      case 12:    //千葉県
      case 13:    //東京都
      case 14:    //神奈川県
      case 19:    //山梨
      case 221:   //静岡西部
      case 222:   //静岡東部
        // 返す
        return "Images/AreaSelect/PrfAreaSelect/jur01area";
      // 九州
      case 40:    //福岡県
      case 41:    //佐賀県
      case 42:    //長崎県
      case 44:    //大分県
        // 返す
        return "Images/AreaSelect/PrfAreaSelect/jur04area";
      // 東北
      case 4:     //宮城県
      case 6:     //山形県
      case 7:     //福島県
        // 返す
        return "Images/AreaSelect/PrfAreaSelect/jur06area";
      // 東海・北陸
      case 16:    //富山県
      case 17:    //石川県
      case 18:    //福井県
      case 21:    //岐阜県
      case 23:    //愛知県
      case 24:    //三重県
        // 返す
        return "Images/AreaSelect/PrfAreaSelect/jur10area";
      // 北関東・甲信越
      case 9:     //栃木県
      case 10:    //群馬県
      case 151:   //新潟県上越
      case 152:   //新潟県下越
      case 201:   //長野県北中部
      case 202:   //長野県中南部
        // 返す
        return "Images/AreaSelect/PrfAreaSelect/jur12area";
      // Unlisted ids give an empty path, so a sprite lookup will find nothing.
      default:
        // 返す
        return string.Empty;
    }
  }
}
