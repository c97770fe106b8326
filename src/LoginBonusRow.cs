/*
 * Drives one row of a login bonus display: a reward icon with count labels, a frame animator and a
 * stamp. Callers switch a row between received, current and unreceived looks by toggling the
 * enabled flags on those animators and images.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusRow : MonoBehaviour
{
	[SerializeField] Animator animatorFrame;
	[SerializeField] Image imgReward;
	[SerializeField] Image imgStamp;
	[SerializeField] Animator animatorStamp;

	[SerializeField] Text lblNum;
	[SerializeField] Text lblBaseNum;

	const string TypeGoldenBox = "12_3";

	/// <summary>
	/// Counts above 1 show on both labels, e.g. num 3 gives "×3". 0 or 1 clears both labels.
	/// </summary>
	public void SetRewardImg(Sprite img, int num = 0)
	{
		imgReward.sprite = img;
		if (num > 1)
		{
			lblNum.text = "×" + num;
			lblBaseNum.text = "×" + num;
		}
		else
		{
			lblNum.text = string.Empty;
			lblBaseNum.text = string.Empty;
		}
	}

	public void SetBlinkEffect(string type)
	{
		switch (type)
		{
			case TypeGoldenBox:

				// The local named transform hides the component's own, so this.transform is needed
				// to parent the effect. Each call adds one more effect instance, placed at the
				// row's origin.
				Transform transform = Instantiate<Transform>(Resources.Load<Transform>("Prefabs/Common/Effect/BlinkStarEff"));
				transform.SetParent(this.transform);
				transform.localPosition = Vector3.zero;
				transform.localScale = Vector3.one;
				break;

			default:
				break;
		}
	}


	/// <summary>
	/// Unlike RecievedReward, this also enables the stamp animator.
	/// </summary>
	public void PlayGetReward()
	{
		this.animatorFrame.enabled = true; 
		this.imgStamp.enabled = true;
		this.animatorStamp.enabled = true;
	}

	public void PlayNextReward()
	{
		this.animatorFrame.enabled = true;
	}

	public void StopGetReward()
	{
		this.animatorFrame.enabled = false;
	}

	public void UnreceivedReward()
	{
		this.animatorFrame.enabled = false;
		this.imgStamp.enabled = false;
	}

	public void RecievedReward()
	{
		this.animatorFrame.enabled = false;
		this.imgStamp.enabled = true;
	}
}
