/*
 * Shows a damage particle for a fixed time: Play activates it and restarts the timer, Update adds
 * frame time while it is started, and Stop deactivates it once lifeTime seconds have passed.
 */
using UnityEngine;

/// <summary>
/// ダメージparticle
/// </summary>
public class DamageParticle : MonoBehaviour {
    [SerializeField]
    private float lifeTime = 1.5f;

    private float countTime = 0;
    private bool isStarted = false;

    private void Update () {
        if (isStarted) {
            countTime += Time.deltaTime;
            if (countTime >= lifeTime) {
                Stop();
            }
        }

    }

    public void Play () {
        gameObject.SetActive(true);
        isStarted = true;
        countTime = 0;
    }

    public void Stop () {
        gameObject.SetActive(false);
        isStarted = false;
        countTime = 0;
    }
}
