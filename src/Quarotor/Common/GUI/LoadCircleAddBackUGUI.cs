/*
 * Adds a dimming image, the child named imgBackOverlay, behind the spinning load circle. ShowUp
 * and Hide hand the spinning parts and the fade state to the base class. Update reads the base's
 * fade fields each frame and sets the overlay alpha to the fade ratio times backImgAlpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Common.GUI
{
	/// <summary>
	/// 背面を暗くかけるタイプの共通ロードサークル
	/// （Prefab等で公開しています）
	/// </summary>
	public class LoadCircleAddBackUGUI : LoadCircleUGUI
	{
		private Image imgBackOverlay;
		[SerializeField]
		private float backImgAlpha = 0.5f;

		private Image ImageBackOverlay
		{ get
			{
				if (imgBackOverlay == null)
				{
					imgBackOverlay = transform.FindChild("imgBackOverlay")
								.GetComponent<Image>();
				}
				return imgBackOverlay;
			}
		}
		
		/// <summary>
		/// UGUIの場合，必ずこれを使って表示させること
		/// 操作側の連打禁止にも移動するかも
		/// </summary>
		/// <param name="inTime">徐々に表示されていく場合の時間</param>
		override public void ShowUp(float inTime = 0)
		{
			if (animRoutine != null || isActive) { return; }

			base.ShowUp(inTime);

			// This enables every Image under this object, both the circle parts and the overlay,
			// including any that were left disabled.
			Image[] imgs = transform.GetComponentsInChildren<Image>();
			foreach (Image img in imgs)
			{
				img.enabled = true;
			}

			// 一気表示の場合はここで設定しておく
			if (inTime > 0)
			{
				ImageBackOverlay.SetAlpha(0);
			}
			else
			{
				// Update overwrites this on the next frame with alpha 1 times backImgAlpha, which
				// is 0.5 by default.
				ImageBackOverlay.SetAlpha(1);
			}
		}

		/// <summary>
		/// UGUIの場合，必ずこれを使って非表示させること
		/// 操作側の連打禁止にも移動するかも
		/// </summary>
		/// <param name="outTime">徐々に非表示されていく場合の時間</param>
		override public void Hide(float outTime = 0)
		{
			base.Hide(outTime);

			// 一気非表示の場合はここで設定しておく
			if (outTime <= 0)
			{
				ImageBackOverlay.SetAlpha(0);
			}
		}

		/// <summary>
		/// 背面画像用部品のアニメーション
		/// </summary>
		private void Update()
		{
			if (animRoutine != null || isActive)
			{
				// fadeTime is 0 for an instant show, so the ratio is taken as 1 instead of being
				// divided by zero.
				float alpha = fadeTime > 0 ? fadeCount / fadeTime : 1;
				if (!inFlag) { alpha = 1 - alpha; }
				ImageBackOverlay.SetAlpha(alpha * backImgAlpha);
			}
		}
	}
}
