/*
 * A sprite menu button that swaps between an on and an off sprite each time its action completes,
 * then notifies the ShopListDisp found by object name at Start and re-prepares itself.
 */
using UnityEngine;

public class MoveItemListBtn : Quarotor.Common.GUI.SpriteMenuButton {
	protected GameObject env;
	private ShopListDisp shopListDisp;
	[SerializeField]
	private Sprite onSprite;
	[SerializeField]
	private Sprite offSprite;
	
	private bool isOn = false;

	protected override void Awake(){
		base.Awake();
		Label.gameObject.GetComponent<Renderer>().sortingLayerName = "UI";
	}
	
	protected override void Start(){
		base.Start();
		env = GameObject.Find("ShopListDisp");
		if(env != null){
			shopListDisp = env.GetComponent<ShopListDisp>();
		}
	}

	public bool IsOn{
		get{
			return isOn;
		}
		set{
			isOn = value;
			// Turning on also sets the overlay's alpha to zero, while turning off leaves the
			// overlay colour as it was.
			if(isOn){
				ButtonImage.sprite = onSprite;
				Color c = OverlaySprite.color;
				c.a = 0;
				OverlaySprite.color = c;
			}else{
				ButtonImage.sprite = offSprite;
			}
		}
	}

	protected override void ActionDone(){
		isFocuce = false;
		IsOn = !isOn;
		if(shopListDisp != null){
			shopListDisp.ActionSelBtn(2,-1);
		}
		Prepare();
		OnPointerEnter();
	}
}
