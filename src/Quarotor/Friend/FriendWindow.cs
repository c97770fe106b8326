/*
 * Drives the friend screen's three tabs and its search and help popups. Start wires the buttons
 * and shows the friends tab. Each tab fetches its list once through FriendView.WaitForRequest,
 * stores it, and afterwards redraws from the stored list until ClearList resets it. ChangeList is
 * the common end point: it rebuilds the rows, records the current tab and releases the load
 * circle, menu lock and click lock that tab clicks and requests set. The search modal and help
 * popup lock the same way and unlock in their close callbacks, or in ErrorProcess when a request
 * fails.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

namespace Quarotor.Friend
{
    public class FriendWindow : BaseWindow
    {
        // 戦友数表示
        [SerializeField]
        private Text lblFriendNum;
        // システムのキャプション
        [SerializeField]
        private Text lblCaption;
        // 戦友申請イメージ
        [SerializeField]
        private Image imgRequest;
        // スクロールウィンドウ
        [SerializeField]
        private CustomScrollRect scrFriends;


        // 戦友ユーザー検索のボタン
        [SerializeField, Header("Button")]
        private UGUIMenuButton btnUserSearch;
        // タブ戦友ボタン
        [SerializeField]
        private RadioButtonObj btnFriend;
        // タブ未承認のボタン
        [SerializeField]
        private RadioButtonObj btnUnapproved;
        // 申請中ボタン
        [SerializeField]
        private RadioButtonObj btnApplying;

        // ヘルプボタン
        [SerializeField]
        private UGUIMenuButton btnHelp;

        // 親画面
        private FriendView refFriendView;


        // 表示カテゴリ
        private FriendDef.ShowCategory currentCategory;

        // ユーザリスト
        private List<FriendView.UserInfo> listFriend;       // 戦友リスト
        /// <summary>
        /// As with listFriend, a null list means not fetched yet, so ShowList requests it; a list
        /// that is present, even an empty one, is reused.
        /// </summary>
        private List<FriendView.UserInfo> listApplying;     // 申請中リスト
        private List<FriendView.UserInfo> listUnapproved;   // 未承認リスト

        // ユーザー表示リスト
        private List<FriendUnitRow> listUserRows;

        // Modal
        private FriendSearchModal friendSearchModal;

        /// <summary>
        /// Looked up lazily from Camera.main and then kept; FriendView must be a component of the
        /// main camera for this to find it.
        /// </summary>
        private FriendView friendView
        {
            get
            {
                if (refFriendView == null)
                {
                    refFriendView = Camera.main.GetComponent<FriendView>();
                }

                return refFriendView;
            }
        }

        /// <summary>
        /// Set only in ChangeList, so while a tab's first request is still running this reports the
        /// previous tab.
        /// </summary>
        public FriendDef.ShowCategory refCurrentCategory
        {
            get { return currentCategory; }
        }

        protected override void Start()
        {
            base.Start();

            //ボタンの初期化設定
            InitBtns();

            //戦友を表示する
            ShowList(FriendDef.ShowCategory.Friends);
        }

        /// <summary>
        /// For a tab with no stored list it sets reqUserList.mode from ListMode and starts the
        /// request, whose callback stores the list and calls ChangeList; otherwise it calls
        /// ChangeList at once. Search has no case and goes straight to ChangeList.
        /// </summary>
        public void ShowList(FriendDef.ShowCategory category)
        {
            //リクエストが初めて
            switch (category)
            {
                case FriendDef.ShowCategory.Friends:    // 戦友リスト
                    if (listFriend == null)
                    {
                        friendView.reqUserList.mode = (int)FriendView.ListMode.Friend;
                        StartCoroutine(friendView.WaitForRequest(FriendDef.ReqCategory.FriendList, CallbackEndReqFriend));
                        return;
                    }
                    break;
                case FriendDef.ShowCategory.Unapproved: // 未承認リスト
                    if (listUnapproved == null)
                    {
                        friendView.reqUserList.mode = (int)FriendView.ListMode.Unapproved;
                        StartCoroutine(friendView.WaitForRequest(FriendDef.ReqCategory.UnapprovedList, CallbackEndReqUnaproved));
                        return;
                    }
                    break;
                case FriendDef.ShowCategory.Applying:   // 申請中リスト
                    if (listApplying == null)
                    {
                        friendView.reqUserList.mode = (int)FriendView.ListMode.Apply;
                        StartCoroutine(friendView.WaitForRequest(FriendDef.ReqCategory.ApplyingList, CallbackEndReqApplying));
                        return;
                    }
                    break;
            }

            //過去にリクエストして取得している
            ChangeList(category);
        }


        /// <summary>
        /// 表示するリストの変更
        /// </summary>
        /// <param name="category"></param>
        private void ChangeList(FriendDef.ShowCategory category)
        {
            // This empty list is what Search, or any other unmatched category, ends up drawing: no
            // rows, and the empty caption shown.
            List<FriendView.UserInfo> userList = new List<FriendView.UserInfo>();

            switch (category)
            {
                case FriendDef.ShowCategory.Friends:    // 戦友リスト
                    userList = listFriend;
                    break;
                case FriendDef.ShowCategory.Unapproved: // 未承認リスト
                    userList = listUnapproved;
                    break;
                case FriendDef.ShowCategory.Applying:   // 申請中リスト
                    userList = listApplying;
                    break;
            }

            currentCategory = category;

            CreatePanels(category, userList);
            // Every tab switch and list request ends here: the menu is unlocked, the load circle
            // WaitForRequest showed is hidden and the clicks locked by the tab handlers are
            // released.
            mainFunction.LockMenuBtn(false);
            friendView.HideLoadCircle();
            UnlockClick();
        }

        /// <summary>
        /// リストを作成する
        /// </summary>
        /// <param name="category"></param>
        /// <param name="userList"></param>
        private void CreatePanels(FriendDef.ShowCategory category, List<FriendView.UserInfo> userList)
        {
            // クリアしておく
            ClearUserRowsList();

            // Rows start at FriendPnlBasePos and move 135 down each, and the content height grows
            // by the same amount; three users give rows at y 0, -135 and -270 and a height of 405.
            Vector3 basePos = FriendDef.FriendPnlBasePos;

            float height = 0;

            foreach (var member in userList)
            {
                // 行の作成
                FriendUnitRow pnl = GameObject.Instantiate(Resources.Load<FriendUnitRow>("Prefabs/FriendView/pnlFriendRow"));
                pnl.SetTransform(basePos, scrFriends.content, friendView);
                basePos.y -= 135;

                height += 135;

                // GetThumbnailSprite returns null when the banner was not loaded, so in that case
                // the row receives a null sprite.
                pnl.SetUserInfo(member, friendView.GetThumbnailSprite(member.img));
                pnl.SwitchBtn(category);
                // Rows are handed LockCallback and UnlockCallback; the unlock one also hides the
                // load circle.
                pnl.CallbackLock(LockCallback);
                pnl.CallbcackUnLock(UnlockCallback);

                listUserRows.Add(pnl);
            }

            // 行の高さにあわせてスクロールエリアの高さを変更する
            Vector2 size = scrFriends.content.sizeDelta;
            // Content height is set to exactly the sum of the row heights, so an empty list gives
            // height 0.
            size.y = height;
            scrFriends.content.sizeDelta = size;

            // バーを初期化
            scrFriends.verticalNormalizedPosition = 1;

            // キャプションを変更
            lblCaption.enabled = userList.Count > 0 ? false : true;

            //連続クリック防止用の呼び出し
            scrFriends.FindLockClick();
            // Both lock lookups run after the new rows exist under the scroll content.
            FindLockClick();
        }

        /// <summary>
        /// モーダルが閉じられたときのコールバック
        /// </summary>
        /// <param name="closeModal"></param>
        private void CallBackCloseModal(BaseModal closeModal)
        {
            // Undoes the locks OnClickUserSearch set and destroys the modal; the reference is
            // cleared so ErrorProcess does not destroy it a second time.
            UnlockClick();
            mainFunction.LockMenuBtn(false);
            if (friendSearchModal != null)
            {
                GameObject.Destroy(friendSearchModal.gameObject);
                friendSearchModal = null;
            }
        }

        /// <summary>
        /// ポップアップ処理
        /// </summary>
        /// <param name="act"></param>
        private void CallbackClosePopup(int act = 0)
        {
            // act is ignored; the popup is destroyed the same way whatever action closed it.
            UnlockClick();

            mainFunction.LockMenuBtn(false);

            if (popupObject != null)
            {
                GameObject.Destroy(popupObject);
                popupObject = null;
            }
        }


        /// <summary>
        /// リストをクリアする
        /// </summary>
        /// <param name="category"></param>
        public void ClearList(FriendDef.ShowCategory category)
        {
            // Clearing a list forces the next ShowList for that tab to request it again; Search
            // has no stored list and is ignored.
            switch (category)
            {
                case FriendDef.ShowCategory.Friends:
                    listFriend = null;
                    break;
                case FriendDef.ShowCategory.Applying:
                    listApplying = null;
                    break;
                case FriendDef.ShowCategory.Unapproved:
                    listUnapproved = null;
                    break;
            }
        }

        /// <summary>
        /// ユーザーの行を一括で削除する
        /// </summary>
        private void ClearUserRowsList()
        {
            // Destroys the previous rows and then leaves a fresh empty list, which also creates
            // listUserRows on the first call.
            if (listUserRows != null)
            {
                // リストの削除
                foreach (var member in listUserRows)
                {
                    if (member != null)
                    {
                        GameObject.Destroy(member.gameObject);
                    }
                }
            }

            listUserRows = new List<FriendUnitRow>();
        }


        /// <summary>
        /// ロックのコールバック関数
        /// </summary>
        private void LockCallback()
        {
            // Locks the menu and the window's clicks together; FindLockClick runs before
            // LockClick.
            mainFunction.LockMenuBtn(true);
            FindLockClick();
            LockClick();
        }

        /// <summary>
        /// ロック解除のコールバック関数
        /// </summary>
        private void UnlockCallback()
        {
            // Reverses LockCallback and also hides the load circle.
            mainFunction.LockMenuBtn(false);
            UnlockClick();
            friendView.HideLoadCircle();
        }

        /// <summary>
        /// 通信失敗時の処理
        /// </summary>
        public void ErrorProcess()
        {
            //モーダルがあるなら廃棄する
            if (friendSearchModal != null)
            {
                // Called by FriendView when a request fails, after it has already hidden the load
                // circle and unlocked the menu; the stored lists and the current rows stay as they
                // were.
                GameObject.Destroy(friendSearchModal.gameObject);
                friendSearchModal = null;
            }

            UnlockClick();

        }


        /// <summary>
        /// ボタンの初期化処理
        /// </summary>
        private void InitBtns()
        {
            //戦友ユーザー検索ボタン
            if (btnUserSearch != null)
            {
                btnUserSearch.onClick = OnClickUserSearch;
            }

            // タブ戦友ボタン
            if (btnFriend != null)
            {
                // The friends tab starts selected, matching Start, which shows that tab first.
                btnFriend.onClick = OnClickFriend;

                btnFriend.IsUsed = true;
                btnFriend.isSelect = true;
            }
            // タブ未承認ボタン
            if (btnUnapproved != null)
            {
                btnUnapproved.onClick = OnClickUnapproved;
            }
            // タブ申請中ボタン
            if (btnApplying != null)
            {
                btnApplying.onClick = OnClickApplying;
            }

            // ヘルプボタン
            if (btnHelp != null)
            {
                btnHelp.onClick = OnClickHelp;
            }
        }

  
        /// <summary>
        /// 戦友リスト ボタン押下時処理(TAB)
        /// </summary>
        /// <param name="sender"></param>
        private void OnClickFriend(ClickableObj sender)
        {
            // This LockClick is released by ChangeList once the list is drawn, or by ErrorProcess
            // if the tab's request fails.
            LockClick();
            ShowList(FriendDef.ShowCategory.Friends);
        }

        /// <summary>
        /// ユーザーの戦友リスト取得完了後のコールバック
        /// </summary>
        /// <param name="jsonStr"></param>
        private void CallbackEndReqFriend(string jsonStr)
        {
            var json = JsonUtil.Deserialize<FriendView.ResFriendBase>(jsonStr);
            listFriend = json.user;
            // The request badge shows when request_num is above 0, and the label reads for example
            // 戦友数：3/20人 for friend_now 3 and friend_max 20; only the friends reply updates these.
            imgRequest.enabled = json.request_num > 0 ? true : false;
            lblFriendNum.text = "戦友数：" + json.friend_now + "/" + json.friend_max + "人";


            ChangeList(FriendDef.ShowCategory.Friends);
        }

        /// <summary>
        /// 戦友承認リスト ボタン押下時処理(TAB)
        /// </summary>
        /// <param name="sender"></param>
        private void OnClickUnapproved(ClickableObj sender)
        {
            LockClick();
            ShowList(FriendDef.ShowCategory.Unapproved);
        }

        /// <summary>
        /// ユーザーの戦友承認リスト取得完了後のコールバック
        /// </summary>
        /// <param name="jsonStr"></param>
        private void CallbackEndReqUnaproved(string jsonStr)
        {
            var json = JsonUtil.Deserialize<FriendView.ResFriendBase>(jsonStr);
            // Unlike the friends callback, this one leaves the count label and the badge
            // untouched.
            listUnapproved = json.user;
            ChangeList(FriendDef.ShowCategory.Unapproved);
        }


        /// <summary>
        /// 申請中リスト ボタン押下時処理(TAB)
        /// </summary>
        /// <param name="sender"></param>
        private void OnClickApplying(ClickableObj sender)
        {
            LockClick();
            ShowList(FriendDef.ShowCategory.Applying);
        }

        /// <summary>
        /// ユーザーの申請中リスト取得完了後のコールバック
        /// </summary>
        /// <param name="jsonStr"></param>
        private void CallbackEndReqApplying(string jsonStr)
        {
            var json = JsonUtil.Deserialize<FriendView.ResFriendBase>(jsonStr);
            listApplying = json.user;
            ChangeList(FriendDef.ShowCategory.Applying);
        }

        /// <summary>
        /// 戦友検索ボタン押下時処理
        /// </summary>
        /// <param name="sender"></param>
        private void OnClickUserSearch(ClickableObj sender)
        {
            (sender as UGUIMenuButton).Prepare();
            // Menu and clicks stay locked while the modal is open; CallBackCloseModal or
            // ErrorProcess releases them.
            mainFunction.LockMenuBtn(true);
            LockClick();
            FriendSearchModal modal = GameObject.Instantiate(Resources.Load<FriendSearchModal>("Prefabs/FriendView/Popup/UserSearchModal"));
            modal.name = "FriendSearchModal";
            modal.Show(friendView.TransPopuupCanvas, CallBackCloseModal);
            // friendView is set after Show, and the modal reference is kept so it can be destroyed
            // on close or on a request error.
            modal.friendView = friendView;
            friendSearchModal = modal;
        }


        /// <summary>
        /// ヘルプページ ボタン押下時処理
        /// </summary>
        /// <param name="sender"></param>
        private void OnClickHelp(ClickableObj sender)
        {
            (sender as UGUIMenuButton).Prepare();
            // Locks the same way as the search modal; CallbackClosePopup releases the locks and
            // destroys popupObject.
            mainFunction.LockMenuBtn(true);
            LockClick();
            FriendHelpPopup popup = GameObject.Instantiate(Resources.Load<FriendHelpPopup>(FriendDef.FriendHelpPopup));
            popup.SetTransform(friendView.TransPopuupCanvas);
            popup.Show(CallbackClosePopup);
            popup.SetHelp(FriendDef.FriendHelpMsg);
            popup.ShowPopup();
            popupObject = popup.gameObject;
        }
    }
}
