/*
 * Spawns UIParticleItem children from a prefab at random intervals for as long as the component
 * runs, starting from Start. Each pop randomizes position, scale and speed within min/max pairs
 * and passes the pool itself to Show. Recycle deactivates an item and queues it, and Spawn takes
 * queued items before instantiating new ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIParticlePool : MonoBehaviour
{
    public GameObject prefab;

    /// <summary>
    /// For each of these pairs, x is the minimum and y is the maximum passed to Random.Range.
    /// </summary>
    public Vector2 regenTimePeriod = Vector2.one;
    /// <summary>
    /// Treated as half extents around the pool's origin: (100, 50) gives x in [-100, 100] and y in
    /// [-50, 50].
    /// </summary>
    public Vector2 localPosPeriod = Vector2.zero;
    public Vector2 localScaleXPeriod = Vector2.one;
    public Vector2 localScaleYPeriod = Vector2.one;
    public Vector2 speedPeriod = Vector2.one;
    public float leavingTime = 1.0f;
    public float yAngle = 0.0f;

    /// <summary>
    /// Inactive particles waiting for reuse; created in Awake so Recycle works even before Start.
    /// </summary>
    List<UIParticleItem> items;

    // Use this for initialization
    private void Awake()
    {
        if (items == null)
        {
            items = new List<UIParticleItem>();
        }
    }

	// Use this for initialization
	void Start ()
    {
        StartCoroutine("doShow");
    }

    /// <summary>
    /// Takes items from the front of the queue and skips entries that are now null, since destroyed
    /// Unity objects compare equal to null; when none remain, it instantiates the prefab as a child
    /// of this pool.
    /// </summary>
    private UIParticleItem Spawn()
    {
        UIParticleItem particle = null;
        if (items.Count > 0)
        {
            while (particle == null && items.Count > 0)
            {
                particle = items[0];
                items.RemoveAt(0);
            }
            if (particle != null)
            {
                NGUITools.SetActive(particle.gameObject, true);
                return particle;
            }
        }
        GameObject go = NGUITools.AddChild(this.gameObject, prefab);
        return go.GetComponent<UIParticleItem>();
    }

    public void Recycle(UIParticleItem particle)
    {
        items.Add(particle);
        NGUITools.SetActive(particle.gameObject, false);
    }

    public void PopItem(Vector3 localPos, Vector3 localScale, float angle, float speed, float leavingTime)
    {
        UIParticleItem particle = Spawn();
        particle.Show(this, localPos, localScale, angle, speed, leavingTime);
    }

    IEnumerator doShow()
    {
        while(true)
        {
            yield return new WaitForSeconds(Random.Range(this.regenTimePeriod.x, this.regenTimePeriod.y));
            // z is zero for both position and scale, while the angle and leavingTime are the fixed
            // per-pool values.
            this.PopItem(new Vector3(Random.Range(-this.localPosPeriod.x, this.localPosPeriod.x), Random.Range(-this.localPosPeriod.y, this.localPosPeriod.y), 0.0f),
                new Vector3(Random.Range(this.localScaleXPeriod.x, this.localScaleXPeriod.y), Random.Range(this.localScaleYPeriod.x, this.localScaleYPeriod.y), 0.0f),
                yAngle, Random.Range(this.speedPeriod.x, this.speedPeriod.y), leavingTime);
        }
    }
}
