/*
 * Radio-button variant of UGUIMenuButton that shows onSprite or offSprite depending on IsOn. A
 * button that is already on ignores further clicks. A completed click, an ActionDone call or
 * setting isSelect to true routes the selection to the nearest RadioButtonConrtoller among the
 * parents. That controller turns the previously selected button off.
 */
using UnityEngine;

namespace Quarotor.Common.GUI {
    public class RadioButtonObj : UGUIMenuButton {
        [SerializeField]
        private Sprite onSprite;

        [SerializeField]
        private Sprite offSprite;

        [SerializeField]
        private int tagNo = 0;

        public int TagNo { get { return tagNo; } }

        private bool isOn = false;

        public bool IsOn {
            get { return isOn; }
            set
            {
                // Turning the button on clears the overlay alpha, so no focus or press highlight
                // remains drawn over the on sprite.
                isOn = value;
                if(isOn) {
                    this.ButtonImage.sprite = onSprite;
                    var col = OverlaySprite.color;
                    col.a = 0;
                    OverlaySprite.color = col;
                }
                else {
                    this.ButtonImage.sprite = offSprite;
                }
            }
        }

        public override bool ClickAction() {
            // This guard stops the current selection from being clicked again.
            if(isOn)
            {
                return false;
            }
            if(base.ClickAction()) {
                this.isFocuce = false;
                // isOn is always false at this point, so this always switches the button on and
                // swaps in onSprite.
                IsOn = !isOn;
                return true;
            }
            return false;
        }

        private RadioButtonConrtoller refRadioController;

        /// <summary>
        /// The controller is looked up lazily and cached. If no parent has a controller, it stays
        /// null and SelectSelf does nothing.
        /// </summary>
        protected RadioButtonConrtoller radioController  
        {
            get {
                if(refRadioController == null) {
                    refRadioController = GetComponentInParent<RadioButtonConrtoller>();
                }
                return refRadioController;
            }
        }

        protected override void ActionDone()
        {
            base.ActionDone();
            SelectSelf();
        }

        private void SelectSelf()
        {
            // SelectSelf only runs when processingEventSelf is set, which means the button
            // completes its own clicks rather than being polled by the controller.
            if (processingEventSelf && radioController != null)
                radioController.SetForceSelect(this);
        }

        /// <summary>
        /// This property hides the base isSelect rather than overriding it. Its setter only runs
        /// through a RadioButtonObj-typed reference, and setting it to true also forces the
        /// selection.
        /// </summary>
        public bool isSelect {
            get
            {
                return base.isSelect;
            }

            set
            {
                base.isSelect = value;
                if (value)
                {
                    SelectSelf();
                }
            }
        }
    }

}
