using UnityEngine;
using Quarotor.Unity3D;
using Quarotor.Common.GUI;

public class ASPopupOKBtn : UGUIMenuButton
{
	#region Private field
	protected GameObject env;

	private AreaSelectView main;

	#endregion

	#region Property
	
	private AreaSelectView Main
	{
		get
		{
			// The camera search runs again on every access until an AreaSelectView has been found.
			if (main == null) {
				env = GameObject.Find( "MainCamera" );
				if( env != null ) {
					main = env.GetComponent<AreaSelectView>();
				}
			}
			return main;
		}
	}

	#endregion
	
	/// <summary>
	/// Start:シーン直後(更新前)
	/// </summary>
	protected override void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// ボタンを離したとき（オーバーライド）
	/// </summary>
	protected override void OnClickUp()
	{
		// Clickable objects stay locked from the release until ActionDone unlocks them.
		SetIsLockClickableObj( true );
		base.OnClickUp();
	}

	/// <summary>
	/// 演出終了
	/// </summary>
	protected override void ActionDone()
	{
		// Any non-zero asstat makes AreaSelectView close the popup; input is then unlocked again.
		Main.asstat = AreaSelectView.AS_POPUP_BTN_OK;
		SetIsLockClickableObj( false );
	}
}
