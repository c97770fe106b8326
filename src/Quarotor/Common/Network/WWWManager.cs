/*
 * Runs one HTTP API request at a time and exposes its outcome as state, result and response JSON
 * for callers to poll. The Get and Post methods refuse to start unless state is Ready or Finish,
 * record the API and callback, and then start WaitForRequest. That coroutine moves to Connecting,
 * waits up to timeOutSec and passes the WWW to SetResponseData. SetResponseData classifies
 * transport errors, timeouts and server response codes, opening an error popup through
 * ShowErrorPopup and storing nextAction. When the popup closes, GenInfoPopCloased and
 * ErrorPopupClosedCallBack act on nextAction: they either invoke the caller's callback or reset to
 * Ready and load another scene.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Quarotor.Foundation;
using Quarotor.Common.GUI;


namespace Quarotor.Common.Network
{
    public class WWWManager : SingletonMonoBehaviour<WWWManager>
    {
        public delegate void ErrorPopClosedCallBack();

        /// <summary>
        /// This is the caller's callback for the current request. Each started request replaces it,
        /// and it is invoked only when an error popup with action None closes.
        /// </summary>
        private ErrorPopClosedCallBack errorPopClosed;

        [SerializeField]
        private float timeOutSec = 5.0f;

        private Transform baseTransform;

        // 親アクションのシンクロ
        private WWWDef.Result result = WWWDef.Result.None;

        /// <summary>
        /// Raw response text. It is set for any completed request without a transport error,
        /// including ones the server marks as failed, and cleared by InitParams.
        /// </summary>
        private string responsJsonStr = string.Empty;

        /// <summary>
        /// Ready and Finish allow a new request, Connecting covers the wait, and ErrorEvent means
        /// an error is being handled. Any value other than Ready or Finish makes the request
        /// methods return false.
        /// </summary>
        private WWWDef.WWWState state;

        [SerializeField]
        private string AesKey;

        /// <summary>
        /// The open generic error popup. GenInfoPopCloased destroys it and clears this field.
        /// </summary>
        private GeneralInfoPopup genInfoPop;
        /// <summary>
        /// Action to take when the current error popup closes. ShowErrorPopup sets it and
        /// ErrorPopupClosedCallBack reads it.
        /// </summary>
        private WWWDef.ErrorHandledAct nextAction;
        /// <summary>
        /// API of the most recently started request. It is kept after completion and exposed
        /// through LastAPI.
        /// </summary>
        private WWWDef.APIType lastApi = WWWDef.APIType.None;

        /// <summary>
        /// Parsed envelope of the last completed response. InitParams does not reset it, so it
        /// keeps the previous response until a new one completes.
        /// </summary>
        private GeneralResponsParam genResponseParam = null;

        /// <summary>
        /// Finds MsgPannelCanvas/BasePanel under this object on first use and caches it. Both
        /// children must exist, because FindChild returns null for a missing child and the second
        /// lookup would then throw.
        /// </summary>
        private Transform BaseTransform
        {
            get
            {
                if (baseTransform == null)
                {
                    baseTransform = transform.FindChild("MsgPannelCanvas").FindChild("BasePanel");
                }
                return baseTransform;
            }
        }

        public WWWDef.WWWState WWWState
        {
            get
            {
                return state;
            }
        }

        public WWWDef.Result Result
        {
            get
            {
                return result;
            }
        }

        public GeneralResponsParam GeneralResponseParam
        {
            get
            {
                return genResponseParam;
            }
        }

        public WWWDef.APIType LastAPI
        {
            get
            {
                return lastApi;
            }
        }

        void Awake()
        {

            // Only the singleton instance survives. A duplicate destroys its own GameObject before
            // persisting or refreshing the market path, and the instance is kept across scene
            // loads.
            if (this != WWWManager.Instance)
            {
                Destroy(this.gameObject);
                return;
            }
            DontDestroyOnLoad(this.gameObject);

            WWWDef.RefreshMarketPath();
        }

        public void InitParams()
        {
            // Resets per-request state to Ready. GetRequest and the string PostRequest call this
            // before building the URL, so the prior result and response text are discarded.
            state = WWWDef.WWWState.Ready;
            result = WWWDef.Result.None;
            responsJsonStr = string.Empty;
        }

        public string GetReponsJSON() {
            // Reading the response moves Finish to Ready. Both states allow new requests, so this
            // only changes what WWWState reports.
            if (state == WWWDef.WWWState.Finish)
            {
                state = WWWDef.WWWState.Ready;
            }
            return responsJsonStr;
        }

        /**
         * REST的にGet
         * 暗号化POSTを使用できない場合
         */
        public bool GetRequest(WWWDef.APIType apiType)
        {
            return GetRequest(apiType, null);
        }

        public bool GetRequest(WWWDef.APIType apiType, ErrorPopClosedCallBack callback)
        {
            // Sends a GET with null post bytes to the server API path for apiType. It returns
            // false without sending while a request is running or an error is being handled.
            if (!IsEnableStartRequest())
            {
                return false;
            }
            errorPopClosed = callback;
            lastApi = apiType;
            InitParams();
            string url =  WWWDef.GetServerURL("/api/", "https://mobile.gameserver.example/api/") + WWWDef.GetAPIPath(apiType);
            // For ErrorApi, a fixed URL replaces the built one.
            if ( apiType == WWWDef.APIType.ErrorApi ) {
                url = "http://www.hogehoge.test.jp";
            }

            // Returns true once the coroutine has started. The outcome arrives later through
            // WWWState, Result and GetReponsJSON.
            StartCoroutine(WaitForRequest(url, null));
            return true;
        }

        /**
         * JSONをPOSTして通信する
         */
        public bool PostRequest(WWWDef.APIType apiType, ErrorPopClosedCallBack callback = null)
        {
            // Builds the common envelope without a param payload, serializes it and sends it
            // through the string PostRequest.
            GeneralPostParam<EmptyPostParam> PostParam = new GeneralPostParam<EmptyPostParam>();

            PostParam.pid = AppData.Instance.PlayerID;
            PostParam.pf = WWWDef.GetPlatformCode();

            PostParam.ver = AppData.GetVersion(false);
            PostParam.gsid = AppData.Instance.SessionID;
            PostParam.sp = CommonDef.IsSmartPhoneApp();
            // hcd is filled only when a takeover code is set. TakeoverCode must not be null,
            // because Equals is called on it.
            if (!AppData.Instance.TakeoverCode.Equals(string.Empty))
            {
                PostParam.hcd = AppData.Instance.TakeoverCode;
            }

            string genParams = JsonUtil.Serialize<GeneralPostParam<EmptyPostParam>>(PostParam);

            return PostRequest(apiType, genParams, callback);
        }

        /**
         * JSONをPOSTして通信する
         */
        public bool PostRequest<T>(WWWDef.APIType apiType, T param)
        {
            return PostRequest<T>(apiType, param, null);
        }

        /**
         * JSONをPOSTして通信する
         */
        public bool PostRequest<T>(WWWDef.APIType apiType, T param, ErrorPopClosedCallBack callback)
        {
            // Same envelope as the parameterless PostRequest with the caller's param attached, so
            // the common fields and param travel in one JSON body.
            GeneralPostParam<T> PostParam = new GeneralPostParam<T>();

            PostParam.pid = AppData.Instance.PlayerID;
            PostParam.pf = WWWDef.GetPlatformCode();

            PostParam.ver = AppData.GetVersion(false);
            PostParam.gsid = AppData.Instance.SessionID;   // セッションGUID
            PostParam.sp = CommonDef.IsSmartPhoneApp();
            if (!AppData.Instance.TakeoverCode.Equals(string.Empty))
            {
                PostParam.hcd = AppData.Instance.TakeoverCode;
            }
            PostParam.param = param;

            string genParams = JsonUtil.Serialize<GeneralPostParam<T>>(PostParam);
            return PostRequest(apiType, genParams, callback);
        }

        /// <summary>
        /// タレント継承中に、受け継いだタレントのユーザーデータ更新を行いたいので、
        /// 通信用の引数でpidを指定できるAPIを作りました。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="apiType"></param>
        /// <param name="param"></param>
        /// <param name="pid"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public bool PostRequestTakeover<T>(WWWDef.APIType apiType, T param, string pid, ErrorPopClosedCallBack callback = null)
        {
            // pid comes from the argument instead of AppData's player ID. All other envelope
            // fields come from AppData, as in PostRequest.
            GeneralPostParam<T> PostParam = new GeneralPostParam<T>();

            // 差し替え
            PostParam.pid = pid;
            PostParam.pf = WWWDef.GetPlatformCode();

            PostParam.ver = AppData.GetVersion(false);
            PostParam.gsid = AppData.Instance.SessionID;   // セッションGUID
            PostParam.sp = CommonDef.IsSmartPhoneApp();
            if (!AppData.Instance.TakeoverCode.Equals(string.Empty))
            {
                PostParam.hcd = AppData.Instance.TakeoverCode;
            }
            PostParam.param = param;

            string genParams = JsonUtil.Serialize<GeneralPostParam<T>>(PostParam);
            return PostRequest(apiType, genParams, callback);
        }

        /// <summary>
        /// JSONをPOSTして通信する
        /// </summary>
        /// <returns></returns>
        public bool PostRequest (WWWDef.APIType apiType, string jsonStr, ErrorPopClosedCallBack callback)
        {
            // Unlike GetRequest, this appends WWWDef.GetMobileQuery to the URL and sends the JSON
            // as POST bytes.
            if (!IsEnableStartRequest())
            {
                return false;
            }
            errorPopClosed = callback;
            lastApi = apiType;
            InitParams();

            string url = WWWDef.GetServerURL("/api/", "https://mobile.gameserver.example/api/") + WWWDef.GetAPIPath(apiType);
            // Mobile用
            url += WWWDef.GetMobileQuery(url);

            // The JSON text is converted to bytes with Encoding.Default, the platform's default
            // encoding.
            byte[] postBytes = System.Text.Encoding.Default.GetBytes(jsonStr);

            // The ErrorApi override runs after the body is built, so the same bytes are posted to
            // the fixed URL.
            if (apiType == WWWDef.APIType.ErrorApi )
            {
                url = "http://www.hogehoge.test.jp";
            }

            StartCoroutine(WaitForRequest(url, postBytes));
            return true;
        }

        private IEnumerator WaitForRequest( string url, byte[] postBytes)
        {
            // Connecting is set before the WWW is created, so requests made before SetResponseData
            // runs are refused. WWW posts when postBytes is non-null and issues a GET when it is
            // null.
            state = WWWDef.WWWState.Connecting;
            WWW www = new WWW( url, postBytes);

            // Waits for completion or timeout, so the WWW may still be unfinished after this
            // returns.
            yield return StartCoroutine(ResponceCheckForTimeOutWWW(www));

            SetResponseData(www);
        }

        /// <summary>
        /// タイムアウトを考慮した、情報取得まで
        /// </summary>
        /// <returns></returns>
        private IEnumerator ResponceCheckForTimeOutWWW(WWW www)
        {
            // 受け取りリクエスト中...
            float countTime = 0.0f;
            // Time.time is scaled time, so the timeout stretches with Time.timeScale and stops
            // advancing at timeScale 0.
            float requestTime = Time.time;

            while (!www.isDone)
            {
                countTime = Time.time - requestTime;

                // For example, with timeOutSec 5 and a request sent at Time.time 10, the loop
                // yields every frame until 15 and then breaks with isDone still false.
                if (countTime < timeOutSec)
                {
                    yield return null;
                }
                else {
                    break;
                }
            }
            // One extra frame is yielded after completion or timeout before control returns to
            // WaitForRequest.
            yield return null;
        }

        /// <summary>
        /// Webの結果取得
        /// </summary>
        /// <param name="www"></param>
        private void SetResponseData(WWW www)
        {
            if (www.error != null)
            {
                DebugEx.LogError( www.error);
                DebugEx.Log(www.url);
                state = WWWDef.WWWState.ErrorEvent;
                result = WWWDef.Result.GenericError;
            }
            else if (www.isDone)
            {
                // HTML文字列受け止め
                responsJsonStr = www.text;
                // Success is set first, and a failure code checked below overrides state and
                // result.
                state = WWWDef.WWWState.Finish;
                result = WWWDef.Result.Success;
                DebugEx.Log(www.text);

                // サーバー・エラーのチェック
                genResponseParam = JsonUtil.Deserialize<GeneralResponsParam>(www.text);
                // 通常エラーは、エラー・ポップで受け止める。
                if (genResponseParam != null && genResponseParam.api_res != null && (genResponseParam.api_res.code != (int)WWWDef.ResponseCode.Succes))
                {
                    // Server errors get SurverError. Every case below returns before the trailing
                    // SceneLoad popup.
                    state = WWWDef.WWWState.ErrorEvent;
                    result = WWWDef.Result.SurverError;

                    switch ((WWWDef.ResponseCode)genResponseParam.api_res.code)
                    {
                        // NeedUpdate opens the separate update popup with action AppUpdate.
                        case WWWDef.ResponseCode.NeedUpdate:
                            ShowErrorPopup(genResponseParam.api_res.msg, WWWDef.ErrorHandledAct.AppUpdate);
                            break;

                        case WWWDef.ResponseCode.Maintenance:
                        case WWWDef.ResponseCode.EmergencyMaintenance:
                            // Maintenance codes skip the popup. State becomes Finish, so requests
                            // are allowed again, and MaintenanceView loads immediately while
                            // result stays SurverError.
                            state = WWWDef.WWWState.Finish;
                            SceneLoader.Instance.ForceCloseLoader();
                            // レイアウトの必要な情報読込みはないので、即時指定でOK。
                            SceneLoader.Instance.LoadNextScene("MaintenanceView", SceneLoader.SwitchType.AsyncNoWait, 0f);
                            www.Dispose();
                            return;
                        case WWWDef.ResponseCode.NGWord:
                            // NGWord shows no popup. Callers see state Finish with result
                            // SurverError.
                            state = WWWDef.WWWState.Finish;
                            break;
                        case WWWDef.ResponseCode.OtherSessionDetection:
                            // The server message is followed by a reload-page hint in the web
                            // build and a reload-app hint otherwise. On close, ForceReload resets
                            // to Ready and returns to the title or home scene.
                            string OtherSessionMsg = genResponseParam.api_res.msg + "\n";
                            if (CommonDef.IsWebApp())
                            {
                                OtherSessionMsg += AppData.GetStr(CommonRes.GenInfoText.ReloadPage);
                            }
                            else
                            {
                                OtherSessionMsg += AppData.GetStr(CommonRes.GenInfoText.ReloadApp);
                            }
                            ShowErrorPopup(OtherSessionMsg, WWWDef.ErrorHandledAct.ForceReload);
                            break;
                        case WWWDef.ResponseCode.SerialCodeError:
                        {
                            // The tag is prepended to the server message. Action None keeps the
                            // current scene and calls the request callback on close.
                            string serialCodeErrMsg = "<SerialCodeError>" + genResponseParam.api_res.msg;
                            ShowErrorPopup(serialCodeErrMsg, WWWDef.ErrorHandledAct.None);
                        }
                        break;
                        case WWWDef.ResponseCode.SerialCodeLocked:
                        {
                            string serialCodeErrMsg = "<SerialCodeLocked>" + genResponseParam.api_res.msg;
                            ShowErrorPopup(serialCodeErrMsg, WWWDef.ErrorHandledAct.None);
                        }
                        break;
                        default:
                            ShowErrorPopup(genResponseParam.api_res.msg, WWWDef.ErrorHandledAct.None);
                            break;
                    }
                    www.Dispose();
                    return;
                }
            }
            else
            {
                // A finished request without an error is handled above, so reaching here means the
                // wait timed out. TimeOut is set, and the empty message picks the timeout text.
                state = WWWDef.WWWState.ErrorEvent;
                result = WWWDef.Result.TimeOut;
                ShowErrorPopup(string.Empty, WWWDef.ErrorHandledAct.None);
                www.Dispose();
                return;
            }
            // サーバからのエラーではない場合の処置(this.resultはサーバが返したコードなので、サーバから返ってきた返したコードではない場合はスルー)
            www.Dispose();

            // エラーの状態に応じたポップアップを表示する。
            if (state == WWWDef.WWWState.ErrorEvent)
            {
                // Only the transport-error path reaches here with ErrorEvent. Successful responses
                // end in Finish and skip the popup.
                ShowErrorPopup(string.Empty, WWWDef.ErrorHandledAct.SceneLoad);
            }
        }


        /// <summary>
        ///  ポップアップを消した後の動作
        /// </summary>
        public void ErrorPopupClosedCallBack()
        {
            // With None, state becomes Finish, the caller's callback runs and the menu is
            // unlocked. With AppUpdate nothing happens, so state stays ErrorEvent and the menu
            // stays locked. Any other action resets to Ready, unlocks the menu and closes the
            // loader before changing scene.
            switch (nextAction)
            {
                case WWWDef.ErrorHandledAct.None:
                    // None は、コールバックして終了
                    state = WWWDef.WWWState.Finish;
                    if (errorPopClosed != null)
                    {
                        errorPopClosed.Invoke();
                    }
                    MainFunction.Instance.LockMenuBtn(false);
                    break;

                case WWWDef.ErrorHandledAct.AppUpdate:
                    // おまかせ
                    break;

                default:
                    // 以外は、タイトル
                    state = WWWDef.WWWState.Ready;
                    MainFunction.Instance.LockMenuBtn(false);
                    if (SceneLoader.Instance.IsLoaderActive())
                    {
                        SceneLoader.Instance.CloseLoader();
                    }
                    // Title, opening, home and post-selection scenes go back to TitleView, and
                    // every other scene goes to HomeView. ShowErrorPopup's GenericError hint uses
                    // the same split.
                    switch (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
                    {
                        case "TitleView":
                        case "OpeningView":
                        case "HomeView":
                        case "PostSelectionView":
                            SceneLoader.Instance.ForceCloseLoader();
                            SceneLoader.Instance.LoadNextScene("TitleView", SceneLoader.SwitchType.AsyncNoWait, 0f);
                            break;

                        default:
                            SceneLoader.Instance.LoadNextScene("HomeView", SceneLoader.SwitchType.WaitAllSeqDoneWithLoader, 0.1f);
                            break;
                    }

                    break;
            }

        }
        

        /// <summary>
        /// エラーポップを生成し、表示する。
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="nextAct"></param>
        private void ShowErrorPopup(string msg, WWWDef.ErrorHandledAct nextAct)
        {
            // ぽっぷの操作ブロックする...解除は
            MainFunction.Instance.LockMenuBtn(true);

            // The menu lock taken above is released in ErrorPopupClosedCallBack for every action
            // except AppUpdate, and nextAction selects that branch.
            nextAction = nextAct;
            if (nextAct == WWWDef.ErrorHandledAct.AppUpdate)
            {
                // AppUpdate uses its own update popup shown with a null callback, so this path
                // does not go through GenInfoPopCloased and leaves genInfoPop unchanged.
                ApplicationUpdatePopup pop = Instantiate(Resources.Load<ApplicationUpdatePopup>("Prefabs/Common/Popup/UpdatePopup"));
                pop.transform.SetParent(GlobalBox.Instance.GlobalCanvas);
                pop.transform.localPosition = Vector3.zero;
                pop.transform.localScale = Vector3.one;
                pop.SetCaptionAndMessage(AppData.GetStr(CommonRes.GenInfoText.NewVersion), msg);
                
                pop.Show(null);
                return;
            }
            // 説明項目の共通popから取得してくる。
            genInfoPop = Instantiate<GeneralInfoPopup>(Resources.Load<GeneralInfoPopup>("Prefabs/Common/Popup/GeneralInfoPopup"));
            genInfoPop.transform.SetParent(GlobalBox.Instance.GlobalCanvas);
            genInfoPop.transform.localPosition = Vector3.zero;
            genInfoPop.transform.localScale = Vector3.one;

            // ForceReload adds the NoAct flag, and the other actions that reach here keep Default.
            GeneralInfoPopup.ShowOption showOption = GeneralInfoPopup.ShowOption.Default;
            switch (nextAct)
            {
                case WWWDef.ErrorHandledAct.None:
                    break;
                case WWWDef.ErrorHandledAct.SceneLoad:
                    break;
                case WWWDef.ErrorHandledAct.ForceReload:
                    showOption |= GeneralInfoPopup.ShowOption.NoAct;
                    break;
                case WWWDef.ErrorHandledAct.AppUpdate:
                    showOption |= GeneralInfoPopup.ShowOption.NotClose;
                    break;
            }
            // GenInfoPopCloased is registered as the close handler. The title and message are set
            // on the popup after it is shown.
            genInfoPop.Show(GenInfoPopCloased, showOption);

            // エラー表示
            string errTitle = string.Empty;
            // GenericError and TimeOut get the connection error title, SurverError gets the server
            // error title, and None or Success get no title.
            switch (result)
            {
                case WWWDef.Result.None:
                case WWWDef.Result.Success:
                    break;
                case WWWDef.Result.GenericError:
                case WWWDef.Result.TimeOut:
                    errTitle = AppData.GetStr(CommonRes.GenInfoText.ConnectionErrorTitle);
                    break;
                case WWWDef.Result.Maintenance:
                    errTitle = AppData.GetStr(CommonRes.GenInfoText.ServerMaintenanceTitle);
                    break;
                case WWWDef.Result.SurverError:
                    errTitle = AppData.GetStr(CommonRes.GenInfoText.ServerErrorTitle);
                    break;
            }

            // 外部から渡ってきたメッセージを優先する。
            string errMsg = string.Empty;
            // A non-empty msg from the caller replaces the default text, and the GenericError
            // return hint is then not added. msg must not be null.
            if (msg.Length > 0)
            {
                errMsg = msg;
            }
            else
            {
                switch (result)
                {
                    case WWWDef.Result.None:
                    case WWWDef.Result.Success:
                        break;
                    case WWWDef.Result.GenericError:
                        errMsg = AppData.GetStr(CommonRes.GenInfoText.ConnectionErrorMessage);
                        break;
                    case WWWDef.Result.TimeOut:
                        errMsg = AppData.GetStr(CommonRes.GenInfoText.ConnectionTimeOutMessage);
                        break;
                    case WWWDef.Result.Maintenance:
                        errMsg = AppData.GetStr(CommonRes.GenInfoText.ServerMaintenanceMessage);
                        break;
                    case WWWDef.Result.SurverError:
                        errMsg = AppData.GetStr(CommonRes.GenInfoText.ConnectionErrorMessage);
                        break;
                }

                // For example, a transport error in any scene outside title, opening, home and
                // post-selection shows the connection error message plus the back-to-home hint.
                // This matches the HomeView load on close.
                if (result == WWWDef.Result.GenericError)
                {
                    switch (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
                    {
                        case "TitleView":
                        case "OpeningView":
                        case "HomeView":
                        case "PostSelectionView":
                            errMsg += AppData.GetStr(CommonRes.GenInfoText.BackToTitle);
                            break;

                        default:
                            errMsg += AppData.GetStr(CommonRes.GenInfoText.BackToHome);
                            break;
                    }
                }
            }

            genInfoPop.SetTitleAndMessage(errTitle, errMsg);
        }

        /// <summary>
        /// エラー・ポップの閉じる際の処置を共有する
        /// </summary>
        /// <param name="act"></param>
        public void GenInfoPopCloased(int act)
        {
            // The update popup is a separate object, so genInfoPop is destroyed only for actions
            // other than AppUpdate.
            if ( nextAction != WWWDef.ErrorHandledAct.AppUpdate)
            {
                Destroy(genInfoPop.gameObject);
                genInfoPop = null;
            }
            ErrorPopupClosedCallBack();
        }

        /// <summary>
        /// 通信可能な状態か判定する
        /// </summary>
        /// <returns></returns>
        private bool IsEnableStartRequest()
        {
            // Only Ready and Finish allow a request. Connecting and ErrorEvent make GetRequest and
            // PostRequest return false.
            return (state == WWWDef.WWWState.Ready || state == WWWDef.WWWState.Finish);
        }

        /// <summary>
        /// 解析しないレスポンス (動作確認用)
        /// </summary>
        /// <param name="apiType"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public IEnumerator IrresponsiblePostRequest<T>(WWWDef.APIType apiType, T param)
        {
            // Sends the envelope and only logs the outcome. It bypasses state, result, callbacks
            // and popups and does not check IsEnableStartRequest, so it can run alongside a normal
            // request. It must be run as a coroutine.
            GeneralPostParam<T> PostParam = new GeneralPostParam<T>();

            PostParam.pid = AppData.Instance.PlayerID;
            PostParam.pf = WWWDef.GetPlatformCode();
            PostParam.ver = AppData.GetVersion(false);

            PostParam.gsid = AppData.Instance.SessionID;   // セッションGUID
            if (!AppData.Instance.TakeoverCode.Equals(string.Empty))
            {
                PostParam.hcd = AppData.Instance.TakeoverCode;
            }
            PostParam.param = param;

            string jsonStr = JsonUtil.Serialize<GeneralPostParam<T>>(PostParam);

            string url = WWWDef.GetServerURL("/api/", "https://mobile.gameserver.example/api/") + WWWDef.GetAPIPath(apiType);
            // Mobile用
            url += WWWDef.GetMobileQuery(url);
            byte[] postBytes = System.Text.Encoding.Default.GetBytes(jsonStr);

            // The using block disposes the WWW once the outcome has been logged, including after a
            // timeout.
            using (WWW www = new WWW(url, postBytes))
            {
                // 受け取りリクエスト中...
                yield return StartCoroutine(ResponceCheckForTimeOutWWW(www));

                // Web通信自体がエラーの場合 (ロード失敗、タイムアウトなど)
                if (!string.IsNullOrEmpty(www.error))
                {
                    DebugEx.Log("IrresponsiblePostRequest ResponsError:" + www.error);
                    DebugEx.Log( "URL = :" + www.url);
                }
                else {
                    DebugEx.Log("IrresponsiblePostRequest Respons:" + www.text);
                }
            }
        }

    }

}
