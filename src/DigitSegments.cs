/*
 * Drives one seven-segment digit: the current number picks a row of Patterns, and Refresh colours
 * each segment image with onColor where the row is on and the digit isn't asleep, otherwise
 * offColor. SetNumber shows a digit at once and cancels any spin, while StartUpdateNumber runs a
 * coroutine that steps the digit forward before settling on the target.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 7セグメントの数字1桁表示
/// </summary>
public class DigitSegments : MonoBehaviour
{
	#region 定義
	/// <summary>
	/// 数字ごとの点灯セグメント（a,b,c,d,e,f,g の順）
	/// </summary>
	private static readonly bool[][] Patterns = {
		new bool[] { true,  true,  true,  true,  true,  true,  false },
		new bool[] { false, true,  true,  false, false, false, false },
		new bool[] { true,  true,  false, true,  true,  false, true  },
		new bool[] { true,  true,  true,  true,  false, false, true  },
		new bool[] { false, true,  true,  false, false, true,  true  },
		new bool[] { true,  false, true,  true,  false, true,  true  },
		new bool[] { true,  false, true,  true,  true,  true,  true  },
		new bool[] { true,  true,  true,  false, false, false, false },
		new bool[] { true,  true,  true,  true,  true,  true,  true  },
		new bool[] { true,  true,  true,  true,  false, true,  true  },
	};
	#endregion

	#region シリアライズ変数
	/// <summary>
	/// セグメント画像（a〜g）
	/// </summary>
	[SerializeField]
	private Image[] segments;
	/// <summary>
	/// 消灯セグメントの色
	/// </summary>
	[SerializeField]
	private Color offColor = new Color(1f, 1f, 1f, 0.15f);
	#endregion

	#region 変数
	private int number;
	private Color onColor = Color.white;
	/// <summary>
	/// While true every segment takes offColor; the number is kept, so waking shows the same digit
	/// again.
	/// </summary>
	private bool isSleep;
	/// <summary>
	/// The running spin coroutine, or null; both setters stop it first so only one coroutine drives
	/// the digit.
	/// </summary>
	private Coroutine routine;
	#endregion

	#region 表示
	/// <summary>
	/// 数字を即時に表示する（0〜9 の範囲に丸める）
	/// </summary>
	public void SetNumber(int num)
	{
		if (routine != null) {
			StopCoroutine(routine);
			routine = null;
		}
		Show(num);
	}

	/// <summary>
	/// 数字を回してから num で止める。interval 秒ごとに count 回切り替え、
	/// isNotify なら止まったときに親の RaidBossAttackInfo.FinishedUpdateNumber を呼ぶ
	/// </summary>
	public void StartUpdateNumber(int num, float interval, int count, bool isNotify)
	{
		if (routine != null) {
			StopCoroutine(routine);
		}
		routine = StartCoroutine(UpdateNumber(num, interval, count, isNotify));
	}

	/// <summary>
	/// 点灯色を変える
	/// </summary>
	public void SetColor(Color color)
	{
		onColor = color;
		Refresh();
	}

	/// <summary>
	/// 休止表示（全セグメント消灯）にする／戻す
	/// </summary>
	public void SetSleep(bool sleep)
	{
		isSleep = sleep;
		Refresh();
	}
	#endregion

	#region 内部処理
	private IEnumerator UpdateNumber(int num, float interval, int count, bool isNotify)
	{
		for (int i = 1; i <= count; i++) {
			// Each step advances from the digit shown: starting at 7 with count 4 it shows 8, 9,
			// 0, 1, then num.
			Show((number + 1) % 10);
			yield return new WaitForSeconds(interval);
		}
		Show(num);
		routine = null;
		if (isNotify) {
			RaidBossAttackInfo owner = GetComponentInParent<RaidBossAttackInfo>();
			if (owner != null) {
				owner.FinishedUpdateNumber();
			}
		}
	}

	private void Show(int num)
	{
		// Clamped so 12 shows 9 and -3 shows 0; Refresh relies on this to index Patterns.
		number = Mathf.Clamp(num, 0, 9);
		Refresh();
	}

	private void Refresh()
	{
		bool[] pattern = Patterns[number];
		// Bounded by both arrays, so with fewer than seven images the rest are ignored; null slots
		// are skipped.
		for (int i = 0; i < segments.Length && i < pattern.Length; i++) {
			if (segments[i] != null) {
				segments[i].color = (pattern[i] && !isSleep) ? onColor : offColor;
			}
		}
	}
	#endregion
}
