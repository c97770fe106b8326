/*
 * Implements a radio group over the RadioButtonObj components found under this object. A caller
 * polls ActionClick, which asks each button whether a click has completed. The first button that
 * reports one becomes the current selection, and the previous selection is switched off. The
 * SetForceSelect overloads select a button from code, either by list index or by instance.
 * SetEnable passes one enable flag to every button in the group.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quarotor.Common.GUI {
    /// <summary>
    /// ラジオボタンを実装するためのコントローラークラス
    /// </summary>
    public class RadioButtonConrtoller : MonoBehaviour {


        private List<RadioButtonObj> menuList;

        public List<RadioButtonObj> MenuList {
            get {
                if(menuList == null) {
                    // The list is built once, on first access, and then cached. Buttons added or
                    // activated later are not picked up.
                    menuList = new List<RadioButtonObj>(GetComponentsInChildren<RadioButtonObj>());
                }
                return menuList;
            }
        }

        private RadioButtonObj currentSelectMenu = null;

        public RadioButtonObj CurrentSelectMenu { get { return this.currentSelectMenu; } }

        public bool ActionClick() {
            // Polling stops at the first button whose ClickAction returns true, so at most one
            // selection change happens per call. Returning true tells the caller that the
            // selection changed.
            foreach(RadioButtonObj rbMenu in MenuList) {
                if(rbMenu.ClickAction()) {
                    OnActionMenuList(rbMenu);
                    return true;
                }
            }
            return false;
        }

        public void SetForceSelect(int index) {
            // The List indexer throws if the index is outside the cached list. IsOn is set before
            // the group bookkeeping runs, so the on sprite is already shown when the old selection
            // is cleared.
            MenuList[index].IsOn = true;
            OnActionMenuList( MenuList[index] );
        }

        public void SetForceSelect(RadioButtonObj selectMenu) {
            selectMenu.IsOn = true;
            OnActionMenuList(selectMenu);
        }

        /// <summary>
        /// The previous selection is turned off and made clickable again before the new one is
        /// stored; selecting the same button again leaves it on.
        /// </summary>
        private void OnActionMenuList(RadioButtonObj selectMenu) {
            if(currentSelectMenu != null && currentSelectMenu != selectMenu) {
                currentSelectMenu.IsOn = false;
                currentSelectMenu.IsUsed = false;
            }
            currentSelectMenu = selectMenu;
        }

        public void SetEnable(bool _isEnable) {
            foreach(RadioButtonObj rbMenu in MenuList) {
                rbMenu.IsEnable = _isEnable;
            }
        }
    }

}
