/*
 * Runs a pooled burst that plays every child sprite animator and keeps the character in the burst
 * unbreakable state for burstTime seconds, then returns itself to the pool. setDamage pushes the
 * weighted damage from getDamage into each child BurstCollision, which is what actually hits
 * enemies.
 */
using UnityEngine;
using System.Collections;

public class AlonsoBurstAction : CharacterBurstAction
{
    private tk2dSpriteAnimator[] weaponsArray;

    protected override void OnEnableInit() {
        // Runs once per instance, from the base class's first enable, so later spawns reuse this
        // array.
        weaponsArray = GetComponentsInChildren<tk2dSpriteAnimator>();
    }

    public override void setDamage()
    {
        BurstCollision[] burstArray = GetComponentsInChildren<BurstCollision>();
        for (int i = 0; i < burstArray.Length; i++) {
            burstArray[i].burstDamage = getDamage();
        }
    }

    protected override void OnEnableProc() {
        for (int i = 0; i < weaponsArray.Length; i++) {
            weaponsArray[i].Play();
        }

        StartCoroutine("burstEndCheck");
    }

    protected IEnumerator burstEndCheck()
    {
        _characterHp.burstUnbreakableState(true);
        yield return new WaitForSeconds(burstTime);
        _characterHp.burstUnbreakableState(false);

        this.Recycle();
    }
}
