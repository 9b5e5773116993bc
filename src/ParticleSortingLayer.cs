/*
 * Puts a particle object's renderers on a chosen sorting layer when it is enabled, and can destroy
 * the object after a delay. The layer name is the enum member's ToString, so it must match a
 * sorting layer defined in the project. The particle system renderer, legacy emitter, animator and
 * renderer components are each set when present.
 */
using UnityEngine;
using System.Collections;

public class ParticleSortingLayer : MonoBehaviour
{
    bool init = false;
    public gameSortingLayers sortingLayer = gameSortingLayers.background;
    public bool AutoDestroy = false;
    public float DestoryTime;


    ParticleSystem ps;


    void OnEnable()
    {
        if (!init)
        {
            if (particleSystem != null)
            {
                particleSystem.renderer.sortingLayerName = sortingLayer.ToString();
                ps = particleSystem;

            }
            if (particleEmitter != null)
            {
                particleEmitter.renderer.sortingLayerName = sortingLayer.ToString();
            }
            ParticleAnimator particleAni = GetComponent<ParticleAnimator>();
            if (particleAni != null)
            {
                particleAni.renderer.sortingLayerName = sortingLayer.ToString();
            }
            ParticleRenderer particleRenderer = GetComponent<ParticleRenderer>();


            if(particleRenderer != null)
            {
                particleRenderer.sortingLayerName = sortingLayer.ToString();
            }
        }

        if (AutoDestroy)
        {
            // Started by method name, so this string must stay in step with the coroutine's name;
            // each enable starts a new countdown of DestoryTime seconds, after which the whole
            // GameObject is destroyed.
            StartCoroutine("DestoryParticleSystem");
        }
    }

    IEnumerator DestoryParticleSystem()
    {
        yield return new WaitForSeconds(DestoryTime);
        Destroy(gameObject);
    }
}
