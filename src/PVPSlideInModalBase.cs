/*
 * Base for modals that close with a fade: ClosePopup plays the Animator's FadeOut state, waits
 * with input locked until layer 0 reaches normalized time 1, then unlocks and hides.
 */
using UnityEngine;
using System.Collections;

using Quarotor.Common.GUI;

/// <summary>スライド表示するモーダルの基底</summary>
[RequireComponent (typeof(Animator))]
public abstract class PVPSlideInModalBase : BaseModal {
	private static readonly int HashIDModalFadeOut = Animator.StringToHash("FadeOut");

	#region プロパティ
	public Animator animator{
		get{
			if(refAnimator == null){
				refAnimator = GetComponent<Animator>();
			}
			return refAnimator;
		}
	}
	#endregion

	#region プライベート変数
	private Animator refAnimator = null;
	#endregion

	#region プロテクトメンバ関数
	protected virtual void ClosePopup()
	{
		StartCoroutine(WaitForClose());
	}
	
	private IEnumerator WaitForClose()
	{
		LockClick();
		// フェードアウト開始
		animator.Play(HashIDModalFadeOut);
		do {
			yield return null;
		} while(animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f);

		UnlockClick();
		Hide();
	}
	#endregion
}
