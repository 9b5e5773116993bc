/*
 * Fires bursts of bullets in random directions inside a forward cone. settingAfterProc starts the
 * endless bulletFire loop only when a weapon is equipped or test mode is on. bulletFire starts a
 * new onceFire every cycleInterval and does not wait for the previous burst to end, so bursts can
 * overlap. Each burst fires cycleBulletCount groups of simultaneouslyCount bullets, each bullet
 * with its own random angle and speed, and pauses bulletInterval between groups.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 앞쪽 원뿔 안으로 흩뿌리듯 연속 분사하는 무기.
/// </summary>
public class Weapon_breath : CharacterWeaponBase
{
    /// <summary>
    /// Full width of the cone, so each bullet gets an angle between -15 and 15 degrees.
    /// </summary>
    float breathAngle = 30f;        // 분사 각도 (좌우 합)
    /// <summary>
    /// Each bullet's speed is bulletSpeed times a random factor between 0.8 and 1; for example, 10
    /// gives 8 to 10.
    /// </summary>
    float minSpeedRate = 0.8f;      // 탄마다 속도를 조금씩 다르게

    protected override void settingAfterProc()
    {
        if (_weaponId == -1 && usingTestMode == false) return; // 일반 무기를 착용하지 않았다.

        StartCoroutine("bulletFire");
    }

    protected override IEnumerator bulletFire()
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

    IEnumerator onceFire()
    {
        int simultaneouslyCount = _baseInfo.simultaneouslyCount;
        float curTime = 0f;
        Vector2 dir = Vector2.zero;

        for (int n = 0; n < _baseInfo.cycleBulletCount * _baseInfo.simultaneouslyCount; n++)
        {
            float angle = Random.Range(-breathAngle * 0.5f, breathAngle * 0.5f);
            // The same random angle sets both the move direction written into dir and the bullet's
            // Z rotation below.
            RotateVelocity(angle, defaultDirection, ref dir);

            WeaponBullet rrfWeaponBullet = makeBullet(_transform.position, Quaternion.Euler(0f, 0f, angle));
            if (rrfWeaponBullet != null)
            {
                if (StoreHouse.In.bulletHouse != null) rrfWeaponBullet.transform.parent = StoreHouse.In.bulletHouse.transform;

                rrfWeaponBullet.setBulletMoveInfo(dir, _baseInfo.bulletSpeed * Random.Range(minSpeedRate, 1f));
                rrfWeaponBullet.bulletDamage = getDamage();
                rrfWeaponBullet.setPierceData(_baseInfo.pierceCount /* 관통 횟수 */, _baseInfo.pierceReduceDamageRate);
            }
            // simultaneouslyCount counts down within a group and is refilled only at zero, when
            // the pause is taken. With 3 per group and 2 groups, bullets 1 to 3 fire in one frame,
            // then the pause comes, then bullets 4 to 6. A count of zero fires nothing.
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
