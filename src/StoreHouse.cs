/*
 * Scene singleton holding the parent objects for bullets, effects and drop items. The first access
 * through In finds the StoreHouse in the loaded scene. It then looks up the three parents by
 * GameObject name, replacing an inspector reference only when the named object exists.
 * vacateBulletHouse calls explosionOrder on each bullet under the bullet parent.
 */
using UnityEngine;

public class StoreHouse : MonoBehaviour
{
    static StoreHouse instance;

    public static StoreHouse In
    {
        get
        {
            if (instance == null)
            {
                // Needs a StoreHouse in the loaded scene, because init is called on the found
                // instance straight away.
                instance = FindObjectOfType(typeof(StoreHouse)) as StoreHouse;
                instance.init();
            }
            return instance;
        }
    }

    public GameObject bulletHouse;
    public GameObject effectHouse;
    public GameObject dropItemHouse;

    #region Singleton
    void Awake()
    {
    }

    void OnEnable()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnDestroy()
    {
    }

    void OnDisable()
    {

    }

    void init()
    {
        GameObject tempObj = null;

        tempObj = GameObject.Find("BulletHouse");
        if (tempObj != null)
        {
            bulletHouse = tempObj;
        }
        tempObj = GameObject.Find("EffectHouse");
        if (tempObj != null)
        {
            effectHouse = tempObj;
        }

        tempObj = GameObject.Find("DropItemHouse");
        if (tempObj != null)
        {
            dropItemHouse = tempObj;
        }
    }



    public void vacateBulletHouse()
    {
        if (bulletHouse == null)
        {
            return;
        }

        // GetComponentsInChildren without includeInactive returns only active bullets, so inactive
        // ones are not touched.
        R_Bullet[] bullets = bulletHouse.transform.GetComponentsInChildren<R_Bullet>();
        foreach (R_Bullet bullet in bullets)
        {
            bullet.explosionOrder(false);
        }
    }

    #endregion Singleton

}
