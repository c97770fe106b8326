/*
 * Sprite menu button that starts the battle on the sally unit selection screen. At Start it finds
 * SallyUnitSel on the scene object named SallyUnitSelect. A click release locks clickable objects
 * when the button is enabled and unused. When the base button reports the action done, it asks
 * SallyUnitSel to start the battle and speeds up the child selection animation. IsOn swaps between
 * the on and off sprites and, while on, suppresses hover feedback.
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.GUI;

public class BattleStartBtn : SpriteMenuButton
{
    protected GameObject env;
    private SallyUnitSel sallyUnitSel;

    [SerializeField]
    private Sprite onSprite;
    [SerializeField]
    private Sprite offSprite;

    private bool isOn;

    protected override void Awake()
   	{
		base.Awake ();
		Label.GetComponent<Renderer>().sortingLayerName = "UI";
	}

    protected override void Start()
    {
        base.Start();
        env = GameObject.Find("SallyUnitSelect");

        if(env != null)
        {
            sallyUnitSel = env.GetComponent<SallyUnitSel>();
        }
    }

    public bool IsOn
    {
        get
        {
            return isOn;
        }
        set
        {
            isOn = value;
            if (isOn)
            {
                ButtonImage.sprite = onSprite;
                Color color = OverlaySprite.color;
                // Turning on hides the overlay by zeroing its alpha; turning off leaves the
                // overlay alpha unchanged.
                color.a = 0;
                OverlaySprite.color = color;
            }
            else
            {
                ButtonImage.sprite = offSprite;
            }
        }
    }

    protected override void OnClickUp()
    {
        if (!IsEnable || IsUsed) return;
        SetIsLockClickableObj(true);

        base.OnClickUp();
    }

    //ボタンの選択があった時
    protected override void ActionDone()
    {
        if(sallyUnitSel != null)
        {
            sallyUnitSel.ActionSelBtn((int)SallyUnitSel.ClickType.StartBattle, 0);
            transform.FindChild("selectedAnime").GetComponent<Animator>().speed = 5.0f;
        }

        Prepare();

        // マウスオーバー状態の表示を行う
        if (IsPointerIn())
            base.OnPointerEnter();
    }

    protected override void OnPointerEnter()
    {
        if (!isOn)
            base.OnPointerEnter();
    }

    protected override void OnPointerExit()
    {
        if (!isOn)
            base.OnPointerExit();
    }
}
