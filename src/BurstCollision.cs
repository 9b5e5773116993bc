/*
 * Deals burst damage to NPCs that enter this trigger and removes enemy bullets it touches,
 * counting each removed bullet for the score. With nonDuplicationDamage set, each NPC object is
 * hurt at most once for each time the object is enabled, tracked in damagedObjList.
 */
using UnityEngine;

using System.Collections.Generic;
public class BurstCollision : MonoBehaviour 
{
    public float burstDamage;                                   // 데미지 값 (현상태기획)

    public bool nonDuplicationDamage = false;                   // 총 데미지를 중복으로 받지 않는다. (효과가 오래가는 레이저 처리)
    public List<GameObject> damagedObjList = null;              // 이미 데미지를 입은 객체 목록

    protected gameTag ownerTag = gameTag.Player;

    private void OnEnable() {
        // 최초 인스턴스는 비어있다.
        if (nonDuplicationDamage == true && damagedObjList == null) 
            damagedObjList = new List<GameObject>();
    }
	
    /// <summary>
    /// Emptying the list on disable lets a recycled instance hit the same NPCs again on its next
    /// spawn.
    /// </summary>
    private void OnDisable() {
        if (damagedObjList != null)
            damagedObjList.Clear();
    }
    
    private void OnTriggerEnter2D(Collider2D col) 
    {
        if (col == null)
            return;
        
        GameObject colObj = col.gameObject;

        if (col.CompareTag(c_gameTag.Npc) == true) {
            bool isDamage = true;

            // 리스트에 게임 오브젝트 체크후 정보로 중복체크
            if (nonDuplicationDamage == true) {
                // An NPC already in the list returns here, so the bullet check below is also
                // skipped for that call.
                if (damagedObjList.Exists(x => x == colObj) != false) {
                    isDamage = false;
                    return;
                } 
                else {
                    damagedObjList.Add(colObj);
                    isDamage = true;
                }
            }
            if (isDamage == true) {
                R_NpcStatus _status = colObj.GetComponent<R_NpcStatus>();
                // Passes -1 for the weapon index and grade, because burst hits come from no
                // weapon.
                if (_status != null) 
                    _status.Hurt(burstDamage, -1, -1);
            }
        }
        // 폭발에 닿은 적 총알 제거
        if (col.CompareTag(c_gameTag.NpcBullet) == true) {
            R_Bullet _bullet = colObj.GetComponent<R_Bullet>();
            if (_bullet != null) {
                _bullet.explosionOrder(false);
                ScoreManager.AddRemoveBullet();
            }
        }
    }
}
