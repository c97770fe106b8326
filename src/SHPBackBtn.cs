/*
 * Back button for ShopView. IsOn switches between two sprites, and while it is on, presses do
 * nothing. Otherwise a completed press calls DoBackView on the ShopView found on the main camera,
 * then prepares the button again and replays the pointer-enter state.
 */
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common.GUI;

public class SHPBackBtn : UGUIMenuButton
{
    ShopView main;


    [SerializeField]
    Sprite onSprite;
    [SerializeField]
    Sprite offSprite;

    bool isOn;

    protected override void Start()
    {
        base.Start();
        main = Camera.main.gameObject.GetComponent<ShopView>();
    }

    public bool IsOn
    {
        get { return isOn; }
        set
        {
            isOn = value;

            if (isOn)
            {
                ButtonImage.sprite = onSprite;

                // Turning on clears the overlay's alpha; turning off does not bring it back.
                var color = OverlaySprite.color;
                color.a = 0f;
                OverlaySprite.color = color;
            }
            else
            {
                ButtonImage.sprite = offSprite;
            }
        }
    }


    protected override void ActionDone()
    {
        if (isOn) //押されたら押させないように
        {
            return;
        }
        
        if (main != null)
            main.DoBackView();

        base.Prepare();
        base.OnPointerEnter();
    }
}
