using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using UnityEngine.UI;

/// <summary>
/// HOMEシーンのその他メニュー.
/// </summary>
public class OtherMenusPopup : BasePopup
{
	/// <summary>
	/// 押下アクション.
	/// </summary>
	public enum Actions
	{
		None = -2,
		Close = -1          //!< ポップアップを閉じる.
		,
		Info                //!< 機能説明
		,
		Credit              //!< クレジットを表記
		,
		SerialCode          //!< シリアルコード
		,
		TakeOver            //!< データの引継ぎ
		,
		BundleLoad          //!< 各種DLを確認
		,
		Inquiry             //!< お問い合わせ
		,
		TermsOfService      // 利用規約
		,
		SpecifiedCommercialTransactions		// 特定商取引法に関する表記
		,
		PaymentServicesAct		//電子決済法
	}
	/// <summary>
	/// メニュー一覧を表示するヒエラルキールート.
	/// </summary>
	[SerializeField]
	Transform menusRoot;

	/// <summary>
	/// クローズボタン.
	/// </summary>
	[SerializeField]
	UGUIMenuButton btnClose;

	/// <summary>
	/// メニューリスト.
	/// </summary>
	List<UGUIMenuButton> menus = new List<UGUIMenuButton>();

	/// <summary>
	/// 選択されたアクション.
	/// </summary>
	Actions selectedAction = Actions.None;

	/// <summary>
	/// 取得済みフラグ.
	/// </summary>
	bool isInitialized = false;

	/// <summary>
	/// コンポーネント実体を取得する.
	/// </summary>
	protected override void GetComponentInsts()
	{
		// The base call runs on every call, but the menu lookup below runs only once, so callbacks
		// are not registered twice when the popup is shown again.
		base.GetComponentInsts();

		// 二度はやらない
		if (isInitialized)
		{
			return;
		}

		// 取得済みフラグを立てる.
		isInitialized = true;

		// Inactive children are included so that buttons hidden by SetMenusActiveState still keep
		// their list index. The list order is the hierarchy order under menusRoot.
		menus = new List<UGUIMenuButton>(this.menusRoot.GetComponentsInChildren<UGUIMenuButton>(true));

		// Every button shares one handler. OnClickMenu tells them apart by their position in this
		// list.
		for (int i = 0; i < menus.Count; i++)
		{
			menus[i].onClick = OnClickMenu;
		}

		// Visibility is set only after the list is built, so each index keeps matching the Actions
		// value it maps to.
		SetMenusActiveState();

		btnClose.onClick = OnClickClose;
	}

	void SetMenusActiveState()
	{
		//メニューの表示/非表示判定フラグメソッドを使用
		if (CommonDef.IsWebApp(true))
		{
			// By the index-to-Actions mapping, index 0 is Info and index 2 is SerialCode.
			// Reordering children under menusRoot changes which entries these lines hide.
			menus[0].gameObject.SetActive(false);
			menus[2].gameObject.SetActive(false);
		}
		else
		{
			menus[2].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// クリック時コールバック.
	/// </summary>
	/// <param name="sender">The sender.</param>
	void OnClickMenu(ClickableObj sender)
	{
		var menu = sender as UGUIMenuButton;
		menu.Prepare();

		// The list index is the action: index 0 maps to Info, 1 to Credit, and so on. Reordering
		// either the buttons or the enum changes what each button does.
		var idx = menus.IndexOf(menu);
		if (idx < 0)
		{
			return;
		}
		this.selectedAction = (Actions) idx;

		// A menu choice is reported right away, before the hide animation. Close is reported only
		// after it, in FinishHideAnimation.
		if (PopUpActCallBack != null)
		{
			PopUpActCallBack((int) this.selectedAction);
		}

		Hide();
	}

	/// <summary>
	/// クローズ時のコールバック.
	/// </summary>
	/// <param name="sender">The sender.</param>
	void OnClickClose(ClickableObj sender)
	{
		var closeBt = sender as UGUIMenuAddIconButton;
		closeBt.Prepare();

		this.selectedAction = Actions.Close;

		Hide();
	}

	/// <summary>
	/// 隠すアニメーションが終了したタイミング.
	/// </summary>
	public override void FinishHideAnimation()
	{
		base.FinishHideAnimation();
		// Only Close is reported here, because menu actions were already sent in OnClickMenu and
		// would otherwise be sent twice.
		if (this.PopUpActCallBack != null && this.selectedAction == Actions.Close)
		{
			this.PopUpActCallBack((int) this.selectedAction);
		}
		gameObject.SetActive(false);
	}
}
