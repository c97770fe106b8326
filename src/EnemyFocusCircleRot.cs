/*
 * Spins a child circle image continuously around Z for as long as the object is enabled.
 */
using UnityEngine;
using System.Collections;

public class EnemyFocusCircleRot : MonoBehaviour {
  #region member
  [SerializeField]
  float roundTime = -1.0f;

  Transform imgCircle;
  IEnumerator currentRoutine;
  #endregion member

  Transform CircleImage {
    get {
      if (imgCircle == null) imgCircle = transform.FindChild("imgCircle");
      return imgCircle;
    }
  }

  void OnEnable() {
    // Unity stops coroutines when an object is disabled, so each enable restarts the rotation.
    if (currentRoutine != null) StopCoroutine(currentRoutine);
    currentRoutine = RotationRoutin();
    StartCoroutine(currentRoutine);
  }

  IEnumerator RotationRoutin() {
    while (true) {
      float addDegree = 360.0f / roundTime;
      // Example: roundTime -1, z 10 and a 0.02 s frame give 10 - 7.2 = 2.8; results are wrapped
      // into 0..360.
      float nextDegree = CircleImage.transform.eulerAngles.z + (addDegree * Time.deltaTime);
      if(nextDegree < 0.0f) {
        nextDegree += 360.0f;
      }
      if(nextDegree > 360.0f) {
        nextDegree -= 360.0f;
      }
      Vector3 nextEular = new Vector3(0.0f, 0.0f, nextDegree);
      CircleImage.transform.eulerAngles = nextEular;
      yield return new WaitForEndOfFrame();
    }
  }
}
