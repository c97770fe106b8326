/*
 * Keeps the player's local save data and any suspended-combat data across sessions, and holds
 * per-session state that other scenes read and write. On Awake the first instance survives scene
 * loads and loads both stores. Each load reads a file, or PlayerPrefs on web builds, decrypts it
 * with AES when a key is set, and deserializes the JSON. Missing or unreadable data falls back to
 * defaults. The main save is migrated to version 1 after loading, and saving runs the same steps
 * in reverse. The pause and quit callbacks time each session and report suspend, resume and exit
 * through GoogleAnalyticsEventSender.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.GUI;

/// <summary>
/// アプリケーション依存の操作を行う
/// </summary>
public class AppData : SingletonMonoBehaviour<AppData> {
    /// <summary>
    /// SaveDirName is created before the first write on non-web platforms. The two file paths below
    /// sit inside it and also serve as PlayerPrefs keys on web builds.
    /// </summary>
    private const string SaveDirName = "_save/";
    private const string SaveFileName = "_save/LocalDat.dat";
    private const string CombatGameData = "_save/CombatGameData.dat";
    /// <summary>
    /// When AesKey is empty, both stores are written and read as plain JSON. When it is set, every
    /// save encrypts and every load decrypts with it, so it must match the key used when the data
    /// was written.
    /// </summary>
    [SerializeField]
    private string AesKey;

    [SerializeField]
    private string appVersionCode = string.Empty;

    [SerializeField]
    [Space(20)]
    private string debugAppVersionCode = string.Empty;

    [SerializeField]
    private string stagingAppVersionCode = string.Empty;

    private Quarotor.Common.Resource.GeneralText genText;

    /// <summary>
    /// Awake leaves this non-null. PlayerID and TakeoverCode read through it without a null check,
    /// so they are only usable after Awake.
    /// </summary>
    [HideInInspector]
    public SaveData savedata = null;
    /// <summary>
    /// While the app runs, launchTime holds a start timestamp. When a suspend or exit is reported
    /// it is overwritten with the elapsed seconds, and on resume it becomes a timestamp again.
    /// </summary>
    private float launchTime;
    /// <summary>
    /// Set once a suspend or exit has been reported, so a quit that follows a pause does not report
    /// the same session twice.
    /// </summary>
    private bool isSendedExitEvent;
    public string AppVersionCode {
        get {
            return appVersionCode;
        }
    }

    public string PlayerID {
        get {
            return savedata.playerID;
        }
    }

    public string SessionID { get; set; }

    public string TakeoverCode {
        get {
            return savedata.takeoverCode;
        }
    }

    public bool isAfterStarting { get; set; }

    public bool isReadNews { get; set; }

    public TutorialDef.HomeStartTutorial homeTutorialType { get; set; }

    public PlayerPersonalDat playerPersonalData { get; set; }

    public SortieStart sortieStartData { get; set; }

    public Quarotor.Common.Network.CombatResult.ResCombatResult combatResultData { get; set; }

    public Quarotor.Common.Network.CombatResult.ResPVPResult pvpResultData { get; set; }

    public Quarotor.Common.Network.CombatResult.ResRaidResult raidResultData { get; set; }

    public TotalPower enemyTotalPower { get; set; }

    public CombatDef.CombatMode combatMode {
        get;
        set;
    }

    public CombatGameData combatGameData { get; set; }

    /// <summary>
    /// Load must run before LoadCombatGamedata, because that step's fallback writes
    /// savedata.isCombatSuspendFlag.
    /// </summary>
    private void Awake() {
        if (this != Instance) {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        // On smartphones, vsync is turned off and the screen is kept from sleeping.
        if (CommonDef.IsSmartPhoneApp()) {
            QualitySettings.vSyncCount = 0;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        Load();
        // Load leaves savedata null when deserialization yields null, and this line replaces it
        // with defaults.
        if (savedata == null) {
            savedata = new SaveData();
        } else if (savedata.saveVersion < 1) {
        }

        isAfterStarting = true;
        isReadNews = false;

        playerPersonalData = new PlayerPersonalDat();

        LoadCombatGamedata();
        // If no combat data came back, the suspend flag is cleared so it never refers to empty
        // combat data.
        if (combatGameData == null) {
            savedata.isCombatSuspendFlag = false;
            combatGameData = new CombatGameData();
            DebugEx.LogError("Perse Error Initialized");
        }

        genText = new Quarotor.Common.Resource.GeneralText();
        launchTime = Time.realtimeSinceStartup;
        isFirstForeground = true;
        isSendedExitEvent = false;
    }

    /// <summary>
    /// データの読み込み
    /// </summary>
    public void Load() {
        // A missing save creates defaults and writes them at once, so the next launch finds data.
        // On web builds the PlayerPrefs entry is read once here and again below.
        if (CommonDef.IsWebApp()) {
            string str = PlayerPrefsSerializer.LoadObj<string>(SaveFileName);
            if (str == null) {
                savedata = new SaveData();
                Save();
                return;
            }
        } else {
            if (!FileUtil.IsExistFileInDataPath(SaveFileName)) {
                savedata = new SaveData();
                DebugEx.Log(GetType().Name + ":SaveFile Create");
                FileUtil.CreateSaveDir(SaveDirName);
                Save();
                return;
            }
        }

        string json = string.Empty;
        if (CommonDef.IsWebApp()) {
            json = PlayerPrefsSerializer.LoadObj<string>(SaveFileName);
        } else {
            json = FileUtil.ReadFileString(SaveFileName);
        }
        // Empty content gives in-memory defaults only. Nothing is written, so the stored data
        // stays as it is until the next Save.
        if (json == null || json.Length <= 0) {
            savedata = new SaveData();
            DebugEx.LogError(GetType().Name + ":SaveData Load Error.");
            return;
        }

        // After decryption, trailing NUL characters are stripped so that only the JSON text
        // reaches Deserialize.
        if (!string.IsNullOrEmpty(AesKey)) {
            json = AESEncrypter.Decrypt(json, AesKey);
            json = json.TrimEnd('\0');
        }

        savedata = JsonUtil.Deserialize<SaveData>(json);
        if (savedata != null) {
            UpdateSavedata();
        }
        DebugEx.Log(GetType().Name + ":Loaded Gamedata.");
    }

    /// <summary>
    /// セーブデータのアップデート
    /// </summary>
    private void UpdateSavedata() {
        // Version 1 is current. Data at version 0 or below sets both resource flags from whether a
        // player ID exists, so an existing account counts as already loaded. Any other version,
        // including one above 1, is then stamped as 1 and saved.
        if (savedata.saveVersion == 1) {
            return;
        }
        if (savedata.saveVersion <= 0) {
            savedata.isFirstResourceLoaded = !string.IsNullOrEmpty(savedata.playerID);
            savedata.isLoadedFullResource = !string.IsNullOrEmpty(savedata.playerID);
            DebugEx.Log("SaveVersion Update to 0 → 1".Color(Color.yellow));
        }
        
        savedata.saveVersion = 1;
        Save();
    }

    /// <summary>
    /// データをセーブする.
    /// </summary>
    public void Save() {
        // Save serializes, then encrypts when a key is set, then writes to PlayerPrefs on web or
        // to the file elsewhere.
        if (savedata == null) {
            DebugEx.LogError(GetType().Name + ":Save() savefile is null...");
            return;
        }
        string json = JsonUtil.Serialize(savedata);
        if (!string.IsNullOrEmpty(AesKey)) {
            json = AESEncrypter.EnCrypt(json, AesKey);
        }
 
        if (CommonDef.IsWebApp()) {
            PlayerPrefsSerializer.SaveObj<string>(json, SaveFileName);
        } else {
            FileUtil.WriteFileString(SaveFileName, json);
        }

        DebugEx.Log(GetType().Name + ":Saved GameData");
    }

    /// <summary>
    /// 戦闘中のデータをセーブする
    /// </summary>
    public void SaveCombatGamedata() {
        // Nothing is saved during the combat tutorial started from home.
        if (homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
            return;
        }

        if (combatGameData == null) {
            DebugEx.LogError(GetType().Name + ":SaveCombatGamedata() instance is null.");
            return;
        }
        string json = JsonUtil.Serialize(combatGameData);
        if (!string.IsNullOrEmpty(AesKey)) {
            json = AESEncrypter.EnCrypt(json, AesKey);
        }

        if (CommonDef.IsWebApp()) {
            PlayerPrefsSerializer.SaveObj<string>(json, CombatGameData);
        } else {
            FileUtil.WriteFileString(CombatGameData, json);
        }
    }

    /// <summary>
    /// On web builds, missing data creates defaults and writes them. On other platforms, defaults
    /// are kept in memory only. A decryption exception is logged, and the text as read is then
    /// passed to Deserialize.
    /// </summary>
    public void LoadCombatGamedata() {
        if (CommonDef.IsWebApp()) {
            string str = PlayerPrefsSerializer.LoadObj<string>(CombatGameData);
            if (str == null) {
                combatGameData = new CombatGameData();
                SaveCombatGamedata();
                return;
            }
        } else {
            if (!FileUtil.IsExistFileInDataPath(CombatGameData)) {
                combatGameData = new CombatGameData();
                return;
            }
        }

        string saveFile = string.Empty;
        if (CommonDef.IsWebApp()) {
            saveFile = PlayerPrefsSerializer.LoadObj<string>(CombatGameData);
        } else {
            saveFile = FileUtil.ReadFileString(CombatGameData);
        }
        if (saveFile == null || saveFile.Length <= 0) {
            combatGameData = new CombatGameData();
            DebugEx.LogError(GetType().Name + ":CombatGamedata Load Error.");
            return;
        }
        
        if (!string.IsNullOrEmpty(AesKey)) {
            try {
                saveFile = AESEncrypter.Decrypt(saveFile, AesKey);
                saveFile = saveFile.TrimEnd('\0');
            } catch (System.Exception ex) {
                DebugEx.Log("combatGameddata loadFailed:" + ex);
            }
        }

        // The result can be null, and Awake covers that case with fresh defaults.
        combatGameData = JsonUtil.Deserialize<CombatGameData>(saveFile);
        DebugEx.Log("Loaded gamedata".Color(Color.cyan));
    }

    /// <summary>
    /// システムテキストを取得
    /// </summary>
    public static string GetStr(CommonRes.GenInfoText text) {
        // The enum value is cast to int and used as the line index into genText. This needs the
        // singleton's Awake to have run.
        return AppData.Instance.genText.GetStringLine((int)text);
    }

    /// <summary>
    /// アプリのバージョンコードを所得
    /// </summary>
    /// <param name="isFull">フルコードかどうか</param>
    public static string GetVersion(bool isFull = false) {
        // Without isFull, only the part before the first hyphen is kept: "1.2.3-stg" becomes
        // "1.2.3". A code with no hyphen is returned whole.
        string ret = AppData.Instance.AppVersionCode;
        if (!isFull) {
            ret = ret.Split('-')[0];
        }
        return ret;
    }

    private void OnApplicationQuit() {
        if (!isSendedExitEvent) {
            isSendedExitEvent = true;
            // Elapsed seconds are computed here: a start of 10 with the clock at 70 sends 60.
            launchTime = Time.realtimeSinceStartup - launchTime;
            GoogleAnalyticsEventSender.SendExitGame(launchTime);
        }
    }

    private bool isFirstForeground = true;
    /// <summary>
    /// A pause reports a suspend with the elapsed time unless one was already sent. On returning to
    /// the foreground, the flag is cleared. The first foreground after launch is skipped, since
    /// Awake already set the timestamp. Later ones report a resume and restart the timer.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            if (!isSendedExitEvent) {
                isSendedExitEvent = true;
                launchTime = Time.realtimeSinceStartup - launchTime;
                GoogleAnalyticsEventSender.SendSuspendGame(launchTime);
            }

        } else {
            isSendedExitEvent = false;
            if (isFirstForeground) {
                isFirstForeground = false;
                return;
            }
            GoogleAnalyticsEventSender.SendResumeEvent();
            launchTime = Time.realtimeSinceStartup;
        }
    }
}

/// <summary>
/// A plain holder for player profile values. Awake creates it empty, and nothing here saves it to
/// disk.
/// </summary>
public class PlayerPersonalDat {
    public string name { get; set; }

    public int lv { get; set; }

    public string title { get; set; }

    public Quarotor.Common.Network.Leader leader { get; set; }

    public Quarotor.Common.Network.MaterialData mat { get; set; }
    public Quarotor.Common.Network.HomeFurnitures furnitures { get; set; }

    public Limited limited { get; set; }
    public Limited arms_make_limited { get; set; }

    public List<Quarotor.Common.Network.PlayerAbility> abl { get; set; }

    public int ownedUnitCount { get; set; }
    public int ownedUnitLimit { get; set; }
    public int ownedEquipCount { get; set; }
    public int ownedEquipLimit { get; set; }
}

/// <summary>
/// ゲームデータセーブ用クラス
/// </summary>
[System.Serializable]
public class SaveData {
    /// <summary> セーブバージョン </summary>
    public int saveVersion;

    /// <summary> ビルドのバージョンコード </summary>
    public int versionCode;

    /// <summary> プレイヤーID </summary>
    public string playerID;

    /// <summary> 音量:BGM </summary>
    public float volumeBGM;

    /// <summary> 音量:SE </summary>
    public float volumeSE;

    /// <summary> 音量:ボイス </summary>
    public float volumeVoice;

    /// <summary> true : 戦闘準備で味方ボイス再生 </summary>
    public bool isLeftVoicePlay;

    /// <summary> true : ホーム画面で彩色エフェクト再生</summary>
    public bool isMariageHomeEff;

    public bool isLoadedFullResource;

    /// <summary> 前回の配置換えソート設定 </summary>
    public UnitDef.CharaSort replacementSort;

    public UnitDef.CharaSort unitListSort;

    /// <summary> 前回の解雇ソート設定 </summary>
    public UnitDef.CharaSort dischargeSort;

    /// <summary> 前回の改造モードでのリストのソートを保存 </summary>
    public UnitDef.CharaSort remodelingSort;

    /// <summary> 前回の武器確認画面の装備のソート状態 </summary>
    public WeaponDef.AllEquipmentSort charaEquipSort;

    /// <summary> 前回の派遣画面の武器要員で限界突破用の一時解放した装備のソート状態 </summary>
    public IVResDefine.AllDiscardEquipSort discardEquipSort;

    public bool isCombatSuspendFlag;

    public bool isFirstResourceLoaded;

    public bool isPostSelected;

    public bool isCombatTutorialFinished;

    public List<Quarotor.Common.Purchase.StoreReceipt> receiptList;
    public bool isNeedCheckReceipt;
    public List<Quarotor.Common.Purchase.QooAppReceipt> qooAppReceiptList;
    public bool isNeedCheckQooAppReceipt;
    public Dictionary<string, Quarotor.Common.Purchase.IAPStoreReceipt> savedReceiptDict;

    public string takeoverCode;
    public string icd;

    /// <summary>
    /// Defaults for a new player. receiptList, qooAppReceiptList and icd stay null, while
    /// savedReceiptDict starts empty, so callers must null-check the two lists.
    /// </summary>
    public SaveData() {
        // A fresh SaveData already has version 1, so UpdateSavedata returns at once for it.
        saveVersion = 1;
        playerID = string.Empty;
        volumeBGM = 0.15f;
        volumeSE = 0.3f;
        volumeVoice = 0.5f;
        isLeftVoicePlay = true;
        isMariageHomeEff = true;
        isLoadedFullResource = false;
        replacementSort = new UnitDef.CharaSort();
        unitListSort = new UnitDef.CharaSort();
        dischargeSort = new UnitDef.CharaSort();
        remodelingSort = new UnitDef.CharaSort();
        charaEquipSort = new WeaponDef.AllEquipmentSort();
        discardEquipSort = new IVResDefine.AllDiscardEquipSort();
        isCombatSuspendFlag = false;
        isFirstResourceLoaded = false;
        isPostSelected = false;
        isCombatTutorialFinished = false;
        receiptList = null;
        isNeedCheckReceipt = false;
        takeoverCode = string.Empty;
        savedReceiptDict = new Dictionary<string, Quarotor.Common.Purchase.IAPStoreReceipt>();
    }
}
