/*
 * A modal for finding other users, either by name or through a random "recommend" list, that shows
 * one FriendUnitRow per result in a scroll view. Start wires the buttons, selects recommend by
 * default (which sends a random search at once) and plays the fade-in. Each search stores a
 * request on the FriendView assigned through friendView and runs its WaitForRequest coroutine. The
 * completion callback deserializes the JSON, rebuilds the rows, hides the load circle and unlocks
 * clicks. The rows receive this modal's lock and unlock methods, so their own requests block the
 * modal too. friendView must be set before Start, because InitBtns already sends a request.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Friend;

/// <summary>
/// This guarantees that the animator property's GetComponent call finds an Animator.
/// </summary>
[RequireComponent(typeof(Animator))]
public class FriendSearchModal : BaseModal
{
    [SerializeField]
    private InputField     fieldName    = null;
    [SerializeField]
    private Text           lblCaution   = null;
    [SerializeField]
    private CustomScrollRect scrUsers   = null;
    [SerializeField]
    private RectTransform  rectTransPnlUser = null;
    [SerializeField]
    private GameObject inputFieldObjs = null;

    //Buttons
    [Header("Butones")]
    [SerializeField]
    private RadioButtonObj btnNameSearch=null;
    [SerializeField]
    RadioButtonObj btnRecommend = null;
    [SerializeField]
    private UGUIMenuButton btnSearch=null;
    [SerializeField]
    private UGUIMenuButton btnClose=null;
    [SerializeField]
    private UGUIMenuButton btnUpdate = null;


    /// <summary>
    /// The state names are hashed once and shared by all instances; Animator.Play accepts the hash
    /// directly.
    /// </summary>
    private static readonly int HashIDModalFadeIn = Animator.StringToHash("FadeIn");
	private static readonly int HashIDModalFadeOut = Animator.StringToHash("FadeOut");
    //参照用
    private Quarotor.Friend.FriendView refFriendView = null;
    private Animator               refAnimator      = null;
    private List<Quarotor.Friend.FriendUnitRow> listUserRows = null;

    //Property

    public Quarotor.Friend.FriendView friendView {
        // friendView can only be written, and it must be set before Start, since InitBtns uses it
        // right away through OnClickRecommend.
        set { refFriendView = value; }
    }
    public Animator animator
    {
        get
        {
            if (this.refAnimator == null)
            {
                this.refAnimator = this.GetComponent<Animator>();
            }
            return this.refAnimator;
        }
    }

    // ***********************************************
    // 
    // Callback
    // 
    // ***********************************************
    #region [Base Property]
    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void Start()
    {
        base.Start();
        InitBtns();
        ShowPopup();
    }

    #endregion

    // ***********************************************
    // 
    // Event関連
    // 
    // ***********************************************
    #region [フレンド検索Button等処理]
    /// <summary>
    /// 文字入力による文字数制限実装
    /// </summary>
    public void ChangeInputFieldValue()
    {
        // Re-checks the whole current text each time it is called, so pasted text gets trimmed as
        // well.
        CheckInputCharacterLength(fieldName.text);
    }

    /// <summary>
    /// 入力文字チェック
    /// </summary>
    /// <param name="str"></param>
    private void CheckInputCharacterLength(string str)
    {
        // Each character counts as width 1 if it lies in 0x00–0x80, 0xF8F0–0xF8F3 or the halfwidth
        // forms range 0xFF61–0xFF9F; every other character counts as 2.
        int letterCnt = 0;
        for (int i = 0; i < str.Length;i++ )
        {
            if (str[i] >= 0x00 && str[i] < 0x81 ||
                str[i] == 0xF8F0 ||
                str[i] >= 0xFF61 && str[i] < 0xFFA0 ||
                str[i] >= 0xF8F1 && str[i] < 0xF8F4)
            {
                letterCnt++;
            }
            else
            {
                letterCnt += 2;
            }
        }

        // Trimming starts only when the width exceeds 6, and then keeps characters while the
        // running width stays at or below 12. Seven full-width characters have width 14: six are
        // kept (width 12) and the seventh is cut. Seven ASCII characters have width 7, so trimming
        // starts, but all seven fit within 12 and the text is written back unchanged.
        if (6 < letterCnt)
        {
            string strMod = string.Empty;
            letterCnt = 0;
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] >= 0x00 && str[i] < 0x81 ||
                    str[i] == 0xF8F0 ||
                    str[i] >= 0xFF61 && str[i] < 0xFFA0 ||
                    str[i] >= 0xF8F1 && str[i] < 0xF8F4)
                {
                    letterCnt++;
                }
                else
                {
                    letterCnt += 2;
                }

                // The check runs before the append, so the character that pushes the width past 12
                // is dropped along with everything after it.
                if (12 < letterCnt) break;
                strMod += str[i].ToString();
            }
            fieldName.text = strMod;
        }
    }

    private void CreatePanels(FriendDef.ShowCategory category, List<Quarotor.Friend.FriendView.UserInfo> userList)
    {
        // This destroys the previous rows and creates the list, which is still null before the
        // first call.
        ClearUserRowsList();

        Vector3 setPos = FriendDef.FriendPnlBasePos;
        float addHeight = 0.0f;

        foreach (var user in userList)
        {
            Quarotor.Friend.FriendUnitRow rowsCreate = Instantiate(Resources.Load<Quarotor.Friend.FriendUnitRow>("Prefabs/FriendView/pnlFriendRow"));
            rowsCreate.SetTransform(setPos, scrUsers.content, refFriendView);

            // Rows are stacked 135 units downward from FriendPnlBasePos. The content height
            // becomes 135 times the row count, for example 540 for four users.
            setPos.y -= 135.0f;
            addHeight += 135.0f;
            rowsCreate.SetUserInfo(user, this.refFriendView.GetThumbnailSprite(user.img));
            rowsCreate.SwitchBtn(category);
            rowsCreate.CallbackLock(CallbackLock);
            rowsCreate.CallbcackUnLock(CallbackUnlock);

            listUserRows.Add(rowsCreate);
        }
        Vector2 size = scrUsers.content.sizeDelta;
        size.y = addHeight;
        scrUsers.content.sizeDelta = size;
        // Setting the position to 1 scrolls back to the top after each rebuild.
        scrUsers.verticalNormalizedPosition = 1.0f;

        //Hit Check
        lblCaution.enabled = (userList.Count > 0) ? false : true;
        scrUsers.FindLockClick();
        FindLockClick();
    }
    private void CallbackLock()
    {
        LockClick();
    }
    private void CallbackUnlock()
    {
        //画面ロック解除
        UnlockClick();
        // Each row receives this callback together with the lock callback. Besides unlocking, it
        // hides FriendView's load circle.
        this.refFriendView.HideLoadCircle();
    }
    /// <summary>
    /// リストの消去
    /// </summary>
    private void ClearUserRowsList()
    {
        if (listUserRows != null)
        {
            foreach (var obj in listUserRows)
            {
                // The null check skips rows that Unity has already destroyed elsewhere.
                if (obj != null) Destroy(obj.gameObject);
            }
        }
        listUserRows = new List<Quarotor.Friend.FriendUnitRow>();
    }

    /// <summary>
    /// ボタンの初期化
    /// ボタンがNullなら処理スキップ
    /// </summary>
    private void InitBtns()
    {
        //Event登録
        if (btnNameSearch != null)
        {
            btnNameSearch.onClick = OnClickNameSearch;
        }
        if (btnRecommend != null)
        {
            btnRecommend.onClick = OnClickRecommend;
            // Recommend is selected on open and triggers a random search at once. OnClickRecommend
            // uses btnUpdate and inputFieldObjs without null checks, so those two must be
            // assigned.
            btnRecommend.isSelect = true;
            btnRecommend.IsUsed = true;
            OnClickRecommend(btnRecommend);
        }
        if (btnSearch != null)
        {
            btnSearch.onClick = OnClickSearch;
        }
        if (btnClose != null)
        {
            btnClose.onClick = OnClickClose;
        }
        if (btnUpdate != null)
        {
            btnUpdate.onClick = OnClickUpdate;
        }
    }

    /// <summary>
    /// 名前検索クリックのEvent処理
    /// </summary>
    /// <param name="sender"></param>
    private void OnClickNameSearch(ClickableObj sender)
    {
        //UI 反映
        inputFieldObjs.SetActive(true);
        // Name-search mode hides the update button, switches the panel layout and empties the
        // list. No request is sent until Search is pressed.
        btnUpdate.gameObject.SetActive(false);
        rectTransPnlUser.anchoredPosition = FriendDef.SearchPnlPos;
        rectTransPnlUser.sizeDelta = FriendDef.SearchPnlSize;

        ClearUserRowsList();

        //Lock解除
        UnlockClick();
    }
    /// <summary>
    /// おすすめクリックのEvent処理
    /// </summary>
    /// <param name="sender"></param>
    private void OnClickRecommend(ClickableObj sender)
    {
        //UI 反映
        inputFieldObjs.SetActive(false);
        btnUpdate.gameObject.SetActive(true);
        rectTransPnlUser.anchoredPosition = FriendDef.RecommendPnlPos;
        rectTransPnlUser.sizeDelta = FriendDef.RecommendPnlSize;

        // Clicks stay locked until CallbackEndReqRecommend unlocks them.
        LockClick();

        //情報送信
        FriendView.ReqUserSearch param = new FriendView.ReqUserSearch();
        // mode 1 with an empty keyword asks for random users; OnClickSearch sends mode 0 with the
        // typed keyword.
        param.mode = 1;
        param.kwd = string.Empty;
        this.refFriendView.reqUserSearch = param;
        StartCoroutine(this.refFriendView.WaitForRequest(FriendDef.ReqCategory.RandomSearch, CallbackEndReqRecommend));
    }
    /// <summary>
    /// おすすめ　リクエスト送信後のCallBack
    /// </summary>
    /// <param name="jsonStr"></param>
    private void CallbackEndReqRecommend(string jsonStr)
    {
        // All three search callbacks show their results as ShowCategory.Search rows. If the
        // response's user list is null, CreatePanels throws in its foreach.
        FriendView.ResFriendBase response = JsonUtil.Deserialize<FriendView.ResFriendBase>(jsonStr);
        CreatePanels(FriendDef.ShowCategory.Search, response.user);
        this.refFriendView.HideLoadCircle();
        UnlockClick();

    }

    /// <summary>
    /// 検索クリックのEvent処理
    /// </summary>
    /// <param name="sender"></param>
    private void OnClickSearch(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        // Locked until CallbackEndReqSearch runs.
        LockClick();

        //情報送信
        FriendView.ReqUserSearch param = new FriendView.ReqUserSearch();
        param.mode = 0;
        // The field text has already been width-limited by CheckInputCharacterLength.
        param.kwd = this.fieldName.text;

        this.refFriendView.reqUserSearch = param;
        StartCoroutine(this.refFriendView.WaitForRequest(FriendDef.ReqCategory.UserSearch, CallbackEndReqSearch));
    }
    /// <summary>
    /// 検索　リクエスト送信後のCallBack
    /// </summary>
    /// <param name="jsonStr"></param>
    private void CallbackEndReqSearch(string jsonStr)
    {
        FriendView.ResFriendBase response = JsonUtil.Deserialize<FriendView.ResFriendBase>(jsonStr);
        CreatePanels(FriendDef.ShowCategory.Search, response.user);
        this.refFriendView.HideLoadCircle();
        UnlockClick();
    }

    /// <summary>
    /// ランダム検索クリックのEvent処理
    /// </summary>
    /// <param name="sender"></param>
    private void OnClickUpdate(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        LockClick();

        //情報送信
        FriendView.ReqUserSearch param = new FriendView.ReqUserSearch();
        // Sends the same random request as OnClickRecommend, but leaves the layout untouched.
        param.mode = 1;
        param.kwd = string.Empty;
        this.refFriendView.reqUserSearch = param;
        StartCoroutine(this.refFriendView.WaitForRequest(FriendDef.ReqCategory.RandomSearch, CallbackEndUpdate));

    }
    /// <summary>
    /// ランダム検索　リクエスト送信後のCallBack
    /// </summary>
    /// <param name="jsonStr"></param>
    private void CallbackEndUpdate(string jsonStr)
    {
        FriendView.ResFriendBase response = JsonUtil.Deserialize<FriendView.ResFriendBase>(jsonStr);
        CreatePanels(FriendDef.ShowCategory.Search, response.user);
        this.refFriendView.HideLoadCircle();
        UnlockClick();
    }

    /// <summary>
    /// 終了クリックのEvent処理
    /// </summary>
    /// <param name="sender"></param>
    private void OnClickClose(ClickableObj sender)
    {
        ClosePopup();
    }
    #endregion [フレンド検索Button等処理]

    // ***********************************************
    // 
    // Popup
    // 
    // ***********************************************
    #region [Popup処理]
    private void ShowPopup()
    {
        this.animator.Play(HashIDModalFadeIn);
    }
    protected virtual void ClosePopup()
    {
        // The modal is hidden only after the fade-out finishes, inside WaitForClose.
        StartCoroutine(this.WaitForClose());
    }
    private IEnumerator WaitForClose()
    {
        // Input stays locked for the whole fade so nothing can be clicked while the modal closes.
        this.LockClick();

        this.animator.Play(HashIDModalFadeOut);
        AnimatorStateInfo info;
        // The do-while yields one frame before reading the state, so FadeOut has become the
        // current state. It then loops until normalizedTime reaches 1, meaning one full play of
        // the clip.
        do
        {
            yield return null;

            info = this.animator.GetCurrentAnimatorStateInfo(0);
        } while (info.normalizedTime < 1.0f);

        this.UnlockClick();

        this.Hide();
    }
    #endregion [Popup処理]
}
