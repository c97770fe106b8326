/*
 * Drives a horizontal gauge with a status label, frame, symbol and damage-state banner, each found
 * as a child by name and cached on first access. SetPerValue only records a target ratio. Update
 * applies each changed ratio once by widening the overlay image beyond its base width, which Awake
 * records, in proportion to the missing fraction. Start sets the ratio to 1 only if SetPerValue
 * has not yet been called, so a value set before Start is kept.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲージ上のリマスク情報
/// </summary>
public class RossRatioGauge : MonoBehaviour
{
    /// <summary>
    /// 戦闘管理クラスの取得
    /// </summary>
    private CombatManager refCombatManager;
    /// <summary>
    /// Looked up through GetComponentInParent on first read and cached after that.
    /// </summary>
    protected CombatManager combatManager
    {
        get { return refCombatManager == null ? refCombatManager = GetComponentInParent<CombatManager>() : refCombatManager; }
    }

    /// <summary>
    /// The extra width added when the ratio is 0; it can be set in the inspector and defaults to
    /// 338.
    /// </summary>
    [SerializeField]
    private float GaugeMaxWidth = 338f;
    /// <summary>
    /// Base width taken from the overlay image in Awake; every resize adds to it.
    /// </summary>
    private Vector3 defaultSize = Vector3.zero;
    /// <summary>
    /// currentPercent is the ratio last applied, and nextPercent is the ratio requested.
    /// </summary>
    float currentPercent = 1f;

    float nextPercent;

    RectTransform refMaskArea;
    /// <summary>
    /// The maskArea child is found once, and the overlay image is searched for beneath it.
    /// </summary>
    private RectTransform MaskArea { get { return refMaskArea == null ? refMaskArea = this.transform.FindChild("maskArea").GetComponent<RectTransform>() : refMaskArea; } }

    Image imgGaugeFillOver = null;
    private Image ImageGaugeFillOver { get { return imgGaugeFillOver == null ? imgGaugeFillOver = MaskArea.FindChild("imgGauseInsideTop").GetComponent<Image>() : imgGaugeFillOver; } }
    
    private void Awake()
    {
        // Read before any resize, so the stored width is the unresized one.
        defaultSize = ImageGaugeFillOver.rectTransform.sizeDelta;
    }

    private void Start()
    {
        // Skipped when SetPerValue ran before Start, for example right after instantiation, so the
        // requested ratio survives.
        if( !isPrepared ){
            nextPercent = currentPercent = 1f;
        }
    }

    
	Image imgFrame = null;
	private Image ImageFrame { get { return imgFrame == null ? imgFrame = this.transform.FindChild("imgFrame").GetComponent<Image>() : imgFrame; } }

    Text lblStat = null;
    private Text LabelStat { get { return lblStat == null ? lblStat = this.transform.FindChild("lblStat").GetComponent<Text>() : lblStat; } }

    Image imgSymbol = null;
    private Image ImageSymbol { get { return imgSymbol == null ? imgSymbol = this.transform.Find("imgSymbol").GetComponent<Image>() : imgSymbol; } }

    Image imgUnitStateBanner = null;
    private Image ImageUnitStateBanner { get { return imgUnitStateBanner == null ? imgUnitStateBanner = this.transform.Find("imgUnitStateBanner").GetComponent<Image>() : imgUnitStateBanner; } }


    /// <summary>
    /// Set by SetPerValue; Start checks it.
    /// </summary>
    bool isPrepared = false;
    private void Update()
    {
        // 状態の変更がないなら処理しない
        if (currentPercent == nextPercent) return;
        // Stored first, so the same ratio is not applied again on the next frame.
        currentPercent = nextPercent;

        Vector3 sizeDelta = ImageGaugeFillOver.rectTransform.sizeDelta;
        // For example, with a base width of 20 and a ratio of 0.25: 20 + 338 × 0.75 = 273.5. A
        // ratio of 1 restores the base width.
        sizeDelta.x = defaultSize.x + GaugeMaxWidth * (1f - currentPercent);
        ImageGaugeFillOver.rectTransform.sizeDelta = sizeDelta;
    }

    /// <summary>
    /// ゲージの割合を設定
    /// </summary>
    /// <param name="per"></param>
    public void SetPerValue(float per)
    {
        // The value is not clamped, so a ratio above 1 makes the overlay narrower than its base
        // width.
        nextPercent = per;
        if (!isPrepared) isPrepared = true;
    }

    /// <summary>
    /// 表示ステータスを設定
    /// </summary>
    /// <param name="battalionName"></param>
    public void SetName(string battalionName)
    {
        LabelStat.text = battalionName;
    }

    /// <summary>
    /// 敵部隊のシンボルマークを設定
    /// </summary>
    public void SetEnemySymbol(Sprite imgSD)
    {
        ImageSymbol.sprite = imgSD;
        // The scale is reset to one on each call.
        ImageSymbol.transform.localScale = Vector3.one;
    }

    public void SetUnitState(UnitDef.UnitState unitState)
    {
        switch (unitState)
        {
            // None, and any state without a case, hide the banner.
            case UnitDef.UnitState.None:
                ImageUnitStateBanner.enabled = false;
                break;
            case UnitDef.UnitState.SlightDamaged:
                // Each call loads the sprite from Resources by path.
                ImageUnitStateBanner.sprite = Resources.Load<Sprite>("Images/CombatView/UnitBanner/StateIcon/SlightDamaged");
                ImageUnitStateBanner.enabled = true;
                break;
            case UnitDef.UnitState.HalfDamaged:
                ImageUnitStateBanner.sprite = Resources.Load<Sprite>("Images/CombatView/UnitBanner/StateIcon/HalfDamaged");
                ImageUnitStateBanner.enabled = true;
                break;
            case UnitDef.UnitState.BadlyDamaged:
                ImageUnitStateBanner.sprite = Resources.Load<Sprite>("Images/CombatView/UnitBanner/StateIcon/BadlyDamaged");
                ImageUnitStateBanner.enabled = true;
                break;
            case UnitDef.UnitState.Crushed:
                ImageUnitStateBanner.sprite = Resources.Load<Sprite>("Images/CombatView/UnitBanner/StateIcon/Crushed");
                ImageUnitStateBanner.enabled = true;
                break;
            default:
                ImageUnitStateBanner.enabled = false;
                break;
        }
    }

    /// <summary>
    /// フレームの色変更
    /// </summary>
    /// <param name="color"></param>
    public void SetFrameColor(Color color)
    {
        ImageFrame.color = color;
    }

    /// <summary>
    /// ラベルの色変更
    /// </summary>
    /// <param name="color"></param>
    public void SetLabelColor(Color color)
    {
        LabelStat.color = color;
    }
}
