/*
 * Shows a two-part spinning load indicator and fades it in or out; the inner and outer images are
 * found by child name. ShowUp sets the shared fade fields and starts AnimRoutine. Hide changes
 * those fields so the routine that is already running fades the images out. The routine stops
 * itself and clears isActive when a fade-out ends. Stop and Resume only halt or restart the
 * coroutine and keep the fade state as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Quarotor.Common.GUI
{
	/// <summary>
	/// 共通ロードサークル(UGUI)
	/// （Prefab等で公開しています）
	/// </summary>
	public class LoadCircleUGUI : MonoBehaviour
	{
		protected Image imgCircleInside;
		protected Image imgCircleOutside;

		[SerializeField]
		protected float roundTime = 2; // ぐるぐる回る時間（秒）

		/// <summary>
		/// Holds the running coroutine, or null when it is stopped; ShowUp and Resume check it so a
		/// second one is not started.
		/// </summary>
		protected IEnumerator animRoutine;
		protected bool isFading;
		/// <summary>
		/// True while fading in and false while fading out; AnimRoutine inverts the ratio when it
		/// is false.
		/// </summary>
		protected bool inFlag;
		protected float fadeTime;
		protected float fadeCount;

		protected bool isActive;

		/// <summary>
		///  回る内側のパーツ
		/// </summary>
		public Image ImageCircleInside
		{
			get
			{
				if (imgCircleInside == null)
				{
					imgCircleInside = transform.FindChild("imgCircleInside")
											.GetComponent<Image>();
				}
				return imgCircleInside;
			}
		}

		/// <summary>
		/// 回る外側のパーツ
		/// </summary>
		public Image ImageCircleOutside
		{
			get
			{
				if (imgCircleOutside == null)
				{
					imgCircleOutside = transform.FindChild("imgCircleOutside")
											.GetComponent<Image>();
				}
				return imgCircleOutside;
			}
		}

		/// <summary>
		/// ロードサークルが動作中だとましか（連打防止用）
		/// </summary>
		public bool IsActive { get; set; }

		/// <summary>
		/// UGUIの場合，必ずこれを使って表示させること
		/// アニメーション可にする場合はPrefabの編集が必要
		/// </summary>
		/// <param name="inTime">徐々に表示されていく場合の時間</param>
		virtual public void ShowUp(float inTime = 0)
		{
			// Calls are ignored while the routine runs or a fade-out is still going, so repeated
			// presses start only one routine.
			if (animRoutine != null || isActive) { return; }

			gameObject.SetActive(true);

			isActive = true;
			inFlag = true;
			fadeCount = 0;

			if (inTime > 0)
			{
				fadeTime = inTime;
				isFading = true;
				ImageCircleInside.SetAlpha(0);
				ImageCircleOutside.SetAlpha(0);
			}
			else
			{
				fadeTime = 0;
				isFading = false;
				ImageCircleInside.SetAlpha(1);
				ImageCircleOutside.SetAlpha(1);
			}

			animRoutine = AnimRoutine();
			StartCoroutine(animRoutine);
		}

		/// <summary>
		/// アニメーション停止
		/// </summary>
		virtual public void Stop()
		{
			if (animRoutine != null)
			{
				StopCoroutine(animRoutine);
				animRoutine = null;
			}
		}

		/// <summary>
		/// アニメーション再開
		/// </summary>
		virtual public void Resume()
		{
			// Restarts only when the circle is shown and stopped. fadeCount and inFlag are kept,
			// so a paused fade carries on where it left off.
			if (animRoutine == null && isActive)
			{
				animRoutine = AnimRoutine();
				StartCoroutine(animRoutine);
			}
		}

		/// <summary>
		/// UGUIの場合，必ずこれを使って非表示させること
		/// 完全に非表示する場合はScene遷移時でもPrefabを
		/// 削除しても良い 
		/// </summary>
		/// <param name="outTime">徐々に非表示されていく場合の時間</param>
		virtual public void Hide(float outTime = 0)
		{
			if (outTime <= 0)
			{
				isActive = false;
				Stop();
				ImageCircleInside.SetAlpha(0);
				ImageCircleOutside.SetAlpha(0);
				return;
			}

			// The fade-out restarts fadeCount at 0, so its alpha starts at 1. isActive stays true
			// until AnimRoutine completes the fade.
			inFlag = false;
			fadeTime = outTime;
			fadeCount = 0;
			isFading = true;
		}

		/// <summary>
		/// ロードサークルアニメーション
		/// </summary>
		/// <returns></returns>
		protected virtual IEnumerator AnimRoutine()
		{
			while (true)
			{
				if (isFading)
				{
					if (fadeCount < fadeTime) { fadeCount += Time.deltaTime; }
					// The last step is clamped: with fadeTime 0.5 and frames of 0.2 s, fadeCount
					// goes 0.2, 0.4, 0.6 and is set back to 0.5, so alpha is exactly 1, or 0 when
					// fading out.
					if (fadeCount >= fadeTime)
					{
						isFading = false;
						fadeCount = fadeTime;
						
						if (!inFlag)
						{
							// Stop clears animRoutine, but this pass still runs to the yield, so
							// the alpha below is written as 0 before the routine ends.
							Stop();
							isActive = false;
						}
					}

					float alpha = fadeCount / fadeTime;
					if (!inFlag) { alpha = 1 - alpha; }
					ImageCircleInside.SetAlpha(alpha);
					ImageCircleOutside.SetAlpha(alpha);
				}

				// With roundTime 2 this is 180 degrees per second, about 3 degrees for a frame of
				// 1/60 s.
				float addDegree = 360 / roundTime;
				float nextDegree = ImageCircleInside.transform.eulerAngles.z + addDegree * Time.deltaTime;
				if (nextDegree > 360) { nextDegree -= 360; }

				Vector3 nextEular = new Vector3(0, 0, nextDegree);
				ImageCircleInside.transform.eulerAngles = nextEular;

				// The outer image gets the negated angle of the inner one, so the two turn in
				// opposite directions.
				nextEular.z *= -1;
				ImageCircleOutside.transform.eulerAngles = nextEular;

				yield return new WaitForEndOfFrame();
			}

		}

	}
}
