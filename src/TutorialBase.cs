using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;

/// <summary>
/// Tutorial balloon of a view. ShowAndInit reads the lines of one section, then the view drives it
/// each frame: UpdateMessage types the current line out, ClickAction reports a tap on a fully
/// shown line, ShowNext moves to the next line, Hide closes the panel.
/// </summary>
public class TutorialBase : MonoBehaviour
{
	#region 定数
	/// <summary>
	/// Text of every section: a block opens with "Section name" (a TutorialDef.Section name), holds
	/// Speaker "..." and Text "..." lines, and closes with "End". Lines starting with // are comments.
	/// </summary>
	public const string TutorialTextPath = "Texts/Tutorial_jp";
	#endregion

	#region フィールド
	[SerializeField]
	protected Image imgOperator;
	[SerializeField]
	protected Text lblSpeaker;
	[SerializeField]
	protected Text lblMessage;

	/// <summary>Characters typed out per second.</summary>
	[SerializeField]
	protected float charPerSec = 40f;

	protected List<string> textList = new List<string>();
	protected int textIndex;
	protected float dispCharCount;
	#endregion

	#region 外部制御
	public int TextIndex { get { return textIndex; } }
	public int LineCount { get { return textList.Count; } }
	#endregion

	#region パブリックメソッド
	/// <summary>
	/// Reads the section's lines, sets the operator picture and shows the first line.
	/// </summary>
	public virtual void ShowAndInit(TutorialDef.Section section, Sprite operatorSprite)
	{
		imgOperator.sprite = operatorSprite;
		ReadSection(section);
		textIndex = 0;
		gameObject.SetActive(true);
		ShowLine();
	}

	/// <summary>
	/// Types the current line further; true once the whole line is shown (also past the last line).
	/// </summary>
	public virtual bool UpdateMessage()
	{
		string line = CurrentLine();
		if (dispCharCount < line.Length)
		{
			dispCharCount += charPerSec * Time.deltaTime;
			lblMessage.text = line.Substring(0, System.Math.Min((int)dispCharCount, line.Length));
		}
		return dispCharCount >= line.Length;
	}

	/// <summary>
	/// True when the screen was tapped this frame while the line is fully shown. A tap during typing
	/// shows the whole line at once and returns false.
	/// </summary>
	public virtual bool ClickAction()
	{
		if (!CustomInputManager.Instance.GetSingleTouchUp())
		{
			return false;
		}
		string line = CurrentLine();
		if (dispCharCount < line.Length)
		{
			dispCharCount = line.Length;
			lblMessage.text = line;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Moves to the next line. Past the last line the index still counts up and the last line stays.
	/// </summary>
	public virtual void ShowNext()
	{
		textIndex++;
		if (textIndex < textList.Count)
		{
			ShowLine();
		}
	}

	public virtual bool IsLastLine()
	{
		return textIndex >= textList.Count - 1;
	}

	/// <summary>
	/// Closes the panel; with isDestroy it also destroys itself, otherwise the view destroys it.
	/// </summary>
	public virtual void Hide(bool isDestroy)
	{
		gameObject.SetActive(false);
		if (isDestroy)
		{
			Destroy(gameObject);
		}
	}
	#endregion

	#region 内部処理
	protected string CurrentLine()
	{
		return (textIndex >= 0 && textIndex < textList.Count) ? textList[textIndex] : string.Empty;
	}

	protected void ShowLine()
	{
		dispCharCount = 0f;
		lblMessage.text = string.Empty;
	}

	/// <summary>
	/// Fills textList and the speaker name from the section's block of the tutorial text.
	/// </summary>
	protected void ReadSection(TutorialDef.Section section)
	{
		textList.Clear();
		lblSpeaker.text = string.Empty;
		TextAsset textAsset = Resources.Load<TextAsset>(TutorialTextPath);
		if (textAsset == null)
		{
			return;
		}
		bool isInSection = false;
		foreach (string rawLine in textAsset.text.Split('\n'))
		{
			string line = rawLine.Trim();
			if (line.StartsWith(TutorialDef.TextKey_Start))
			{
				isInSection = (line.Substring(TutorialDef.TextKey_Start.Length).Trim() == section.ToString());
				continue;
			}
			if (!isInSection)
			{
				continue;
			}
			if (line.StartsWith(TutorialDef.TextKey_End))
			{
				break;
			}
			if (line.StartsWith(TutorialDef.TextKey_Speaker))
			{
				lblSpeaker.text = GetQuoted(line);
			}
			else if (line.StartsWith(TutorialDef.TextKey_Text))
			{
				textList.Add(GetQuoted(line));
			}
		}
	}

	/// <summary>
	/// The text between the first and the last double quote, e.g. Text "abc" gives abc.
	/// </summary>
	private static string GetQuoted(string line)
	{
		int open = line.IndexOf('"') + 1;
		int close = line.LastIndexOf('"');
		return (open > 0 && close > open) ? line.Substring(open, close - open) : string.Empty;
	}
	#endregion
}
