/*
 * Base for cut-in animations: Awake caches the sound manager and every child Animator, and
 * CheckEndAnimation polls them on layer 0.
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Audio;

/// <summary>
/// カットインアニメの基底クラス：子のアニメがすべて終わったら終了
/// </summary>
public class CutInAnimManager : MonoBehaviour
{
	#region Field
	protected SoundManager soundManager;
	private Animator[] animators;
	#endregion

	protected virtual void Awake()
	{
		soundManager = SingletonMonoBehaviour<SoundManager>.Instance;
		animators = GetComponentsInChildren<Animator>();
	}

	/// <summary>
	/// アニメーション終了判定
	/// </summary>
	/// <returns>すべての子アニメが最後まで再生されたらtrue</returns>
	public virtual bool CheckEndAnimation()
	{
		foreach (Animator animator in animators) {
			// normalizedTime reaches 1 at the end of one play of the current state, so a looping
			// state also passes after its first loop.
			if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
				return false;
			}
		}
		// With no child Animators the cut-in counts as finished at once.
		return true;
	}
}
