using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// ミッションビンゴポップアップ (made by HomeView in mode 4, which sets UserLV). The close
/// button reports HOME_POPUP_BTN_CLOSE to HomeView, which destroys it.
/// </summary>
public class MissionBingoPopup : MonoBehaviour
{
	#region Member
	private UGUIMenuButton btnClose;
	private HomeView homeView;
	#endregion // Member

	#region Property
	/// <summary>
	/// プレイヤーレベル.
	/// </summary>
	public int UserLV { get; set; }
	#endregion // Property

	#region Method
	private void Start()
	{
		homeView = GameObject.Find("HomeView").GetComponent<HomeView>();
		btnClose = transform.FindChild("imgPanelBack/btnClose").GetComponent<UGUIMenuButton>();
		transform.FindChild("imgPanelBack/lblLevel").GetComponent<Text>().text = "Lv." + UserLV;
	}

	private void Update()
	{
		if (btnClose.ClickAction())
		{
			homeView.hmstat = HomeView.HOME_POPUP_BTN_CLOSE;
		}
	}
	#endregion // Method
}
