/*
 * Particle lifetime controller that also plays seClip through the SoundManager singleton when it
 * starts, either automatically in Start or on a Play call.
 */
using UnityEngine;

public class OneShotParticleWithSE : ParticleLifeTimeControll
{
    [SerializeField]
    private AudioClip seClip;

	// Use this for initialization
	protected override void Start () {
        base.Start();

        if ( isStarted)
        {
            Quarotor.Foundation.SingletonMonoBehaviour<Quarotor.Common.Audio.SoundManager>.Instance.PlaySE(seClip);
        }
	}

    public override void Play()
    {
        base.Play();

        Quarotor.Foundation.SingletonMonoBehaviour<Quarotor.Common.Audio.SoundManager>.Instance.PlaySE(seClip);
    }
}
