/*
 * A popup effect that shows a gained point count. It plays the "EffStart" animation state and
 * destroys itself when its hide animation finishes or when it is disabled.
 */
using UnityEngine;

public class PointUpEff : EffCtrl
{
    [SerializeField]
    private UnityEngine.UI.Text lblGetPoint;
    private readonly int HashIDStart = Animator.StringToHash( "EffStart" );

    private int pointNum;
    public int PointNum
    {
        // Shows the value with a plus sign, e.g. 50 becomes "+50".
        set { this.pointNum = value ; this.lblGetPoint.text  = "+" + pointNum.ToString(); }
        }

    public override void PlayAnimation(){
        animator.Play(HashIDStart);
    }

    protected override void FinishHideAnimProcess( ){
        Destroy(gameObject);
    }

    void OnDisable()
    {
        Destroy(gameObject);
    }

}
