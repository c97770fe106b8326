/*
 * Relays platform request results to one stored callback. A Request method stores the callback,
 * and a Receive method or error method later invokes it with the value and Success, or with an
 * empty string and Error. The single instance persists across scenes.
 */
using System;
using Quarotor.Foundation;

namespace Quarotor.Common.Network
{
    public class YahooMobageJSCaller : SingletonMonoBehaviour<YahooMobageJSCaller>
    {
        public enum ResponseResult
        {
            Success,
            Error,
        }

        public delegate void PFReqDelegate(string resStr, ResponseResult resResult);

        /// <summary>
        /// One slot is shared by every request type. Each Request call replaces it and nothing
        /// clears it, so later Receive or error calls reach the most recent callback.
        /// </summary>
        private PFReqDelegate delegateOnReqResult;
        public PFReqDelegate DelegateOnReqResult
        {
            get
            {
                return delegateOnReqResult;
            }
            set
            {
                delegateOnReqResult = value;
            }
        }

        void Awake()
        {
            if (this != YahooMobageJSCaller.Instance)
            {
                UnityEngine.Object.Destroy(this.gameObject);
                return;
            }
            UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
        }

        /// <summary>
        /// 外部に一つユーザーIDを読み込んでもらう
        /// </summary>
        /// <param name="callback"></param>
        public void RequestUserID(PFReqDelegate callback)
        {
            // The callback runs synchronously with the player ID before RequestUserID returns.
            delegateOnReqResult = callback;

            // PC版は、PlayerID = UserIDなので、これでOK
            ReceiveUserID(AppData.Instance.PlayerID);
        }

        /// <summary>
        /// 外部にニックネームを読み込んで戴く
        /// </summary>
        /// <param name="callback"></param>
        public void RequestNickName(PFReqDelegate callback)
        {
            // Only stores the callback, and the nickname arrives when ReceiveNickName is called
            // from elsewhere.
            delegateOnReqResult = callback;
        }


        /// <summary>
        /// ID受け取りを完了する
        /// </summary>
        /// <param name="userID"></param>
        public void ReceiveUserID(string userID)
        {
            DebugEx.Log(" userID:" + userID);

            if ( delegateOnReqResult != null)
            {
                delegateOnReqResult.Invoke(userID, ResponseResult.Success);
            }
        }

        /// <summary>
        /// ニックネーム受け取りを実行する
        /// </summary>
        /// <param name="nickName"></param>
        public void ReceiveNickName(string nickName)
        {
            DebugEx.Log("NickName:" + nickName);

            if (delegateOnReqResult != null)
            {
                delegateOnReqResult.Invoke(nickName, ResponseResult.Success);
            }
        }


        /// <summary>
        /// 通信エラー
        /// </summary>
        public void ResponceError()
        {
            DebugEx.Log("Received ResponceError");
            if ( delegateOnReqResult != null)
            {
                // Errors pass an empty string, so callbacks must check resResult before using
                // resStr.
                delegateOnReqResult.Invoke(string.Empty, ResponseResult.Error);
            }
        }

        /// <summary>
        /// ログインチェックする、Viewerエラー
        /// </summary>
        public void ViewerError()
        {
            DebugEx.Log("Received ViewerError");
            if (delegateOnReqResult != null)
            {
                // Reports the same Error result as ResponceError, so callbacks cannot tell the two
                // apart.
                delegateOnReqResult.Invoke(string.Empty, ResponseResult.Error);
            }
        }
    }
}
