/*
 * Bobs and spins the child sprite arrow named imgArrow in a 1.1 s loop: the vertical offset comes
 * from the inspector curve plus 0.5, and the arrow makes one y turn per loop.
 */
using DG.Tweening;
using UnityEngine;

public class TutorialFocusArrowLoop : MonoBehaviour
{
    float loopTime = 1.1f;

    [SerializeField]
    AnimationCurve positionCurve;
    float countTime = 0f;

    SpriteRenderer arrowRender;

    private void Awake()
    {
        arrowRender = this.transform.FindChild("imgArrow").GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        countTime = 0f;
    }
    
    private void Update()
    {
        countTime += Time.deltaTime;

        // Only the 0–0.7 part of the curve is used, and it resets to 0 at the end of the loop.
        float percent = ( countTime / loopTime ) * 0.7f;
        if ( countTime >= loopTime )
        {
            countTime = 0f;
            percent = 0f;
        }

        float sinT = positionCurve.Evaluate( percent );

        Vector3 localEulerAngles = Vector3.zero;
        localEulerAngles.y = 360f * ( countTime / loopTime );

        Vector3 localPosition = Vector3.zero;
        localPosition.y += sinT;
        // Raises the arrow 0.5 above the curve offset.
        localPosition.y += 0.5f;

        arrowRender.transform.localPosition = localPosition;
        arrowRender.transform.localEulerAngles = localEulerAngles;
    }
}
