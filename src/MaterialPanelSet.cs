/*
 * Holds a one-shot callback for a hide animation: FinishedAnim invokes the registered delegate, if
 * any, then clears it so it cannot fire twice.
 */
using UnityEngine;

public class MaterialPanelSet : MonoBehaviour {

	public delegate void HideAnimFinishDelegate();

	private HideAnimFinishDelegate animFinishedDelegate;

	public HideAnimFinishDelegate AnimationFinished{
		get{
			return animFinishedDelegate;
		}
		set{
			animFinishedDelegate = value;
		}
	}

	public void FinishedAnim(){
		if (animFinishedDelegate != null) {
			animFinishedDelegate();
		}
		animFinishedDelegate = null;
	}

}
