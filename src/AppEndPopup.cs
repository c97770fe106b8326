/*
 * Freezes the rest of the scene while a quit-confirmation popup is open and unfreezes it when the
 * popup closes. GetComponentInsts records every GameObject under this popup's root.
 * StopAllGameObject then pauses or disables particles, behaviours, animators, clickable objects
 * and colliders outside that set, keeping each group in its own array. Update polls the two
 * buttons: Yes quits the application and No hides the popup. FinishHideAnimation replays the
 * stored arrays through ReStartGameObjects, fires the callback and brings back the web view that
 * Show hid.
 */
using System;
using Quarotor.Common.GUI;
using Quarotor.Common.Network.Connect;
using Quarotor.Foundation;
using Quarotor.Common.Network.AssetBundle;

using DG.Tweening;

using MU.MessageData;
using MU.MasterData;

using UnityEngine;
using UnityEngine.UI;

public class AppEndPopup : BasePopup
{
    /// <summary>
    /// Cached on first access of BtnYes. A missing child path makes the getter throw, because
    /// GetComponent is then called on a null result.
    /// </summary>
    private UGUIMenuButton btnYes = null;

    public UGUIMenuButton BtnYes
    {
        get
        {
            if ( btnYes == null )
            {
                btnYes = transform.FindChild( "imgPanelBack/btnYes" ).GetComponent<UGUIMenuButton>();
            }
            return btnYes;
        }
    }

    private UGUIMenuButton btnNo = null;

    /// <summary>
    /// Uses the same lazy lookup and caching as BtnYes, with the btnNo child path.
    /// </summary>
    public UGUIMenuButton BtnNo
    {
        get
        {
            if ( btnNo == null )
            {
                btnNo = transform.FindChild( "imgPanelBack/btnNo" ).GetComponent<UGUIMenuButton>();
            }
            return btnNo;
        }
    }

    /// <summary>
    /// Every GameObject under the popup's root, filled by GetComponentInsts. Each filter in
    /// StopAllGameObject skips objects in this set, so the popup itself keeps running.
    /// </summary>
    private GameObject[] selfChildGameObjects;

    /// <summary>
    /// Each array below holds exactly the components StopAllGameObject changed, so
    /// ReStartGameObjects undoes those changes and nothing else.
    /// </summary>
    private MonoBehaviour[] stopBehaviors;

    private MonoBehaviour[] stopOutBehaviors;

    private ParticleSystem[] stopParticles;

    private Animator[] stopAnimators;

    private ClickableObj[] stopClickableObj;

    private Collider[] stopCollider;

    protected override void GetComponentInsts()
    {
        base.GetComponentInsts();
        // GetComponentsInChildren includes the root's own Transform and, with its default
        // argument, only active objects.
        var transforms = this.transform.root.GetComponentsInChildren<Transform>();
        selfChildGameObjects = new GameObject[transforms.Length];
        for ( int i = 0; i < transforms.Length; i++ )
        {
            selfChildGameObjects[i] = transforms[i].gameObject;
        }

        // The freeze runs only after the exclusion list is built, because every filter reads
        // selfChildGameObjects.
        StopAllGameObject();
    }

    public void Show( PopupActCallBack callBack )
    {
        // The web view is hidden before the base show, and FinishHideAnimation restores it with
        // ReturnVisibility.
        if ( WebViewPopup.Instance != null )
        {
            WebViewPopup.Instance.HideTemporarilyWebView();
        }

        base.Show( callBack );
    }

    void Update()
    {
        // While the screen is locked, no button input is read.
        if ( isLockScreen )
        {
            return;
        }

        if ( BtnYes.ClickAction() )
        {
            Application.Quit();
            return;
        }

        if ( BtnNo.ClickAction() )
        {
            isLockScreen = false;
            // Both buttons are marked used before Hide, so neither acts again while the popup
            // closes.
            BtnYes.IsUsed = true;
            BtnNo.IsUsed = true;
            Hide();
            return;
        }
    }


    public override void FinishHideAnimation()
    {
        // The scene restarts before the callback runs, so the callback (which receives 0) sees the
        // other objects active again.
        ReStartGameObjects();

        if ( PopUpActCallBack != null )
        {
            PopUpActCallBack( 0 );
        }

        if ( WebViewPopup.Instance != null )
        {
            WebViewPopup.Instance.ReturnVisibility();
        }
    }

    /// <summary>
    /// Each group follows one pattern. A predicate keeps components that are enabled or playing and
    /// whose GameObject is not in selfChildGameObjects (FindIndex returns -1). Array.FindAll
    /// collects them, and the loop pauses, disables or locks them.
    /// </summary>
    public virtual void StopAllGameObject()
    {
        Predicate<ParticleSystem> particlesCondition = ( ParticleSystem obj ) => {
            return obj.isPlaying && obj != this &&
                Array.FindIndex<GameObject>(selfChildGameObjects, ( GameObject gameObject ) => {
                return gameObject == obj.gameObject;
            } ) < 0;
        };
        // Only particles that are already playing are paused, so the Play call in
        // ReStartGameObjects does not start idle ones.
        stopParticles = Array.FindAll<ParticleSystem>(GameObject.FindObjectsOfType<ParticleSystem>(), particlesCondition);
        foreach ( var item in stopParticles )
        {
            item.Pause();
        }

        Predicate<MonoBehaviour> behaviorsCondition = ( MonoBehaviour obj ) => {
            return obj.enabled && obj != this &&
                Array.FindIndex<GameObject>(selfChildGameObjects, ( GameObject gameObject ) => {
                return gameObject == obj.gameObject;
            } ) < 0;
        };
        // Searches only under this popup's own transform, unlike the scene-wide searches below.
        stopBehaviors = Array.FindAll<MonoBehaviour>(
            transform.GetComponentsInChildren<MonoBehaviour>(), behaviorsCondition);
        foreach ( var item in stopBehaviors )
        {
            item.enabled = false;
        }

        // A scene-wide behaviour is left enabled if its GameObject also carries an Image, Text,
        // Renderer, Canvas or EventSystem, so visible UI, rendering and event handling keep
        // working.
        Predicate<MonoBehaviour> outBehaviorsCondition = ( MonoBehaviour obj ) => {
            return obj.enabled && obj != this &&
                obj.GetComponent<Image>() == null &&
                obj.GetComponent<Text>() == null &&
                obj.GetComponent<Renderer>() == null &&
                obj.GetComponent<Canvas>() == null &&
                obj.GetComponent<UnityEngine.EventSystems.EventSystem>() == null &&
                Array.FindIndex( selfChildGameObjects, ( GameObject gameObject ) => {
                return gameObject == obj.gameObject;
            } ) < 0;
        };
        stopOutBehaviors = Array.FindAll<MonoBehaviour>(
            MonoBehaviour.FindObjectsOfType<MonoBehaviour>(), outBehaviorsCondition);
        foreach ( var item in stopOutBehaviors )
        {
            item.enabled = false;
        }

        Predicate<Animator> animatorsCondition = ( Animator obj ) => {
            return obj.enabled && obj != this &&
                Array.FindIndex<GameObject>(selfChildGameObjects, ( GameObject gameObject ) => {
                return gameObject == obj.gameObject;
            } ) < 0;
        };
        stopAnimators = Array.FindAll<Animator>(
            UnityEngine.Object.FindObjectsOfType<Animator>(), animatorsCondition);
        foreach ( var item in stopAnimators )
        {
            item.enabled = false;
        }

        Predicate<ClickableObj> clickableObjCondition = ( ClickableObj obj ) => {
            return obj.enabled && obj != this &&
                Array.FindIndex<GameObject>(selfChildGameObjects, ( GameObject gameObject ) => {
                return gameObject == obj.gameObject;
            } ) < 0;
        };
        stopClickableObj = Array.FindAll<ClickableObj>(
            UnityEngine.Object.FindObjectsOfType<ClickableObj>(), clickableObjCondition);
        foreach ( var item in stopClickableObj )
        {
            // ClickableObj is locked through SetLock rather than disabled, and ReStartGameObjects
            // unlocks it with SetLock(false).
            item.SetLock( true );
        }

        Predicate<Collider> clliderCondition = ( Collider obj ) => {
            return obj.enabled && obj != this &&
                Array.FindIndex<GameObject>(selfChildGameObjects, ( GameObject gameObject ) => {
                return gameObject == obj.gameObject;
            } ) < 0;
        };
        stopCollider = Array.FindAll<Collider>(
            UnityEngine.Object.FindObjectsOfType<Collider>(), clliderCondition);
        foreach ( var item in stopCollider )
        {
            item.enabled = false;
        }
    }

    /// <summary>
    /// Must run after StopAllGameObject, which assigns the arrays; otherwise they are null and the
    /// first foreach throws. Entries destroyed while the popup was open compare equal to null in
    /// Unity and are skipped.
    /// </summary>
    public void ReStartGameObjects()
    {
        foreach ( var item in stopParticles )
        {
            if ( item != null )
            {
                item.Play();
            }
        }
        foreach ( var item in stopBehaviors )
        {
            if ( item != null )
            {
                item.enabled = true;
            }
        }
        foreach ( var item in stopOutBehaviors )
        {
            if ( item != null )
            {
                item.enabled = true;
            }
        }
        foreach ( var item in stopAnimators )
        {
            if ( item != null )
            {
                item.enabled = true;
            }
        }
        foreach ( var item in stopClickableObj )
        {
            if ( item != null )
            {
                item.SetLock( false );
            }
        }

        foreach ( var item in stopCollider )
        {
            if ( item != null )
            {
                item.enabled = true;
            }
        }
    }
}
