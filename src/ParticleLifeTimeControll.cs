/*
 * Destroys its GameObject once lifeTime seconds have passed after its particle systems start. The
 * countdown starts in Start when any child ParticleSystem has playOnAwake, or on a Play call.
 * Stop(false) halts it, and Stop() destroys at once.
 */
using UnityEngine;

public class ParticleLifeTimeControll : MonoBehaviour {

    [SerializeField]
    protected float lifeTime =2.0f;

    protected float countTime;

    protected bool isStarted;

    protected ParticleSystem[] particles;

    public float LifeTime
    {
        get
        {
            return lifeTime;
        }
    }

    /// <summary>
    /// Collects ParticleSystems on this object and its children on first access and caches them, so
    /// systems added later are not included.
    /// </summary>
    protected ParticleSystem[] Particles
    {
        get
        {
            if (particles == null)
            {
                particles = GetComponentsInChildren<ParticleSystem>();
            }
            return particles;
        }
    }

	// Use this for initialization
	protected virtual void Start () {

        // If Play ran before Start, the countdown is already running, and Start must not reset
        // countTime.
        if (isStarted)
        {
            return;
        }

        var startEnable = false;
        foreach ( ParticleSystem particle in Particles)
        {
            if ( particle.playOnAwake)
            {
                startEnable = true;
            }
        }
        isStarted = startEnable;

        countTime = 0.0f;
    }
	
	// Update is called once per frame
	protected virtual void Update () {
	
        if ( isStarted )
        {
            // Time.deltaTime is scaled, so timeScale 0 pauses the countdown.
            countTime += Time.deltaTime;

            // ライフが過ぎたら死亡
            if ( countTime >= lifeTime)
            {
                Destroy(gameObject);
            }
        }
	}

    public virtual void Play()
    {
        foreach (ParticleSystem particle in Particles)
        {
            particle.Play();
        }

        isStarted = true;
        countTime = 0.0f;
    }

    public virtual void Play(float scale)
    {
        foreach (ParticleSystem particle in Particles)
        {
            // startSize is multiplied in place, so repeated calls compound: scale 2 twice gives
            // 4x.
            particle.startSize *= scale;
            particle.Play();
        }

        isStarted = true;
        countTime = 0.0f;
    }

    public virtual void Stop()
    {
        Stop(true);
    }

    public virtual void Stop(bool isDestroy)
    {
        if ( isDestroy)
        {
            Destroy(gameObject);
        }
        else {
            foreach (ParticleSystem particle in Particles)
            {
                particle.Stop();
            }
            isStarted = false;
        }
    }


}
