/*
 * A panel that reports clicks from a ClickableObj on the same GameObject, fetched on first use and
 * cached. It also holds a one-shot hide-animation callback that FinishedAnim fires once and then
 * clears.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class PlayerInfoPanel : MonoBehaviour {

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

	private ClickableObj clickArea;
	private ClickableObj ClickArea{
		get{
			if (clickArea == null) {
				clickArea = GetComponent<ClickableObj> ();
			}
			return clickArea;
		}
	}

    public bool ClickAction()
    {
		return ClickArea.ActionClickUp ();
    }

	public void FinishedAnim(){
		if (animFinishedDelegate != null) {
			animFinishedDelegate ();
		}
		animFinishedDelegate = null;
	}
}
