/*
 * Runs a furniture rearranging screen against the server and mirrors the result in the room. Start
 * finds the room's HomeFurnituresSetting and requests the list. Update then polls the request
 * through UpdateConnect, waits for any room preload, and otherwise only watches the back button.
 * SelectFurniture sends a buy or a place request. Each successful reply replaces listData whole
 * and copies its placed furniture into the player data. The first reply opens the buy list, later
 * ones refresh it, and a successful place starts a preload of that piece in the room.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// 模様替えメインクラス
/// 家具一覧(RearrangeListInfo)を受け取り、FurnitureListDisp で購入(RearrangeBuying)と配置変更
/// (RearrangeExecute)を行う. 配置はホームから引き継いだ HomeFurnituresSetting に反映する.
/// </summary>
public class RearrangeRoomView : BaseView
{
	#region field
	/// <summary> 購入一覧ボタン </summary>
	[SerializeField]
	private FurnitureBuyBtn buyBtn;
	/// <summary> 変更一覧ボタン </summary>
	[SerializeField]
	private FurnitureChangeBtn changeBtn;
	/// <summary> ホームへ戻るボタン </summary>
	[SerializeField]
	private UGUIMenuButton backBtn;
	/// <summary> メッセージ </summary>
	[SerializeField]
	private Text lblMessage;

	private FurnitureListDisp listDisp;
	/// <summary>
	/// Starts empty so SelectFurniture and IsPlaced have something to read before the first reply.
	/// </summary>
	private ResRearrangeList listData = new ResRearrangeList();
	/// <summary>
	/// Null if the scene has none; UpdateConnect then skips the room preload.
	/// </summary>
	private HomeFurnituresSetting furnituresSetting;
	private bool isConnecting;
	private bool isPreloading;
	/// <summary>
	/// False until the first successful reply, which opens the buy list.
	/// </summary>
	private bool isListed;
	/// <summary>
	/// Kept so the reply can put this piece in the room; cleared after every reply, failed or not.
	/// </summary>
	private FurnitureData placing;
	#endregion

	#region property
	/// <summary> 家具一覧のデータ </summary>
	public ResRearrangeList ListData
	{
		get { return listData; }
	}
	#endregion

	#region unity
	protected override void Awake()
	{
		base.Awake();
		// 一覧切り替えボタンが名前で探す
		listDisp = transform.FindChild("Canvas/FurnitureListDisp").GetComponent<FurnitureListDisp>();
	}

	void Start()
	{
		UAEventSender.SendViewCallEvent(GetType().FullName);
		SingletonMonoBehaviour<MainFunction>.Instance.HideMaterialInfo();
		// ホームから引き継いだ部屋の家具
		furnituresSetting = FindObjectOfType<HomeFurnituresSetting>();
		PostRequest(WWWDef.APIType.RearrangeListInfo, null);
	}

	void Update()
	{
		// While a request is pending nothing else runs, so the back button is ignored.
		if (isConnecting)
		{
			UpdateConnect();
			return;
		}
		if (isPreloading)
		{
			isPreloading = !furnituresSetting.IsAutoUnitSetOnPreloadFinished();
			return;
		}
		if (backBtn.ClickAction())
		{
			SetIsLockClickableObj(true);
			sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.Default, 0.1f);
		}
	}
	#endregion

	#region public
	/// <summary>
	/// 一覧で家具が選ばれた: 購入一覧なら購入、変更一覧なら配置
	/// </summary>
	public void SelectFurniture(FurnitureData furniture, bool isBuy)
	{
		ReqRearrange req = new ReqRearrange();
		req.fid = furniture.fid;
		if (isBuy)
		{
			// Checked only against the coin of the last reply: price 500 with coin 300 sends
			// nothing, while equal values pass.
			if (furniture.price > listData.coin)
			{
				lblMessage.text = "コインが足りません";
				return;
			}
			PostRequest(WWWDef.APIType.RearrangeBuying, req);
		}
		else
		{
			placing = furniture;
			PostRequest(WWWDef.APIType.RearrangeExecute, req);
		}
	}

	/// <summary>
	/// 配置中の家具か
	/// </summary>
	public bool IsPlaced(FurnitureData furniture)
	{
		HomeFurnitures home = listData.furnitures;
		if (home == null)
		{
			return false;
		}
		// The order follows kind 1 to 6, so kind 2 (floor) is checked against floor_img.
		string[] placed = { home.wall_img, home.floor_img, home.desk_img, home.window_img, home.deco_img, home.chest_img };
		// Kinds outside 1 to 6 give false instead of indexing out of range.
		return furniture.kind >= 1 && furniture.kind <= placed.Length && placed[furniture.kind - 1] == furniture.img;
	}
	#endregion

	#region private
	private void PostRequest(WWWDef.APIType type, ReqRearrange param)
	{
		SetIsLockClickableObj(true);
		loadPanel.ShowUp(0f);
		isConnecting = true;
		if (param == null)
		{
			netManager.PostRequest(type);
		}
		else
		{
			netManager.PostRequest<ReqRearrange>(type, param);
		}
	}

	private void UpdateConnect()
	{
		if (netManager.WWWState != WWWDef.WWWState.Finish)
		{
			return;
		}
		isConnecting = false;
		SetIsLockClickableObj(false);
		loadPanel.Hide(0f);
		if (netManager.Result != WWWDef.Result.Success)
		{
			// The old listData stays, and the pending placement is dropped so no preload starts.
			netManager.InitParams();
			placing = null;
			return;
		}
		// どのAPIも更新後の一覧を返す
		listData = JsonUtil.Deserialize<ResRearrangeList>(netManager.GetReponsJSON());
		appData.playerPersonalData.furnitures = listData.furnitures;
		lblMessage.text = string.Empty;
		if (!isListed)
		{
			isListed = true;
			listDisp.ActionSelBtn(FurnitureListDisp.FURNITURE_LIST_BUY);
		}
		else
		{
			listDisp.Refresh();
		}
		// 配置した家具を部屋に反映
		if (placing != null && furnituresSetting != null)
		{
			furnituresSetting.StartPreload(placing.kind, placing.img);
			isPreloading = true;
		}
		placing = null;
	}

	private void SetIsLockClickableObj(bool isLock)
	{
		foreach (ClickableObj obj in FindObjectsOfType<ClickableObj>())
		{
			obj.SetLock(isLock);
		}
	}
	#endregion

	#region json
	/// <summary>
	/// 購入・配置のリクエスト
	/// </summary>
	public class ReqRearrange
	{
		public int fid;
	}

	/// <summary>
	/// 家具一覧 (RearrangeListInfo / RearrangeBuying / RearrangeExecute のレスポンス)
	/// </summary>
	public class ResRearrangeList
	{
		/// <summary> 所持コイン </summary>
		public int coin;
		/// <summary> 配置中の家具 </summary>
		public HomeFurnitures furnitures;
		public List<FurnitureData> list = new List<FurnitureData>();
	}

	/// <summary>
	/// 家具 1 件
	/// </summary>
	public class FurnitureData
	{
		public int fid;
		/// <summary> 部位 1:壁 2:床 3:机 4:窓 5:飾り 6:棚 </summary>
		public int kind;
		public string name;
		public string img;
		public int price;
		/// <summary> 所持: 1 </summary>
		public int own;
	}
	#endregion
}
