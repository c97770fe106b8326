/*
 * Shows the rewards returned by a claim request and lets the player close the popup once the
 * server has answered. DoGetSelectedReward or DoGetAllRewards first runs Init, which clears the
 * rows, locks the screen and hides the close button, and then posts the request. Update then polls
 * the shared WWWManager every frame. Once the manager stops connecting, Update dispatches on its
 * Result, either to the handler chosen by the api field or to the error path. A successful
 * response fills the rows, resets the HomeView reward buttons and unlocks the close button.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common;
using Quarotor.Common.Network;
using static Quarotor.Common.Network.WWWDef;

//報酬を受け取り完了〜確認ポップアップ
public class HMPopupRewardDone : MonoBehaviour
{

	/// <summary>
	/// Read only when a single reward is claimed, where RewardsCount - 1 goes to
	/// HomeView.ResetRewardBtnState; for example, 3 passes 2, so set it before calling
	/// DoGetSelectedReward.
	/// </summary>
	public int RewardsCount = 0;                    //開封するアイテム個数

	[SerializeField]
	private List<HMRewardDataRow> rowList = null;   //報酬行リスト

	[SerializeField]
	private HMPopupCloseBtn btnClose = null;		//閉じるボタン
  
	private WWWManager netManager;					//API通信管理	
	/// <summary>
	/// Chooses which response handler OnAcceptWWW runs, so it must be set before the request is
	/// posted.
	/// </summary>
	private APIType api;							//行っているAPI

	/// <summary>
	/// Makes each response be handled only once: the handlers set it to true, and posting a new
	/// request resets it to false.
	/// </summary>
	private bool isLoadFinished = false;            //通信が終了したか
	/// <summary>
	/// Stays set on the error path, but OnAcceptWWWError already sets the close state itself.
	/// </summary>
	private bool isLockScreen = false;				//画面ロック

	private HomeView main;							//HomeView参照
	/// <summary>
	/// Looked up by the object name "HomeView" on first use and cached after that.
	/// </summary>
	public HomeView Main { get { return (main ?? (main = GameObject.Find("HomeView").GetComponent<HomeView>())); } }

	void Awake()
	{
		netManager = SingletonMonoBehaviour<WWWManager>.Instance;
  }

	void Start()
	{
		UAEventSender.SendViewCallEvent(GetType().FullName);
	}

	void Update()
	{

		// While a request is in flight the frame does nothing else, not even check the close
		// button.
		WWWState nowState = netManager.WWWState;
		if (nowState == WWWState.Connecting)
			return;

		// Result is read only until a handler marks the load finished, so a stale Success is not
		// handled twice.
		if (!isLoadFinished)
		{
			//通信エラー
			if (netManager.Result == Result.GenericError)
			{
				OnAcceptWWWError();
			}

			//サーバーエラー
			if (netManager.Result == Result.SurverError)
			{
				OnAcceptWWWError();
			}

			//通信成功(原因不明の通信エラーもあり)
			if (netManager.Result == Result.Success)
			{
				OnAcceptWWW();
			}
		}

		//画面ロック中
		if (isLockScreen)
			return;
		
		// Reached only after a successful response has unlocked the screen.
		if (btnClose.ClickAction())
		{
			Main.hmstat = HomeView.HOME_POPUP_BTN_CLOSE;
		}

	}

	//初期化
	void Init()
	{
		foreach (var row in rowList)
		{
			row.Clear();
		}
		netManager = SingletonMonoBehaviour<WWWManager>.Instance;
		isLockScreen = true;
		// Hidden until a response arrives, so the popup can't be closed halfway through a request.
		btnClose.gameObject.SetActive(false);
	}

	//【報酬を受け取る】ボタンを押した時の通信開始
	public void DoGetSelectedReward(HMRewardData data)
	{
		Init();
		// Init runs first so the rows are cleared and the lock is in place before Update can see
		// the new result.
		SendWWWRewardGet(data);
	}
	public void DoGetAllRewards()
	{
		Init();
		SendWWWRewardGetAll();
	}

	//報酬受取 指定報酬
	private void SendWWWRewardGet(HMRewardData data)
	{
		api = APIType.RewardGet;
		HMRewardGetRequest param = new HMRewardGetRequest();
		param.present_id = data.id;

		if (netManager == null)
			netManager = SingletonMonoBehaviour<WWWManager>.Instance;

		netManager.PostRequest<HMRewardGetRequest>(api, param);
		// Reset after posting so the next non-connecting frame handles this response.
		isLoadFinished = false;
	}

	//報酬受取 全部
	private void SendWWWRewardGetAll()
	{
		api = APIType.RewardGetAll;
		
		if (netManager == null)
			netManager = SingletonMonoBehaviour<WWWManager>.Instance;
		
		netManager.PostRequest(api);
		isLoadFinished = false;
	}

	//通信成功
	private void OnAcceptWWW()
	{
		switch (api)
		{
			case APIType.RewardGet:
				OnAcceptRewardsGet();
				break;
			case APIType.RewardGetAll:
				OnAcceptRewardsGetAll();
				break;
			default:
				break;
		}

		// Runs after either handler, whichever API answered.
		btnClose.gameObject.SetActive(true);
		isLockScreen = false;
	}

	//報酬受取通信成功 取得報酬１個
	private void OnAcceptRewardsGet()
	{
		string json = netManager.GetReponsJSON();
		HMRewardResponseRoot data = JsonUtil.Deserialize<HMRewardResponseRoot>(json);
		// Only the first reward is shown, even if the response holds more.
		if (data.rewards != null && data.rewards.Length > 0)
		{
			rowList[0].SetValue(data.rewards[0]);
		}
		Main.ResetRewardBtnState(RewardsCount - 1);

		isLoadFinished = true;
	}

	//報酬受取通信成功 取得報酬全部
	private void OnAcceptRewardsGetAll()
	{
		string json = netManager.GetReponsJSON();
		HMRewardResponseRoot data = JsonUtil.Deserialize<HMRewardResponseRoot>(json);
		int i = 0;
		foreach (var row in rowList)
		{
			// i tracks the row index; with 5 rows and 3 rewards, rows 0–2 are filled and rows 3–4
			// stay cleared, and any rewards beyond the row count are not shown.
			if (data.rewards != null && i < data.rewards.Length)
			{
				row.SetValue(data.rewards[i]);
			}
			i++;
		}
		Main.ResetRewardBtnState(0);

		isLoadFinished = true;
	}

	//通信失敗
	private void OnAcceptWWWError()
	{
		// Both error kinds close the popup through the HomeView state and skip the reward display.
		Main.hmstat = HomeView.HOME_POPUP_BTN_CLOSE;
		btnClose.gameObject.SetActive(true);
		isLoadFinished = true;
	}

}
