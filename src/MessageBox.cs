using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;

/// <summary>
/// ADVイベントのメッセージ枠. ShowMessage starts typing a message out; UpdateMessage types it
/// further each frame, and ActionNext reports a tap that asks for the next page: a tap while the
/// message is still typing shows it whole instead.
/// </summary>
public class MessageBox : MonoBehaviour
{
	#region Member
	/// <summary>
	/// 1秒あたりの表示文字数.
	/// </summary>
	[SerializeField]
	private float charPerSec = 40f;

	private Text lblSpeaker;
	private Text lblMessage;
	private string message = string.Empty;
	private float dispCharCount;
	#endregion // Member

	#region Property
	public Text LabelSpeaker
	{
		get { return lblSpeaker ?? (lblSpeaker = transform.Find("imgPanelBack/lblSpeaker").GetComponent<Text>()); }
	}

	public Text MessageText
	{
		get { return lblMessage ?? (lblMessage = transform.Find("imgPanelBack/lblMessage").GetComponent<Text>()); }
	}

	private bool IsTyping
	{
		get { return dispCharCount < message.Length; }
	}
	#endregion // Property

	#region Method
	public void ShowMessage(string text)
	{
		message = text ?? string.Empty;
		dispCharCount = 0f;
		MessageText.text = string.Empty;
	}

	/// <summary>
	/// 文字送り. True while a message is shown (typing or whole).
	/// </summary>
	public bool UpdateMessage()
	{
		if (IsTyping)
		{
			dispCharCount += charPerSec * Time.deltaTime;
			MessageText.text = message.Substring(0, System.Math.Min((int)dispCharCount, message.Length));
		}
		return message.Length > 0;
	}

	/// <summary>
	/// 次ページへのタップ. True only for a tap on a whole message.
	/// </summary>
	public bool ActionNext()
	{
		if (!CustomInputManager.Instance.GetSingleTouchUp())
		{
			return false;
		}
		if (IsTyping)
		{
			dispCharCount = message.Length;
			MessageText.text = message;
			return false;
		}
		return true;
	}
	#endregion // Method
}
