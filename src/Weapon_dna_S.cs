/*
 * Fires a narrow fan of bullets. settingAfterProc first builds one direction and one matching Z
 * rotation per bullet of the fan, then starts bulletFire, which launches an onceFire burst every
 * cycleInterval without waiting for the previous one to end. Each burst fires the whole fan
 * cycleBulletCount times, with a bulletInterval wait between volleys. The fan arrays are built
 * only once, at setup.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 좁은 부채꼴로 동시에 여러 발(simultaneouslyCount)을 쏘는 무기.
/// </summary>
public class Weapon_dna_S : CharacterWeaponBase
{
    /// <summary>
    /// Filled by getBulletDirection. Both arrays have the same length, one entry per bullet of a
    /// volley, and share their index.
    /// </summary>
    Vector2[] bulletDirectionArray;
    Quaternion[] bulletDirectionAngleArray;
    float directionTheta = 6f; // 탄 사이 각도

    protected override void settingAfterProc()
    {
        if (_weaponId == -1 && usingTestMode == false) return; // 일반 무기를 착용하지 않았다.

        getBulletDirection();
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
        float curTime = 0f;

        for (int n = 0; n < _baseInfo.cycleBulletCount; n++)
        {
            for (int i = 0; i < bulletDirectionArray.Length; i++) // 부채꼴로 동시에 발사
            {
                WeaponBullet rrfWeaponBullet = makeBullet(_transform.position, bulletDirectionAngleArray[i]);
                if (rrfWeaponBullet != null)
                {
                    if (StoreHouse.In.bulletHouse != null) rrfWeaponBullet.transform.parent = StoreHouse.In.bulletHouse.transform;

                    rrfWeaponBullet.setBulletMoveInfo(bulletDirectionArray[i], _baseInfo.bulletSpeed);
                    rrfWeaponBullet.bulletDamage = getDamage();
                    rrfWeaponBullet.setPierceData(_baseInfo.pierceCount /* 관통 횟수 */, _baseInfo.pierceReduceDamageRate);
                }
            }

            // With bulletInterval at zero or below, every volley of a burst fires in the same
            // frame.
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

    void getBulletDirection()
    {
        // Gives at least one bullet per volley even when simultaneouslyCount is zero or negative.
        int count = Mathf.Max(1, _baseInfo.simultaneouslyCount);
        bulletDirectionArray = new Vector2[count];
        InitNwayBullets(defaultDirection, directionTheta, count, bulletDirectionArray);

        bulletDirectionAngleArray = new Quaternion[count];
        for (int i = 0; i < count; i++)
        {
            // Vector3.Angle is unsigned (0 to 180), so the sign comes from x: a negative x gives a
            // positive Z rotation, and any other x gives a negative one.
            float angle = Vector3.Angle(defaultDirection, bulletDirectionArray[i]);
            bulletDirectionAngleArray[i] = Quaternion.Euler(0f, 0f, bulletDirectionArray[i].x < 0 ? angle : -angle);
        }
    }
}
