/*
 * Holds app-wide constants (scene names, resource paths, level thresholds, volume limits and
 * display strings) and small static helpers for platform checks, array emptiness, child-component
 * lookup, sprite lookup and easing. No helper reads or changes state kept in this class, so they
 * can be called in any order. Each helper works only from its arguments or from Unity's static
 * APIs.
 */
using UnityEngine;
using System.Security.Cryptography;
using System;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.GUI.Display;
using Quarotor.Loader;



public class CommonDef
{
    public const string AppVersionCode = "0.1.0";       // Version.
    public const int SaveVersion = 1;       // Version.
    
    public const string SceneNameTitleView = "TitleView";
    public const string SceneNameHomeView = "HomeView";
    public const string SceneNameAreaSelectView = "AreaSelectView";
    public const string SceneNameBattleResultView = "BattleResultView";
    public const string SceneNameCharaDictionaryView = "CharaDictionaryView";
    public const string SceneNameCombatView = "CombatView";
    public const string SceneNameSallyUnitSelectView = "SallyUnitSelectView";
    public const string SceneNameManeuverView = "ManeuverView";
    public const string SceneNameOrderListView = "OrderListView";
    public const string SceneNameRearrangeRoomView = "RearrangeRoomView";
    public const string SceneNameRepairLineView = "RepairLineView";
    public const string SceneNameShopView = "ShopView";
    public const string SceneNameUnitOrganizationView = "UnitOrganizationView";
    public const string SceneNameInvestigationView = "InvestigationView";
    public const string SceneNamePVPView = "PVPView";
    public const string SceneNameRaidView = "RaidView";
    public const string SceneNameFriendView = "FriendView";
    public const string SceneNameElectionView = "ElectionView";

    public const string SceneNameDebugFunctionView = "DebugFunctionView";
    public const string SceneNameMaintenanceView = "MaintenanceView";
    public const string SceneNameSelectPostView = "PostSelectionView";
    public const string SceneNameOpeningView = "OpeningView";
    public const string SceneNameBundleLoadView = "BundleLoadView";
    public const string SceneNameBlank = "BlankScene";


    /// <summary>
    /// The static readonly field fixes only the array reference, so its four scene-name elements
    /// can still be reassigned at runtime.
    /// </summary>
    public static readonly string[] MainFunctionALLHideScenes =new string[] { 
        SceneNameTitleView, 
        SceneNameSelectPostView,
        SceneNameOpeningView,
        SceneNameMaintenanceView,
    };

    // リソースパス
    public const string ConfirmPopupPath = "Prefabs/Common/Popup/ConfirmPopup";
    public const string DonePopupPath = "Prefabs/Common/Popup/DonePopup";

    /// <summary>
    /// Three platform comparisons are combined with OR. The result is true on WebGL or either of
    /// the two web player platforms, and false on every other platform.
    /// </summary>
    public static bool IsWebApp(bool isEditorThrough = true)
    {
        bool isWebApp = false;

        isWebApp |= (Application.platform == RuntimePlatform.WebGLPlayer);
        isWebApp |= (Application.platform == RuntimePlatform.WindowsWebPlayer);
        isWebApp |= (Application.platform == RuntimePlatform.OSXWebPlayer);

        return isWebApp;
    }

    public static bool IsSmartPhoneApp()
    {
        bool isSpApp = true;

        return isSpApp;
    }

    #region 配列がNULLか空か    
    /// <summary>
    /// Both a null reference and a zero-length array count as empty. An array with one or more
    /// elements returns false, even if every element is null.
    /// </summary>
    public static bool IsNullOrEmpty<T>(T[] array)
    {
        return ((array == null || (array.Length <= 0)) ? true : false);
    }
    #endregion

    /// <summary>
    /// path is a slash-separated name path relative to root's transform. If no child matches,
    /// Transform.Find returns null and the GetComponent call throws, so the path must exist.
    /// </summary>
    public static T FindComponent<T>(Component root,string path) where T : Component
    {
        return root.transform.Find(path).GetComponent<T>();
    }

    /// <summary>
    /// Underlying values follow declaration order: No is 0 and Yes is 1.
    /// </summary>
    public enum PopupAction
    {
        No,
        Yes,
    }

    /// <summary>
    /// None is set to -1, which keeps it outside the 0 to 2 range that the actual error kinds use.
    /// </summary>
    public enum SallyError
    {
        None = -1,
        UnitOver = 0,
        EquipOver = 1,
        LeaderAbsence = 2,
    }

    /// <summary>
    /// The overall volume range is 0 to 1, and each per-channel maximum below falls inside it.
    /// </summary>
    public const float SoundVolumeMax = 1.0f;
    public const float SoundVolumeMin = 0.0f;

    public const float SoundBgmVolumeMax = 0.3f;
    public const float SoundSeVolumeMax = 0.6f;
    public const float SoundVoiceVolumeMax = 1.0f;

    /// <summary>
    /// Ver_1 and Ver_2 take the underlying values 0 and 1 from their declaration order.
    /// </summary>
    public enum SaveVersions
    {
        Ver_1,
        Ver_2,
    }

    /// <summary>
    /// The reference resolution is 1280 by 720, a 16:9 ratio.
    /// </summary>
    public const float DefaultScreenWidth = 1280f;
    public const float DefaultScreenHeight = 720f;

    //グローバルオブジェクト名
    public const string GlobalGameObjectName = "GlobalBox";
    
    //演習が行えるLvの閾値
    public const int AllowToExercisesLevel = 5;

    //PVPが行えるLvの閾値
    public const int PermitPVPLv = 10;

    // ライフサイクルが見れる様になるLv
    public const int AllowToLookLifeCycle = 15;

    /// <summary>
    /// プレイヤー名のキャラクターの最大数
    /// </summary>
    public const int MaxPlayerNameCharaLength = 6;
    /// <summary>
    /// プレイヤー名のByte数の最大
    /// </summary>
    public const int MaxPlayerNameByteLength = 12;

    /// <summary>
    /// 端末ごとにFPSを変更する
    /// </summary>
    public const int SPDefaultTargetFrameRate = 30;
    /// <summary>
    /// This is the higher of the two frame rates: 60, against the default of 30.
    /// </summary>
    public const int SPDownloadTargetFrameRate = 60;
    /// <summary>
    /// Resources.LoadAll returns every sub-sprite of the sliced texture at fileName. Array.Find
    /// then returns the first one whose name matches exactly, or null when none matches or nothing
    /// was loaded.
    /// </summary>
    public static UnityEngine.Sprite LoadMultiple(string fileName, string spriteName)
    {
        Sprite[] sprites = Resources.LoadAll<Sprite>(fileName);
        return Array.Find(sprites, (Sprite _sprite) => _sprite.name.Equals(spriteName));
    }

    //バトル偵察に付いている名前
    public const string ScoutBikeName = "偵察バイク";
    public const string ScoutHelicopterName = "偵察ヘリ";

    // 一般的に使われるチャレンジメダルなどの名前はここに登録
    public const string LVName = "Lv.";
    public const string PersonCountName = "人";
    public const string CountName = "回";
    public const string PVPCoinName = "チャレンジメダル";
    /// <summary>
    /// This is the same medal name as PVPCoinName, written in half-width katakana.
    /// </summary>
    public const string PVPCoinShort = "ﾁｬﾚﾝｼﾞﾒﾀﾞﾙ";
    public const string IVPointName = "限定製造ポイント";
    public const string IVPointShortName = "限定製造Pt";
    public const string IVPointSuffix = "Pt";

    /// <summary>
    /// This is the smoothstep curve 3t² − 2t³, whose slope is zero at both ends. For example, t=0
    /// gives 0, t=0.25 gives 0.15625, t=0.5 gives 0.5 and t=1 gives 1. The input is not clamped, so
    /// t=2 gives −4, and callers should keep t between 0 and 1.
    /// </summary>
    public static float EaseInOut(float t)
    {
        return t * t * (3 - 2 * t);
    }
}
