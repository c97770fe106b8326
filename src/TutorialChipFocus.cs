/*
 * Bobs and spins a sprite arrow in the same loop as the banner arrow, raised by 0.25. It also
 * turns two circles tilted 45° on x in opposite directions about z, one full turn every two
 * seconds.
 */
using UnityEngine;

public class TutorialChipFocus : MonoBehaviour
{
    float loopTime = 1.1f;

    [SerializeField]
    AnimationCurve positionCurve;
    float countTime = 0f;

    SpriteRenderer arrowRender;
    SpriteRenderer imgOutCircle;
    SpriteRenderer imgInCircle;

    /// <summary>
    /// Seconds per circle turn: 360 / 2 gives 180 degrees per second.
    /// </summary>
    float aRoundTime = 2f;

    private void Awake()
    {
        arrowRender = this.transform.FindChild("imgArrow").GetComponent<SpriteRenderer>();
        imgOutCircle = this.transform.FindChild("imgCircleOut").GetComponent<SpriteRenderer>();
        imgInCircle = this.transform.FindChild("imgCircleIn").GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        countTime = 0f;
    }
    // Update is called once per frame
    private void Update()
    {
        countTime += Time.deltaTime;

        // Samples only the 0–0.7 part of the curve, resetting to 0 once the loop time is reached.
        float percent = (countTime / loopTime) * 0.7f;
        if (countTime >= loopTime)
        {
            countTime = 0f;
            percent = 0f;
        }

        float sinT = positionCurve.Evaluate(percent);

        Vector3 localEulerAngles = Vector3.zero;
        localEulerAngles.y = 360f * (countTime / loopTime);

        Vector3 localPosition = Vector3.zero;
        localPosition.y += sinT;
        localPosition.y += 0.25f;

        arrowRender.transform.localPosition = localPosition;
        arrowRender.transform.localEulerAngles = localEulerAngles;

        {
            float next = 360f / aRoundTime;
            // Adds to the outer circle's current z angle, so the rotation builds up frame by
            // frame; taking off 360 keeps the angle in range.
            float nextZ = imgOutCircle.transform.localEulerAngles.z + next * Time.deltaTime;
            if (nextZ > 360f) nextZ -= 360f;
            // x is reset to 45 every frame, so the tilt stays fixed while z turns.
            Vector3 localEulerAngles2 = new Vector3(45f, 0f, nextZ);

            imgOutCircle.transform.localEulerAngles = localEulerAngles2;

            // 内側の円は外側の円と逆向きに回転
            imgInCircle.transform.localEulerAngles = new Vector3(45f, 0f, -nextZ);
        }
    }
}
