using UnityEngine;
using Quarotor.Foundation;

/// <summary>
/// お知らせポップアップ (the single news panel). Its check box sets IsCheck ("do not show
/// again"); its close button calls NotifyExit, which marks the news read when checked and reports
/// HOME_POPUP_BTN_CLOSE to HomeView.
/// </summary>
public class HMPopupNews : MonoBehaviour
{
	#region Property
	/// <summary>
	/// 今後表示しないチェック.
	/// </summary>
	public bool IsCheck { get; set; }
	#endregion // Property

	#region Method
	public void NotifyExit()
	{
		if (IsCheck)
		{
			SingletonMonoBehaviour<AppData>.Instance.isReadNews = true;
		}
		GameObject.Find("HomeView").GetComponent<HomeView>().hmstat = HomeView.HOME_POPUP_BTN_CLOSE;
	}
	#endregion // Method
}
