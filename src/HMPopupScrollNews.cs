/*
 * Shows a scrolling list of news rows built from a list of NewsRowData and loads each row's banner
 * sprite from asset bundles. It also switches to a detail panel that opens the news page in a
 * native web view. Show stores the list, builds one row per item and then starts the banner load;
 * rowList and refNewsInfo share the same order, so an index into one is used as an index into the
 * other. Row buttons call back into OnClickDetail and OnClickGoto, and opening an unread item
 * sends a HiddenNews request with its nid. Closing plays an animation whose end event passes the
 * chosen NewsLink value, as an int, to the popup callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;
using static Quarotor.Common.Resource.ABDef;
using Quarotor.Common.Network;
using static Quarotor.Common.Network.WWWDef;
using UnityEngine;
using UnityEngine.UI;

public class HMPopupScrollNews : BasePopup
{

  //アセットバンドルのパス
  private const string BaseEventDir = "/Images/Event/";

  //画像名
  private static readonly string[] PFSuffix = {
    "web",
    "rktn",
    "ym",
    "ios",
    "niji",
    "mixi",
    "gstn",
    "gcity",
    "hang",
    "qap",
    "google"
  };

  HomeView homeView = null;
  /// <summary>
  /// Looked up by the object name "HomeView" on first use and cached after that.
  /// </summary>
  public HomeView HomeView { get { return ( homeView ?? ( homeView = GameObject.Find( "HomeView" ).GetComponent<HomeView>() ) ); } }
  //プラットフォーム情報
  private static string GetPFSuffix( MarketType type ) { return PFSuffix[(int)type]; }

  //--------
  //コンテンツ情報
  //--------
  //列管理
  private List<HMPopupScrollNewsRow> rowList;

  //--------
  //UIパーツ
  //--------
  //スクロラー
  [SerializeField]
  private ScrollRect scrollRect = null;

  //表示する行はこれに基づいてバリエーション生成
  [SerializeField]
  private HMPopupScrollNewsRow baseRow = null;

  //閉じる関連
  [SerializeField]
  private UGUIMenuButton btnClose = null;
  [SerializeField]
  private UGUIMenuButton btnCloseDetail = null;

  //リストパネル・詳細パネル
  [SerializeField]
  private GameObject scrollList = null;
  [SerializeField]
  private GameObject scrollDetail = null;

  //詳細表示
  [SerializeField]
  private HMPopupScrollNewsDetailView detailView = null;

  //アニメータ
  private Animator anim;

  //--------
  //通信周り
  //--------
  private class JsonRequestNews
  {
    /// <summary>
    /// News id sent to the HiddenNews API to report that the item has been read.
    /// </summary>
    public int nid;
  }

  public class JsonResponseData
  {
    public HMPopupScrollNews.NewsRowData[] data;
    /// <summary>
    /// With isDummy false, data stays null until JSON fills it; with true, it holds five sample
    /// rows.
    /// </summary>
    public JsonResponseData( bool isDummy )
    {
      if ( isDummy )
      {
        data = new NewsRowData[5];
        for ( int i = 0; i < 5; ++i )
        {
          data[i] = new HMPopupScrollNews.NewsRowData();
          data[i].nid = i;
          data[i].wnid = 0;
          data[i].title = "○○のお知らせ";
          // Gives 2, 1, 0, -1, -2, so only the first two sample rows count as unread (0 < nflg).
          data[i].nflg = (2 - i);
          // The three image names cycle by i % 3, so rows 0 and 3 share a banner.
          if ( ( i % 3 ) == 0 ) data[i].img = "ev_170201";
          if ( ( i % 3 ) == 1 ) data[i].img = "gc_170208";
          if ( ( i % 3 ) == 2 ) data[i].img = "sh_170201";
          // The day's last digit is 9 - i, so each later sample row is one day earlier.
          data[i].now = "2017-01-1" + ( 9 - i ) + " 20:00:00";
          data[i].start = "2017-01-1" + ( 9 - i ) + " 11:59:00";
          data[i].end = "2017-01-2" + ( 9 - i ) + " 23:59:00";
        }
      }
    }
  }
  public class NewsRowData
  {
    public int nid;
    public string title;
    /// <summary>
    /// Above zero means unread: it shows the row's new badge and makes opening the detail send a
    /// read request.
    /// </summary>
    public int nflg;
    public string now;
    public string start;
    public string end;
    public int wnid;   // wキー用アクション呼出しID
    public string img;  // サムネイル用画像
    /// <summary>
    /// Cast to NewsLink; only 8 and 9 show the row's goto button.
    /// </summary>
    public int link;   // r用ローカル遷移先
  }

  //
  // ---
  // public
  // ---
  //

  protected override void Awake()
  {
    base.Awake();
    // Required by PlayCloseAnimation; the popup needs an Animator on the same object.
    anim = this.GetComponent<Animator>();
    btnClose.onClick = OnClose;
    btnCloseDetail.onClick = OnCloseDetail;
  }

  public void Show( List<NewsRowData> newsInfo, PopupActCallBack callback )
  {
    // Must be stored before the banner coroutine starts, because AsyncLoadNewsBanners builds its
    // bundle list from it.
    refNewsInfo = newsInfo;

    // 受け取った情報で行を作る
    CreateRows( newsInfo );

    // アセットバンドルからバナー用画像を読み込む
    StartCoroutine( AsyncLoadNewsBanners() );
    Show( callback );
  }

  //
  // ---
  // web views
  // ---
  //

  // リスト表示に戻る
  private void SwitchListView()
  {
    // The web view object hangs off this popup, not scrollDetail, so deactivating the detail panel
    // alone would not remove it.
    WVHide();
    scrollDetail.SetActive( false );
    scrollList.SetActive( true );
  }

  // ドキュメント情報をwebviewに表示
  private void SwitchDetailView( NewsRowData data )
  {
    if ( data == null ) { return; }

    detailView.SetTitle( data.title );

    // URL
    string pf = GetPFSuffix( MarketType.GooglePlay );
    // GetPFSuffix indexes PFSuffix by the int value of MarketType, so this always takes the entry
    // at GooglePlay's position; wnid picks the page.
    string url = "https://news.example/info/game/infodetail.php?pf=" + pf + "&i=" + data.wnid;
    WVShow( url );

    // 未読お知らせは読み込んだので通信する
    if ( 0 < data.nflg )
    {
      StartCoroutine( AsyncCheckNewsRequest( data.nid ) );
    }

    scrollDetail.SetActive( true );
    scrollList.SetActive( false );
  }

  //
  // ---
  // リスト表示を作る
  // ---
  //

  private List<NewsRowData> refNewsInfo = null;

  public void CreateRows( List<NewsRowData> info )
  {
    // Row size and x position are read from the template before it is destroyed; new rows come
    // from a prefab, not from baseRow.
    RectTransform recttf_self = baseRow.GetComponent<RectTransform>();
    Vector2 selfsize = recttf_self.sizeDelta;
    Vector2 selfpos = recttf_self.anchoredPosition;
    // A template height of 100 gives a row pitch of 105.
    float rowheight = recttf_self.sizeDelta.y + 5; //y5px余裕を追加
    Destroy( baseRow.gameObject );

    //リスト作る。
    Vector2 addsize = scrollRect.content.sizeDelta;
    // The content height covers every row; 4 rows at a pitch of 105 give 420.
    addsize.y = info.Count * rowheight;
    scrollRect.content.sizeDelta = addsize;

    rowList = new List<HMPopupScrollNewsRow>();
    int idx = 0;
    foreach ( var newsitem in info )
    {
      HMPopupScrollNewsRow newRow = Instantiate<HMPopupScrollNewsRow>( Resources.Load<HMPopupScrollNewsRow>( "Prefabs/HomeView/Popup/EventPopup/PopupScrollNewsRow" ) );
      newRow.transform.SetParent( scrollRect.content.transform );
      newRow.transform.localPosition = Vector3.zero;
      newRow.transform.localScale = Vector3.one;
      // Stacks rows downward: with height 100, row 0 sits at y -50 and row 2 at -50 - 2*105 =
      // -260.
      newRow.GetComponent<RectTransform>().anchoredPosition = new Vector2( selfpos.x, -( selfsize.y / 2 ) - idx * rowheight );

      newRow.Init( this, newsitem );

      rowList.Add( newRow );

      ++idx;
    }

    // The scroll reset waits a frame so it runs after the new content size has been laid out.
    StartCoroutine( AsyncElementsReflect() );
  }

  //1フレーム後に中身を初期化。
  private IEnumerator AsyncElementsReflect()
  {
    // Waits until the end of the frame so the resized content is in place before the scroll
    // position is forced.
    yield return new WaitForEndOfFrame();

    // Together with the zeroed content y below, this puts the list back at its top.
    scrollRect.verticalNormalizedPosition = 1.0f;

    Vector2 contentTopPos = scrollRect.content.anchoredPosition;
    contentTopPos.y = 0;
    scrollRect.content.anchoredPosition = contentTopPos;

  }

  //
  // ---
  // アセットバンドルからサムネイル用画像を読み込む
  // ---
  //
  private IEnumerator AsyncLoadNewsBanners()
  {
    float timeoutCounter = 0f;
    List<string> bundles = new List<string>();
    // One bundle per row, in row order, so bundles[idx] later maps to rowList[idx].
    foreach ( NewsRowData data in refNewsInfo )
    {
      string assetName = data.img;
      string bundleName = BaseEventDir + assetName;
      bundles.Add( bundleName );
    }

    // The close button is disabled while loading so the popup isn't closed mid-load.
    loadPanel.ShowUp( 0f );
    btnClose.IsEnable = false;
    bundleManager.LoadAssetBundles( bundles.ToArray(), true );
    do
    {
      timeoutCounter += Time.deltaTime;
      // Summed frame time gives up after 60 seconds; the rows then keep no banner, and the loader
      // list is still released.
      if ( timeoutCounter >= 60.0f )
      {
        timeoutCounter = 0f;
        loadPanel.Hide();
        btnClose.IsEnable = true;
        bundleManager.ReleaseLoaderList();
        yield break;
      }
      yield return null;
    } while ( bundleManager.UpdateLoadState() != LoadState.Success );

    int idx = 0;
    foreach ( string bundleName in bundles )
    {
      // Takes the first Sprite in each bundle; rows that share an image name get the same sprite.
      rowList[idx].SetSprite( bundleManager.LoaderList[bundleName].GetBundleAssets<Sprite>()[0] );
      ++idx;
    }

    bundleManager.ReleaseLoaderList();
    btnClose.IsEnable = true;
    timeoutCounter = 0f;
    loadPanel.Hide();
  }

  //
  // ---
  // button actions
  // ---
  //

  //ポップアップを閉じる操作
  public void OnClose( ClickableObj clickObj )
  {
    // キャスト
    UGUIMenuButton btnAct = clickObj as UGUIMenuButton;

    // （閉じる）
    if ( btnAct == btnClose )
    {
      PlayCloseAnimation();  //animatorから戻り値返してBattalionDissolveAnimationEnd
      WVHide();
    }
  }

  //ニュース詳細を閉じる
  public void OnCloseDetail( ClickableObj clickObj )
  {
    // キャスト
    UGUIMenuButton btnAct = clickObj as UGUIMenuButton;

    // （閉じる）
    if ( btnAct == btnCloseDetail )
    {
      SwitchListView();
      // Clears IsUsed on the button so a later press is handled again.
      btnCloseDetail.IsUsed = false;
    }
  }

  //ニュース詳細表示ボタン
  public void OnClickDetail( ClickableObj clickable )
  {
    // キャスト
    UGUIMenuButton pressed = clickable as UGUIMenuButton;

    // 出ているボタンを捜索する
    int idx = 0;
    // The loop goes on past a match; each row whose detail button equals the pressed one opens its
    // data.
    foreach ( HMPopupScrollNewsRow row in rowList )
    {
      // 押されたボタン
      if ( pressed == row.ButtonDetail )
      {
        NewsRowData data = refNewsInfo[idx];
        SwitchDetailView( data );
      }
      ++idx;
    }

  }

  /// <summary>
  /// Stays None (0) unless a goto button was pressed, so a plain close passes 0 to the callback.
  /// </summary>
  private NewsLink selectedAction;
  //ニュースが持つリンク飛先選択肢
  public enum NewsLink : int
  {
    None = 0,
    LimitedProduction = 8,
    ToShop = 9,
  }

  //詳細への移動ボタン
  public void OnClickGoto( ClickableObj clickable )
  {
    // キャスト
    UGUIMenuButton pressed = clickable as UGUIMenuButton;

    // 出ているボタンを捜索する
    int idx = 0;
    foreach ( HMPopupScrollNewsRow row in rowList )
    {
      // 押されたボタン
      if ( pressed == row.ButtonGoto )
      {
        NewsRowData data = refNewsInfo[idx];

        // リンク値によって司令部への指令が違う
        selectedAction = (NewsLink)data.link;
        // The callback fires only when the animation's end event calls
        // BattalionDissolveAnimationEnd, not here.
        PlayCloseAnimation();
      }
      ++idx;
    }
  }

  void PlayCloseAnimation()
  {
    anim.Play( "BattalionDissolvePopupOut" );
  }

  public void BattalionDissolveAnimationEnd()
  {
    if ( this.PopUpActCallBack != null )
    {
      // Sends the enum's int value, for example 9 for ToShop.
      this.PopUpActCallBack( (int)this.selectedAction );
    }
  }


  //
  // ---
  // webview
  // ---
  //

  //表示
  public void WVShow( string url )
  {
    // WVHide and WVAdjustSize find the view by this exact child name.
    GameObject webViewObjectObj = new GameObject( "WebViewObject" );
    webViewObjectObj.AddComponent<WebViewObject>();
    WebViewObject webViewObject = webViewObjectObj.GetComponent<WebViewObject>();

    webViewObject.transform.SetParent( transform );
    webViewObject.transform.localScale = Vector3.one;
    webViewObject.transform.localPosition = Vector3.zero;

    webViewObject.Init(
      null,
      false,
      string.Empty,
      null,
      null,
      false
    );

    // Must come after SetParent, because WVAdjustSize looks the object up as a child of this
    // transform.
    WVAdjustSize();
    webViewObject.SetVisibility( true );
    webViewObject.LoadURL( url );

  }

  //リソース破棄
  public void WVHide()
  {
    // Returns quietly when no web view is open, so calling it on close is harmless.
    Transform tfrm = transform.Find( "WebViewObject" );
    if ( tfrm == null ) return;

    WebViewObject webViewObject = tfrm.GetComponent<WebViewObject>();
    webViewObject.SetVisibility( false );
    GameObject webViewObjectObj = webViewObject.gameObject;
    UnityEngine.Object.Destroy( webViewObjectObj );
  }

  //webviewを帯の中央に置く
  private void WVAdjustSize()
  {
    float rate = 1.0f;
    // Half the gap between the screen edge and the main camera's pixel rect, used as extra margin
    // on each side.
    float rmx = ( Screen.width - Camera.main.pixelRect.xMax ) / 2.0f;
    float rmy = ( Screen.height - Camera.main.pixelRect.yMax ) / 2.0f;

    // Scales against the default screen size, using the side that limits the fit, and adds half
    // of any letterbox gap around the camera rect.
    float bansize = Screen.height * CommonDef.DefaultScreenWidth / CommonDef.DefaultScreenHeight;
    // bansize is the width the screen would have at the default aspect; a narrower screen (bansize
    // > width) scales by width, and a wider one by height.
    if ( bansize > Screen.width )
    {
      rate = Screen.width / CommonDef.DefaultScreenWidth;
    }
    else
    {
      rate = Screen.height / CommonDef.DefaultScreenHeight;
    }

    //何故だか中央の黒帯と重なる時がある。round遷移中にwebview表示した時に問題有
    Transform tfrm = transform.Find( "WebViewObject" );
    if ( tfrm == null ) return;

    WebViewObject webViewObject = tfrm.GetComponent<WebViewObject>();
    // Margins in the order left, top, right, bottom: 205 on each side, 160 on top and 30 on the
    // bottom in default-screen units, plus the camera gap, scaled by rate and truncated to int.
    webViewObject.SetMargins( (int)( rate * (   205 + rmx ) ), (int)( rate * (   160 + rmy ) ), (int)( rate * (   205 + rmx ) ), (int)( rate * (   30 + rmy ) ) );

  }

  //
  // ---
  // 未読報告フラグ通信
  // ---
  //
  private IEnumerator AsyncCheckNewsRequest( int nid )
  {
    loadPanel.ShowUp( 0f );
    // Input stays locked until the read report finishes.
    LockClick();

    JsonRequestNews param = new JsonRequestNews();
    param.nid = nid;
    netManager.PostRequest<JsonRequestNews>( APIType.HiddenNews, param );

    // Only the connection state is awaited; the result of the request is not checked.
    while ( netManager.WWWState == WWWState.Connecting )
    {
      yield return null;
    }

    UnlockClick();
    loadPanel.Hide();
  }
}
