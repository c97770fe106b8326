/*
 * Shows a loading label over a half-transparent background image, with trailing dots that grow and
 * reset on a timer and optional fades. ShowUp sets the fade fields and starts AnimRoutine. Hide
 * either clears both elements at once or switches the fields to a fade-out; the routine finishes
 * that fade by stopping itself and clearing isActive. The same routine rewrites the label text
 * every UpdateTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Quarotor.Common.GUI
{
	/// <summary>
	/// 共通ロード文字(UGUIベース)
	/// （Prefab等で公開しています）
	/// </summary>
	public class LoadTextUGUI : MonoBehaviour {

		[SerializeField]
		private float defaultBackImageAlpha = 0.5f;
		[SerializeField]
		private float UpdateTime = 0.2f;

		private const string LoadingMessage = "ロード中";
		private const string DotChar = "・";
		private const int DotAddCount = 3;

		/// <summary>
		/// ShowUp resets neither countTime nor dotAddedCount, so the dot cycle carries on from
		/// where the previous show left it.
		/// </summary>
		private float countTime;
		private int dotAddedCount;

		private Image imgTextBack;
		private Text lblLoading;

		private IEnumerator animRoutine;
		private bool isFading;
		private bool inFlag;
		private float fadeTime;
		private float fadeCount;
		
		private bool isActive;

		/// <summary>
		/// 背面画像
		/// </summary>
		private Image ImageTextBack
		{
			get {
				if (imgTextBack == null) {
					imgTextBack = transform.FindChild("imgTextBack").GetComponent<Image>();
				}
				return imgTextBack;
			}
		}

        /// <summary>
        /// ロード中の文字ラベル
        /// </summary>
        private Text LabelLoading
        {
            get {
				if (lblLoading == null) {
					lblLoading = transform.FindChild("lblLoading").GetComponent<Text>();
				}
				return lblLoading;
			}
		}

		/// <summary>
		/// ロードサークルが動作中だとましか（連打防止用）
		/// </summary>
		public bool IsActive { get; set; }

		/// <summary>
		/// UGUIの場合，必ずこれを使って表示させること
		/// </summary>
		/// <param name="inTime">徐々に表示されていく場合の時間</param>
		public void ShowUp(float inTime=0)
		{
			// Calls are ignored while the routine runs or a fade-out is still going.
			if (animRoutine != null || isActive) { return; }

			gameObject.SetActive(true);

			isActive = true;
			inFlag = true;
			fadeCount = 0;

			if (inTime>0)
			{
				fadeTime = inTime;
				isFading = true;
				ImageTextBack.SetAlpha(0);
				LabelLoading.SetAlpha(0);
			}
			else
			{
				fadeTime = 0;
				isFading = false;
				// The background never goes above defaultBackImageAlpha, while the label is shown
				// fully opaque.
				ImageTextBack.SetAlpha(defaultBackImageAlpha);
				LabelLoading.SetAlpha(1);
			}

			animRoutine = AnimRoutine();
			StartCoroutine(animRoutine);
		}

		/// <summary>
		/// アニメーション停止
		/// </summary>
		public void Stop()
		{
			if (animRoutine!=null)
			{
				StopCoroutine(animRoutine);
				animRoutine = null;
			}
		}

		/// <summary>
		/// アニメーション再開
		/// </summary>
		public void Resume()
		{
			if (animRoutine==null && isActive)
			{
				animRoutine = AnimRoutine();
				StartCoroutine(animRoutine);
			}
		}

		/// <summary>
		/// UGUIの場合，必ずこれを使って非表示させること
		/// </summary>
		/// <param name="outTime">徐々に非表示されていく場合の時間</param>
		public void Hide(float outTime=0)
		{
			if (outTime <= 0)
			{
				isActive = false;
				Stop();
				ImageTextBack.SetAlpha(0);
				LabelLoading.SetAlpha(0);
				return;
			}

			// isActive stays true until AnimRoutine completes this fade.
			inFlag = false;
			fadeTime = outTime;
			fadeCount = 0;
            isFading = true;
        }

		private IEnumerator AnimRoutine()
		{
			while (true)
			{
				if (isFading)
				{
					if (fadeCount < fadeTime) { fadeCount += Time.deltaTime; }
					// The final step is clamped so the ratio ends at 1, or 0 when fading out.
					if (fadeCount >= fadeTime) {
						isFading = false;
						fadeCount = fadeTime;

						if (!inFlag)
						{
							Stop();
							isActive = false;
						}
					}

					float alpha = fadeCount / fadeTime;
					if (!inFlag) { alpha = 1 - alpha; }
					// The background alpha is the ratio times defaultBackImageAlpha; halfway
					// through a fade-in with 0.5 this is 0.25.
					ImageTextBack.SetAlpha(alpha * defaultBackImageAlpha);
					LabelLoading.SetAlpha(alpha);
				}

				countTime += Time.deltaTime;
				if (countTime >= UpdateTime)
				{
					// Time beyond UpdateTime is dropped, so each dot change waits a full
					// UpdateTime from this point.
					countTime = 0;
					dotAddedCount++;
					// The count cycles 1, 2, 3, 0. With UpdateTime 0.2 the label shows one, two,
					// three and then no dots, repeating every 0.8 s.
					if (dotAddedCount > DotAddCount) { dotAddedCount = 0; }
					string dotStrings = string.Empty;
					for (int i=0; i< dotAddedCount; i++) {
						dotStrings += DotChar;
					}
					LabelLoading.text = LoadingMessage + dotStrings;
				}

				yield return new WaitForEndOfFrame();
			}
		}
	}


}
