/*
 * Pooled particle effect: each time it is enabled it caches its ParticleSystem on first use, plays
 * it if stopped, and after duration seconds clears the particles and returns itself to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleSupport : RecycleObject
{
    private ParticleSystem _particleSystem;

    public float duration;

    protected override void OnEnable()
    {
        if (isInit == false)
        {
            _particleSystem = GetComponent<ParticleSystem>();
            if (null == _particleSystem)
            {

            }
        }
        if (_particleSystem.isPlaying == false)
        {
            _particleSystem.Play();
        }
        StartCoroutine("CheckParticleEnd");
    }

    IEnumerator CheckParticleEnd()
    {
        yield return new WaitForSeconds(duration);

        _particleSystem.Clear();
        ObjectPoolExtensions.Recycle<ParticleSupport>(this);
    }

}
