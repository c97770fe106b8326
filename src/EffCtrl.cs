/*
 * Base for animated popup effects. It caches the required Animator on first use, controls playback
 * through the animator's speed, holds one action callback, and plays a sound effect and a jingle
 * through the soundManager it inherits.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class EffCtrl : BaseWindow
{
    //コールバック用デリゲート
    public delegate void PopupActCallBack(int actTag = 0);
    protected PopupActCallBack PopUpActCallBack;

    public void CallBackPopupAct(PopupActCallBack callback)
    {
        this.PopUpActCallBack = callback;
    }

    //========================================
    //========================================
    protected Animator animator
    {
        get {
            // Looked up once, then cached; RequireComponent ensures an Animator is on the same
            // object.
            if( _animator == null ) _animator = GetComponent<Animator>();
            return _animator;
        }
    }
    private Animator _animator;

    //========================================
    //========================================
    public virtual void PlayAnimation(){}
    public virtual void StartAnimation( float speed = 1f ){ this.animator.speed = speed; }
    /// <summary>
    /// Speed 0 freezes the animator on its current frame; StartAnimation resumes it at the given
    /// speed.
    /// </summary>
    public virtual void StopAnimation(){ this.animator.speed = 0f; }


    //========================================
    // AudioSource 単品再生
    //========================================
    private AudioSource se;

    public void StartSe(){
        this.se = soundManager.PlaySE( GenAudioRes.SEClips.Cancel );
    }

    public void StopSe(){
        // Must follow StartSe, since se stays null until then. Destroying the source's GameObject
        // stops the clip.
        Destroy(this.se.gameObject);
    }

    public void StartJingle1()
    {
        soundManager.PlayJingle (GenAudioRes.JingleClip.AbilityLvUp);
    }

}
