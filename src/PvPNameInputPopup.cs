/*
 * Sends the trimmed name to the server on OK, then polls WWWManager each frame and ignores the
 * buttons while it waits. On success the owner's DestroyPvPTeamNameInputPopup gets OK and the name
 * sent. On failure an error is shown and input resumes. Cancel reports Cancel with a null name.
 * The owner must set ParentPopup before a button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// 対人戦陣の名前入力ポップアップ. 決定で名前をサーバーに送り, 成功したら持ち主(Organization)に
/// 新しい名前を渡して閉じてもらう. 空の名前は送らない.
/// </summary>
public class PvPNameInputPopup : MonoBehaviour
{
	#region Definition
	/// <summary>
	/// 閉じ方.
	/// </summary>
	public enum Action
	{
		OK,			// 決定
		Cancel,		// キャンセル
	}

	/// <summary>
	/// 戦陣名変更の要求.
	/// </summary>
	private class ChangeBattalionName
	{
		public string name;		// 新しい戦陣名.
	}
	#endregion // Definition

	#region Member
	[SerializeField]
	private InputField nameField;				// 名前入力欄
	[SerializeField]
	private UGUIMenuButton btnOK;				// 決定ボタン
	[SerializeField]
	private UGUIMenuButton btnCancel;			// キャンセルボタン
	[SerializeField]
	private Text lblError;						// エラー表示

	private Organization parentPopup;			// 持ち主
	private WWWManager netManager;
	private bool isWaitResponse;				// 送信中
	/// <summary>
	/// Kept so the owner gets the name as it was sent, not the field's current text.
	/// </summary>
	private string sendName;					// 送った名前
	#endregion // Member

	#region Property
	/// <summary>
	/// 名前入力欄. 持ち主が今の名前を入れる.
	/// </summary>
	public InputField NameField {
		get { return nameField; }
	}

	/// <summary>
	/// 持ち主.
	/// </summary>
	public Organization ParentPopup {
		get { return parentPopup; }
		set { parentPopup = value; }
	}
	#endregion // Property

	#region Unity
	void Start()
	{
		netManager = SingletonMonoBehaviour<WWWManager>.Instance;
		lblError.text = string.Empty;
	}

	void Update()
	{
		// No button is read until the reply arrives, so OK cannot post twice.
		if (isWaitResponse) {
			if (netManager.WWWState != WWWDef.WWWState.Finish) return;
			isWaitResponse = false;
			if (netManager.Result == WWWDef.Result.Success) {
				parentPopup.DestroyPvPTeamNameInputPopup(Action.OK, sendName);
			} else {
				lblError.text = "戦陣名を変更できませんでした";
			}
			return;
		}
		if (btnOK.ClickAction()) {
			// Example: "  Alpha " is sent as "Alpha", while a name of only spaces becomes empty
			// and shows the error.
			string name = nameField.text == null ? string.Empty : nameField.text.Trim();
			if (name.Length == 0) {
				lblError.text = "戦陣名を入力してください";
				return;
			}
			lblError.text = string.Empty;
			sendName = name;
			netManager.PostRequest<ChangeBattalionName>(WWWDef.APIType.PvPChangeBattalionName, new ChangeBattalionName { name = name });
			isWaitResponse = true;
		} else if (btnCancel.ClickAction()) {
			parentPopup.DestroyPvPTeamNameInputPopup(Action.Cancel, null);
		}
	}
	#endregion // Unity
}
