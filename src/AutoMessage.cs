using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文字送り表示: ShowMessage starts a text, and each UpdateMessage shows the letters due by the
/// time passed, until the whole line is out (EndOfLine).
/// </summary>
public class AutoMessage : MonoBehaviour
{
	#region Definition
	public enum MessageStep
	{
		None,
		Showing,
		EndOfLine,
	}
	#endregion // Definition

	#region Member
	/// <summary>
	/// 1文字の表示秒数.
	/// </summary>
	[SerializeField]
	private float charInterval = 0.05f;

	private Text lblMessage;
	private string message = string.Empty;
	private float timeCount;
	#endregion // Member

	#region Property
	public MessageStep ShowStep { get; private set; }
	#endregion // Property

	#region Method
	public void ShowMessage(string text)
	{
		if (lblMessage == null)
		{
			lblMessage = GetComponent<Text>();
		}
		message = text ?? string.Empty;
		timeCount = 0f;
		lblMessage.text = string.Empty;
		ShowStep = (message.Length > 0) ? MessageStep.Showing : MessageStep.EndOfLine;
	}

	public void UpdateMessage()
	{
		if (ShowStep != MessageStep.Showing)
		{
			return;
		}
		timeCount += Time.deltaTime;
		int count = Math.Min(message.Length, (int)(timeCount / charInterval));
		lblMessage.text = message.Substring(0, count);
		if (count >= message.Length)
		{
			ShowStep = MessageStep.EndOfLine;
		}
	}
	#endregion // Method
}
