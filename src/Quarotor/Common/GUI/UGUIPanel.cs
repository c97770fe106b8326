/*
 * A panel whose visibility maps directly to its GameObject's active state.
 */
using Quarotor.Common.GUI;
using UnityEngine;

namespace Quarotor.Common.GUI {
/// <summary>
/// パネル.
/// TextFieldをuGUIに対応.
/// </summary>
public class UGUIPanel : CustomBehaviour {
	public bool IsVisible {
		get {
			return gameObject.activeSelf;
		}
		set {
			// The comparison skips SetActive when the state is already the requested one.
			if (IsVisible != value) {
				gameObject.SetActive(value);
			}
		}
	}
}
}
