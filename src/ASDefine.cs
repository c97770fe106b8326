using UnityEngine;

using Quarotor.Foundation;
using Quarotor.Unity3D;
using Quarotor.GUIDesign;
using Quarotor.Common.GUI;

/// <summary>
/// 定数・列挙型定義
/// </summary>
public class ASDefine : MonoBehaviour
{
	#region state	
	/// <summary> AreaSelectManager.state:初期 </summary>
	public const int ASGM_INIT = 0;

	/// <summary> AreaSelectView:state:エラー </summary>
	public const int ASGS_ERROR = -1;//エラー
	/// <summary> AreaSelectView.state:初期 </summary>
	public const int ASGS_INIT = 0;
	/// <summary> AreaSelectView.state:SUSの確認 </summary>
	public const int ASGS_DOWNLOAD = 1;//SUSの確認
	/// <summary> AreaSelectView.state:認証中 </summary>
	public const int ASGS_AUTH = 2;//認証中
	/// <summary> AreaSelectView.state:情報取得中 </summary>
	public const int ASGS_LOAD = 3;//情報取得中
	/// <summary> AreaSelectView.state:情報取得後処理 </summary>
	public const int ASGS_LOADCHECK = 4;//情報取得後処理

	/// <summary> AreaSelectManager.state:進行地図 </summary>
	public const int ASGM_JURISDICTION_SEL = 1;
	/// <summary> AreaSelectView.state:情報取得中 </summary>
	public const int ASGS_JRS_LOAD = 10;//情報取得中
	/// <summary> AreaSelectView.state:初期化に非同期処理あり </summary>
	public const int ASGS_JRS_INIT = 11;//初期化に非同期処理あり
	/// <summary> AreaSelectView.state:チュートリアル初期化 </summary>
	public const int ASGS_JRS_TUTORIAL_INIT = 12; // チュートリアル初期化
	/// <summary> AreaSelectView.state:メニュー選択(地域) </summary>
	public const int ASGS_JRS_SEL = 13;//メニュー選択(地域)
	
	/// <summary> AreaSelectManager.state:都道府県情報選択 </summary>
	public const int ASGM_PREFECTURES_SEL = 2;
	/// <summary> AreaSelectView.state:初期化に非同期処理あり </summary>
	public const int ASGS_PRF_INIT = 20;//初期化に非同期処理あり
	/// <summary> AreaSelectView.state:ズーム演出処理中 </summary>
	public const int ASGS_PRF_EFF_ZOOM = 21;//ズーム演出処理中
	/// <summary> AreaSelectView.state:メニュー選択(都道府県) </summary>
	public const int ASGS_PRF_SEL = 22;//メニュー選択(都道府県)

	/// <summary> AreaSelectManager.state:HEX情報選択 </summary>
	public const int ASGM_HEXAREA_SEL = 3;
	/// <summary> AreaSelectView.state:情報取得中 </summary>
	public const int ASGS_HEX_LOAD = 30;//情報取得中
	/// <summary> AreaSelectView.state:初期化に非同期処理あり </summary>
	public const int ASGS_HEX_INIT = 31;//初期化に非同期処理あり
	/// <summary> AreaSelectView.state:イベント情報取得中 </summary>
	public const int ASGS_HEX_EVENT_LOAD = 32; // イベント情報取得中
	/// <summary> AreaSelectView.state:メニュー選択(HEX) </summary>
	public const int ASGS_HEX_SEL = 33;//メニュー選択(HEX)
	/// <summary> AreaSelectView.state:チュートリアル初期化 </summary>
	public const int ASGS_HEX_TUTORIAL_INIT = 34; // チュートリアル初期化
	/// <summary> AreaSelectView.state:チュートリアル  </summary>
	public const int ASGS_HEX_TUTORIAL = 35; // チュートリアル

	/// <summary> AreaSelectManager.state:派遣出撃選択 </summary>
	public const int ASGM_EXPEDITION = 4;

	/// <summary> AreaSelectView.state:派遣出撃 完了演出(ASExpedition画面) </summary>
	public const int ASGS_EXPD_DONE_EFF = 40;
	/// <summary> AreaSelectView.state:取得中 </summary>
	public const int ASGS_EXPD_LOAD = 41;
	/// <summary> AreaSelectView.state:初期化に非同期処理あり </summary>
	public const int ASGS_EXPD_INIT = 42; // 初期化に非同期処理あり
	/// <summary> AreaSelectView.state:選択待機 </summary>
	public const int ASGS_EXPD_SEL = 43;

	/// <summary> AreaSelectManager.state:部隊選択へ遷移 </summary>
	public const int ASGM_CHANGE_SCENE_SALLY_UNIT_SEL = 5;
	/// <summary> AreaSelectManager.state:ホーム画面へ遷移 </summary>
	public const int ASGM_CHANGE_SCENE_HOME = 6;

	/// <summary> AreaSelectManager.status:リソースロード状態str確認機能:初期化 </summary>
	public const int ASGM_BK_INIT = 0;
	/// <summary> AreaSelectManager.status:リソースロード状態str確認機能:申請 </summary>
	public const int ASGM_BK_REQUEST = 1;
	/// <summary> AreaSelectManager.status:リソースロード状態str確認機能:json取得 </summary>
	public const int ASGM_BK_GET_JSON = 2;
	/// <summary> AreaSelectManager.status:リソースロード状態str確認機能:配達情報セット </summary>
	public const int ASGM_BK_SET_INFO = 3;
	#endregion

	/// <summary>
	/// non is 0 and ev is 1.
	/// </summary>
	public enum EventArea
	{
		non = 0,
		ev
	};
}
