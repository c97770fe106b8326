/*
 * Deploy animation built on CutInAnimManager. OnPlaySE plays the deploy sound. On the first tap,
 * CheckEndAnimation sets every child Animator to three times speed, then defers the end check to
 * the base class.
 */
using UnityEngine;
using Quarotor.Foundation;

public class UnitDeployAnim : CutInAnimManager {
	[SerializeField]
	private AudioClip deployAnimSE;
	const float fastforwardSpped = 3.0f;
	bool isFastForward;

	Quarotor.Foundation.CustomInputManager inputManager;
	Quarotor.Foundation.CustomInputManager InputeManager {
		get {
			if (inputManager == null) {
				inputManager	=	SingletonMonoBehaviour<CustomInputManager>.Instance;
			}
			return inputManager;
		}
	}

	protected override void Awake () {
		base.Awake();
	}

	public void OnPlaySE () {
		soundManager.PlaySE(deployAnimSE);
	}

	public override bool CheckEndAnimation () {

		if (InputeManager.GetSingleTouchUp() && !isFastForward) {
			// The flag stops later taps from reapplying the speed; nothing in this class resets
			// it.
			isFastForward = true;
			Animator[] datas = GetComponentsInChildren<Animator>();
			foreach (Animator data in datas)
			{
				data.speed = fastforwardSpped;
			}
		}
		return base.CheckEndAnimation();
	}
}
