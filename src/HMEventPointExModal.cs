/*
 * Shows a paged grid of event-point exchange items on the home screen and opens an exchange popup
 * when one is clicked. Start builds six item buttons from a hidden template. A coroutine then
 * posts the lineup request, reads the points, lineup and mode ID from the response, loads any item
 * icons not yet cached in dictItemIcons, and fills the current page. Clicking an item locks input
 * and opens HMEventPointExPopup; when that popup reports ExchangeDone, the same request runs again
 * so the points and lineup refresh. Cached icon textures are unloaded when the object is
 * destroyed.
 */
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ホーム用イベントポイント利用ポップアップ
/// </summary>
public class HMEventPointExModal : PVPSlideInModalBase
{
    /// <summary>
    /// アイテム画像のバンドル情報
    /// </summary>
    private class HMItemIconBundle
    {
        /// <summary>
        /// Holds the value of HMExchangeItem.GetKey, which is also this entry's key in
        /// dictItemIcons.
        /// </summary>
        public string key;

        /// <summary>
        /// Bundle path from CommonRes.GetItemIconsBundlePath, used to find the loader once the
        /// bundles are loaded.
        /// </summary>
        public string assetPath;

        /// <summary>
        /// Stays null until its bundle loads successfully; OnDestroy unloads its texture.
        /// </summary>
        public Sprite sprite;
    }

    /// <summary>
    /// 交換アイテム情報
    /// </summary>
    public class HMExchangeItem
    {
        /// <summary>
        /// 項目NO
        /// </summary>
        public int idx { set; get; }

        /// <summary>
        /// 交換ID
        /// </summary>
        public int exid { set; get; }

        /// <summary>
        /// 交換名
        /// </summary>
        public string name { set; get; }

        /// <summary>
        /// 交換アイテム補足
        /// </summary>
        public string info { set; get; }

        /// <summary>
        /// 交換必要Ｐｔ
        /// </summary>
        public int pt { set; get; }

        /// <summary>
        /// 最大所持数
        /// </summary>
        public int max { set; get; }

        /// <summary>
        /// 所持数
        /// </summary>
        public int now { set; get; }

        /// <summary>
        /// 交換可能状態フラグ
        /// </summary>
        public int flg { set; get; }

        /// <summary>
        /// アイテムID
        /// </summary>
        public int id { set; get; }

        /// <summary>
        /// アイテム数
        /// </summary>
        public int num { set; get; }

        /// <summary>
        /// アイテム種別
        /// </summary>
        public int type { set; get; }

        /// <summary>
        /// 解放期限
        /// </summary>
        public string end { set; get; }

        public string img_cid { set; get; }

        public string voice_cid { set; get; }

        public string name_cid { set; get; }

        /// <summary>
        /// Builds the icon cache key from type and id, adding num only when it is not 1: type 2, id
        /// 15, num 1 gives "2_15", while num 3 gives "2_15_3". The same item in different counts
        /// therefore gets a separate icon entry.
        /// </summary>
        public string GetKey()
        {
            return (num == 1)? string.Format("{0}_{1}", type, id) : string.Format("{0}_{1}_{2}", type, id, num);
        }
    }

    /// <summary>
    /// Body of the lineup request; eid is filled from eventID.
    /// </summary>
    private class RequestLineup
    {
        public int eid { set; get; }
    }

    /// <summary>
    /// Shape of the lineup response that ReadResponse deserializes.
    /// </summary>
    private class ResEvPtExchange
    {
        /// <summary>
        /// 交換アイテムリスト
        /// </summary>
        public List<HMExchangeItem> lineup { set; get; }
        
        /// <summary>
        /// 所持Pt数
        /// </summary>
        public int pt { set; get; }
        
        /// <summary>
        /// イベントモードID
        /// </summary>
        public int emid { set; get; }
    }

    /// <summary>
    /// Grid shape. CountItemsInPage must equal RowsItemList times ColsItemList (2 x 3 = 6), because
    /// SetItemInPage fills one button per item slot.
    /// </summary>
    private const int RowsItemList = 2;
    private const int ColsItemList = 3;
    private const int CountItemsInPage = 6;

    [HeaderAttribute("Buttons")]
    [SerializeField]
    private UGUIMenuButton btnBack;

    [SerializeField]
    private HMEventPointExButton btnExchangeBase;

    [SerializeField]
    private Text lblPage;

    [SerializeField]
    private UGUIPager pagerItems;

    [HeaderAttribute("Point")]
    [SerializeField]
    private Text lblMyPoint;

    [SerializeField]
    private Text lblPointName;

    /// <summary>
    /// Offset between neighbouring buttons: x per column to the right, y per row downward.
    /// </summary>
    [HeaderAttribute("Items")]
    [SerializeField]
    private Vector2 vecButtonGaps = Vector2.zero;

    /// <summary>
    /// Keyed by GetKey and kept across refreshes, so later requests only load icons for keys not
    /// seen before.
    /// </summary>
    private Dictionary<string, HMItemIconBundle> dictItemIcons = new Dictionary<string, HMItemIconBundle>();

    /// <summary>
    /// myPointNum, lineupItemEx and selectEmID are all overwritten by each ReadResponse; selectEmID
    /// is passed on to the exchange popup.
    /// </summary>
    private int myPointNum;
    /// <summary>
    /// Read only when the lineup request is built, so EventID must be assigned before Start issues
    /// the first request.
    /// </summary>
    private int eventID;
    private int selectEmID;
    private List<HMExchangeItem> lineupItemEx;
    /// <summary>
    /// Six buttons, stored column by column: index 0 is row 0 column 0, index 1 is row 1 column 0,
    /// index 2 is row 0 column 1, and so on.
    /// </summary>
    private List<HMEventPointExButton> listExBtn;

    /// <summary>
    /// イベントP
    /// </summary>
    public int MyPointNum { get { return myPointNum; } }

    /// <summary>
    /// イベントID
    /// </summary>
    public int EventID { set { eventID = value; } }

    protected override void Start()
    {
        // Buttons and handlers are set up before base.Start and before the request, which fills
        // these buttons.
        InitComponents();
        base.Start();

        StartCoroutine(WaitForRequestItemExList());
    }

    private void OnDestroy()
    {
        // Unloads the texture of each icon that WaitForLoadItemIcons loaded; entries whose load
        // never completed have a null sprite and are skipped.
        if (dictItemIcons.Count > 0)
        {
            foreach (HMItemIconBundle bundle in dictItemIcons.Values)
            {
                if (bundle.sprite != null)
                {
                    Resources.UnloadAsset(bundle.sprite.texture);
                    bundle.sprite = null;
                }
            }

            dictItemIcons.Clear();
        }
    }

    private void InitComponents()
    {
        if (btnBack != null)
        {
            btnBack.onClick = OnClickBack;
        }

        if (pagerItems != null)
        {
            // MaxPage stays 0 until SetExchangeInfo computes it from the lineup.
            pagerItems.MaxPage = 0;
            pagerItems.onChangePage = OnChangePage;
        }

        if (btnExchangeBase != null)
        {
            listExBtn = new List<HMEventPointExButton>();

            // The template is only the source for the clones and stays hidden.
            btnExchangeBase.IsVisible = false;

            Vector3 vecDiff = Vector3.zero;
            for (int c = 0; c < ColsItemList; ++c)
            {
                for (int r = 0; r < RowsItemList; ++r)
                {
                    // Column c shifts right by c gaps and row r shifts down by r gaps; for c = 2
                    // and r = 1, the clone sits at the template position plus (2 x gap.x, -gap.y).
                    vecDiff.x = vecButtonGaps.x * c;
                    vecDiff.y = -vecButtonGaps.y * r;

                    HMEventPointExButton exBtn = Instantiate(btnExchangeBase);
                    exBtn.name = string.Format("btnItem{0}_{1}", r, c);
                    exBtn.transform.SetParent(btnExchangeBase.transform.parent);
                    exBtn.transform.localScale = Vector3.one;
                    exBtn.transform.localPosition = btnExchangeBase.transform.localPosition + vecDiff;
                    exBtn.onClick = OnClickItem;
                    exBtn.IsVisible = false;

                    listExBtn.Add(exBtn);
                }
            }

            // Called once every clone exists; SetExchangeInfo calls it again after a page is
            // filled.
            FindLockClick();
        }

        pagerItems.CurrentPage = 1;
        lblPage.text = string.Empty;

        if (lblPointName != null)
        {
            lblPointName.text = "イベントPt";
        }

        lblMyPoint.text = string.Empty;
    }

    /// <summary>
    /// ページ位置の交換アイテムリスト表示
    /// </summary>
    private bool SetItemInPage(int page)
    {
        // Pages start at 1, so page 2 covers indices 6 to 11.
        int indexFirst = (page - 1) * CountItemsInPage; //交換アイテムの先頭インデックス
        int indexLast = indexFirst + CountItemsInPage - 1; // 交換アイテムの末尾インデックス

        // 領域は交換アイテム数の外？
        if ( (indexFirst < 0) || (indexFirst >= lineupItemEx.Count) )
        {
            // Page 0, or a page past the last item, returns false and leaves the buttons as they
            // were.
            return false;
        }

        // ページ位置のアイテム表示
        int indexButton = 0;
        // With 8 items on page 2, items 6 and 7 go to buttons 0 and 1, and buttons 2 to 5 are
        // hidden.
        for (int index = indexFirst; index <= indexLast; ++index)
        {
            // 表示数があふれるなら非表示
            if (index >= lineupItemEx.Count)
            {
                listExBtn[indexButton++].IsVisible = false;
                continue;
            }

            HMExchangeItem exItem = lineupItemEx[index];

            // The icon is looked up by GetKey, so WaitForLoadItemIcons must have added that key
            // first or the dictionary lookup throws.
            listExBtn[indexButton].SetExchangeItem(exItem, dictItemIcons[exItem.GetKey()].sprite);
            listExBtn[indexButton++].IsVisible = true;
        }

        // The label reads the pager's CurrentPage and MaxPage, for example "2/3".
        lblPage.text = string.Format("{0}/{1}", pagerItems.CurrentPage, pagerItems.MaxPage);
        return true;
    }

    private void OnClickBack(ClickableObj sender)
    {
        LockClick();
        ClosePopup();
    }

    private void OnChangePage(UGUIPager sender, int pageNew, int pageOld)
    {
        SetItemInPage(pageNew);
    }

    private void OnClickItem(ClickableObj sender)
    {
        // Only HMEventPointExButton senders open the popup; any other sender is ignored.
        HMEventPointExButton exBtn = sender as HMEventPointExButton;
        if (exBtn != null)
        {
            exBtn.Prepare();
            LockClick();

            // The popup receives the item, current points, selectEmID and the button's thumbnail;
            // input stays locked until OnCloseExchangePopup.
            HMEventPointExPopup.ParamItemExchange param = new HMEventPointExPopup.ParamItemExchange();
            param.item = exBtn.exchangeItem;
            param.mypt = myPointNum;
            param.emid = selectEmID;
            param.sprite = exBtn.itemThumbnail;

            HMEventPointExPopup.ShowPopup(transform.parent, param, OnCloseExchangePopup);
        }
    }

    private void OnCloseExchangePopup(int action)
    {
        UnlockClick();

        // Only a completed exchange triggers a reload; Cancel just unlocks input.
        if ((HMEventPointExPopup.Action)action == HMEventPointExPopup.Action.ExchangeDone)
        {
            StartCoroutine(WaitForRequestItemExList());
        }
    }

    private IEnumerator WaitForRequestItemExList()
    {
        RequestLineup param = new RequestLineup();
        param.eid = eventID;

        // OnCloseErrorPopup is registered as the error callback. When PostRequest returns false,
        // the coroutine ends before locking input or showing the loader.
        bool isSuccess = netManager.PostRequest<RequestLineup>(WWWDef.APIType.EventPointExchangeList, param, OnCloseErrorPopup);
        if(isSuccess == false) {
            yield break;
        }

        LockClick();
        loadPanel.ShowUp(0f);

        // 応答待ち
        while (netManager.WWWState != WWWDef.WWWState.Finish)
        {
            // Polls once per frame until the network manager reports Finish.
            yield return null;
        }

        switch (netManager.Result)
        {
            case WWWDef.Result.Success:
                ReadResponse(netManager.GetReponsJSON());

                bool isLoadSuccess = false;
                // Icon loading must finish before SetExchangeInfo, because SetItemInPage reads the
                // cached sprites. A failed load, or an empty lineup, closes the modal instead.
                yield return WaitForLoadItemIcons((bool action) => { isLoadSuccess = action; });
                if (isLoadSuccess == false)
                {
                    loadPanel.Hide(0f);
                    ClosePopup();
                    yield break;
                }

                SetExchangeInfo();
                break;

            // タイムアウト
            case WWWDef.Result.TimeOut:
                // On timeout or server error the previous display is kept, and only the loader and
                // the input lock are released.
                break;

            // サーバーエラー
            case WWWDef.Result.SurverError:
                break;
        }
        
        loadPanel.Hide(0f);
        UnlockClick();
    }

    private void OnCloseErrorPopup()
    {
        loadPanel.Hide(0f);
        ClosePopup();
    }

    private void ReadResponse(string jsonStr)
    {
        // Replaces the lineup, points and emid wholesale from the JSON response.
        ResEvPtExchange resExchange = JsonUtil.Deserialize<ResEvPtExchange>(jsonStr);

        lineupItemEx = resExchange.lineup;
        myPointNum = resExchange.pt;
        selectEmID = resExchange.emid;
    }

    private IEnumerator WaitForLoadItemIcons(Action<bool> Result)
    {
        // The result is reported as false up front, so every early exit or failed load leaves the
        // caller's flag false. It becomes true only after the sprites are assigned.
        Result(false);

        if ((lineupItemEx == null) || (lineupItemEx.Count <= 0))
        {
            yield break;
        }

        List<string> bundles = new List<string>();
        foreach (var item in lineupItemEx)
        {
            string key = item.GetKey();
            // Only unseen keys get an entry and a bundle path, so a refresh requests just the new
            // icons; the entry is added before loading starts.
            if (!dictItemIcons.ContainsKey(key))
            {
                HMItemIconBundle iconBundle = new HMItemIconBundle();
                iconBundle.key = key;
                iconBundle.assetPath = CommonRes.GetItemIconsBundlePath(item.type, item.id, item.num);

                dictItemIcons[key] = iconBundle;
                bundles.Add(iconBundle.assetPath);
            }
        }

        var loadState = Quarotor.Common.Resource.ABDef.LoadState.Connecting;
        bundleManager.LoadAssetBundles(bundles.ToArray(), true);
        // Polls each frame while the state is Connecting; any other state ends the wait.
        do
        {
            yield return null;
            loadState = bundleManager.UpdateLoadState();

        } while (loadState == Quarotor.Common.Resource.ABDef.LoadState.Connecting);
        
        if (loadState == Quarotor.Common.Resource.ABDef.LoadState.Success)
        {
            foreach (var iconBundle in dictItemIcons.Values)
            {
                // スプライトがないならロードする
                if (iconBundle.sprite == null)
                {
                    // Takes the first Sprite in the bundle for every entry that still lacks one,
                    // including the entries added by this call.
                    iconBundle.sprite = bundleManager.LoaderList[iconBundle.assetPath].GetBundleAssets<Sprite>()[0];
                }
            }

            Result(true);
        }

        // The loaders are released whether or not the load succeeded.
        bundleManager.ReleaseLoaderList();
    }

    private void SetExchangeInfo()
    {
        lblMyPoint.text = string.Format("{0:#,0}Pt", myPointNum);

        // アイテム及びボタン表示
        if (lineupItemEx != null)
        {
            // Ceiling division: 7 items give (7 + 5) / 6 = 2 pages, 12 items give 2, and 13 items
            // give 3.
            pagerItems.MaxPage = (lineupItemEx.Count + CountItemsInPage - 1) / CountItemsInPage;

            // 現ページが全ページ数より大きいなら戻しておく
            if (pagerItems.CurrentPage > pagerItems.MaxPage)
            {
                // After a refresh that leaves fewer pages, a page past the end moves back to the
                // last page, for example from page 3 to page 2.
                pagerItems.CurrentPage = pagerItems.MaxPage;
            }
            
            SetItemInPage(pagerItems.CurrentPage);
            FindLockClick();
        }
    }
}
