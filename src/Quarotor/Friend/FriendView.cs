/*
 * Runs the friend screen's server traffic and thumbnail cache. Start plays music, shows the shared
 * menu, creates the FriendWindow and polls each frame until the scene loader closes. FriendWindow
 * fills one of the public request objects and starts WaitForRequest, which posts it, waits for the
 * reply, loads banner sprites for any users in it and then hands the raw JSON to the caller's
 * callback. Loaded sprites stay in dictBundles, keyed by image name, until the view is destroyed,
 * and GetThumbnailSprite reads them when rows are built.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.Resource;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using GenAudioRes;


namespace Quarotor.Friend
{
    public class FriendView : BaseView
    {
        /// <summary>
        /// Receives the raw response JSON; WaitForRequest calls it only after a successful reply
        /// and after that reply's thumbnails have loaded.
        /// </summary>
        public delegate void CallbackEndConnect(string str);

        /// <summary>
        /// Sent as ReqUserList.mode by casting, so with default numbering Friend is 0, Unapproved 1
        /// and Apply 2.
        /// </summary>
        public enum ListMode
        {
            Friend,
            Unapproved,
            Apply
        }

        public enum SearchMode
        {
            Name,
            Random
        }

        [SerializeField]
        private Transform transCanvas;

        [SerializeField]
        private Transform transPopupCanvas;

        public FriendWindow friendWindow;

        /// <summary>
        /// Cache of banner entries keyed by the user's img value; an entry is added before its load
        /// starts and keeps a null sprite until a load succeeds.
        /// </summary>
        private Dictionary<string, FriendCharaTumbnail> dictBundles = new Dictionary<string, FriendCharaTumbnail>();

        /// <summary>
        /// サーバ送受信用クラス
        /// </summary>
        public ReqUserList reqUserList = new ReqUserList();
        /// <summary>
        /// These request bodies are shared: the caller sets their fields before starting
        /// WaitForRequest, and RequestConnect posts whichever one the category needs.
        /// </summary>
        public ReqUserSearch reqUserSearch = new ReqUserSearch();
        public ReqUserParam reqUserParam = new ReqUserParam();

        /// <summary>
        ///  Popupキャンバス
        /// </summary>
        public Transform TransPopuupCanvas { get { return transPopupCanvas; } }



        /// <summary>
        /// 初期化
        /// </summary>
        private void Start()
        {

            soundManager.PlayBGM(BGMClips.MainMenu);

            mainFunction.DispMenuList();
            mainFunction.DispPlayerInfo();

            // Loads the same prefab as FriendDef.FriendWindowPath and parents it under
            // transCanvas; FriendWindow finds this view again through Camera.main, so this
            // component must be on the main camera for that lookup to work.
            friendWindow = GameObject.Instantiate(Resources.Load<FriendWindow>("Prefabs/FriendView/FriendWindow"));
            friendWindow.SetTransform(transCanvas);

            // Polling runs as a coroutine so Start returns at once and the check repeats every
            // frame.
            StartCoroutine(WaitCaptureClose());
        }

        /// <summary>
        /// キャプチャ画像表示終了管理
        /// </summary>
        /// <returns></returns>
        private IEnumerator WaitCaptureClose()
        {
            // Yields before the first check, so the loader is tested from the next frame on; the
            // loop ends only once UpdatePrepareSceane returns true.
            do
            {
                yield return null;
            } while (!UpdatePrepareSceane());
        }

        /// <summary>
        /// シーン準備（実体化しているアセットを破棄しないように）
        /// </summary>
        /// <returns></returns>
        private bool UpdatePrepareSceane()
        {
            // Returns true only when the loader is active and CloseLoader reports it closed; an
            // inactive loader returns false and WaitCaptureClose keeps polling.
            if (sceneLoader.IsLoaderActive())
            {
                if (sceneLoader.CloseLoader())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 後処理
        /// </summary>
        private void OnDestroy()
        {
            // Unloads each cached sprite's texture with Resources.UnloadAsset; entries whose load
            // never succeeded have a null sprite and are skipped.
            if (dictBundles.Count > 0)
            {
                foreach (var member in dictBundles.Values)
                {
                    if (member.sprite != null)
                    {
                        Resources.UnloadAsset(member.sprite.texture);
                        member.sprite = null;
                    }
                }

                dictBundles.Clear();
            }
        }

        /// <summary>
        /// 通信用コルーチン
        /// </summary>
        /// <param name="reqCategory">イベント処理</param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public IEnumerator WaitForRequest(FriendDef.ReqCategory reqCategory, CallbackEndConnect callback = null)
        {
            // On success the load circle and menu lock stay up here; the callback takes them down
            // (FriendWindow.ChangeList hides and unlocks), and ConectionErrorProcess does it on
            // failure.
            ShowLoadCircle();
            mainFunction.LockMenuBtn(true);

            bool isSuccess = false;

            isSuccess = RequestConnect(reqCategory);

            // An unknown category makes RequestConnect return false and the coroutine hides the
            // load circle and unlocks the menu before exiting.
            if (!isSuccess)
            {
                HideLoadCircle();
                mainFunction.LockMenuBtn(false);
                yield break;
            }

            //リクエスト中はここで待つ
            while (netManager.WWWState != WWWDef.WWWState.Finish) { yield return null; }

            //通信エラーチェック
            WWWDef.Result result = netManager.Result;

            // netManager.Result is read only after WWWState reaches Finish; any result other than
            // Success goes to ConectionErrorProcess and the callback is skipped.
            if (result == WWWDef.Result.Success)
            {
                //通信成功処理
                yield return SuccessProcess(reqCategory);
            }
            else
            {
                //通信失敗処理
                ConectionErrorProcess();
                yield break;
            }

            //コールバック関数呼び出し
            if (callback != null)
            {
                // The callback reads the response again with GetReponsJSON, after SuccessProcess
                // has already deserialized it for thumbnails.
                callback(netManager.GetReponsJSON());
            }
        }

        /// <summary>
        /// 使用するデータクラスをリクエストに組み込む
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        private bool RequestConnect(FriendDef.ReqCategory category)
        {
            // Returns what PostRequest returns, so a refused post is handled by WaitForRequest the
            // same way as an unknown category.
            switch (category)
            {
                case FriendDef.ReqCategory.FriendList:          // 戦友リスト
                case FriendDef.ReqCategory.UnapprovedList:      // 未承認リスト
                case FriendDef.ReqCategory.ApplyingList:        // 申請中リスト
                    // List, unapproved and applying share one API and one body; the server tells
                    // them apart by reqUserList.mode, which ShowList sets from ListMode.
                    return netManager.PostRequest<ReqUserList>(WWWDef.APIType.FriendList, reqUserList);
                case FriendDef.ReqCategory.UserSearch:         // ユーザー検索
                case FriendDef.ReqCategory.RandomSearch:       // ランダム検索
                    return netManager.PostRequest<ReqUserSearch>(WWWDef.APIType.FriendSearch, reqUserSearch);
                case FriendDef.ReqCategory.FriendDetail:        // 戦友詳細
                    return netManager.PostRequest<ReqUserParam>(WWWDef.APIType.FriendDetail, reqUserParam);
                case FriendDef.ReqCategory.FriendApplying:      // 戦友申請
                    return netManager.PostRequest<ReqUserParam>(WWWDef.APIType.FriendRequest, reqUserParam);
                case FriendDef.ReqCategory.FrindApproval:       // 戦友承認
                    return netManager.PostRequest<ReqUserParam>(WWWDef.APIType.FriendApprove, reqUserParam);
                case FriendDef.ReqCategory.FriendDelete:        // 戦友削除
                    return netManager.PostRequest<ReqUserParam>(WWWDef.APIType.FriendDelete, reqUserParam);
                default:    // その他
                    return false;
            }
        }

        /// <summary>
        /// 通信成功時の個々での処理
        /// </summary>
        /// <returns></returns>
        private IEnumerator SuccessProcess(FriendDef.ReqCategory category)
        {
            // Only replies that list users load thumbnails: list and search replies carry them in
            // ResFriendBase.user, and detail replies carry them in ResUserDetail.unit.member.
            switch (category)
            {
                case FriendDef.ReqCategory.FriendList:          // 戦友リスト
                case FriendDef.ReqCategory.UnapprovedList:      // 未承認リスト
                case FriendDef.ReqCategory.ApplyingList:        // 申請中リスト
                    yield return WaitForLoadCharaThumbnail(JsonUtil.Deserialize<ResFriendBase>(netManager.GetReponsJSON()).user);
                    break;
                case FriendDef.ReqCategory.UserSearch:          // ユーザー検索
                case FriendDef.ReqCategory.RandomSearch:        // ランダム検索
                    yield return WaitForLoadCharaThumbnail(JsonUtil.Deserialize<ResFriendBase>(netManager.GetReponsJSON()).user);
                    break;
                case FriendDef.ReqCategory.FriendDetail:        // 戦友詳細
                    yield return WaitForLoadCharaThumbnail(JsonUtil.Deserialize<ResUserDetail>(netManager.GetReponsJSON()).unit.member);
                    break;
                case FriendDef.ReqCategory.FrindApproval:       // 戦友承認
                // Approval, and the categories not listed here such as FriendApplying and
                // FriendDelete, finish at once with nothing to load.
                default:
                    yield break;
            }
        }

        /// <summary>
        /// 通信失敗時の処理
        /// </summary>
        private void ConectionErrorProcess()
        {
            // Undoes what WaitForRequest set up and lets the window drop its search modal and
            // unlock clicks; the stored lists are left as they were.
            HideLoadCircle();
            mainFunction.LockMenuBtn(false);
            if (friendWindow != null)
            {
                friendWindow.ErrorProcess();
            }
        }

        /// <summary>
        /// 検索ユーザーのリストのサムネイル画像のaab読み込み待ち
        /// </summary>
        /// <param name="userList"></param>
        /// <returns></returns>
        public IEnumerator WaitForLoadCharaThumbnail(List<UserInfo> userList)
        {
            // Holds only asset paths that are new to dictBundles in this call; for example, users
            // with img values a, b, a where a is already cached add just b's path.
            List<string> bundles = new List<string>();

            //要素数
            if (userList.Count > 0)
            {
                //リスト化
                foreach (var member in userList)
                {
                    //セットされていないキャラはリストに入れる
                    if (!dictBundles.ContainsKey(member.img))
                    {
                        // The entry goes into dictBundles before loading, so a duplicate img later
                        // in the same list, or in a later call, is not requested again even if
                        // this load fails.
                        FriendCharaTumbnail bundle = new FriendCharaTumbnail();
                        bundle.key = string.Copy(member.img);
                        // The path is the banner folder, the img value, the _Banner158x78 tag and
                        // the suffix for UnitState.None; the same string is the key into
                        // bundleManager.LoaderList below.
                        bundle.assetPath = "/Images/Character/Banner158x78/" + member.img + "_Banner158x78" + UnitDef.GetUnitStateSuffix(UnitDef.UnitState.None);
                        dictBundles[bundle.key] = bundle;
                        bundles.Add(bundle.assetPath);
                    }
                }

                ABDef.LoadState state = ABDef.LoadState.Connecting;
                // Runs even when every img was already cached and the array is empty.
                bundleManager.LoadAssetBundles(bundles.ToArray(), true);
                //読み込み終了待ち
                do
                {
                    yield return null;
                    // UpdateLoadState is polled once a frame, after the first yield, until it
                    // leaves Connecting.
                    state = bundleManager.UpdateLoadState();

                } while (state == ABDef.LoadState.Connecting);

                //終了後の通信エラーチェック
                if (state == ABDef.LoadState.Success)
                {
                    //成功なら結果を反映
                    foreach (var bundle in dictBundles.Values)
                    {
                        // Only entries still missing a sprite and requested in this load are
                        // filled; entries left over from an earlier failed load are skipped.
                        if (bundle.sprite == null && bundles.Contains(bundle.assetPath))
                        {
                            // Takes the first Sprite in the loaded bundle as the banner.
                            bundle.sprite = bundleManager.LoaderList[bundle.assetPath].GetBundleAssets<Sprite>()[0];
                        }
                    }
                }
            }

            //ロード情報を数減らすと同時に、ロード情報などを破棄する。
            //ただし、現在ロード中、または待機中のロード情報が残っていた場合、
            //ロード待機は中止され、ロード情報は破棄されない事がある。
            bundleManager.ReleaseLoaderList();
        }

        /// <summary>
        /// 自分の戦友リストのサムネイル画像のaab読み込み待ち
        /// </summary>
        /// <param name="memberList"></param>
        /// <returns></returns>
        public IEnumerator WaitForLoadCharaThumbnail(List<UnitMember> memberList)
        {
            // Same steps as the UserInfo overload, for the UnitMember list of a FriendDetail
            // reply; both overloads share dictBundles, so a banner loaded by either is reused by
            // the other.
            List<string> bundles = new List<string>();

            //要素数
            if (memberList.Count > 0)
            {
                //リスト化
                foreach (var member in memberList)
                {
                    //セットされていないキャラはリストに入れる
                    if (!dictBundles.ContainsKey(member.img))
                    {
                        FriendCharaTumbnail bundle = new FriendCharaTumbnail();
                        bundle.key = string.Copy(member.img);
                        bundle.assetPath = "/Images/Character/Banner158x78/" + member.img + "_Banner158x78" + UnitDef.GetUnitStateSuffix(UnitDef.UnitState.None);
                        dictBundles[bundle.key] = bundle;
                        bundles.Add(bundle.assetPath);
                    }
                }

                ABDef.LoadState state = ABDef.LoadState.Connecting;
                bundleManager.LoadAssetBundles(bundles.ToArray(), true);
                //読み込み終了待ち
                do
                {
                    yield return null;
                    state = bundleManager.UpdateLoadState();

                } while (state == ABDef.LoadState.Connecting);

                //終了後の通信エラーチェック
                if (state == ABDef.LoadState.Success)
                {
                    //成功なら結果を反映
                    foreach (var bundle in dictBundles.Values)
                    {
                        if (bundle.sprite == null && bundles.Contains(bundle.assetPath))
                        {
                            bundle.sprite = bundleManager.LoaderList[bundle.assetPath].GetBundleAssets<Sprite>()[0];
                        }
                    }
                }
            }

            //ロード情報を数減らすと同時に、ロード情報などを破棄する。
            //ただし、現在ロード中、または待機中のロード情報が残っていた場合、
            //ロード待機は中止され、ロード情報は破棄されない事がある。
            bundleManager.ReleaseLoaderList();
        }

        /// <summary>
        /// 該当するスプライトを取得する
        /// </summary>
        /// <param name="thumbnaiImg"></param>
        /// <returns></returns>
        public Sprite GetThumbnailSprite(string thumbnaiImg)
        {
            // Returns null both for an img never requested and for one whose load failed or is
            // still pending, so callers get a null sprite in those cases.
            if (dictBundles.ContainsKey(thumbnaiImg))
            {
                return dictBundles[thumbnaiImg].sprite;
            }
            return null;
        }

        /// <summary>
        /// ロード表示
        /// </summary>
        public void ShowLoadCircle()
        {
            loadPanel.ShowUp(0f);
        }

        /// <summary>
        /// ロード非表示
        /// </summary>
        public void HideLoadCircle()
        {
            loadPanel.Hide(0f);
        }

        /// <summary>
        /// サーバ送受するクラス（ユーザ）
        /// </summary>
        public class UserInfo
        {
            /// <summary>
            /// img is the cache key in dictBundles and the base name of the banner asset path.
            /// </summary>
            public string img { get; set; }       //ユニットのイメージ
            public int lv { get; set; }           // サーバから送られるユニットのレベル
            public string name { get; set; }      // サーバから送られる名前
            public string title { get; set; }      // サーバから送られるユニットのタイトル
            public string unit_name { get; set; }      // サーバから送られるユニット名
            public string last_login { get; set; }      // サーバから送られる最終ログイン
        　　public int pid { get; set; }
            public int pf { get; set; }
        }


        /// <summary>
        /// サーバ送受するクラス（ユーザのリスト：戦友リスト、未承認リスト、申請中リスト）
        /// </summary>
        public class ResFriendBase
        {
            /// <summary>
            /// Both list and search replies deserialize into this class; CallbackEndReqFriend uses
            /// the counts for the friend label and the request badge.
            /// </summary>
            public List<FriendView.UserInfo> user { get; set; }      // userデータ(list型)
            public int friend_max { get; set; }                      // 戦友リストの最大数
            public int friend_now { get; set; }                      // 現在の戦友リストの数
            public int request_num { get; set; }                     // 未承認の数
        }


        /// <summary>
        /// リクエスト用クラス（リスト）
        /// </summary>
        public class ReqUserList
        {
            public int mode { get; set; }      // リストのモード指定
        }
        /// <summary>
        /// リクエスト用クラス（検索）
        /// </summary>
        public class ReqUserSearch
        {
            public int mode { get; set; }       // 検索のモード指定
            public string kwd { get; set; }     // キーワード
        }
        /// <summary>
        /// リクエスト用クラス
        /// </summary>
        public class ReqUserParam
        {
            public int other_pid { get; set; }      // 相手のpid
            public int other_pf { get; set; }       // 相手のpf
        }
        /// <summary>
        /// サーバ受信クラス（ユーザ詳細）
        /// </summary>
        public class ResUserDetail
        {
            /// <summary>
            /// SuccessProcess reads unit.member to load banners for a FriendDetail reply.
            /// </summary>
            public PVPUnitInfo unit { get; set; }        // ユーザーのユニットデータ

        }

        /// <summary>
        /// One cache entry: key is the img value, assetPath is the bundle path it was requested
        /// under, and sprite stays null until a successful load fills it.
        /// </summary>
        private class FriendCharaTumbnail
        {
            public string key;
            public string assetPath;
            public Sprite sprite;
        }


    }
}
