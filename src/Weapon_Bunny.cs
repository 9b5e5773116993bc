/*
 * Each cycle, fires cycleBulletCount chain bullets at the nearest targets in range. When there are
 * fewer targets than bullets, the extra bullets get a random direction. bulletFire retries every
 * fixed update until at least one target is found, then waits cycleInterval before the next
 * search.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Weapon_Bunny : CharacterWeaponBase
{
    RaycastHit2D[] hits;
    List<hitNpc> hitedList;
    DistanceComparerOfHitNpc distanceSort; // 거리 순

    protected override void settingAfterProc()
    {
        if (_weaponId == -1 && usingTestMode == false) return; // 일반 무기를 착용하지 않았다.

        StartCoroutine("bulletFire");
    }

    protected override System.Collections.IEnumerator bulletFire()
    {
        float curTime = 0;
        while (true)
        {
            while (!onceFire())
            {
                yield return new WaitForFixedUpdate();
            }

            curTime = 0;
            while (curTime <= _baseInfo.cycleInterval)
            {
                curTime += Time.deltaTime;
                yield return null;
            }
        }
    }

    bool onceFire()
    {
        bool isHit = raycastHitNpcAll();
        if (isHit == false) return isHit;

        sortieBunny();
        return true;
    }

    bool raycastHitNpcAll()
    {
        if(hitedList == null)
        {
            hitedList = new List<hitNpc>();
        }

        hitedList.Clear();
        hits = Physics2D.CircleCastAll(_transform.position, 30, Vector2.up, 10, layerMask);
        for (int n = 0; n < hits.Length; n++)
        {
            RaycastHit2D hit = hits[n];
            // Skips hits without a collider via RaycastHit2D's bool conversion; unlike
            // Weapon_Boomerang, the weapon's own transform is not excluded.
            if (!hit) continue;
            hitedList.Add(new hitNpc(hit.transform, Vector2.Distance(hit.transform.position, _transform.position)));
        }

        if (hitedList.Count == 0)
        {
            return false;
        }

        if (distanceSort == null)
        {
            distanceSort = new DistanceComparerOfHitNpc();
        }

        if (1 < hitedList.Count)
        {
            hitedList.Sort(distanceSort); // 거리순 정렬.
        }

        // Keeps only the nearest cycleBulletCount targets. With a count of 3, five hits become the
        // closest three, while two hits are both kept.
        if (_baseInfo.cycleBulletCount < hitedList.Count) // 충분한 대상이 있음 여분 삭제
        {
            hitedList.RemoveRange(_baseInfo.cycleBulletCount, hitedList.Count - _baseInfo.cycleBulletCount);
        }
        return true;
    }

    void sortieBunny()
    {
        Transform target = null;
        // Loops over cycleBulletCount, not the list, so with two targets and a count of 3 the
        // third bullet has no target.
        for (int n = 0; n < _baseInfo.cycleBulletCount; n++) // n 갯수만큼 발사.
        {
            target = null;
            if (n < hitedList.Count)
            {
                hitNpc hitNpc = hitedList[n];
                target = hitNpc.transform;
            }

            WeaponBullet bullet = makeBullet(_transform.position);
            if (bullet != null)
            {
                if (StoreHouse.In.bulletHouse != null) bullet.transform.parent = StoreHouse.In.bulletHouse.transform;
                bullet.setPierceData(_baseInfo.pierceCount /* 관통 횟수 */, _baseInfo.pierceReduceDamageRate);
                ChainAction chain = bullet.GetComponent<ChainAction>();
                if (chain != null)
                {
                    // Damage, target and speed go to the ChainAction, not to bulletDamage, and
                    // only when the bullet has that component.
                    chain.setActionInfo(_baseInfo.pierceCount, getDamage());
                    if (target != null)
                    {
                        chain.setTarget(target); // 대상을 지정해 준다.
                    }
                    else
                    {
                        chain.randomDirection(); // 폭주시키는 것이 나음. (대상이 없을 경우)
                    }
                    chain.setMaster(_transform); // 체인 주인 지정.
                    chain.bulletSpeed = _baseInfo.bulletSpeed;
                }
            }
        }
    }
}
