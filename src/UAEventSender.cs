/*
 * Reports game events to Unity Analytics and, for most of them, also to the Google Analytics
 * sender. Each public method turns its arguments into an event key and sends it with
 * SendCustomEvent under an EventCategoly name. It then calls SendAnalyticsEvent on the
 * GoogleAnalyticsEventSender singleton with a matching GA category. SendCombatEvent is the only
 * method that skips the GA call. Category names and keys come from the enums' ToString text.
 */
using System;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Foundation;
using MU.MessageData;

using UnityEngine;

using UnityEngine.Analytics;

using UnityEngine.Purchasing;

public static class UAEventSender
{
    public enum CombatEvent
    {
        Start = 0,
        Finish = 1,
    }

    public enum EventCategoly
    {
        Login = 0,
        Tutorial = 1,
        Scene = 2,
        Purchase = 3,
        ArmsMake = 4,
        WeaponGirlMake = 5,
        UnitPurgation = 6,
        UnitRevive = 7,
        Combat = 8,
        Maneuver = 9,
        PVP = 10,
        Raid = 11,
        ExitScene = 12,
        ExitTime = 13,
    }

    public enum PurchaseEventKey
    {
        Call = 0,
        Success = 1,
        Cancel = 2,
    }

    public enum TutorialKey
    {
        Tuto010,
        Tuto020,
        Tuto030,
        Tuto031,
        Tuto032,
        Tuto034,
        Tuto040,
        Tuto050,
        Tuto051,
        Tuto052,
        Tuto053,
        Tuto054,
        Tuto055,
        Tuto060,
        Tuto061,
        Tuto062,
        Tuto063,
        Tuto070,
        Tuto071,
        Tuto072,
        Tuto080,
    }

    /// <summary>
    /// Only views named here are reported by SendViewCallEvent, and matching is exact and
    /// case-sensitive.
    /// </summary>
    private static readonly string[] SendViewNameList =
    {
        "ShopView",
        "SHPConfirmPopup",
        "IVPopupWGMakeAddLine",
        "RLAddLinePop",
        "HMPopupEventRecoverDone"
    };

    /// <summary>
    /// ログインイベントを送信
    /// </summary>
    /// <param name="isNonePid">初回起動か</param>
    /// <param name="hour">強制的に送信する際の時限</param>
    public static void SendLoginEvent( bool isNonePid, int hour = -1 )
    {
        // A non-negative hour overrides the current hour, and the default -1 keeps it. The value
        // is not padded, so hour 7 sends "7" and "Hour_7".
        DateTime time = DateTime.Now;
        var hourValue = time.Hour.ToString();
        if ( hour >= 0 )
        {
            hourValue = hour.ToString();
        }

        SendCustomEvent( EventCategoly.Login, hourValue );
                
        // The GA action separates first launches from returning players; the Unity Analytics event
        // carries only the hour.
        var eventLabel = isNonePid ? "NewUser" : "Retention";
        SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance.SendAnalyticsEvent( GADef.Categories.Login, eventLabel, "Hour_" + hourValue, 1 );
    }

    /// <summary>
    /// チュートリアルイベントを送信
    /// </summary>
    /// <param name="key">指定するラベル名</param>
    public static void SendTutorialEvent( TutorialKey key )
    {
        // The same enum name serves as the Unity Analytics key and the GA action.
        SendCustomEvent( EventCategoly.Tutorial, key.ToString() );
        //--- 管理情報→アプリ情報→システム情報の利用でイベントを送る
        SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance.SendAnalyticsEvent( GADef.Categories.Tutorial, key.ToString(), string.Empty, 1 );
    }

    /// <summary>
    /// View呼び出しイベントを送信
    /// </summary>
    /// <param name="viewName">Viewの名前</param>
    public static void SendViewCallEvent( string viewName )
    {
        // Any other name, including null, returns before either service is called.
        if ( Array.IndexOf<string>( SendViewNameList, viewName ) < 0 )
        {
            return;
        }

        SendCustomEvent( EventCategoly.Scene, viewName );
        //--- 管理情報→アプリ情報→システム情報の利用でイベントを送る
        SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance.SendAnalyticsEvent( GADef.Categories.Scene, viewName, string.Empty, 1 );
    }

    /// <summary>
    /// 課金イベントを送信
    /// </summary>
    public static void SendPurchaseEvent( string skuID, PurchaseEventKey purchaseEventType )
    {
        // Unity Analytics gets one key that joins the SKU and the outcome, such as a SKU followed
        // by "-Success". GA gets the outcome as action and the SKU as label.
        var eventCustomLabel = skuID + "-" + purchaseEventType.ToString();
        SendCustomEvent( EventCategoly.Purchase, eventCustomLabel );

        //--- 管理情報→アプリ情報→システム情報の利用でイベントを送る
        SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance.SendAnalyticsEvent( GADef.Categories.Purchase, purchaseEventType.ToString(), skuID, 1 );
    }

    /// <summary>
    /// 兵装作成イベントを送信
    /// </summary>
    /// <param name="armsID"></param>
    public static void SendArmsMakeEvent( string armsID )
    {
        // Arms and weapon-girl creation share the Investigation GA category and differ only by
        // action name, with the ID as label.
        SendCustomEvent( EventCategoly.ArmsMake, armsID );
        //--- 管理情報→アプリ情報→システム情報の利用でイベントを送る
        SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance.SendAnalyticsEvent( GADef.Categories.Investigation, EventCategoly.ArmsMake.ToString(), armsID, 1 );
    }

    /// <summary>
    /// 兵器少女作成イベントを送信
    /// </summary>
    public static void SendWeaponGirlMakeEvent( string unitID )
    {
        SendCustomEvent( EventCategoly.WeaponGirlMake, unitID );
        //--- 管理情報→アプリ情報→システム情報の利用でイベントを送る
        SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance.SendAnalyticsEvent( GADef.Categories.Investigation, EventCategoly.WeaponGirlMake.ToString(), unitID, 1 );
    }

    /// <summary>
    /// 浄化イベントを送信
    /// </summary>
    public static void SendPurgationUseEvent( string unitID )
    {
        // Purgation and revive report under the Organization and Repair GA categories, with the
        // unit ID as label.
        SendCustomEvent( EventCategoly.UnitPurgation, unitID );
        //--- 管理情報→アプリ情報→システム情報の利用でイベントを送る
        SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance.SendAnalyticsEvent( GADef.Categories.Organization, EventCategoly.UnitPurgation.ToString(), unitID, 1 );
    }

    /// <summary>
    /// 修復イベントを送信
    /// </summary>
    public static void SendReviveUseEvent( string unitID )
    {
        SendCustomEvent( EventCategoly.UnitRevive, unitID );
        //--- 管理情報→アプリ情報→システム情報の利用でイベントを送る
        SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance.SendAnalyticsEvent( GADef.Categories.Repair, EventCategoly.UnitRevive.ToString(), unitID, 1 );
    }

    /// <summary>
    /// バトル関連(状況毎)イベントを送信
    /// </summary>
    /// <param name="combatEvent"></param>
    /// <param name="turnCount">終了時は指定できる</param>
    public static void SendCombatEvent( CombatDef.CombatMode battleMode, CombatEvent combatEvent, int turnCount = 0 )
    {
        // The turn count is appended only for Finish with a positive count: Finish with 7 gives
        // "Finish_07". Start, or Finish with 0, sends just the event name.
        var key = combatEvent.ToString();
        //ターン数は終了時のみ必要
        if ( turnCount > 0 )
        {
            if ( combatEvent == CombatEvent.Finish )
            {
                key = key + "_" + String.Format( "{0:00}", turnCount );
            }
        }

        // Only Unity Analytics is notified here. Modes other than maneuver, pvp and raid fall back
        // to the Combat category.
        switch ( battleMode )
        {
            case CombatDef.CombatMode.maneuver:
                SendCustomEvent( EventCategoly.Maneuver, key );
                break;
            case CombatDef.CombatMode.pvp:
                SendCustomEvent( EventCategoly.PVP, key );
                break;
            case CombatDef.CombatMode.raid:
                SendCustomEvent( EventCategoly.Raid, key );
                break;
            default:
                SendCustomEvent( EventCategoly.Combat, key );
                break;
        }
    }

    /// <summary>
    /// ゲーム終了イベントを送信
    /// </summary>
    /// <param name="sceneName"></param>
    public static void SendExitGameEvent( String sceneName )
    {
        // The scene name is the Unity Analytics key and the GA label, under the Exit category with
        // the action "ExitScene".
        SendCustomEvent( EventCategoly.ExitScene, sceneName );
        //--- 管理情報→アプリ情報→システム情報の利用でイベントを送る
        SingletonMonoBehaviour<GoogleAnalyticsEventSender>.Instance.SendAnalyticsEvent( GADef.Categories.Exit, "ExitScene", sceneName, 1 );
    }

    /// <summary>
    /// カスタムイベント送信
    /// </summary>
    /// <param name="categoly"></param>
    /// <param name="eventKey"></param>
    private static void SendCustomEvent( EventCategoly categoly, string eventKey )
    {

        //--- UnityAnalyticsのカスタムイベントを利用する場合は、「Services -> Analytics -> Event」から、
        //--- あらかじめ作ったカスタムイベントのネーミングを利用
        var eventName = categoly.ToString();
        // The event name is the category's enum name, for example "Purchase". The event carries a
        // single parameter, named by the key, with the value 1.
        string analyticsEventName = eventName;

        //Unity Analyticsは50バイト超えるとエラーになるので注意(メールアドレスなど
        var result = Analytics.CustomEvent( analyticsEventName, new Dictionary<string, object>
        {
            {
                eventKey,
                1
            }
        } );

        // The result from CustomEvent is only logged, so callers get no sign that an event was
        // rejected.
        DebugEx.Log( ( "res = :" + result ).Color( Color.cyan ) );
        //--- イベントが飛んだかどうかの確認をログに引っ掛ける
        DebugEx.Log( "EventName:" + eventName.Color( Color.magenta ) );
        DebugEx.Log( "eventKey:" + eventKey.Color( Color.yellow ) );
    }
}
