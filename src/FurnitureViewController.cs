/*
 * Two toggle buttons for the furniture screen. Each one swaps its sprite between on and off when
 * pressed. It then tells a FurnitureListDisp, found by scene-object name, which list to show: buy
 * or change. The display is looked up in Start, and ActionDone checks it for null, so a press that
 * finds no display only toggles the sprite. The two buttons differ only in the lookup path and the
 * list constant they pass.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using LitJson;
using Quarotor.Common.Network.Protocol;

public class FurnitureBuyBtn : UGUIMenuButton
{
	private FurnitureListDisp furnitureListDisp;
	[SerializeField]
	private Sprite onSprite;
	[SerializeField]
	private Sprite offSprite;
	private bool isOn = false;
	protected override void Awake ()
	{
		base.Awake();
	}

	protected override void Start () 
	{
		base.Start();
		furnitureListDisp = GameObject.Find("FurnitureListDisp").GetComponent<FurnitureListDisp>();
	}

    /// <summary>
    /// Setting true swaps in onSprite and makes OverlaySprite fully transparent. Setting false only
    /// swaps back to offSprite, so the overlay keeps zero alpha until something else changes it.
    /// </summary>
    public bool IsOn{
        get{
            return isOn;
        }
        set{
            isOn = value;
            if( isOn ){
                this.ButtonImage.sprite = this.onSprite;
                 Color col = OverlaySprite.color;
                 col.a =0f;
                 OverlaySprite.color = col;
            }else{
                this.ButtonImage.sprite = this.offSprite;
            }
        }
    }

	/// <summary>
	/// Clears focus, flips the toggle, then asks the display for the buy list. Prepare and
	/// OnPointerEnter run last, after the sprite has already changed.
	/// </summary>
	protected override void ActionDone()
	{
		base.isFocuce = false;
		IsOn = !IsOn;
		if(furnitureListDisp != null ){
			furnitureListDisp.ActionSelBtn(FurnitureListDisp.FURNITURE_LIST_BUY);
		}
        base.Prepare ();
        base.OnPointerEnter ();
    }
};

public class FurnitureChangeBtn : UGUIMenuButton
{
	private FurnitureListDisp furnitureListDisp;
	[SerializeField]
	private Sprite onSprite;
	[SerializeField]
	private Sprite offSprite;
	private bool isOn = false;
	
	protected override void Start () 
	{
		base.Start();
		// Unlike the buy button, this looks the display up under "Canvas", so the object must sit
		// at that path in the hierarchy.
		furnitureListDisp = GameObject.Find("Canvas/FurnitureListDisp").GetComponent<FurnitureListDisp>();
	}
	
	public bool IsOn{
		get{
			return isOn;
		}
		set{
			isOn = value;
			if( isOn ){
				this.ButtonImage.sprite = this.onSprite;
				Color col = OverlaySprite.color;
				col.a =0f;
				OverlaySprite.color = col;
			}else{
				this.ButtonImage.sprite = this.offSprite;
			}
		}
	}
	
	protected override void ActionDone()
	{
		base.isFocuce = false;
		IsOn = !IsOn;
		if(furnitureListDisp != null ){
			furnitureListDisp.ActionSelBtn(FurnitureListDisp.FURNITURE_LIST_CHANGE);
		}
		base.Prepare ();
		base.OnPointerEnter ();
	}
};
