/*
 * Shows the remaining turn count on two digit displays, one for ones and one for tens.
 * UpdateCountDown stores the count, splits it into digits, activates the object and positions the
 * displays through SetLayOut. It then animates the ones digit and either sets or hides the tens
 * digit. FinishedUpdateNumber colours both digits from the stored count. SetSleep shows both
 * digits in a fixed two-digit layout, and the RectTransforms and final-turn notice are looked up
 * once and cached.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// ターン制限の数字表示
/// </summary>
public class RaidBossAttackInfo : MonoBehaviour
{
    public enum TurnStat
    {
        Default = 5         ,
        Caution = 3         ,
        Danger = 1          ,
    }

	/// <summary>
	/// Ones digit; the tens digit follows.
	/// </summary>
	[SerializeField]
	private DigitSegments digitSegments = null;

	[SerializeField]
	private DigitSegments digitSegments_10 = null;

	private RectTransform rectSegment = null;
    private RectTransform RectSegment
    {
        // The first read caches the RectTransform, and later reads reuse it.
        get { return rectSegment = rectSegment ?? digitSegments.GetComponent<RectTransform>(); } 
    }

	private RectTransform rectSegment_10 = null;
    private RectTransform RectSegment_10
    {
        get { return rectSegment_10 = rectSegment_10 ?? digitSegments_10.GetComponent<RectTransform>(); }
    }

    UnityEngine.GameObject lastTurnNotice = null;

    GameObject LastTurnNotice
    {
        // Found by the child name "FinalTurnInfo" on first use; if no such child exists, reading
        // .gameObject throws.
        get { return lastTurnNotice = lastTurnNotice ?? this.transform.Find("FinalTurnInfo").gameObject; }
    }

    /// <summary>
    /// The last count given to UpdateCountDown, which SetColor later reads to choose the colour.
    /// </summary>
    int realNumber = 0;

    public bool IsActive
    {
        get { return gameObject.activeSelf; }
    }

    /// <summary>
    /// カウントダウンの更新
    /// </summary>
    public void UpdateCountDown(int remainTurn)
    {
        realNumber = remainTurn;

        // For example, 13 splits into ones 3 and tens 1, and -2 gives -2 and 0.
        int num1keta = remainTurn % 10;
        int num10keta = remainTurn / 10;

        // Negative input makes % negative, so both digits are clamped to 0.
        num1keta = num1keta < 0 ? 0 : num1keta;
        num10keta = num10keta < 0 ? 0 : num10keta;

        this.gameObject.SetActive(true);

        SetLayOut(remainTurn);

        // The ones digit changes through the animated StartUpdateNumber, while the tens digit is
        // set directly.
        digitSegments.StartUpdateNumber(num1keta, 0.02f, 20, true);
        // The tens digit appears only for counts of 10 or more.
        if (num10keta > 0)
        {
            digitSegments_10.gameObject.SetActive(true);
            digitSegments_10.SetNumber(num10keta);
        }
        else
        {
            digitSegments_10.gameObject.SetActive(false);
        }
    }

    public void SetLayOut( int remainTurn )
    {
        int num10Head = remainTurn / 10;

        // Two-digit counts are scaled to 0.9; a tens digit of 1 sits at x 210 and larger tens
        // digits at x 220. Single digits sit at x 200 at full scale; for example, 15 gives (210,
        // -30) and 25 gives (220, -30).
        if (num10Head > 0)
        {
            RectSegment.localScale = 0.9f * Vector3.one;
            RectSegment_10.localScale = 0.9f * Vector3.one;

            if (num10Head == 1)
            {
                RectSegment.anchoredPosition = new Vector2(210f, -30f);
                RectSegment_10.anchoredPosition = new Vector2(210f, -30f);
            }
            else
            {
                RectSegment.anchoredPosition = new Vector2(220f, -30f);
                RectSegment_10.anchoredPosition = new Vector2(220f, -30f);
            }
        }
        else
        {
            RectSegment_10.anchoredPosition = new Vector2(200f, -30f);
            RectSegment.anchoredPosition = new Vector2(200f, -30f);

            RectSegment.localScale = Vector3.one;
            RectSegment_10.localScale = Vector3.one;
        }
    }

    public void SetFinalTurnInfo()
    {
        LastTurnNotice.SetActive( true );
    }

    public void FinishedUpdateNumber()
    {
        SetColor();
    }

    void SetColor()
    {
        // For example, 5 is green, 3 or 2 is yellow, and 1, 0 or a negative count is red.
        if (realNumber > 3)
        {
            digitSegments.SetColor(Color.green);
            digitSegments_10.SetColor(Color.green);
        }
        else if (realNumber > 1)
        {
            digitSegments.SetColor(Color.yellow);
            digitSegments_10.SetColor(Color.yellow);
        }
        else
        {
            digitSegments.SetColor(Color.red);
            digitSegments_10.SetColor(Color.red);
        }
    }

    /// <summary>
    /// Uses the given count instead of realNumber: any value above 3 gives green and any other
    /// value gives yellow.
    /// </summary>
    void SetColor( int remainTurn)
    {
        if (remainTurn > 3)
        {
            digitSegments.SetColor(Color.green);
            digitSegments_10.SetColor(Color.green);
        }
        else if (remainTurn <= 3)
        {
            digitSegments.SetColor(Color.yellow);
            digitSegments_10.SetColor(Color.yellow);
        }
        else
        {
            digitSegments.SetColor(Color.red);
            digitSegments_10.SetColor(Color.red);
        }
    }

    public void SetSleep()
    {
        // 99 selects green and the two-digit layout at x 220 and scale 0.9.
        SetColor(99);
        SetLayOut( 99 );

        digitSegments.gameObject.SetActive(true);
        digitSegments_10.gameObject.SetActive(true);
        // The ones digit gets SetSleep(false) and the tens digit SetSleep(true); the effect of
        // each depends on DigitSegments.
        digitSegments.SetSleep(false);
        digitSegments_10.SetSleep(true);
    }


    public void Show()
    {
        // Toggles the whole object, including both digits.
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

}
