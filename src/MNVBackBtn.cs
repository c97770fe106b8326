/*
 * Back button for the maneuver screen: on release it locks clickable objects, and when the action
 * completes it calls DoBackView on the ManeuverView found on the MainCamera object, then unlocks
 * and restores the button's idle or hover look.
 */
using UnityEngine;
using Quarotor;

public class MNVBackBtn : Quarotor.Common.GUI.UGUIMenuButton  {
    protected GameObject env;
    private ManeuverView main;
    private ManeuverView Main
    {
        get 
        {
            if (main == null)
            {
                env = GameObject.Find("MainCamera");
                if( env != null ) {
                    main = env.GetComponent<ManeuverView>();
                }
            }
            return (main);
        }
    }


    protected override void Start()
    {
        base.Start();
    }

    protected override void OnClickUp()
    {
        SetIsLockClickableObj(true);
        base.OnClickUp();
    }

	protected override void ActionDone()
	{
		if( Main != null ){
			Main.DoBackView();
		}
		SetIsLockClickableObj(false);

		// ボタンを元に戻す
		base.Prepare();

		// マウスポインタがはいっていたときはもとに戻す
		if( IsPointerIn() ) {
			OnPointerEnter();
		}

	}
}
