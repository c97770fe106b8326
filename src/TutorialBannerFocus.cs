/*
 * Moves the child arrow image named imgArrow in a repeating loop. Each frame it advances a timer,
 * samples the inspector curve for the vertical offset, and turns the arrow about its y axis once
 * per loop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialBannerFocus : MonoBehaviour
{
    [SerializeField]
    float loopTime = 1.1f;

    [SerializeField]
    AnimationCurve positionCurve;
    float countTime = 0f;

    Image arrowRender;

    private void Awake()
    {
        arrowRender = this.transform.FindChild("imgArrow").GetComponent<Image>();
    }

    private void Start()
    {
        countTime = 0f;
    }
    
    private void Update()
    {
        countTime += Time.deltaTime;

        // Only the 0–0.7 part of the curve is used; for example, 0.55 s into a 1.1 s loop gives
        // 0.35.
        float percent = (countTime / loopTime) * 0.7f;
        if (countTime >= loopTime)
        {
            // At the end of a loop the timer and the sample both reset, so that frame shows the
            // curve start and zero rotation.
            countTime = 0f;
            percent = 0f;
        }

        float sinT = positionCurve.Evaluate(percent);

        Vector3 localEulerAngles = Vector3.zero;
        localEulerAngles.y = 360f * (countTime / loopTime);

        Vector3 localPosition = Vector3.zero;
        localPosition.y += sinT;

        arrowRender.transform.localPosition = localPosition;
        arrowRender.transform.localEulerAngles = localEulerAngles;
    }
}
