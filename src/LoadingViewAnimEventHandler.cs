//
//  ロード時間を待つためだけのView
//
using UnityEngine;

/// <summary>
/// Holds one callback; each SetCallBackCombatStateChange call replaces the previous one, and
/// FinishAnimation invokes it only when one is set.
/// </summary>
public class LoadingViewAnimEventHandler : MonoBehaviour {

    public delegate void CallBackLoadAnimationChange();

    CallBackLoadAnimationChange animationEventCallBack;

    public void SetCallBackCombatStateChange( CallBackLoadAnimationChange callback ) {
        animationEventCallBack = callback;
    }

    public void FinishAnimation() {
        if( animationEventCallBack != null ) {
            animationEventCallBack();
        }
    }
}
