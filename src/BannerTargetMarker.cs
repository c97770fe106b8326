/*
 * Shows a rotating circle image as a target marker, either at full or half of its original alpha,
 * tinted for enemy or non-enemy focus.
 */
using UnityEngine;
using UnityEngine.UI;

public class BannerTargetMarker : MonoBehaviour {
  #region member
  public float aRoundTime = 2.0f;

  bool isVisible;
  Image imgCircle;
  float defAlpha;
  [SerializeField]
  Color colorAtkFocus = Color.white;
  [SerializeField]
  Color colorRelFocus = Color.white;
  #endregion member

  public bool IsVisible {
    get { return isVisible; }
  }

  void Awake() {
    imgCircle = transform.FindChild("imgCircle").GetComponent<Image>();
    // The alpha from the prefab is the reference that Show halves or restores.
    defAlpha = imgCircle.color.a;
    Hide();
  }

  void Update() {
    if (!isVisible) return;
    float addDegree = 360.0f / aRoundTime;
    // Adds 360/aRoundTime degrees per second; aRoundTime 2 gives 180 degrees per second, wrapped
    // back below 360.
    float nextDegree = imgCircle.transform.localEulerAngles.z + (addDegree * Time.deltaTime);
    if (nextDegree > 360.0f) {
      nextDegree -= 360.0f;
    }
    Vector3 nextEular = new Vector3(0.0f, 0.0f, nextDegree);
    imgCircle.transform.localEulerAngles = nextEular;
  }

  public void Show(bool isHalf) {
    imgCircle.SetAlpha(isHalf ? defAlpha*0.5f : defAlpha);

    SetVisible(true);
  }

  public void ChangeColor(bool isEnemy) {
    // This replaces the whole colour including alpha, so calling it after Show overrides the alpha
    // Show set.
    imgCircle.color = isEnemy ? colorAtkFocus : colorRelFocus;
  }

  public void Hide() {
    SetVisible(false);
  }

  void SetVisible(bool _isVisible) {
    isVisible = _isVisible;
    imgCircle.enabled = _isVisible;
  }
}
