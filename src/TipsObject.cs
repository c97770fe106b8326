/*
 * Displays a loading tip, made of a character sprite from Resources and cleaned-up text, and hides
 * it by playing an exit animation while keeping a callback that OnFinishHide later runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TipsObject : MonoBehaviour
{
	private const string TipsCharaResourceRoot = "Images/LoadingView/Tips/";

	private const string TipsHideAnimName = "Tips_Out";

	[SerializeField]
	private Image imgTipsChara;

	[SerializeField]
	private Text lblTips;

	[SerializeField]
	private Animator tipsAnimator;

	private Action hideAnimCallBack;

	/// <summary>
	/// Returns false without changing anything if either input is empty, the cleaned text is empty,
	/// or no sprite exists at that path.
	/// </summary>
	public bool Show(string imgID, string tipsText)
	{
		if (string.IsNullOrEmpty(imgID) || string.IsNullOrEmpty(tipsText))
		{
			return false;
		}
		string text = ReplaceTipsText(tipsText);
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		Sprite sprite = Resources.Load<Sprite>(TipsCharaResourceRoot + imgID);
		if (sprite == null)
		{
			return false;
		}
		imgTipsChara.sprite = sprite;
		lblTips.text = text;
		SetTipsCharaDirection(imgID);
		gameObject.SetActive(true);
		return true;
	}

	public void Hide(Action callBack)
	{
		// Kept for OnFinishHide and never cleared afterwards.
		hideAnimCallBack = callBack;
		tipsAnimator.Play(TipsHideAnimName);
	}

	private void OnFinishHide()
	{
		if (hideAnimCallBack != null)
		{
			hideAnimCallBack();
		}
	}

	private string ReplaceTipsText(string text)
	{
		string replaced = text.Replace("<BR>", "\n");
		replaced = replaced.Replace("<br>", "\n");
		replaced = replaced.Replace("\t", string.Empty);
		// Example: "\tA<BR>B " becomes "A\nB".
		return replaced.Trim();
	}

	private void SetTipsCharaDirection(string imgID)
	{
		if (imgID != null && (imgID == "74shiki" || imgID == "ichigaya_02"))
		{
			transform.localPosition = new Vector3(0f, -200f, 0f);
			// Flipping the root and then each child by -1 gives the children a net scale of +1, so
			// the layout is mirrored while the sprite and text still read normally.
			transform.localScale = new Vector3(-1f, 1f, 1f);
			imgTipsChara.transform.localScale = new Vector3(-1f, 1f, 1f);
			lblTips.transform.localScale = new Vector3(-1f, 1f, 1f);
		}
	}
}
