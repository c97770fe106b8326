/*
 * Fades a navigation panel in or out over fadeTime and can destroy it after fading out. Show hides
 * either the touch or the mouse icon, then fades every child Image and the message label together,
 * with the root background kept at half the others' alpha. Hide runs the same fade in reverse and
 * optionally destroys the object once it ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MapZoomNavigation : MonoBehaviour {
  #region member
  [SerializeField]
  float fadeTime = 0.5f;

  Image[] panelImages;
  Image panelRoot;
  Text lblMessage;
  Image imgTouchIcon;
  Image imgMouseIcon;

  bool isFinishFade;
  float fadeCount;
  bool destroyFlag;
  #endregion member

  Image[] PanelImages {
    get {
      // Collected once on first use; GetComponentsInChildren skips inactive objects, so the icon
      // hidden by Show before the first fade is not included.
      if (panelImages == null) panelImages = GetComponentsInChildren<Image>();
      return panelImages;
    }
  }

  Image PanelRoot {
    get {
      if (panelRoot == null) panelRoot = transform.FindChild("imgPanelBack").GetComponent<Image>();
      return panelRoot;
    }
  }

  Text LabelMessage {
    get {
      if (lblMessage == null) lblMessage = PanelRoot.transform.FindChild("lblMessage").GetComponent<Text>();
      return lblMessage;
    }
  }

  Image ImageTouchIcon {
    get {
      if (imgTouchIcon == null) imgTouchIcon = PanelRoot.transform.FindChild("imgTouchIcon").GetComponent<Image>();
      return imgTouchIcon;
    }
  }

  Image ImageMouseIcon {
    get {
      if (imgMouseIcon == null) imgMouseIcon = PanelRoot.transform.FindChild("imgMouseIcon").GetComponent<Image>();
      return imgMouseIcon;
    }
  }

  void Awake() {
  }

  public void Show() {
    // When IsWebApp(false) returns true the touch icon is hidden, otherwise the mouse icon.
    if(CommonDef.IsWebApp(false)) {
      ImageTouchIcon.gameObject.SetActive(false);
    } else {
      ImageMouseIcon.gameObject.SetActive(false);
    }
    // Resetting the counter and finish flag lets each call run a full fade from the start.
    isFinishFade = false;
    fadeCount = 0.0f;
    destroyFlag = false;
    StartCoroutine(Fade(true));
  }

  public void Hide(bool isDestroy) {
    isFinishFade = false;
    fadeCount = 0.0f;
    destroyFlag = isDestroy;
    StartCoroutine(Fade(false));
  }

  IEnumerator Fade(bool isFadeIn) {
    while(!isFinishFade) {
      if (fadeCount < fadeTime) {
        fadeCount += Time.deltaTime;
      }
      if (fadeCount >= fadeTime) {
        fadeCount = fadeTime;
        isFinishFade = true;
        // Destroy takes effect later in the frame, so the alpha update below still runs once more.
        if(destroyFlag) {
          Destroy(gameObject);
        }
      }
      // Example: fadeTime 0.5 and 0.25 s elapsed give alpha 0.5, or 0.5 when fading out too, with
      // the root panel at 0.25.
      float alpha = fadeCount / fadeTime;
      if (!isFadeIn) {
        alpha = 1.0f- alpha;
      }
      foreach(var img in PanelImages) {
        if(img == PanelRoot) {
          img.SetAlpha(alpha*0.5f);
        } else {
          img.SetAlpha(alpha);
        }
      }
      LabelMessage.SetAlpha(alpha);
      yield return new WaitForEndOfFrame();
    }
  }
}
