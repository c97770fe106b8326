/*
 * Detail panel of the news popup; setting the header text is its only behaviour, and the Unity
 * null check skips an unassigned txtHeader.
 */
using Quarotor.Common;
using Quarotor.Common.Network;
using static Quarotor.Common.Network.WWWDef;
using Quarotor.Common.Resource;
using UnityEngine;
using UnityEngine.UI;

public class HMPopupScrollNewsDetailView : BasePopup
{ //ニュース詳細表示ビュー

  //webviewはネイティブ直張りなので親パネルの座標を気にしない！（ここでコールバック紐づけない）
  [SerializeField]
  private Text txtHeader = null;
  [SerializeField]
  private Text txtInfo = null;

  protected override void Awake()
  {
    base.Awake();
  }

  public void SetTitle( string title )
  {
    if ( txtHeader )
    {
      txtHeader.text = title;
    }
  }
}
