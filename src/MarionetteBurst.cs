/*
 * Declares a MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class MarionetteBurst : MonoBehaviour {
    void Start(){}
    void Update(){}
}
