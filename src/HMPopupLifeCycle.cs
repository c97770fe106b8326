using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// ライフサイクルのポップアップ (HomeView の popupLifeCyclePrefab).
/// 閉じるボタンで HomeView に閉じたこと (hmstat 6) を伝え、HomeView が再生する閉じるアニメーションの終わりで消える.
/// </summary>
public class HMPopupLifeCycle : MonoBehaviour
{
	[SerializeField]
	private UGUIMenuButton btnClose = null;		//閉じるボタン

	private HomeView main;							//HomeView参照
	public HomeView Main { get { return (main ?? (main = GameObject.Find("HomeView").GetComponent<HomeView>())); } }

	void Update()
	{
		if (btnClose.ClickAction())
		{
			Main.hmstat = HomeView.HOME_POPUP_BTN_CLOSE;
		}
	}

	/// <summary>
	/// 閉じるアニメーションの終了 (animation event).
	/// </summary>
	public void BattalionDissolveAnimationEnd()
	{
		Destroy(gameObject);
	}
}
