/*
 * Full-screen load panel: a spinning circle plus an overlay image named imgFillOverlay whose alpha
 * is scaled by backImgAlpha. Awake disables all three images. ShowUp enables them, moves this
 * object to the last sibling and starts AnimRoutine. Hide either clears everything at once or sets
 * fade-out fields that the running routine follows. The routine stops itself and clears isActive
 * when a fade-out ends; Stop and Resume pause or restart it without touching the fade state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Quarotor.Common.GUI {
	/// <summary>
	/// 共通ロードサークル(UGUI)
	/// （Prefab等で公開しています）
	/// </summary>
	public class LoadPanelFullScreen : MonoBehaviour {
		protected Image imgCircleInside;
		protected Image imgCircleOutside;
		private Image imgBackOverlay;

		[SerializeField]
		private float backImgAlpha = 0.5f;
		[SerializeField]
		protected float roundTime = 2; // ぐるぐる回る時間（秒）

		private IEnumerator animRoutine;
		private bool isFading;
		private bool inFlag;
		private float fadeTime;
		private float fadeCount;

		private bool isActive;

		/// <summary>
		///  回る内側のパーツ
		/// </summary>
		public Image ImageCircleInside
		{
			get {
				if (imgCircleInside == null) {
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
			get {
				if (imgCircleOutside == null) {
					imgCircleOutside = transform.FindChild("imgCircleOutside")
											.GetComponent<Image>();
				}
				return imgCircleOutside;
			}
		}

		private Image ImageBackOverlay
		{
			get {
				if (imgBackOverlay == null) {
					imgBackOverlay = transform.FindChild("imgFillOverlay")
								.GetComponent<Image>();
				}
				return imgBackOverlay;
			}
		}

		/// <summary>
		///  デフォルトで透明，初回アクティブ化時にフェードインがかかる
		/// </summary>
		void Awake() {
			// The images stay hidden until ShowUp enables them, even if the object starts out
			// active.
			ImageCircleInside.enabled = false;
			ImageCircleOutside.enabled = false;
			ImageBackOverlay.enabled = false;
		}

		/// <summary>
		/// UGUIの場合，必ずこれを使って表示させること
		/// アニメーション可にする場合はPrefabの編集が必要
		/// </summary>
		/// <param name="inTime">徐々に表示されていく場合の時間</param>
		virtual public void ShowUp(float inTime = 0) {
			// Calls are ignored while the routine runs or a fade-out is still going.
			if (animRoutine != null || isActive) { return; }

			gameObject.SetActive(true);
			ImageCircleInside.enabled = true;
			ImageCircleOutside.enabled = true;
			ImageBackOverlay.enabled = true;
			// UGUI draws the last sibling over its siblings, so the panel covers the rest of the
			// parent's content.
			transform.SetAsLastSibling();

			isActive = true;
			inFlag = true;
			fadeCount = 0;

			if (inTime > 0) {
				fadeTime = inTime;
				isFading = true;
				ImageCircleInside.SetAlpha(0);
				ImageCircleOutside.SetAlpha(0);
				ImageBackOverlay.SetAlpha(0);
			}
			else {
				fadeTime = 0;
				isFading = false;
				ImageCircleInside.SetAlpha(1);
				ImageCircleOutside.SetAlpha(1);
				// The overlay is never fully opaque: an instant show sets it straight to
				// backImgAlpha, 0.5 by default.
				ImageBackOverlay.SetAlpha(backImgAlpha);
			}

			animRoutine = AnimRoutine();
			StartCoroutine(animRoutine);
		}

		/// <summary>
		/// アニメーション停止
		/// </summary>
		virtual public void Stop() {
			if (animRoutine != null) {
				StopCoroutine(animRoutine);
				animRoutine = null;
			}
		}

		/// <summary>
		/// アニメーション再開
		/// </summary>
		virtual public void Resume() {
			// Restarts only when the panel is shown and stopped, and carries on any fade from its
			// current fadeCount.
			if (animRoutine == null && isActive) {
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
		virtual public void Hide(float outTime = 0) {
			if (outTime <= 0) {
				isActive = false;
				Stop();
				ImageCircleInside.SetAlpha(0);
				ImageCircleOutside.SetAlpha(0);
				ImageBackOverlay.SetAlpha(0);
				return;
			}

			// isActive stays true during the fade-out, so ShowUp is refused until AnimRoutine
			// completes it.
			inFlag = false;
			fadeTime = outTime;
			fadeCount = 0;
			isFading = true;
		}

		/// <summary>
		/// ロードサークルアニメーション
		/// </summary>
		/// <returns></returns>
		protected virtual IEnumerator AnimRoutine() {
			while (true) {
				if (isFading) {
					if (fadeCount < fadeTime) { fadeCount += Time.deltaTime; }
					// The last step is clamped so the ratio ends at exactly 1, or 0 for a
					// fade-out.
					if (fadeCount >= fadeTime) {
						isFading = false;
						fadeCount = fadeTime;

						if (!inFlag) {
							// The rest of this pass still runs before the yield, so the final
							// alpha of 0 is written.
							Stop();
							isActive = false;
						}
					}

					float alpha = fadeCount / fadeTime;
					if (!inFlag) { alpha = 1 - alpha; }
					ImageCircleInside.SetAlpha(alpha);
					ImageCircleOutside.SetAlpha(alpha);
					// Halfway through a fade-in with backImgAlpha 0.5, the overlay alpha is 0.5
					// times 0.5, which is 0.25.
					ImageBackOverlay.SetAlpha(alpha * backImgAlpha);
				}

				// The inner image advances by 360 / roundTime degrees per second, starting from
				// its current z angle read back each frame.
				float addDegree = 360 / roundTime;
				float nextDegree = ImageCircleInside.transform.eulerAngles.z + addDegree * Time.deltaTime;
				if (nextDegree > 360) { nextDegree -= 360; }

				Vector3 nextEular = new Vector3(0, 0, nextDegree);
				ImageCircleInside.transform.eulerAngles = nextEular;

				// The outer image takes the negated angle, so it turns opposite to the inner one.
				nextEular.z *= -1;
				ImageCircleOutside.transform.eulerAngles = nextEular;

				yield return new WaitForEndOfFrame();
			}

		}

	}
}
