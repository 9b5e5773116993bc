using UnityEngine;

public class ParticleSystemAutoDestroy : MonoBehaviour
{
    private ParticleSystem ps;

    // Use this for initialization
    public void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    public void Update()
    {
        // Once no particles remain alive, children included, the whole object is destroyed.
        if (ps && !ps.IsAlive())
        {
            GameObject.Destroy(gameObject);
        }
    }
}
