/*
 * Modal that lists the player's items in a three-column grid of buttons. The list is fetched from
 * the server when the modal starts and fetched again after an item popup reports a change. Start
 * runs WaitForInitConenct, which goes through WaitForRequest: it posts the request, waits for the
 * network manager, then either closes on error or runs SuccessProcess before the fade-in plays.
 * SuccessProcess parses the response, loads icon bundles not yet cached, grows the button pool and
 * refreshes it. Icon sprites are cached by item key in dictItemIcons across reloads, and OnDestroy
 * unloads their textures.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using System.Collections;
using System.Collections.Generic;

public class BattleItemListModal : BaseModal 
{
	[SerializeField] private UGUIMenuButton btnCancel;
	[SerializeField] private UseItemButton btnitemBase;

	GameObject itemUseConfPopup;

	private const int ShowColNum = 3;

	private List<ItemInfo> listItem = new List<ItemInfo>();
	private List<UseItemButton> listItemBtns = new List<UseItemButton>();
	/// <summary>
	/// Icon cache keyed by ItemInfo.GetKey(); entries persist across reloads, so only keys not seen
	/// before trigger bundle loads.
	/// </summary>
	Dictionary<string, ItemIconBundle> dictItemIcons = new Dictionary<string,ItemIconBundle> ();


	class ItemIconBundle
	{
		public string key;
		public string assetPath;
		public Sprite sprite;
	}

	class ReqItemListParam
	{
		public int ucid {
			get;
			set;
		}
	}

	enum ItemReqCategory
	{
		None,
		ItemList,
		ReloadList,
	}
	private static readonly int HashIDModalFadeIn = Animator.StringToHash("FadeIn");
	private static readonly int HashIDModalFadeOut = Animator.StringToHash("FadeOut");

	private Animator refAnimator;
	/// <summary>
	/// Fetched lazily from the same object and used for both the fade-in and fade-out states.
	/// </summary>
	public Animator animator
	{
		get{
			if(refAnimator == null)
			{
				refAnimator = GetComponent<Animator>();
			}
			return refAnimator;
		}
	}

	protected override void Start()
	{
		base.Start();
		initBtns ();
		StartCoroutine (WaitForInitConenct ());
	}



    void OnDestroy()
    {
		//assetbundleで読んだspriteはアンロードする
		if (dictItemIcons.Count > 0) {
			foreach (ItemIconBundle bundle in dictItemIcons.Values) {
				if (bundle.sprite != null) {
					Resources.UnloadAsset (bundle.sprite.texture);
					bundle.sprite = null;
				}
			}
			dictItemIcons.Clear ();
		}
    }

	private void initBtns()
	{
		btnCancel.onClick = this.OnClickCancel;
	}

	//アイテムボタンをアイテム数だけインスタンス化
	private void CreateItemBtns()
	{
		if (btnitemBase != null)
		{
			if (listItemBtns == null) listItemBtns = new List<UseItemButton>();
			btnitemBase.IsVisible = false;
			Vector3 offPos = new Vector3(0,-15,0);
			Vector3 targetPos = Vector3.zero;
			var cellWidth = 270f;
			var cellHeight = -190f;
			
			// Starts at the current pool size, so a reload only instantiates buttons for items
			// beyond those already created; the pool never shrinks.
			for(int i = listItemBtns.Count;i < listItem.Count;i++)
			{
				UseItemButton btnItem = Instantiate(btnitemBase);
				btnItem.transform.SetParent(btnitemBase.transform.parent);
				btnItem.transform.localScale = Vector3.one;

				// The grid position comes from the index: i = 4 gives column 1 and row 1, so x =
				// 270 and y = -190 + -15 = -205.
				targetPos.x = (i % ShowColNum) * cellWidth;
				targetPos.y = (i / ShowColNum) * cellHeight + offPos.y;
				btnItem.transform.localPosition = targetPos;
				btnItem.onClick = this.OnClickItem;

                listItemBtns.Add(btnItem);
			}

			FindLockClick();
		}
	}

	private void UpdateItems()
	{
		// Assumes listItemBtns has at least listItem.Count entries; buttons beyond the list are hidden.
		for(int i=0; i<listItemBtns.Count; i++)
		{
			if (i < listItem.Count)
			{
				listItemBtns[i].SetUseItem(listItem[i],GetItemIcon(listItem[i]));
				listItemBtns[i].IsVisible = true;
			}
			else
			{
				listItemBtns[i].IsVisible = false;
			}
		}

	}

	private void ShowPopup()
	{
		animator.Play(HashIDModalFadeIn);
	}

	//アイテム押下時の処理
	private void OnClickItem(ClickableObj sender)
	{
		UseItemButton btnItem = sender as UseItemButton;
		if (btnItem != null)
		{
			btnItem.Prepare();
			// Clicks stay locked while the item popup is open; OnCloseUseItemPopup unlocks them.
			LockClick();
			ItemInfoPopup infoPopup = Instantiate(Resources.Load<ItemInfoPopup> ("Prefabs/UnitOrganizationView/Organization/Popup/UseItemPopup"));
			infoPopup.SetTransform (this.transform.parent);
			infoPopup.SetItem (btnItem.itemInfo, GetItemIcon (btnItem.itemInfo));
			infoPopup.Show (new BasePopup.PopupActCallBack (OnCloseUseItemPopup));
			itemUseConfPopup = infoPopup.gameObject;
		}
	}

	private void OnCloseUseItemPopup(int act)
	{
		UnlockClick ();
		switch (act) 
		{
		// Only the Mod result reloads the list; any other action just destroys the popup.
		case (int)ItemInfoPopup.Action.Mod:
			StartCoroutine (WaitForRequest (ItemReqCategory.ReloadList));
			break;
		}
		Destroy (itemUseConfPopup);
	}

	private void OnClickCancel(ClickableObj sender)
	{
		ClosePopup();
	}

	protected virtual void ClosePopup()
	{
		StartCoroutine(WaitForClose());
	}

	private IEnumerator WaitForClose()
	{
		LockClick();
		animator.Play(HashIDModalFadeOut);

		AnimatorStateInfo state;
		// Waits at least one frame so the fade-out state is current, then polls layer 0 until its
		// normalized time reaches 1, meaning the clip has played through once.
		do
		{
			yield return null;
			state = animator.GetCurrentAnimatorStateInfo(0);
		}
		while (state.normalizedTime < 1.0f) ;

        UnlockClick();
		Hide();
	}

	public override void Hide()
	{
		// The close listener is told before the base hide runs.
		if (delegateOnClose != null)
		{
			delegateOnClose(this);
		}
		base.Hide();
	}
	#region サーバ通信

	private IEnumerator WaitForInitConenct()
	{
		yield return WaitForRequest(ItemReqCategory.ItemList);
		ShowPopup();

	}

	// リクエスト時ローディング・ロック
	private IEnumerator WaitForRequest(ItemReqCategory category)
	{
		loadPanel.ShowUp(0f);
		LockClick();

		bool isSuccess = RequestConnect(category);
		if (!isSuccess) { yield return null; }

		// 完了待ち
		while (netManager.WWWState != WWWDef.WWWState.Finish) { yield return null; }


		// On failure ConectionErrorProcess hides the loading panel, unlocks and closes the modal
		// itself, which is why this path leaves with yield break before the unlock below.
		if (netManager.Result != WWWDef.Result.Success) 
		{
			ConectionErrorProcess ();
			yield break;
		} 
		else 
		{
			// 成功時
			yield return SuccessProcess (category);
		}
		UnlockClick();
		loadPanel.Hide(0f);
	}

	private bool RequestConnect(ItemReqCategory category)
	{
		switch (category) 
		{
		case ItemReqCategory.ItemList:
		case ItemReqCategory.ReloadList:
			// Both list categories send the same new parameter object to the same API.
			ReqItemListParam param = new ReqItemListParam();
			return netManager.PostRequest<ReqItemListParam>(WWWDef.APIType.OrganizationIetmList, param);
		default:
			return false;
		}
	}

	/// <summary>
	/// A reload fetches only icons not yet cached and creates only the buttons still missing.
	/// </summary>
	private IEnumerator SuccessProcess(ItemReqCategory category)
	{
		switch (category) 
		{
		case ItemReqCategory.ItemList:
			//レスポンスをキャッシュする
			ReadResponse(netManager.GetReponsJSON());
			yield return WaitForLoadItem();
			//アイテムボタンの生成
			CreateItemBtns();
			//アイテムボタンの更新
			UpdateItems();
			break;
		case ItemReqCategory.ReloadList:
			ReadResponse(netManager.GetReponsJSON());
			yield return WaitForLoadItem();
			CreateItemBtns();
			//アイテムボタンの更新
			UpdateItems();
			break;
		}

	}

	private void ReadResponse(string jsonStr)
	{
		ResUOItemList afctStruct = JsonUtil.Deserialize<ResUOItemList>(jsonStr);
		listItem = afctStruct.afct;
	}
	#endregion

	public Sprite GetItemIcon(ItemInfo targetItemInfo)
	{
		// Requires that WaitForLoadItem has already added this item's key; a key missing from the
		// cache makes the dictionary indexer throw.
		return dictItemIcons [targetItemInfo.GetKey ()].sprite;
	}


	private IEnumerator WaitForLoadItem()
	{
		if (listItem == null || listItem.Count <= 0)
			yield break;
		List<string> bundles = new List<string>();
		foreach (var item in listItem)
		{
			string key = item.GetKey();
			// Only keys not yet cached get an entry and a bundle path, so a reload requests just
			// the new icons.
			if (!dictItemIcons.ContainsKey(key))
			{
				ItemIconBundle bundle = new ItemIconBundle();
				bundle.key = key;
				bundle.assetPath = CommonRes.GetItemIconsBundlePath(item.type, item.iid);
				dictItemIcons[key] = bundle;
				bundles.Add(bundle.assetPath);
			}
		}

		var state = Quarotor.Common.Resource.ABDef.LoadState.Connecting;
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		do
		{
			yield return null;
			state = bundleManager.UpdateLoadState();
		} while (state == Quarotor.Common.Resource.ABDef.LoadState.Connecting);

		// If loading ends in any state but Success, the entries added in this pass stay in the
		// cache with a null sprite.
		if (state == Quarotor.Common.Resource.ABDef.LoadState.Success)
		{
			foreach (var bundle in dictItemIcons.Values)
			{
				// Only sprites requested in this pass are filled, each from the first Sprite asset
				// in its bundle.
				if (bundle.sprite == null && bundles.Contains(bundle.assetPath))
				{
					bundle.sprite = bundleManager.LoaderList[bundle.assetPath].GetBundleAssets<Sprite>()[0];
				}
			}
		}
		// Loaders are released whatever the outcome; sprites already taken stay referenced by the
		// cache.
		bundleManager.ReleaseLoaderList();
	}

	private void ConectionErrorProcess()
	{
		loadPanel.Hide(0f);
		UnlockClick();
		Hide();
	}

}
