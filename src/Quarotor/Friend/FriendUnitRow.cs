/*
 * One row in a friend list. It shows a user's level, title, names, last login and leader
 * thumbnail, and assigns its two buttons according to the list category. The left button requests
 * the user's details and opens a unit popup. The right button unfriends, approves, cancels an
 * application or sends one, each time by sending the user's pid and pf through
 * FriendView.WaitForRequest; unfriend and cancel first go through a ConfirmPopup whose yes action
 * sends the request. Completed actions show a DonePopup, clear the affected lists in friendWindow
 * and set isUpdate, so that closing the popup re-shows the current category. The owner provides
 * the lock and unlock callbacks, and the rows are set up with SetTransform, then SetUserInfo, then
 * SwitchBtn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Common.GUI;

namespace Quarotor.Friend
{
    public class FriendUnitRow : UGUIPanel
    {
        //Components
        [SerializeField]
        [Header("UnitInfo")]
        private Image imgUnitLeader = null;
        [SerializeField]
        private Text lblLevel = null;
        [SerializeField]
        private Text lblTitle = null;
        [SerializeField]
        private Text lblPlayerName = null;
        [SerializeField]
        private Text lblUnitName = null;
        [SerializeField]
        private Text lblLastLogin = null;
        [SerializeField]
        [Header("Button")]
        private UGUIMenuButton btnLeft = null;
        [SerializeField]
        private UGUIMenuButton btnRight = null;

        [Space(20.0f)]
        [SerializeField]
        private Image imgOverlay = null;

        //Field
        private bool isApply = false;
        /// <summary>
        /// isUpdate is set by every completed change. It makes CallbackClosePopup re-show the
        /// current category.
        /// </summary>
        private bool isUpdate = false;
        /// <summary>
        /// isSearch marks rows built for the search modal. It suppresses the overlay after an apply
        /// and the list refresh on close.
        /// </summary>
        private bool isSearch = false;

        //参照用
        private FriendView friendView = null;
        private FriendView.UserInfo userInfo = null;
        /// <summary>
        /// popupObj holds the popup shown most recently; each new popup replaces the reference, and
        /// CallbackClosePopup destroys whatever it points to.
        /// </summary>
        private GameObject popupObj = null;

        //Delegate
        public delegate void ClickLockCallback();
        public delegate void ClickUnlockCallback();
        //Delegate変数
        private ClickLockCallback clickLockCallback = null;
        private ClickUnlockCallback clickUnlockCallback = null;

        public bool IsSearch { get { return this.isSearch; } set { this.isSearch = value; } }

        /// <summary>
        /// CallBackレシーバー
        /// </summary>
        /// <param name="callback"></param>
        public void CallbackLock(ClickLockCallback callback) { this.clickLockCallback = callback; }
        /// <summary>
        /// Both registration methods keep a single callback, and a later call replaces the earlier
        /// one.
        /// </summary>
        public void CallbcackUnLock(ClickUnlockCallback callback) { this.clickUnlockCallback = callback; }


        /// <summary>
        /// 親の指定等
        /// </summary>
        /// <param name="setPos">生成座標</param>
        /// <param name="parent">親オブジェクトのトランスフォーム情報</param>
        public void SetTransform(Vector3 setPos, Transform parent = null, FriendView fview = null)
        {
            // Every button handler dereferences friendView, so a row must receive a non-null view
            // here even though the parameter is optional.
            this.friendView = fview;
            // The scale and local position are set after reparenting, so the row sits at setPos in
            // the parent's space at unit scale.
            this.transform.SetParent(parent);
            this.transform.localScale = Vector3.one;
            this.transform.localPosition = setPos;
        }

        /// <summary>
        /// 生成するユーザーのデータをセット
        /// </summary>
        /// <param name="user"></param>
        public void SetUserInfo(FriendView.UserInfo user, Sprite leaderSprite)
        {
            this.userInfo = user;
            this.imgUnitLeader.sprite = leaderSprite;
            // For example, lv 25 gives "Lv.25".
            this.lblLevel.text = string.Format("Lv.{0}", user.lv);
            this.lblTitle.text = user.title;
            this.lblPlayerName.text = user.name;
            this.lblUnitName.text = user.unit_name;
            this.lblLastLogin.text = "最終ログイン：" + user.last_login;
        }

        /// <summary>
        /// 閲覧カテゴリーに応じてボタンの生成
        /// </summary>
        /// <param name="category"></param>
        public void SwitchBtn(FriendDef.ShowCategory category)
        {
            // A category outside these four leaves both buttons without handlers.
            switch (category)
            {
                case FriendDef.ShowCategory.Friends:
                    SwitchFriendBtn();
                    break;
                case FriendDef.ShowCategory.Unapproved:
                    SwitchUnapproveBtn();
                    break;
                case FriendDef.ShowCategory.Applying:
                    SwitchApplyingBtn();
                    break;
                case FriendDef.ShowCategory.Search:
                    // isSearch is never reset, so it stays true after the row later switches to
                    // the Applying buttons.
                    isSearch = true;
                    SwitchSearchBtn();
                    break;
            }
        }

        private void SwitchFriendBtn()
        {
            btnRight.onClick = OnClickDelete;
            btnRight.Label.text = "戦友解除";
            btnLeft.onClick = OnClicikDetail;
        }

        private void SwitchUnapproveBtn()
        {
            btnRight.onClick = OnClickApproval;
            btnRight.Label.text = "承認する";
            btnLeft.onClick = OnClicikDetail;
        }
        private void SwitchApplyingBtn()
        {
            btnRight.onClick = OnClickCancel;
            btnRight.Label.text = "取り消し";
            btnLeft.onClick = OnClicikDetail;
            // This also marks the row as applying, which CallbackEndCancel checks to decide
            // whether to restore the apply button.
            this.isApply = true;
        }

        private void SwitchSearchBtn()
        {
            btnLeft.onClick = OnClicikDetail;
            btnRight.onClick = OnClickApply;
            btnRight.Label.text = "申請する";
        }


        /// <summary>
        /// パーティー編成ボタンのイベント処理
        /// </summary>
        /// <param name="sender"></param>
        private void OnClicikDetail(ClickableObj sender)
        {
            (sender as UGUIMenuButton).Prepare();

            // The lock callback is optional. Rows without one still send the request.
            if (this.clickLockCallback != null) this.clickLockCallback();
            //フレンドデータのリクエストを送る
            FriendView.ReqUserParam param = new FriendView.ReqUserParam();
            param.other_pid = this.userInfo.pid;
            param.other_pf = this.userInfo.pf;
            this.friendView.reqUserParam = param;
            // The response is handled by CallbackLoadEndDetail, which builds the popup.
            StartCoroutine(this.friendView.WaitForRequest(FriendDef.ReqCategory.FriendDetail, CallbackLoadEndDetail));
        }
        private void CallbackLoadEndDetail(string jsonStr)
        {
            //ポップアップの生成
            UnitCheckPopup popup = Instantiate(Resources.Load<UnitCheckPopup>("Prefabs/FriendView/Popup/UnitCheckPopup"));
            // The popup's close goes through CallbackClosePopup, which destroys it and unlocks the
            // owner when act is 0.
            popup.SetTransform(this.friendView.TransPopuupCanvas);
            popup.Show(CallbackClosePopup);

            // The header fields come from the user info stored in the row, not from the detail
            // response.
            popup.PlayerUnitRow.SetPlayerLV(this.userInfo.lv);
            popup.PlayerUnitRow.SetPlayerName(userInfo.name);
            popup.PlayerUnitRow.SetPlayerTitle(userInfo.title);
            popup.PlayerUnitRow.SetUnitName(userInfo.unit_name);

            //リストをJsonデータからデシリアライズして使用する
            FriendView.ResUserDetail response = JsonUtil.Deserialize<FriendView.ResUserDetail>(jsonStr);
            //メンバーのサムネイル画像を取得
            List<Sprite> sprList = new List<Sprite>();
            // Thumbnails are collected in member order, so sprList lines up index by index with
            // response.unit.member.
            if (response.unit.member.Count > 0)
            {
                foreach (var member in response.unit.member)
                {
                    sprList.Add(this.friendView.GetThumbnailSprite(member.img));
                }
            }
            popup.SetUnitData(response.unit.member, sprList);

            popup.CreateRaderChart(response.unit.ptl);

            popup.ShowPopup();

            // The popup is stored so that CallbackClosePopup can destroy it.
            this.popupObj = popup.gameObject;
            //UI処理
            //ロード表示を消す
            this.friendView.HideLoadCircle();
        }

        private void OnClickDelete(ClickableObj sender)
        {
            (sender as UGUIMenuButton).Prepare();

            if (this.clickLockCallback != null) this.clickLockCallback();
            //確認用ポップアップを生成
            ConfirmPopup dPopup = Instantiate(Resources.Load<ConfirmPopup>("Prefabs/Common/Popup/ConfirmPopup"));
            dPopup.SetTransform(this.friendView.TransPopuupCanvas);
            dPopup.SetTitleMsg(string.Empty, "本当に戦友を解除しますか？");
            dPopup.Show(CallbackClosePopup);
            dPopup.ShowPopup();
            // The yes action sends the unfriend request; closing the confirm popup in any other
            // way goes through CallbackClosePopup.
            dPopup.CallbacYesClick(CallbackFixedDelete, null);

            popupObj = dPopup.gameObject;
        }

        /// <summary>
        /// 戦友解除が押された後の処理
        /// </summary>
        private void CallbackFixedDelete()
        {
            FriendView.ReqUserParam param = new FriendView.ReqUserParam();
            param.other_pid = this.userInfo.pid;
            param.other_pf = this.userInfo.pf;
            this.friendView.reqUserParam = param;
            StartCoroutine(this.friendView.WaitForRequest(FriendDef.ReqCategory.FriendDelete, CallbackLoadEndDelete));
        }
        private void CallbackLoadEndDelete(string jsonStr)
        {
            //前のウィンドウを消す
            if (this.popupObj != null)
            {
                // The confirm popup is destroyed before the completion popup takes its place in
                // popupObj.
                Destroy(popupObj);
            }

            //完了ポップアップを生成
            DonePopup doPopup = Instantiate(Resources.Load<DonePopup>("Prefabs/Common/Popup/DonePopup"));
            doPopup.SetTransform(this.friendView.TransPopuupCanvas);
            doPopup.SetMsg("戦友を解除しました。");
            doPopup.Show(CallbackClosePopup);
            doPopup.ShowPopup();

            popupObj = doPopup.gameObject;

            this.isUpdate = true;

            //フレンドのパネルが再表示されるように
            this.friendView.HideLoadCircle();
            // Clearing the Friends list lets it rebuild. The re-show itself happens in
            // CallbackClosePopup, because isUpdate is now set.
            this.friendView.friendWindow.ClearList(FriendDef.ShowCategory.Friends);
        }

        private void OnClickApproval(ClickableObj sender)
        {
            (sender as UGUIMenuButton).Prepare();

            if (this.clickLockCallback != null) this.clickLockCallback();
            //フレンドデータのリクエストを送る
            FriendView.ReqUserParam param = new FriendView.ReqUserParam();
            param.other_pid = this.userInfo.pid;
            param.other_pf = this.userInfo.pf;
            this.friendView.reqUserParam = param;
            // The request is sent right away, with no confirmation step.
            StartCoroutine(this.friendView.WaitForRequest(FriendDef.ReqCategory.FrindApproval, CallbackLoadEndApproval));
        }
        private void CallbackLoadEndApproval(string jsonStr)
        {
            //完了ポップアップを生成
            DonePopup doPopup = Instantiate(Resources.Load<DonePopup>("Prefabs/Common/Popup/DonePopup"));
            doPopup.SetTransform(this.friendView.TransPopuupCanvas);
            doPopup.SetMsg("承認しました。");
            doPopup.Show(CallbackClosePopup);
            doPopup.ShowPopup();

            popupObj = doPopup.gameObject;

            //パネルリスト更新
            this.friendView.HideLoadCircle();
            // An approval affects both lists, so both Friends and Unapproved are cleared.
            this.friendView.friendWindow.ClearList(FriendDef.ShowCategory.Friends);
            this.friendView.friendWindow.ClearList(FriendDef.ShowCategory.Unapproved);
            this.isUpdate = true;
        }

        private void OnClickCancel(ClickableObj sender)
        {
            (sender as UGUIMenuButton).Prepare();

            if (this.clickLockCallback != null) this.clickLockCallback();
            //確認用ポップアップを生成
            ConfirmPopup dPopup = Instantiate(Resources.Load<ConfirmPopup>("Prefabs/Common/Popup/ConfirmPopup"));
            dPopup.SetTransform(this.friendView.TransPopuupCanvas);
            dPopup.SetTitleMsg(string.Empty, "戦友申請を取り消しますか？");
            dPopup.Show(CallbackClosePopup);
            dPopup.ShowPopup();
            dPopup.CallbacYesClick(CallbackFixedCancel, null);

            popupObj = dPopup.gameObject;
        }
        private void CallbackFixedCancel()
        {
            FriendView.ReqUserParam param = new FriendView.ReqUserParam();
            param.other_pid = this.userInfo.pid;
            param.other_pf = this.userInfo.pf;
            this.friendView.reqUserParam = param;
            // Cancelling an application sends the same FriendDelete request category as
            // unfriending.
            StartCoroutine(this.friendView.WaitForRequest(FriendDef.ReqCategory.FriendDelete, CallbackEndCancel));
        }
        private void CallbackEndCancel(string jsonStr)
        {
            //前のウィンドウを消す
            if (this.popupObj != null)
            {
                Destroy(popupObj);
            }

            //完了ポップアップを生成
            DonePopup doPopup = Instantiate(Resources.Load<DonePopup>("Prefabs/Common/Popup/DonePopup"));
            doPopup.SetTransform(this.friendView.TransPopuupCanvas);
            doPopup.SetMsg("戦友申請を取り消しました。");
            doPopup.Show(CallbackClosePopup);
            doPopup.ShowPopup();

            popupObj = doPopup.gameObject;

            //パネルリスト更新
            this.friendView.friendWindow.ClearList(FriendDef.ShowCategory.Unapproved);
            this.friendView.friendWindow.ClearList(FriendDef.ShowCategory.Applying);

            // This hides the overlay that CallbackLoadEndApply shows on rows outside the search
            // list.
            this.imgOverlay.enabled = false;

            //ボタンを戻す
            this.friendView.HideLoadCircle();

            // A row that was showing the cancel button goes back to the apply button, so the user
            // can apply again. SwitchSearchBtn does not change isSearch.
            if (this.isApply)
            {
                this.SwitchSearchBtn();
                this.isApply = false;
            }

            this.isUpdate = true;
        }

        private void OnClickApply(ClickableObj sender)
        {
            (sender as UGUIMenuButton).Prepare();

            if(this.clickLockCallback != null)this.clickLockCallback();
            //フレンドデータのリクエストを送る
            FriendView.ReqUserParam param = new FriendView.ReqUserParam();
            param.other_pid = this.userInfo.pid;
            param.other_pf = this.userInfo.pf;
            this.friendView.reqUserParam = param;
            StartCoroutine(this.friendView.WaitForRequest(FriendDef.ReqCategory.FriendApplying, CallbackLoadEndApply));

        }
        private void CallbackLoadEndApply(string jsonStr)
        {
            //完了ポップアップを生成
            DonePopup doPopup = Instantiate(Resources.Load<DonePopup>("Prefabs/Common/Popup/DonePopup"));
            doPopup.SetTransform(this.friendView.TransPopuupCanvas);
            doPopup.SetMsg("申請しました。");
            doPopup.Show(CallbackClosePopup);
            doPopup.ShowPopup();

            popupObj = doPopup.gameObject;
            //パネルリスト更新
            this.friendView.friendWindow.ClearList(FriendDef.ShowCategory.Applying);

            //UI処理
            this.friendView.HideLoadCircle();

            // The overlay is only shown on rows outside the search modal.
            if (!this.isSearch) this.imgOverlay.enabled = true;

            // SwitchBtn(Applying) reassigns the right button to cancel and already sets isApply.
            this.SwitchBtn(FriendDef.ShowCategory.Applying);

            this.isApply = true;
            this.isUpdate = true;
        }

        /// <summary>
        /// act comes from the closing popup. Only act 0 runs the unlock callback; other values
        /// leave the owner locked.
        /// </summary>
        private void CallbackClosePopup(int act)
        {
            if (popupObj != null)
            {
                Destroy(popupObj);
            }
            switch (act)
            {
                case 0:
                    //ロック解除
                    if (this.clickUnlockCallback != null) this.clickUnlockCallback();
                    break;
            }
            // The current category is refreshed only after a completed change, and never for rows
            // inside the search modal.
            if (this.isUpdate && !this.isSearch)
            {
                //現在のカテゴリを再表示
                this.friendView.friendWindow.ShowList(this.friendView.friendWindow.refCurrentCategory);
            }
        }
    }
}
