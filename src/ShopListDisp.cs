/*
 * Shows the shop's item list. A menu tab or a banner picks an item kind, ShopView.ItemList is
 * filtered by that kind, and each match becomes a row in a three-column scroll grid whose first
 * rows slide in from the right. The banner carousel walks the entries from DeserializeBanners with
 * wrap-around, and each banner's integer value is used as the kind to load. Clicking a row stores
 * its index, sets ShopView.shpstat to the select-item code and locks every button; GetSelectedItem
 * then reads itemDataList at that index. menuIndex, rowIndex and bannerIndex keep this state
 * between calls.
 */
using Quarotor.Common.GUI;
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class ShopListDisp : SHPBaseView {
    /// <summary>
    /// Button codes that ActionSelBtn writes into ShopView.shpstat; the row buttons here and
    /// ShopSelItemBtn send SHOP_LIST_BTN_SEL_ITEM.
    /// </summary>
    public const int SHOP_LIST_BTN_NONE = 0;
    public const int SHOP_LIST_BTN_SEL_ITEM = 1;
    public const int SHOP_LIST_BTN_MOVE_ITEM_LIST = 2;
    public const int SHOP_LIST_BTN_BUY = 10;
    public const int SHOP_LIST_BTN_CANCEL = 11;
    public const int SHOP_LIST_BTN_CLOSE = 12;

    private const int MaxOfUnitList = 5; // ユニットリストの１ページ最大数
    private const int MaxOfPagerGuide = 5; // ページガイドの１ページ最大数
    private const string PageInfoText = "Page {0}/{1}"; // ページ情報の表示フォーマット
    private const string UnavailableMessage = "現在購入機能は利用できません"; // サーバ停止中の表示メッセージ
    private const string NoItemMessage = "ただ今品切れ中です"; // 状態不良の表示メッセージ
    private enum MenuType {
        None,
        Items,
        Arms,
        Equips,
        Packs,
        Owns,
    }

    private Animator anim;
    [SerializeField]
    private Sprite sprMenuFocusOn;
    [SerializeField]
    private Sprite sprMenuFocusOff;

    [SerializeField]
    private Image bgPanel;
    [SerializeField]
    private GameObject popupItemBuyConfPrefab;
    [SerializeField]
    private GameObject popupItemBuyDonePrefab;
    [SerializeField]
    private Color[] ChangePanelColors;
    [SerializeField]
    private NewSHPDataRow rowDataPrefab;

    ShopView shopView;

    [SerializeField]
    private ScrollRect scrItems;
    [SerializeField]
    private Transform bannerPagerList;
    [SerializeField]
    private Sprite sprPagerOn;
    [SerializeField]
    private Sprite sprPagerOff;

    [SerializeField]
    private UGUIMenuButton btnBanner;
    [SerializeField]
    private UGUIMenuButton btnBannerNext;
    [SerializeField]
    private UGUIMenuButton btnBannerPrev;
    [SerializeField]
    private UGUIMenuButton[] btnMenues;
    /// <summary>
    /// One button per created row, in the same order as itemDataList, so a row's index here is also
    /// its item's index; the array is replaced on every rebuild.
    /// </summary>
    private UGUIMenuButton[] btnDataRows;
    private List<SHPItem> itemDataList;

    /// <summary>
    /// Zero-based menu position; the item kind loaded for it is menuIndex + 1.
    /// </summary>
    private int menuIndex;
    private int rowIndex;
    private int bannerIndex;

    /// <summary>
    /// Looked up on the main camera's GameObject on first use and cached, and looked up again
    /// whenever the cached reference compares equal to null.
    /// </summary>
    private ShopView ShopView {
        get {
            if (null == shopView) {
                shopView = Camera.main.gameObject.GetComponent<ShopView> ();
            }
            return shopView;
        }
    }

    /// <summary>
    /// Only the banner and menu handlers are bound here; row handlers are bound in
    /// CreateItemDataRows because rows are rebuilt on each reload.
    /// </summary>
    void Awake () {
        GetComponentRefs ();
        BindClickEvents ();
    }

    private void GetComponentRefs () {
        anim = GetComponent<Animator> ();
    }

    private void BindClickEvents () {
        DebugEx.Log ("ボタンイベント設定");
        btnBanner.onClick = OnClickBanner;
        btnBannerPrev.onClick = OnClickBannerPrev;
        btnBannerNext.onClick = OnClickBannerNext;

        foreach (var btn in btnMenues) {
            btn.onClick = OnClickMenuButton;
        }
    }

    /// <summary>
    /// Moves forward with wrap-around: with 3 banners the index goes 2 -&gt; 3 -&gt; 0. Then it
    /// loads the kind stored as that banner's value, refreshes the banner image and pager, and sets
    /// ShopView.bannerTimer back to zero.
    /// </summary>
    private void OnClickBannerNext(ClickableObj clickable) {
        var btn = clickable as UGUIMenuButton;
        // Clears IsUsed, the flag that LockAll sets to true when it locks.
        btn.IsUsed = false;
        var keyList = ShopView.ResponseBaseInfo.DeserializeBanners ().Keys.ToList ();
        var valueList = ShopView.ResponseBaseInfo.DeserializeBanners ().Values.ToList ();
        bannerIndex++;
        if (bannerIndex >= keyList.Count) {
            bannerIndex = 0;
        }
        ReloadKindOfItemList (valueList [bannerIndex]);
        ReloadBannerStat (bannerIndex);
        ShopView.bannerTimer = 0f;
    }

    /// <summary>
    /// Moves back with wrap-around: with 3 banners the index goes 0 -&gt; -1 -&gt; 2.
    /// </summary>
    private void OnClickBannerPrev(ClickableObj clickable) {
        var btn = clickable as UGUIMenuButton;
        btn.IsUsed = false;
        var keyList = ShopView.ResponseBaseInfo.DeserializeBanners ().Keys.ToList ();
        var valueList = ShopView.ResponseBaseInfo.DeserializeBanners ().Values.ToList ();
        bannerIndex--;
        if (bannerIndex < 0) {
            bannerIndex = keyList.Count - 1;
        }
        ReloadKindOfItemList (valueList [bannerIndex]);
        ReloadBannerStat (bannerIndex);
        ShopView.bannerTimer = 0f;
    }

    /// <summary>
    /// Reloads the list for the current banner's kind and leaves bannerIndex and the banner image
    /// as they are.
    /// </summary>
    private void OnClickBanner(ClickableObj clickable) {
        var btn = clickable as UGUIMenuButton;
        btn.IsUsed = false;
        var dataList = ShopView.ResponseBaseInfo.DeserializeBanners ().Values.ToList ();
        ReloadKindOfItemList (dataList [bannerIndex]);
        ShopView.bannerTimer = 0f;
    }
    
    /// <summary>
    /// Finds the clicked button's position by reference. Position n tints the background with
    /// ChangePanelColors[n] and loads kind n + 1; for example, the third button uses color index 2
    /// and kind 3.
    /// </summary>
    private void OnClickMenuButton(ClickableObj clickable) {
        DebugEx.Log ("メニュー選択イベント");
        var btn = clickable as UGUIMenuButton;
        btn.IsUsed = false;
        int cnt = 0;
        foreach (var b in btnMenues) {
            if (btn == b) {
                bgPanel.color = ChangePanelColors [cnt];
                ReloadKindOfItemList (cnt + 1);
                break;
            }
            cnt++;
        }
    }

    /// <summary>
    /// Records the clicked row's position as rowIndex, which GetSelectedItem uses. It then locks
    /// every button, so nothing else can be picked until LockAll(false) is called.
    /// </summary>
    private void OnClickItemButton(ClickableObj clickable) {
        var btn = clickable as UGUIMenuButton;
        btn.IsUsed = false;
        int cnt = 0;
        foreach (var b in btnDataRows) {
            if (btn == b) {
                rowIndex = cnt;
                ActionSelBtn (SHOP_LIST_BTN_SEL_ITEM, 0);
                LockAll (true);
                break;
            }
            cnt++;
        }
    }

    public int GetSelectedDataIndex
    {
        get{
            return rowIndex;
        }
    }

    /// <summary>
    /// Row and menu buttons get IsUsed set and their component disabled. The three banner buttons
    /// only get IsUsed set, and their enabled state is left alone.
    /// </summary>
    public void LockAll(bool isLock) {
        if (btnDataRows != null && btnDataRows.Length > 0) {
            foreach (var btn in btnDataRows) {
                btn.IsUsed = isLock;
                btn.enabled = !isLock;
            }
        }
        if (btnMenues != null && btnMenues.Length > 0) {
            foreach (var btn in btnMenues) {
                btn.IsUsed = isLock;
                btn.enabled = !isLock;
            }
        }
        btnBanner.IsUsed = isLock;
        btnBannerNext.IsUsed = isLock;
        btnBannerPrev.IsUsed = isLock;
    }

    /* メニューフォーカス */
    private void SetMenuFocus(int targetIdx) {
        // The focused tab gets the on sprite, a fixed layout for its imgBody and Text children and
        // a scale of 1.25; every other tab gets the off sprite, the other layout and a scale of 1.
        // An index outside the array, such as -1, leaves every tab unfocused. Each tab must have
        // children named imgBaseColor, imgBody and Text.
        for (int i = 0; i < btnMenues.Length; i++) {
            if (i == targetIdx) {
                btnMenues [i].ButtonImage.sprite = sprMenuFocusOn;
                btnMenues [i].OverlaySprite.sprite = sprMenuFocusOn;
                btnMenues [i].transform.Find ("imgBaseColor").GetComponent<Image> ().sprite = sprMenuFocusOn;
                btnMenues [i].transform.Find ("imgBody").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-4.3f, 1.6f);
                btnMenues [i].transform.Find ("imgBody").GetComponent<RectTransform> ().sizeDelta = new Vector2 (103.7f, 51.2f);
                btnMenues [i].transform.Find ("Text").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-5.2f, 1.4f);
                btnMenues [i].transform.Find ("Text").GetComponent<RectTransform> ().sizeDelta = new Vector2 (106f, 55f);
                btnMenues [i].transform.localScale = 1.25f * Vector3.one;
            } else {
                btnMenues [i].ButtonImage.sprite = sprMenuFocusOff;
                btnMenues [i].OverlaySprite.sprite = sprMenuFocusOff;
                btnMenues [i].transform.Find ("imgBaseColor").GetComponent<Image> ().sprite = sprMenuFocusOff;
                btnMenues [i].transform.Find ("imgBody").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (+7.1f, 0.825f);
                btnMenues [i].transform.Find ("imgBody").GetComponent<RectTransform> ().sizeDelta = new Vector2 (119.2f, 53.65f);
                btnMenues [i].transform.Find ("Text").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (+7.0f, 1.475f);
                btnMenues [i].transform.Find ("Text").GetComponent<RectTransform> ().sizeDelta = new Vector2 (120f, 55f);
                btnMenues [i].transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Reloads the kind of the menu that is currently focused.
    /// </summary>
    public void ReloadKindOfItemList() {
        ReloadKindOfItemList (menuIndex + 1);
    }

    /// <summary>
    /// The old rows are destroyed before the new ones are built, and the tab focus is set from kind
    /// - 1 before the list is filtered.
    /// </summary>
    public void ReloadKindOfItemList(int kind) {
        ClearDataRows ();
        SetMenuFocus (kind - 1);
        var itemList = ShopView.ItemList;
        if(ShopView.ItemList != null) {
            var query = itemList.Where (item => item.kind == kind);
            itemDataList = query.ToList ();
        }
        menuIndex = kind - 1;
        // A state of 0 clears the list, so no rows are built and only an empty grid is shown.
        if(ShopView.ResponseBaseInfo.state == 0) {
            DebugEx.Log ("ショップ利用不可能な状態です");
            itemDataList = null;
        }
        CreateItemDataRows (itemDataList);
        // tags is a CSV with one count per menu button, in button order, and it must have at least
        // as many entries as btnMenues. For example, "0,3,0,0,0" shows a New badge reading 3 on
        // the second tab only.
        List<int> newTagsCountList = ConvertUtil.CsvToListInt (ShopView.ResponseBaseInfo.tags);
        int i = 0;
        foreach (var btn in btnMenues) {
            if (newTagsCountList [i] > 0) {
                btn.transform.Find ("New").gameObject.SetActive (true);
                btn.transform.Find ("New/lblCount").GetComponent<Text>().text = newTagsCountList [i].ToString ();
            } else {
                btn.transform.Find ("New").gameObject.SetActive (false);
            }
            i++;
        }
    }

    /// <summary>
    /// Null or empty data leaves the pagers untouched. Otherwise every pager image under PagerList,
    /// inactive ones included, is hidden, and the first Count of them are shown again, so there
    /// must be at least Count images.
    /// </summary>
    public void ReloadBannerPagerStat(Dictionary<string, int> dictBannerData) {
        if (dictBannerData == null || dictBannerData.Count <= 0) {
            return;
        }

        var pagerListTrans = btnBanner.transform.Find ("PagerList");
        var pagerList = pagerListTrans.GetComponentsInChildren<Image> (true);
        foreach (var pager in pagerList) {
            pager.enabled = false;
        }
        int tmpPageIndex = 0;

        for (int i = 0; i < dictBannerData.Count; i++) {
            pagerList [tmpPageIndex++].enabled = true;
		}
        SetBannerPagersPosition (pagerList, dictBannerData.Count);
    }

    /// <summary>
    /// Every image in the array is placed, shown or not, at 30 units apart starting from -15 ×
    /// count. With 3 pagers the positions are -45, -15, 15 and 45 for a fourth image.
    /// </summary>
    private void SetBannerPagersPosition(Image[] imgPagers, int pagerCount) {
        float sx = -15 * pagerCount;
        float spaceX = 30f;
        int cnt = 0;
        foreach (Image img in imgPagers) {
            img.rectTransform.anchoredPosition = new Vector2 (sx + spaceX * cnt, 0f);
            cnt++;
        }
    }

    /// <summary>
    /// A null list is treated as empty. The content height is (count / 3 + 1) × 176 with integer
    /// division, so 7 items give 3 rows (528) and 6 items also give 3 rows.
    /// </summary>
    private void CreateItemDataRows(List<SHPItem> items) {
        if (items == null) {
            items = new List<SHPItem> ();
        }
        btnDataRows = new UGUIMenuButton[items.Count];
        const int MAX_COLUMN_NUM = 3;
        int rowNum = items.Count / MAX_COLUMN_NUM + 1;
        float contentHeight = rowNum * 176;
        Vector2 contentSize = scrItems.content.GetComponent<RectTransform> ().sizeDelta;
        contentSize.y = contentHeight;
        scrItems.content.GetComponent<RectTransform> ().sizeDelta = contentSize;

        // The first cell is at x = -268, with its centre 88 below the content's top edge. Cell n
        // sits at column n % 3 and grid row n / 3; for example, n = 4 lands at x = 0 and 264 below
        // the top edge.
        Vector2 baseItemPosition = new Vector2 (-268f, contentSize.y / 2f - 88f);
        Vector2 contentPosition = baseItemPosition;
        const int ColumnSpace = 268;
        const int RowSpace = 176;
        int cnt = 0;
        foreach (var i in items) {
            var row = Instantiate (rowDataPrefab);
            row.transform.SetParent (scrItems.content.transform, false);
            row.SetData (i);

            // row = 詳細行
            var modValue = cnt % MAX_COLUMN_NUM;
            var quoValue = cnt / MAX_COLUMN_NUM;
            contentPosition.x = baseItemPosition.x + modValue * ColumnSpace;
            contentPosition.y = baseItemPosition.y + quoValue * -RowSpace;

            btnDataRows [cnt] = row.GetComponent<UGUIMenuButton> ();
            btnDataRows [cnt].Prepare ();
            btnDataRows [cnt].onClick = OnClickItemButton;
            // The first 9 rows, three grid rows in all, start 800 units to the right and slide in
            // over 0.4 s with a delay of 0.05 s per row. Coroutines need an active GameObject, so
            // when this object is inactive, and for any later rows, each row is placed one unit
            // right of its cell instead.
            if (cnt < 9) {
                var offsetRightX = new Vector2 (800f, 0f);
                row.GetComponent<RectTransform> ().anchoredPosition = contentPosition + offsetRightX;

                if (this.gameObject.activeSelf) {
                    StartCoroutine (AsyncSlideIn (btnDataRows [cnt].gameObject, contentPosition, 0.4f, cnt * 0.05f));
                } else {
                    row.GetComponent<RectTransform> ().anchoredPosition = contentPosition + Vector2.right;
                }
            } else {
                row.GetComponent<RectTransform> ().anchoredPosition = contentPosition + Vector2.right;
            }
            cnt++;
        }
        // The scroll position is reset after the end of the frame, once the new content size has
        // been applied.
        if (this.gameObject.activeSelf) {
            StartCoroutine (WaitForBarTop ());
        }
        // The scroll helper gets the new row array on every rebuild because btnDataRows is
        // replaced each time.
        var itemListSc = scrItems.GetComponent<ScrollShopItem> ();
        itemListSc.Init (btnMenues, btnDataRows, btnBanner, btnBannerNext, btnBannerPrev);
    }

    /// <summary>
    /// Destroys the row objects but leaves the old array in place; CreateItemDataRows overwrites it
    /// right after.
    /// </summary>
    private void ClearDataRows() {
        if (btnDataRows == null || btnDataRows.Length <= 0) {
            return;
        }
        foreach (var row in btnDataRows) {
            Destroy (row.gameObject);
        }
    }

    /// <summary>
    /// Sets the banner image and overlay for bannerIdx, then refreshes which pagers are shown and
    /// gives the on sprite to the active child image under bannerPagerList at bannerIdx. With one
    /// banner or none, the next and prev buttons are hidden, and nothing here shows them again.
    /// </summary>
    public void ReloadBannerStat(int bannerIdx) {

        DebugEx.Log ("バナー内容 => " + ShopView.ResponseBaseInfo.banners);
        btnBanner.transform.Find ("imgBanner").GetComponent<Image> ().sprite = SHPResourceManager.Instance.GetBannerSprite (bannerIdx);
        btnBanner.OverlaySprite.sprite = SHPResourceManager.Instance.GetBannerSprite (bannerIdx);
        var pagerList = bannerPagerList.GetComponentsInChildren<Image> ();
        var dictBannerData = ShopView.ResponseBaseInfo.DeserializeBanners ();
        this.ReloadBannerPagerStat (dictBannerData);

        int cnt = 0;
        foreach (var p in pagerList) {
            if (cnt == bannerIdx) {
                p.sprite = sprPagerOn;
            } else {
                p.sprite = sprPagerOff;
            }
            cnt++;
        }

        if(dictBannerData.Count <= 1) {
            btnBannerNext.gameObject.SetActive (false);
            btnBannerPrev.gameObject.SetActive (false);
        }
    }


    /// <summary>
    /// Advances with the same wrap-around as OnClickBannerNext, but only refreshes the banner image
    /// and pager. It does not reload the item list and does not reset bannerTimer.
    /// </summary>
    public void ReloadNextBannerTimer() {
        var keyList = ShopView.ResponseBaseInfo.DeserializeBanners ().Keys.ToList ();
        bannerIndex++;
        if (bannerIndex >= keyList.Count) {
            bannerIndex = 0;
        }
        ReloadBannerStat (bannerIndex);
    }

    /// <summary>
    /// Only selBtn is stored, as ShopView.shpstat.
    /// </summary>
    public void ActionSelBtn(int selBtn, int selItemID) {
        ShopView.shpstat = selBtn;
    }

    public GameObject GetPrefabPopupItemBuyConf(){
        return popupItemBuyConfPrefab;
    }
    public GameObject GetPrefabPopupItemBuyDone(){
        return popupItemBuyDonePrefab;
    }
    /// <summary>
    /// Valid only after a row of the current list has been clicked. rowIndex is not reset on
    /// reload, and a null itemDataList has no rows to index.
    /// </summary>
    public SHPItem GetSelectedItem(){
        return itemDataList [GetSelectedDataIndex];
    }

    public void ExitAnimation() {
        anim.Play("PopupRearrange@SlideOut");
    }

    /// <summary>
    /// The Animator is fetched again here, so this works even if it is called before Awake has run.
    /// </summary>
    public void PlayEnterAnim() {
        anim = GetComponent<Animator> ();
        anim.Play ("PopupRearrange@SlideIn");
    }

    /// <summary>
    /// After the delay, the row moves from where it is now to targetPos with EaseInOut over
    /// limitTime, and the time fraction is capped at 1. The coroutine stops early if the row has
    /// been destroyed, for example by a reload mid-slide, and it snaps to the exact target at the
    /// end.
    /// </summary>
    private IEnumerator AsyncSlideIn(GameObject go, Vector2 targetPos, float limitTime, float delayTime) {
        yield return new WaitForSeconds (delayTime);
        if (go == null) {
            yield break;
        }
        RectTransform rectTrans = go.GetComponent<RectTransform> ();
        Vector2 startPos = rectTrans.anchoredPosition;
        // 指定秒間ループ
        float timer = 0.0f;
        while (timer < limitTime) {
            timer += Time.deltaTime;
            float normalizedTime = timer / limitTime;
            if (rectTrans == null) {
                yield break;
            }

            if (normalizedTime > 1f) {
                normalizedTime = 1f;
            }
            rectTrans.anchoredPosition = Vector2.Lerp (startPos, targetPos, CommonDef.EaseInOut (normalizedTime));
            yield return null;
        }
        if (rectTrans == null) {
            yield break;
        }
        rectTrans.anchoredPosition = targetPos;
    }

    private IEnumerator WaitForBarTop() {
        yield return new WaitForEndOfFrame ();
        // A value of 1 scrolls the list to its top.
        scrItems.verticalNormalizedPosition = 1;
    }
}
