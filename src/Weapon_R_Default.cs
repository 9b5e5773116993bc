/*
 * Fires volleys from one muzzle offset per grade (1 to 5) straight along defaultDirection every
 * cycleInterval. teamFire starts the muzzles flagged red first and the rest teamRedDelay seconds
 * later. Each muzzle runs its own onceFire burst with the same pacing as Weapon_Default. Offsets
 * are built once in settingAfterProc and mirrored along x when index is 0.
 */
using System.Collections;
using UnityEngine;

public class Weapon_R_Default : CharacterWeaponBase
{
    Vector3[] bulletLocalPosition;
    /// <summary>
    /// Indexed by muzzle: muzzles 0, 3 and 4 fire first. At grade 3, muzzle 0 fires, then muzzles 1
    /// and 2 fire 0.1 s later.
    /// </summary>
    bool[] bulletTeamRed = { true, false, false, true, true }; // 등급(1~5)에 맞는 레드팀 총알은? 1 0 0 1 1
    float positionXInterval = 0.5f;
    float teamRedDelay = 0.1f;

    protected override void settingAfterProc()
    {
        if (_weaponId == -1 && usingTestMode == false) return; // 일반 무기를 착용하지 않았다.

        setBulletLocalPosition();
        StartCoroutine("bulletFire");
    }

    protected override System.Collections.IEnumerator bulletFire()
    {
        float curTime = 0;
        while (true)
        {
            StartCoroutine("teamFire");
            curTime = 0;
            while (curTime <= _baseInfo.cycleInterval)
            {
                curTime += Time.deltaTime;
                yield return null;
            }
        }
    }

    System.Collections.IEnumerator teamFire()
    {
        // Uses _baseInfo._grade, not _weaponGrade. It is expected to be 1 to 5, since both
        // per-muzzle arrays have five entries.
        for (int n = 0; n < _baseInfo._grade; n++)
        {
            if (bulletTeamRed[n])
            {
                StartCoroutine("onceFire", n);
            }
        }
        yield return new WaitForSeconds(teamRedDelay);

        for (int n = 0; n < _baseInfo._grade; n++)
        {
            if (!bulletTeamRed[n])
            {
                StartCoroutine("onceFire", n);
            }
        }
    }

    System.Collections.IEnumerator onceFire(int localIndex)
    {
        int simultaneouslyCount = _baseInfo.simultaneouslyCount;
        int count = _baseInfo.cycleBulletCount;
        float curTime = 0f;

        // Only the offset is fixed; each bullet adds it to the current position, so muzzles follow
        // the weapon during a burst.
        Vector3 bulletPos = bulletLocalPosition[localIndex];
        for (int n = 0; n < count; n++)
        {
            WeaponBullet rrfWeaponBullet = makeBullet(_transform.position + bulletPos);
            if (rrfWeaponBullet != null)
            {
                if (StoreHouse.In.bulletHouse != null) rrfWeaponBullet.transform.parent = StoreHouse.In.bulletHouse.transform;

                rrfWeaponBullet.setBulletMoveInfo(defaultDirection, _baseInfo.bulletSpeed);
                rrfWeaponBullet.bulletDamage = getDamage();
                rrfWeaponBullet.setPierceData(_baseInfo.pierceCount /* 관통 횟수 */, _baseInfo.pierceReduceDamageRate);
            }
            simultaneouslyCount--;

            if (0 < simultaneouslyCount)
            {
                // 연달아 발사한다.
            }
            else
            {
                simultaneouslyCount = _baseInfo.simultaneouslyCount;

                // A bulletInterval of 0 or less means the whole burst fires in one frame.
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

    void setBulletLocalPosition()
    {
        bulletLocalPosition = new Vector3[weaponGradeMax];
        float flip = 1.0f;
        // Slot 0 mirrors every x offset; the symmetric layouts end up the same set of points, just
        // in a different muzzle order.
        if (index == 0) flip = -1.0f;
        // Any grade outside 1 to 5 leaves every offset at zero, the array's default.
        switch (_baseInfo._grade)
        {
            case 1:
                bulletLocalPosition[0] = Vector3.zero;
                break;
            case 2:
                // Grade 2 with an interval of 0.5 gives muzzles at x = ±0.25.
                bulletLocalPosition[0] = Vector3.right * positionXInterval * 0.5f * flip;
                bulletLocalPosition[1] = Vector3.left * positionXInterval * 0.5f * flip;
                break;
            case 3:
                bulletLocalPosition[0] = Vector3.zero;
                bulletLocalPosition[1] = Vector3.right * positionXInterval * flip;
                bulletLocalPosition[2] = Vector3.left * positionXInterval * flip;
                break;
            case 4:
                bulletLocalPosition[0] = Vector3.right * positionXInterval * 0.5f * flip;
                bulletLocalPosition[1] = Vector3.left * positionXInterval * 0.5f * flip;
                bulletLocalPosition[2] = Vector3.right * positionXInterval * 1.5f * flip;
                bulletLocalPosition[3] = Vector3.left * positionXInterval * 1.5f * flip;
                break;
            case 5:
                bulletLocalPosition[0] = Vector3.zero;
                bulletLocalPosition[1] = Vector3.right * positionXInterval * flip;
                bulletLocalPosition[2] = Vector3.left * positionXInterval * flip;
                // Grade 5 spreads muzzles at 0, ±0.5 and ±1.0.
                bulletLocalPosition[3] = Vector3.right * positionXInterval * 2 * flip;
                bulletLocalPosition[4] = Vector3.left * positionXInterval * 2 * flip;
                break;

        }
    }

}
