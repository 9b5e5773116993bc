/*
 * Moves the player off for a stage clear. OnEnable finds the scene's PlayerMove and its transform.
 * directionStart then sets that component's doNotTouch flag and uses DOTween to move the player to
 * y 50 on the z = 0 plane over 1.7 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class StageClearDirection : MonoBehaviour {

	Transform                   playerTransform                = null      ;		
    PlayerMove                   moveComponent                = null      ;		

    void OnEnable()
    {
        moveComponent = GameObject.FindObjectOfType<PlayerMove>();   
        playerTransform = moveComponent.transform;
    }
    public void directionStart()
    {
        moveComponent.doNotTouch = true;
        Vector3 vPos = playerTransform.position;
        vPos.z = 0;
        vPos.y = 50;
        playerTransform.DOMove(vPos, 1.7f).SetDelay (0);
    }
}
