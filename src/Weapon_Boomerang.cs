/*
 * Throws boomerang bullets at the nearest target within range, with cycleCount limiting how many
 * can be out at once. Each successful throw decrements cycleCount, and returnBoomerang increments
 * it, so a returning bullet must call back into this weapon or the weapon stops firing. bulletFire
 * polls on every fixed update while nothing fires, and waits bulletInterval after a throw.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Weapon_Boomerang : CharacterWeaponBase
{
    RaycastHit2D[] hits;
    List<hitNpc> hitedList;
    DistanceComparerOfHitNpc distanceSort; // 거리 순
    int cycleCount; // 동시에 날아가 있을 수 있는 부메랑 수.

    protected override void settingAfterProc()
    {
        if (_weaponId == -1 && usingTestMode == false) return; // 일반 무기를 착용하지 않았다.

         // The coroutine runs synchronously up to its first yield, before cycleCount is set. On
         // first equip onceFire therefore sees 0 and just waits a fixed update; re-equipping
         // resets the count to cycleBulletCount.
         StartCoroutine("bulletFire");
        cycleCount = _baseInfo.cycleBulletCount;
    }

    protected override System.Collections.IEnumerator bulletFire()
    {
        float curTime = 0;
        while (true)
        {
            bool isFire = onceFire();
            if (isFire)
            {
                curTime = 0;
                while (curTime <= _baseInfo.bulletInterval)
                {
                    curTime += Time.deltaTime;
                    yield return null;
                }
                continue;
            }
            yield return new WaitForFixedUpdate();
        }
    }

    bool raycastHitNpc()
    {
        if (hitedList == null)
        {
            hitedList = new List<hitNpc>();
        }

        hitedList.Clear();
        // Circle of radius 30 swept 10 units upward, hitting only the layerMask layer; the
        // weapon's own transform is skipped.
        hits = Physics2D.CircleCastAll(_transform.position, 30, Vector2.up, 10, layerMask);
        for (int n = 0; n < hits.Length; n++)
        {
            RaycastHit2D hit = hits[n];
            if (hit.transform == _transform) continue;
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

        // After the ascending distance sort, index 0 is the closest target.
        hitNpc target = hitedList[0];
        WeaponBullet bullet = makeBullet(_transform.position);
        if (bullet != null)
        {
            if (StoreHouse.In.bulletHouse != null) bullet.transform.parent = StoreHouse.In.bulletHouse.transform;
            bullet.bulletDamage = getDamage();
            bullet.setPierceData(_baseInfo.pierceCount /* 관통 횟수 */, _baseInfo.pierceReduceDamageRate);
            bullet.setTarget(target.transform);  // 대상을 지정해 준다.
            bullet.setMaster(_transform); // 주인 지정.

            ComeBackAction comeBack = bullet.GetComponent<ComeBackAction>();
            if (comeBack != null)
            {
                comeBack.setMaster(_transform); // 주인을 지정해 준다.
                // Gives the return trip its target, the owner to fly back to, and the weapon's
                // bullet speed.
                comeBack.setActionInfo(target.transform, _transform, _baseInfo.bulletSpeed);
            }

            return true;
        }
        return false;
    }

    bool onceFire()
    {
        if (cycleCount <= 0) return false;
        bool isFire = false;
        if (0 < cycleCount) // 발사.
        {
            isFire = raycastHitNpc();
            // Only a successful throw consumes capacity; finding no target leaves the count
            // unchanged.
            if (isFire) cycleCount--; // 발사 성공여부에. 안쏘는건 소모되면 안됨.
        }
        return isFire;
    }



    public void returnBoomerang()
    {
        // No upper cap is applied here.
        cycleCount++;
    }
}
