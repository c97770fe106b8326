/*
 * A confirmation menu button that plays its own click sound and runs its press, highlight and
 * blink states by hand in ClickAction, which a caller polls each frame until it returns true.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Common.Audio;
using Quarotor.Foundation;

public class BtnReplacementPopupYes : UGUIMenuButton 
{
    private AudioClip clickSE;
    protected override void Awake()
    {
        base.Awake();
    }

	// Use this for initialization
	protected override void Start () 
	{
        // The sound manager is found by object name, so that object must exist in the scene before
        // this button starts.
        UnitOrganizationSoundManager sound = (GameObject.Find("UnitOrganizationSoundManager")).gameObject.GetComponent<UnitOrganizationSoundManager>();
        clickSE = sound.SEClips[1];

        base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () 
	{
        base.Update();
	}
    protected override void ActionDone()
    {
    }

    /// <summary>
    /// タップしたときの処理（spritemenubuttonと同じ）
    /// </summary>
    public override bool ClickAction()
    {
        // A used or disabled button reports nothing. An accepted press clears focus and selection,
        // starts blinking and plays the click sound; true comes back once blinkLeftTime has run
        // down to zero, or at once when blinkTime is zero or less.
        if (IsUsed || !isEnable) return false;

        if (isBlink)
        {
            if (blinkLeftTime <= 0f)
            {
                isBlink = false;
                return true;
            }
        }
        else
        {
            if (ActionClickUp())
            {
                isFocuce = false;
                isSelect = false;
                ChangeColorWithState();
                isBlink = true;
                blinkLeftTime = blinkTime;
                nextBlinkTime = blinkTime - blinkInterval;

                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(clickSE);

                if (blinkLeftTime <= 0f)
                {
                    return true;
                }
            }
            else if (!isSelect && ActionClickOn())
            {
                isSelect = true;
                ChangeColorWithState();
            }
            else if (isSelect && !ActionClickOn())
            {
                isSelect = false;
                ChangeColorWithState();
            }
        }
        return false;
    }
}
