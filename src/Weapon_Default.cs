/*
 * Fires straight bullets in defaultDirection every cycleInterval. Each cycle starts onceFire as
 * its own coroutine, so a burst that outlasts cycleInterval overlaps the next cycle. One cycle
 * fires at most two bullets, and they take posList offsets only when simultaneouslyCount is above
 * 1.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Weapon_Default : CharacterWeaponBase
{
    Vector3[] posList = { new Vector3(-1, 0, 0), new Vector3(1, 0, 0) };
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
            StartCoroutine("onceFire");
            curTime = 0;
            while (curTime <= _baseInfo.cycleInterval)
            {
                curTime += Time.deltaTime;
                yield return null;
            }
        }
    }

    System.Collections.IEnumerator onceFire()
    {
        int simultaneouslyCount = _baseInfo.simultaneouslyCount;
        int count = _baseInfo.cycleBulletCount;
        float curTime = 0f;
        // posList has two entries, so the count is capped at 2.
        if (posList.Length <= count)
        {
            count = posList.Length;
        }
        
        Vector3 bulletPos = Vector3.zero;

        for (int n = 0; n < count; n++)
        {
            // With simultaneouslyCount 1 the offset stays zero, so every bullet starts at the
            // weapon position.
            if (1 < _baseInfo.simultaneouslyCount)
            {
                bulletPos = posList[n];
            }

            WeaponBullet rrfWeaponBullet = makeBullet(_transform.position + bulletPos);
            if (rrfWeaponBullet != null)
            {
                if (StoreHouse.In.bulletHouse != null) rrfWeaponBullet.transform.parent = StoreHouse.In.bulletHouse.transform;

                rrfWeaponBullet.setBulletMoveInfo(defaultDirection, _baseInfo.bulletSpeed);
                rrfWeaponBullet.bulletDamage = getDamage();
            }
            // Example: simultaneouslyCount 2 and count 2. The first bullet leaves 1 and fires at
            // once; the second reaches 0, which resets the counter and waits bulletInterval. With
            // 1, the wait follows every bullet.
            simultaneouslyCount--;

            if (0 < simultaneouslyCount)
            {
                // 연달아 발사한다.
            }
            else
            {
                simultaneouslyCount = _baseInfo.simultaneouslyCount;

                if (0 < _baseInfo.bulletInterval)
                {
                    curTime = 0;
                    while (curTime <= _baseInfo.bulletInterval)
                    {
                        curTime += Time.deltaTime;
                        yield return null;
                    }
                }
            }
        }
    }
}
