/*
 * Shared spawner helpers: a coroutine polling once per frame until an object has no child
 * transforms, and meters turned into seconds by dividing by METER_WIEGHT.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseSpawner : RecycleObject
{
   
    protected IEnumerator CheckChildCountZero(GameObject obj)
    {
        Transform objTrans = obj.transform;
        while (true)
        {
            if (objTrans.childCount == 0)
            {
                break;
            }

            yield return null;
        }
    }

    public float convertMeterToTime(int meter)
    {
        return ((float)meter) / ((float)Constants.METER_WIEGHT);
    }
}
