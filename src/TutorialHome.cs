using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// HOMEシーンのチュートリアル吹き出し. Besides the lines of TutorialBase it reads, in the
/// section's block, the ShowLifeCycle and HideLifeCycle marks: placed before a Text line, they
/// open or close the life cycle panel when DecodeCommand runs on that line. The focus arrow points
/// at the button the player is allowed to press.
/// </summary>
public class TutorialHome : TutorialBase
{
	#region Member
	/// <summary>
	/// 行番号ごとのコマンド (true: show the life cycle panel, false: hide it).
	/// </summary>
	private Dictionary<int, bool> lifeCycleCommands = new Dictionary<int, bool>();
	private GameObject lifeCyclePanel;
	private GameObject focusArrow;
	#endregion // Member

	#region Method
	public override void ShowAndInit(TutorialDef.Section section, Sprite operatorSprite)
	{
		base.ShowAndInit(section, operatorSprite);
		ReadCommands(section);
	}

	/// <summary>
	/// 現在の行のコマンドを実行する.
	/// </summary>
	public void DecodeCommand()
	{
		bool isShow;
		if (!lifeCycleCommands.TryGetValue(textIndex, out isShow))
		{
			return;
		}
		if (isShow && lifeCyclePanel == null)
		{
			lifeCyclePanel = Instantiate(Resources.Load<GameObject>(HMDefine.LifeCyclePath));
			lifeCyclePanel.transform.SetParent(transform.parent);
			lifeCyclePanel.transform.localScale = Vector3.one;
			lifeCyclePanel.transform.localPosition = Vector3.zero;
			transform.SetAsLastSibling();
		}
		else if (!isShow && lifeCyclePanel != null)
		{
			Destroy(lifeCyclePanel);
			lifeCyclePanel = null;
		}
	}

	/// <summary>
	/// フォーカス矢印の表示切替.
	/// </summary>
	public void SetFoucusAllowActive(bool isActive)
	{
		if (focusArrow == null)
		{
			focusArrow = Instantiate(Resources.Load<GameObject>(TutorialDef.TutorialFocusArrow));
			focusArrow.transform.SetParent(transform);
			focusArrow.transform.localScale = Vector3.one;
			focusArrow.transform.localPosition = Vector3.zero;
		}
		focusArrow.SetActive(isActive);
	}

	public override void Hide(bool isDestroy)
	{
		if (lifeCyclePanel != null)
		{
			Destroy(lifeCyclePanel);
			lifeCyclePanel = null;
		}
		base.Hide(isDestroy);
	}

	/// <summary>
	/// セクション内のライフサイクル表示マークを行番号と共に読む.
	/// </summary>
	private void ReadCommands(TutorialDef.Section section)
	{
		lifeCycleCommands.Clear();
		TextAsset textAsset = Resources.Load<TextAsset>(TutorialTextPath);
		if (textAsset == null)
		{
			return;
		}
		bool isInSection = false;
		int lineIndex = 0;
		foreach (string rawLine in textAsset.text.Split('\n'))
		{
			string line = rawLine.Trim();
			if (line.StartsWith(TutorialDef.TextKey_Start))
			{
				isInSection = (line.Substring(TutorialDef.TextKey_Start.Length).Trim() == section.ToString());
			}
			else if (isInSection && line.StartsWith(TutorialDef.TextKey_End))
			{
				break;
			}
			else if (isInSection && line.StartsWith(TutorialDef.TextKey_Text))
			{
				lineIndex++;
			}
			else if (isInSection && line.StartsWith(TutorialDef.TextKey_ShowLifeCycle))
			{
				lifeCycleCommands[lineIndex] = true;
			}
			else if (isInSection && line.StartsWith(TutorialDef.TextKey_HideLifeCycle))
			{
				lifeCycleCommands[lineIndex] = false;
			}
		}
	}
	#endregion // Method
}
