/*
 * Sends analytics events for app lifecycle, loading and battles to a web endpoint that relays them
 * to Google Analytics. One persistent instance exists, and the static helpers pick a GADef
 * category, action, label and value, then call SendAnalyticsEvent on it. That method resolves a
 * tracking ID, client ID and version, builds a query string and starts a coroutine. The coroutine
 * sends the request, waits up to timeOutSec, then logs an error, a timeout or the response text.
 * Callers get nothing back; results appear only in the log.
 */
using System;
using System.Collections;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Foundation;
using MU.MessageData;

using UnityEngine;

public class GoogleAnalyticsEventSender : SingletonMonoBehaviour<GoogleAnalyticsEventSender> {

    private const string GoogleAnalyticsURL = "http://www.google-analytics.com/collect?v=1";
    private const string NoPlayerIDKey = "NewUser";

    public static readonly string[] PFCodes = { "ALL", "RKTN", "YMG", "iOS", "DBG" };

    private AppData appData = null;

    /// <summary>
    /// Seconds the response check waits. It is measured with Time.time, which follows
    /// Time.timeScale.
    /// </summary>
    private float timeOutSec = 10f;

    private void Awake()
    {
        // A duplicate removes only this component and leaves its GameObject in place. The
        // surviving instance persists across scene loads.
        if ( this != SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance )
        {
            Destroy( this );
            return;
        }
        DontDestroyOnLoad( this.gameObject );
    }

    /// <summary>
    /// GoogleAnalyticsにイベントを送る。
    /// </summary>
    /// <param name="eventCategory">イベントのカテゴリ</param>
    /// <param name="eventAct">イベントのアクション</param>
    /// <param name="eventLabel">イベントのラベル</param>
    /// <param name="eventValue">イベントの値</param>
    public void SendAnalyticsEvent( GADef.Categories eventCategory, string eventAct, string eventLabel, int eventValue )
    {
        // A category with no tracking ID is dropped silently, before any other work is done.
        var tid = GADef.GetTrackingID( eventCategory );
        if ( string.IsNullOrEmpty( tid ) )
        {
            return;
        }

        // AppData is fetched on the first call and cached for later ones.
        if ( appData == null )
        {
            appData = SingletonMonoBehaviour<AppData>.Instance;
        }

        var cid = appData.PlayerID;
        // With no player ID yet, the client ID is "new" followed by the local time as
        // yyyyMMddHHmmss, so repeated calls can send different IDs.
        if ( string.IsNullOrEmpty( cid ) )
        {
            cid = "new" + DateTime.Now.ToString( "yyyyMMddHHmmss" );
        }

        // The version string has the platform code appended directly, with no separator.
        var ver = AppData.GetVersion( false ) + WWWDef.GetPlatformCode();
        var url = string.Empty;
        var str = string.Empty;
        // An empty label omits the el parameter entirely; otherwise the two branches match. The
        // category goes in as its enum name.
        if ( string.IsNullOrEmpty( eventLabel ) )
        {
            str = "?tid=" + tid + "&cid=" + cid + "&an=" + Application.productName + "&av=" + ver + "&t=event&ec=" + eventCategory + "&ea=" + eventAct + "&ev=" + eventValue;
        } else {
            str = "?tid=" + tid + "&cid=" + cid + "&an=" + Application.productName + "&av=" + ver + "&t=event&ec=" + eventCategory + "&ea=" + eventAct + "&el=" + eventLabel + "&ev=" + eventValue;
        }
        var prop = GADef.GetPropIndex( eventCategory );
        // The query string is appended to the relay endpoint, with the property index from GADef
        // added last.
        url = "https://mobile.gameserver.example/api/ga/pass_ga.php" + str + "&prop=" + prop;
        // The coroutine runs on this persistent object, so the request can outlive the scene that
        // triggered it.
        StartCoroutine( SendEventRoutine( url ) );
    }

    /// <summary>
    /// webserverにイベントを送る。
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    private IEnumerator SendEventRoutine( string url )
    {
        // The using block disposes the request after the check, whether it finished, failed or
        // timed out.
        using ( var www = new WWW( url ) )
        {
            yield return StartCoroutine( ResponceCheckForTimeOutWWW( www ) );
            if ( !string.IsNullOrEmpty( www.error ) )
            {
                DebugEx.Log( "Send Event Error. Error -> " + www.error );
            } else
            {
                // A request that has no error and is still not done means the wait loop gave up
                // after timeOutSec.
                if ( !( www.isDone ) )
                {
                    DebugEx.Log( "Send Event Timeout..." );
                } else
                {
                    DebugEx.Log( "Send Event Finish." + www.text );
                }
            }
        }
    }

    /// <summary>
    /// レスポンスチェック
    /// </summary>
    /// <param name="www"></param>
    /// <returns></returns>
    private IEnumerator ResponceCheckForTimeOutWWW( WWW www )
    {
        // Yields one frame at a time until the request is done or timeOutSec has passed, then
        // yields one more frame. It never cancels the request.
        var requestTime = Time.time;
        while ( !( www.isDone ) )
        {
            if ( Time.time - requestTime < timeOutSec )
            {
                yield return null;
            } else
            {
                break;
            }
        }
        yield return null;
    }

    /// <summary>
    /// イベントを送る：復帰時(suspend:FALSE)
    /// </summary>
    public static void SendResumeEvent()
    {
        var time = DateTime.Now;
        // The hour is not padded, so nine o'clock gives the label "Hour_9".
        var hour = time.Hour.ToString();
        var eventLabel = "Resume";
        //--- 管理情報→アプリ情報→システム情報の利用でイベントを送る
        SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance.SendAnalyticsEvent( GADef.Categories.Resume, eventLabel, "Hour_" + hour, 1 );
    }

    /// <summary>
    /// イベントを送る：lostfocus
    /// </summary>
    public static void SendSuspendGame( float time )
    {
        // The value is time divided by 60 and truncated: 150 gives 2, and anything under 60 gives
        // 0. SendExitGame and SendLoadTime use the same rule.
        SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance.SendAnalyticsEvent( GADef.Categories.Suspend, "Suspend", "UpTime", (int)( time / 60f ) );
    }

    /// <summary>
    /// イベントを送る：lostfocus
    /// </summary>
    public static void SendSuspendScene( string sceneName )
    {
        SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance.SendAnalyticsEvent( GADef.Categories.Suspend, "SuspendScene", sceneName, 1 );
    }

    /// <summary>
    /// イベントを送る：onEndGame
    /// </summary>
    public static void SendExitGame( float time )
    {
        SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance.SendAnalyticsEvent( GADef.Categories.Exit, "Quit", "UpTime", (int)( time / 60f ) );
    }

    /// <summary>
    /// ロード時間をアナリティクスに送る
    /// </summary>
    /// <param name="time"></param>
    public static void SendLoadTime( float time )
    {
        SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance.SendAnalyticsEvent( GADef.Categories.Load, "Load", "Finish", (int)( time / 60f ) );
    }

    /// <summary>
    /// バトル開始イベントを送る
    /// </summary>
    /// <param name="battleMode"></param>
    /// <param name="mapID"></param>
    public static void SendCombatStartEvent( CombatDef.CombatMode battleMode, int mapID )
    {
        // Category and action prefix follow the mode. Maneuver on map 3 gives MnvrStart with
        // "mn_3"; pvp uses "pv_" and raid uses "arena_". Any other mode gives CbtStart with "bf_".
        // The label is empty, so no el parameter is sent.
        GADef.Categories category;
        var eventAct = string.Empty;
        switch ( battleMode )
        {
            case CombatDef.CombatMode.maneuver:
                category = GADef.Categories.MnvrStart;
                eventAct = "mn_" + mapID.ToString();
                break;
            case CombatDef.CombatMode.pvp:
                category = GADef.Categories.PVPStart;
                eventAct = "pv_" + mapID.ToString();
                break;
            case CombatDef.CombatMode.raid:
                category = GADef.Categories.RaidStart;
                eventAct = "arena_" + mapID.ToString();
                break;
            default:
                category = GADef.Categories.CbtStart;
                eventAct = "bf_" + mapID.ToString();
                break;
        }
        SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance.SendAnalyticsEvent( category, eventAct, string.Empty, 1 );
    }

    /// <summary>
    /// バトル終了イベントを送る
    /// </summary>
    /// <param name="battleMode"></param>
    /// <param name="res">勝敗</param>
    /// <param name="reason">終了理由</param>
    /// <param name="mapID"></param>
    /// <param name="turnCount"></param>
    public static void SendCombatCloseEvent( CombatDef.CombatMode battleMode, CombatDef.Result res, CombatDef.CombatCloseReason reason, int mapID, int turnCount )
    {
        // Starts from the mode's Close category and replaces it only for a Win or Lose with a
        // listed reason, or for Evacuation, which uses CbtEvacuate for every mode. A Lose by
        // UnitsDestruction, or any unlisted result or reason, keeps the Close category. Example:
        // pvp, Win, HeadquartersFall, map 12, turn 5 sends PVPWinHq with "pvp_12" and "Turn_05".
        var category = SelectByMode( battleMode, GADef.Categories.MnvrClose, GADef.Categories.PVPClose, GADef.Categories.RaidClose, GADef.Categories.CbtClose );
        switch ( res )
        {
            case CombatDef.Result.Win:
                switch ( reason )
                {
                    case CombatDef.CombatCloseReason.HeadquartersFall:
                        category = SelectByMode( battleMode, GADef.Categories.MnvrWinHq, GADef.Categories.PVPWinHq, GADef.Categories.RaidWinHq, GADef.Categories.CbtWinHq );
                        break;
                    case CombatDef.CombatCloseReason.LeaderDefeated:
                        category = SelectByMode( battleMode, GADef.Categories.MnvrWinLeader, GADef.Categories.PVPWinLeader, GADef.Categories.RaidWinLeader, GADef.Categories.CbtWinLeader );
                        break;
                    case CombatDef.CombatCloseReason.UnitsDestruction:
                        category = SelectByMode( battleMode, GADef.Categories.MnvrClose, GADef.Categories.PVPWinDest, GADef.Categories.RaidWinDest, GADef.Categories.CbtWinDest );
                        break;
                    case CombatDef.CombatCloseReason.Judgment:
                        category = SelectByMode( battleMode, GADef.Categories.MnvrWinJudge, GADef.Categories.PVPWinJudge, GADef.Categories.RaidWinJudge, GADef.Categories.CbtWinJudge );
                        break;
                }
                break;
            case CombatDef.Result.Lose:
                switch ( reason )
                {
                    case CombatDef.CombatCloseReason.HeadquartersFall:
                        category = SelectByMode( battleMode, GADef.Categories.MnvrLoseHq, GADef.Categories.PVPLoseHq, GADef.Categories.RaidLoseHq, GADef.Categories.CbtLoseHq );
                        break;
                    case CombatDef.CombatCloseReason.LeaderDefeated:
                        category = SelectByMode( battleMode, GADef.Categories.MnvrLoseLeader, GADef.Categories.PVPLoseLeader, GADef.Categories.RaidLoseLeader, GADef.Categories.CbtLoseLeader );
                        break;
                    case CombatDef.CombatCloseReason.Judgment:
                        category = SelectByMode( battleMode, GADef.Categories.MnvrLoseJudge, GADef.Categories.PVPLoseJudge, GADef.Categories.RaidLoseJudge, GADef.Categories.CbtLoseJudge );
                        break;
                }
                break;
            case CombatDef.Result.Evacuation:
                category = GADef.Categories.CbtEvacuate;
                break;
        }

        var eventAct = string.Empty;
        switch ( battleMode )
        {
            case CombatDef.CombatMode.maneuver:
                eventAct = "mn_" + mapID.ToString();
                break;
            case CombatDef.CombatMode.pvp:
                eventAct = "pvp_" + mapID.ToString();
                break;
            case CombatDef.CombatMode.raid:
                eventAct = "pvp_" + mapID.ToString();
                break;
            default:
                eventAct = "bf_" + mapID.ToString();
                break;
        }
        // The turn count is zero-padded to at least two digits: 5 gives "Turn_05" and 123 gives
        // "Turn_123".
        var eventLabel = "Turn_" + string.Format( "{0:00}", turnCount );
        SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance.SendAnalyticsEvent( category, eventAct, eventLabel, 1 );
    }

    /// <summary>
    /// バトル中のアイテム使用イベントを送る
    /// </summary>
    /// <param name="item"></param>
    /// <param name="mapID"></param>
    public static void SendCombatItemEvent( GADef.CombatItem item, int mapID )
    {
        // The action is "usein_" plus the map ID, and the label is the item's enum name.
        SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance.SendAnalyticsEvent( GADef.Categories.CombatUseItem, "usein_" + mapID.ToString(), item.ToString(), 1 );
    }

    /// <summary>
    /// バトルモード毎のカテゴリを選ぶ
    /// </summary>
    private static GADef.Categories SelectByMode( CombatDef.CombatMode battleMode, GADef.Categories maneuverCategory, GADef.Categories pvpCategory, GADef.Categories raidCategory, GADef.Categories normalCategory )
    {
        // Returns one of the four given categories by battle mode. Any mode other than maneuver,
        // pvp or raid gets normalCategory.
        switch ( battleMode )
        {
            case CombatDef.CombatMode.maneuver:
                return maneuverCategory;
            case CombatDef.CombatMode.pvp:
                return pvpCategory;
            case CombatDef.CombatMode.raid:
                return raidCategory;
            default:
                return normalCategory;
        }
    }
}
