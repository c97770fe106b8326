/*
 * A sprite button that swaps between on and off sprites each time its action completes. It reports
 * a select-item code to the ShopListDisp component found on the object named ShopListDisp. When it
 * turns on, it also makes its overlay fully transparent.
 */
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

public class ShopSelItemBtn : SpriteMenuButton {
    
    protected GameObject env;
    private ShopListDisp shopListDisp;
    [SerializeField]
    private Sprite onSprite;
    [SerializeField]
    private Sprite offSprite;
    private bool isOn;
        
    protected override void Awake(){
        base.Awake();
        Label.GetComponent<Renderer> ().sortingLayerName = "UI";
    }
    
    protected override void Start(){
        base.Start ();
        // The object is found by name at Start; if there is none, ActionDone still toggles the
        // button but reports nothing.
        env = GameObject.Find ("ShopListDisp");
        if ( env != null ) {
            shopListDisp = env.GetComponent<ShopListDisp>();
        }
    }
        
    public bool IsOn {
        get {
            return isOn;
        }
        set {
            isOn = value;
            // Turning off only swaps the sprite back and leaves the overlay alpha at 0.
            if (isOn) {
                ButtonImage.sprite = onSprite;
                Color tmpColor = OverlaySprite.color;
                tmpColor.a = 0f;
                OverlaySprite.color = tmpColor;
            } else {
                ButtonImage.sprite = offSprite;
            }
        }
    }
    
    /// <summary>
    /// Clears focus and flips IsOn, reports the selection, then calls Prepare and OnPointerEnter
    /// again so the button is ready for its next press.
    /// </summary>
    protected override void ActionDone(){
        isFocuce = false;
        IsOn = !isOn;
        if ( shopListDisp != null ){
            shopListDisp.ActionSelBtn(ShopListDisp.SHOP_LIST_BTN_SEL_ITEM, 0);
        }
        Prepare();
        OnPointerEnter();
    }
}
