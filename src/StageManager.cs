/*
 * Empty MonoBehaviour; its constructor, Start and Update do nothing.
 */
using UnityEngine;

public class StageManager : MonoBehaviour {
    public StageManager()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
