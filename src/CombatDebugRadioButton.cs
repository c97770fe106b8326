/*
 * Groups the CombatDebugRadioMenu children so that at most one is current: ActionClick asks each
 * button to handle a click, and the first that accepts becomes current while the previous one is
 * switched off.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatDebugRadioButton : MonoBehaviour {
  #region member
  List<CombatDebugRadioMenu> buttonList;
  CombatDebugRadioMenu btnObject;
  #endregion member

  public List<CombatDebugRadioMenu> ButtonList {
    get {
      // Built lazily in case the list is used before Awake; Awake rebuilds it anyway.
      if (buttonList == null) buttonList = new List<CombatDebugRadioMenu>(GetComponentsInChildren<CombatDebugRadioMenu>());
      return buttonList;
    }
  }

  public CombatDebugRadioMenu CurrentButton {
    get {
      return btnObject;
    }
  }

  void Awake() {
    buttonList = new List<CombatDebugRadioMenu>(GetComponentsInChildren<CombatDebugRadioMenu>());
  }

  public bool ActionClick() {
    foreach (var btn in ButtonList) {
      // Stops at the first button that accepts the click; already-on buttons refuse, so they never
      // reselect themselves.
      if (btn.ClickAction()) {
        OnActionMenuList(btn);
        return true;
      }
    }
    return false;
  }

  void OnActionMenuList(CombatDebugRadioMenu selectMenu) {
    if (btnObject != null) {
      btnObject.IsOn = false;
      btnObject.IsUsed = false;
    }
    btnObject = selectMenu;
  }

  /// <summary>
  /// ボタンの有効無効(Buttonが入っているGameObjectをEnableにしておかないとだめ)
  /// </summary>
  public void SetEnable(bool _isEnable) {
    foreach (var btn in ButtonList) {
      btn.IsEnable = _isEnable;
    }
  }

  /// <summary>
  /// Selects by child order and turns only that button on; the previously current button is not
  /// touched here.
  /// </summary>
  public void SetActiceButton(int index) {
    btnObject = ButtonList[index];
    btnObject.IsOn = true;
  }
}
