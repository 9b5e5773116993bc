/*
 * Fires bullets that each carry a splash action built from the weapon's action asset.
 * settingAfterProc loads the splash prefab and starts bulletFire, which starts onceFire once every
 * cycleInterval. onceFire fires cycleBulletCount bullets in groups of simultaneouslyCount and
 * waits bulletInterval between groups. Each bullet's splash damage is taken from its own damage.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 적중하면 그 자리에서 폭발(splash)하는 탄을 쏘는 무기.
/// </summary>
public class Weapon_askalon : CharacterWeaponBase
{
    /// <summary>
    /// Offsets taken in turn when more than one bullet fires at once: with four bullets they go
    /// left, right, left, right, and the turn carries across groups.
    /// </summary>
    Vector3[] posList = { new Vector3(-0.5f, 0, 0), new Vector3(0.5f, 0, 0) };
    SpriteAniSupport splashPrefab;
    float splashDamageRate = 0.5f;  // 폭발 피해 = 탄 피해 * 비율

    protected override void settingAfterProc()
    {
        if (_weaponId == -1 && usingTestMode == false) return; // 일반 무기를 착용하지 않았다.

        GameObject splashObj = ManagedAssetManager.getAsset(WeaponDefinition.getWeaponActionAssetName((KindOfWeapon)_weaponId)) as GameObject;
        if (splashObj != null)
        {
            // If the asset is missing, splashPrefab stays null and bullets get no splash settings.
            splashPrefab = splashObj.GetComponent<SpriteAniSupport>();
        }
        StartCoroutine("bulletFire");
    }

    protected override IEnumerator bulletFire()
    {
        float curTime = 0;
        while (true)
        {
            StartCoroutine("onceFire");
            curTime = 0;
            // The <= keeps each wait at least one frame even when cycleInterval is 0, so the
            // endless loop always yields.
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
        int bulletPosNum = 0;

        for (int n = 0; n < _baseInfo.cycleBulletCount; n++)
        {
            Vector3 bulletPos = Vector3.zero;
            // With one bullet at a time, every bullet starts at the weapon's own position.
            if (1 < _baseInfo.simultaneouslyCount)
            {
                bulletPos = posList[bulletPosNum];
                bulletPosNum = (bulletPosNum + 1) % posList.Length;
            }

            WeaponBullet rrfWeaponBullet = makeBullet(_transform.position + bulletPos);
            if (rrfWeaponBullet != null)
            {
                if (StoreHouse.In.bulletHouse != null) rrfWeaponBullet.transform.parent = StoreHouse.In.bulletHouse.transform;

                rrfWeaponBullet.setBulletMoveInfo(defaultDirection, _baseInfo.bulletSpeed);
                rrfWeaponBullet.bulletDamage = getDamage();
                rrfWeaponBullet.setPierceData(_baseInfo.pierceCount /* 관통 횟수 */, _baseInfo.pierceReduceDamageRate);
                rrfWeaponBullet.setActionType(WeaponActionType.Splash);

                SplashAction splash = rrfWeaponBullet.GetComponent<SplashAction>();
                if (splash != null && splashPrefab != null)
                {
                    // Example: a bullet damage of 15 with a rate of 0.5 gives 7.5, which is passed
                    // to CartonUnityHelper.Round.
                    splash.setActionInfo(splashPrefab, CartonUnityHelper.Round(rrfWeaponBullet.bulletDamage * splashDamageRate), _baseInfo._grade);
                }
            }
            simultaneouslyCount--;

            if (0 < simultaneouslyCount)
            {
                // 연달아 발사한다.
            }
            else
            {
                // The counter refills after each group: with simultaneouslyCount 2 and
                // cycleBulletCount 5, the bullets go out as 2, 2 and 1, waiting after each of the
                // two pairs but not after the last bullet.
                simultaneouslyCount = _baseInfo.simultaneouslyCount;

                // An interval of 0 or below fires the next group in the same frame.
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
