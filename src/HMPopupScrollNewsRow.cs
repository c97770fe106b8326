/*
 * Fills one news row from a NewsRowData: the start time, a new badge, a label for the remaining
 * period, and a goto button shown only for link values that have a target. Init must run first,
 * because it looks up the child components by path; the parent calls SetSprite later, once the
 * banners have loaded. Both buttons forward presses to the parent popup, which finds this row by
 * comparing button references.
 */
using System;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using static Quarotor.Common.Network.WWWDef;
using Quarotor.Common.Resource;
using UnityEngine;
using UnityEngine.UI;

public class HMPopupScrollNewsRow : BasePopup
{

  private HMPopupScrollNews root;

  // 上段
  private Text txtDate = null;   //"MM/DD HH:MM~"
  //データに存在しない、アセットバンドル切替。
  private Image imgBanner = null;   //バナー画像

  private Image imgNew = null;   //new画像（着脱）

  private UGUIMenuButton btnDetail = null;   //詳細ボタン
  public UGUIMenuButton ButtonDetail { get { return btnDetail; } }
  private UGUIMenuButton btnGoto = null;   //飛ぶボタン
  public UGUIMenuButton ButtonGoto { get { return btnGoto; } }
  private Text txtRemain = null;   //残り期間表示

  // コンポーネントの紐づけ
  void GetComponentRefs()
  {
    // Fixed child paths; if the prefab lacks one, Find returns null and GetComponent throws.
    txtDate = transform.Find( "Header/txtDate" ).GetComponent<Text>();
    imgBanner = transform.Find( "Content/imgBanner" ).GetComponent<Image>();
    imgNew = transform.Find( "Header/imgNew" ).GetComponent<Image>();
    btnDetail = transform.Find( "btnDetail" ).GetComponent<UGUIMenuButton>();
    btnGoto = transform.Find( "btnGoto" ).GetComponent<UGUIMenuButton>();
    txtRemain = transform.Find( "Content/RemainDate/label" ).GetComponent<Text>();
  }

  //行に受け取ったプロパティを割り当て
  public void Init( HMPopupScrollNews root, HMPopupScrollNews.NewsRowData data )
  {
    this.root = root;

    // With null data, root is still stored but the component references stay null and the button
    // callbacks stay unassigned.
    if ( data == null ) { return; }

    GetComponentRefs();

    // 開始時のdateを
    DateTime toTime = DateTime.Parse( data.start );
    txtDate.text = toTime.ToString( "M/d H:mm" );

    // Shows the badge only for a positive nflg.
    imgNew.enabled = ( 0 < data.nflg );

    // Re-enabled before GetRemainDateStr, which may hide it again.
    txtRemain.transform.parent.gameObject.SetActive( true );
    txtRemain.text = GetRemainDateStr( data.now, data.end );

    btnGoto.Text = "移動";
    switch ( (HMPopupScrollNews.NewsLink)data.link )
    {
      case HMPopupScrollNews.NewsLink.None: btnGoto.gameObject.SetActive( false ); break;   // links to none
      case HMPopupScrollNews.NewsLink.LimitedProduction:
      case HMPopupScrollNews.NewsLink.ToShop: btnGoto.gameObject.SetActive( true ); break;   // 基地ショップ
      // Link values with no case here hide the button, the same as None.
      default: btnGoto.gameObject.SetActive( false ); break;
    }

    // One handler serves both buttons and tells them apart by reference.
    btnDetail.onClick = OnClick;
    btnGoto.onClick = OnClick;
  }

  //
  // ---
  // 終了日までの残日数
  // ---
  //
  private string GetRemainDateStr( string strNowDate, string strEndDate )
  {
    string dateStr = string.Empty;
    try
    {
      // 日付差を計算
      DateTime toNow = DateTime.Parse( strNowDate );
      DateTime toEnd = DateTime.Parse( strEndDate );
      TimeSpan dateRemain = toEnd - toNow;
      // If end is one hour after now, the label reads the end time followed by "まで"; if end is at
      // or before now, the string stays empty and the label is hidden.
      if ( dateRemain.TotalSeconds > 0 )
      {
        dateStr = toEnd.ToString( "M/d H:mm" ) + " まで";
      }
      else
      {
        // まで日付が全然残ってねーよ...
        txtRemain.transform.parent.gameObject.SetActive( false );
      }
    }
    catch ( Exception ex )
    {
      // On a parse failure the string stays empty but the label stays visible, since it was
      // enabled in Init.
      DebugEx.Log( "[お知らせ時刻計算失敗] 現在: " + strNowDate + ", 終了: " + strEndDate );
      DebugEx.Log( ex.Message );
    }
    return dateStr;
  }

  //行が含むボタン処理
  public void OnClick( ClickableObj clickable )
  {
    // キャスト
    UGUIMenuButton pressed = clickable as UGUIMenuButton;

    // 詳細ボタンを押した
    if ( pressed == btnDetail )
    {
      root.OnClickDetail( pressed );
      pressed.IsUsed = false;
    }

    // 移動ボタン
    if ( pressed == btnGoto )
    {
      root.OnClickGoto( pressed );
      pressed.IsUsed = false;
    }

  }

  public void SetSprite( Sprite spr )
  {
    imgBanner.sprite = spr;
  }
}
