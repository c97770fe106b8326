/*
 * Keeps one FormationMenu child current: ActionClick passes the click to each entry, and the first
 * that accepts replaces the previous current entry, which is switched off and its IsUsed cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormationRadioButton : MonoBehaviour {
  #region member
  List<FormationMenu> formationMenuList;
  FormationMenu currentFormationMenu;
  #endregion member

  public List<FormationMenu> FormationMenuList {
    get {
      // Built lazily if accessed before Awake; Awake rebuilds it from the children.
      if (formationMenuList == null) formationMenuList = new List<FormationMenu>(GetComponentsInChildren<FormationMenu>());
      return formationMenuList;
    }
  }

  public FormationMenu CurrentFormationMenu {
    get {
      return currentFormationMenu;
    }
  }

  void Awake() {
    formationMenuList = new List<FormationMenu>(GetComponentsInChildren<FormationMenu>());
  }

  public bool ActionClick() {
    foreach (var btn in FormationMenuList) {
      // Only the first entry that accepts the click is handled.
      if (btn.ClickAction()) {
        OnActionMenuList(btn);
        return true;
      }
    }
    return false;
  }

  void OnActionMenuList(FormationMenu selectMenu) {
    if (currentFormationMenu != null) {
      currentFormationMenu.IsOn = false;
      currentFormationMenu.IsUsed = false;
    }
    currentFormationMenu = selectMenu;
  }

  /// <summary>
  /// ボタンの有効無効(Buttonが入っているGameObjectをEnableにしておかないとだめ)
  /// </summary>
  public void SetEnable(bool _isEnable) {
    // Applies to every entry collected at Awake or first access.
    foreach(var btn in FormationMenuList) {
      btn.IsEnable = _isEnable;
    }
  }
}
