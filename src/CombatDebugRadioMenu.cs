/*
 * Menu button with on and off sprites used as one entry of a radio group; it refuses clicks while
 * on and turns itself on when the base click succeeds.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class CombatDebugRadioMenu : UGUIMenuButton {
  #region member
  [SerializeField]
  Sprite onSprite;

  [SerializeField]
  Sprite offSprite;

  [SerializeField]
  int tagNo;

  bool isOn;
  #endregion member

  public int TagNo {
    get {
      return tagNo;
    }
  }

  protected override void Awake() {
    base.Awake();
  }

  public bool IsOn {
    get {
      return isOn;
    }

    set {
      isOn = value;

      if (isOn) {
        // Turning on also clears the overlay's alpha; turning off only swaps the sprite.
        ButtonImage.sprite = onSprite;
        var color = OverlaySprite.color;
        color.a = 0.0f;
        OverlaySprite.color = color;
      } else {
        ButtonImage.sprite = offSprite;
      }
    }
  }

  public override bool ClickAction() {
    // Returning false here lets the radio group try the next button.
    if (isOn) return false;

    if (base.ClickAction()) {
      //進行中のフォーカスは不要
      isFocuce = false;

      //他のボタンはオフにしてこのボタンのみをオン
      IsOn = !isOn;

      return true;
    }

    return false;
  }
}
