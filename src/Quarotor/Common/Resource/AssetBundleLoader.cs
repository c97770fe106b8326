/*
 * Loads one asset bundle per component in a coroutine, either through the download cache or as a
 * direct request carrying a crc query. LoadStart starts the coroutine itself, while GetRoutin only
 * prepares it for the caller to drive. Both routines wait for AssetBundlesManager's CRC list, look
 * up the bundle's CRC, build the URL from ABDef, and store either the bundle or an error in state.
 * Callers poll State, Progress and Error, take assets with GetAsset or GetBundleAssets, and must
 * call CloseLoader or StopRoutine themselves to unload the bundle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using Quarotor.Foundation;
using System;
using Quarotor.Common;
using Quarotor.Common.Network;


//リソース単一ロード用クラス
//このインスタンスは動的に生成まで生成してもらう
//AssetBundleへのロード、キャッシュからのロードまで行う
//手順を踏まなければ、キャッシュ作成を行わないため、ほぼ、キャッシュ作成だけを行う
//唯一ローカル読み込みはキャッシュを作らない

//ローダーの終了処理はユーザー側で明示的に行う必要がある。
//また、ロードしたパーツの破棄も別途必要

namespace Quarotor.Common.Resource
{
//各シーンに生成して、共有アセット群も読み込む形に見える
public class AssetBundleLoader : MonoBehaviour
{
    private ABDef.LoadState state = ABDef.LoadState.Ready;
    private CacheWWWC currentWWW = null;
    private AssetBundle bundle = null;
    /// <summary>
    /// The routine in flight; StopRoutine and OnDestroy stop it, and each load routine nulls it
    /// when it ends.
    /// </summary>
    private IEnumerator currentRoutin = null;
    /// <summary>
    /// Set by StopRoutine; a routine that still runs after its download yields exits without
    /// setting state or bundle, and clears the flag.
    /// </summary>
    private bool isStopFlag = false;
    private ABDef.ErrorType error = ABDef.ErrorType.None;
    private AssetBundlesManager manager;
    private float progress = 0f;
    /// <summary>
    /// Guards a loader against two load routines: while it is true, a newly started routine ends at
    /// once.
    /// </summary>
    private bool isActiveRoutin = false;

    public ABDef.LoadState State { get { return state; } }
    public AssetBundle Bundle { get { return bundle; } }
    public ABDef.ErrorType Error { get { return error; } }

    public float Progress
    {
        get
        {
            // Progress is copied from the live request and kept, so once the request is cleared
            // the last reported value remains.
            if ( currentWWW != null ) {
                progress = currentWWW.progress;
            }
            return progress;
        }
    }

    private void OnDestroy()
    {
        // A request is disposed only while a routine is in flight; the bundle is then unloaded
        // with false, so assets already loaded from it stay alive.
        if ( currentRoutin != null ) {
            StopCoroutine(currentRoutin);
            if ( currentWWW != null ) {
                currentWWW.Dispose();
            }
        }
        CloseLoader(false);
    }

    //AssetBundleのロード、ターゲットとキャッシュを使用するかどうかの指定
    //ローカル読み込みでなく、ネットから落とす場合は、キャッシュ使用でロードが望ましい。
    //必要ないケースはあるだろうが、まあ必要ないでしょう
    public void LoadStart(string bundleName, bool isUseCache)
    {
        DebugEx.Log(AnyExtensions.Color("AssetBundleLoader.LoadStart: BundleName =" + bundleName + ". isUseCache = " + isUseCache, Color.cyan));
        // Both routines read the manager's CRC data, so it is fetched here before the routine
        // runs.
        manager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
        progress = 0f;
        // WebAppだけは、キャッシュが作成されず都度DLになるので暫定的に切る
        if ( CommonDef.IsWebApp(true) ) {
            isUseCache = false;
        }
        state = ABDef.LoadState.Connecting;

        currentRoutin = (isUseCache) ? LoadCacheOrDownload(bundleName) : LoadWithNoCache(bundleName);
        StartCoroutine(currentRoutin);
    }

    /// <summary>
    /// Same setup as LoadStart, but the routine is returned unstarted, so the caller must iterate
    /// it, e.g. with yield return.
    /// </summary>
    public IEnumerator GetRoutin(string bundleName, bool isUseCache) //AssetBundleのロード、ターゲットとキャッシュを使用するかどうかの指定
    {
        manager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
        progress = 0f;

        // WebAppだけは、キャッシュが作成されず都度DLになるので暫定的に切る
        if ( CommonDef.IsWebApp(true) ) {
            isUseCache = false;
        }
        state = ABDef.LoadState.Connecting;

        currentRoutin = (isUseCache) ? LoadCacheOrDownload(bundleName) : LoadWithNoCache(bundleName);
        return currentRoutin;
    }

    public IEnumerator LoadCacheOrDownload(string bundleName)
    {
        if ( isActiveRoutin ) {
            yield break;
        }

        isActiveRoutin = true;
        // Waits frame by frame until the manager reports its CRC list loaded, so the lookup below
        // sees it.
        while ( manager.IsLoadedCRCList == false ) {
            yield return null;
        }

        bundleName = bundleName.ToLower();
        uint crc = 0;
        if ( manager.CRCDict != null ) {
            string crcKey = bundleName;
            //先頭についているフォルダを削除する
            crcKey = bundleName.Remove(0, 1);  //文字列の先頭から1文字を削除
            if ( !manager.CRCDict.ContainsKey(crcKey) ) {
                DebugEx.Log(AnyExtensions.Color("AssetBundleLoader.LoadCacheOrDownload: BundleName =" + bundleName + ". CRCKey Not Found.CRC Key = " + crcKey, Color.yellow));
            }
            // The missing-key check only logs; crc then stays 0.
            else {
                crc = manager.CRCDict[crcKey];
            }
        }

        // The URL is prefix + platform folder + lowercased name, e.g. prefix + "GooglePlay" +
        // "/characters/foo"; BundleVersion and crc go to the cache lookup.
        currentWWW = CacheWWWC.LoadFromCacheOrDownload(ABDef.GetRelativePath() + ABDef.GetPlatformFolderForAssetBundles() + bundleName, ABDef.BundleVersion, crc);
        yield return currentWWW;
        if ( isStopFlag ) {
            currentRoutin = null;
            isActiveRoutin = false;
            isStopFlag = false;
            yield break;
        }

        // Any request error is recorded as Critical; NoConnect and TimeOut are never set here.
        if ( currentWWW.error != null ) {
            DebugEx.LogError(currentWWW.error);
            DebugEx.LogError(currentWWW.url);
            error = ABDef.ErrorType.Critical;
            state = ABDef.LoadState.Error;
        }

        else {
            //Get the Asset Bundle from the WWW object
            bundle = currentWWW.assetBundle;
            state = ABDef.LoadState.Success;
        }


        // The request is disposed after either outcome; the bundle stays until CloseLoader unloads
        // it.
        currentWWW.Dispose();
        currentWWW = null;
        currentRoutin = null;
        isActiveRoutin = false;
    }

    public IEnumerator LoadWithNoCache(string bundleName)
    {
        if ( isActiveRoutin ) {
            yield break;
        }

        isActiveRoutin = true;
        while ( manager.IsLoadedCRCList == false ) {
            yield return null;
        }

        bundleName = bundleName.ToLower();
        string loadUrl = ABDef.GetRelativePath() + ABDef.GetPlatformFolderForAssetBundles() + bundleName;

        uint crc = 0;
        if ( manager.CRCDict != null ) {
            string crcKey = bundleName;
            //先頭についているフォルダを削除する
            crcKey = bundleName.Remove(0, 1);  //文字列の先頭から1文字を削除
            if ( !manager.CRCDict.ContainsKey(crcKey) ) {
                DebugEx.Log(AnyExtensions.Color("AssetBundleLoader.LoadCacheOrDownload: BundleName =" + bundleName + ". CRCKey Not Found.CRC Key = " + crcKey, Color.yellow));
            }
            else {
                crc = manager.CRCDict[crcKey];
            }
        }

        // sandbox用にmobile query文作る
        loadUrl += "?crc=" + crc;
        // The crc travels as a query instead, e.g. .../characters/foo?crc=0 when no CRC was found,
        // followed by the mobile query built from that URL.
        loadUrl += WWWDef.GetMobileQuery(loadUrl);

        // NonCacheでロード
        currentWWW = new CacheWWWC(loadUrl, 0, null);
        yield return currentWWW;
        if ( isStopFlag ) {
            currentRoutin = null;
            isActiveRoutin = false;
            isStopFlag = false;
            yield break;
        }

        if ( currentWWW.error != null ) {
            DebugEx.LogError("LoadWithNoCache:" + loadUrl);
            DebugEx.LogError("LoadWithNoCache:" + currentWWW.error);
            error = ABDef.ErrorType.Critical;
            state = ABDef.LoadState.Error;
        }

        else {
            //Get the Asset Bundle from the WWW object
            bundle = currentWWW.assetBundle;
            state = ABDef.LoadState.Success;
        }


        currentWWW.Dispose();
        currentWWW = null;
        currentRoutin = null;
        isActiveRoutin = false;
    }

    //途中でロードを中止させる
    //中止後は、シーンから動的に破棄してもらう
    public void StopRoutine()
    {
        isStopFlag = true;
        if ( currentRoutin != null ) {
            StopCoroutine(currentRoutin);
        }
        // Unloads with true, which also destroys assets already taken from the bundle, then resets
        // state to Ready.
        CloseLoader(true);
    }

    public T GetAsset<T>(string assetName) where T : UnityEngine.Object
    {
        // Needs a loaded bundle (State Success); before that bundle is null and this call throws.
        return bundle.LoadAsset<T>(assetName);
    }

    public T[] GetBundleAssets<T> () where T : UnityEngine.Object
    {
        return bundle.LoadAllAssets<T>();
    }

    //ロードを終了させるときに呼ぶ。
    public void CloseLoader(bool isFullUnload = false)
    {
        if ( bundle != null ) {
            bundle.Unload(isFullUnload);
        }
        state = ABDef.LoadState.Ready;
    }
}
}
