/*
 * Declares an empty component with no fields or methods of its own.
 */
using Quarotor.Common;
using Quarotor.Common.Network;
using static Quarotor.Common.Network.WWWDef;
using Quarotor.Common.Resource;
using UnityEngine;
using UnityEngine.UI;

public class HMPopupScrollNewsListView : MonoBehaviour
{ //ニュース一覧リスト管理

}
