/*
 * A menu button that carries an inspector-set tab number and, when its action completes, marks
 * itself selected and re-prepares through the base button.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class CDSwitchTabBtn : UGUIMenuButton {
	
	//cdPanelTabNoの取得をするアクセザ他の参照用含む
	public int CDPanelTabNo {
		get {
			return refCDPanelTabNo;
		}
		set {
			refCDPanelTabNo = value;
		}
	}
	[ SerializeField ]
	private int refCDPanelTabNo;

	// ----------------------------------------------
	//   UGUIMenuButton overrides methods
	// ----------------------------------------------
	
	protected override void Awake() {
		base.Awake();
	}

	protected override void Start() {
		base.Start();
	}
	
	protected   override void    ActionDone() {
		isSelect = true;
		base.Prepare();
	}
}
