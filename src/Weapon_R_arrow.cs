/*
 * Spawns one iceDogtoothAction per grade in a circle of radius 2, parents them to the weapon and
 * sets them rotating. Every cycleInterval each one fires a burst from its current position.
 * settingAfterProc must run in order: positions, prefab load, spawn, then firing, because onceFire
 * reads weaponSubList.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Weapon_R_arrow : CharacterWeaponBase
{
    Vector3[] weaponLocalPosition;
    /// <summary>
    /// Never assigned in this class, so it stays 0 and every sub-object starts its burst in the
    /// same frame.
    /// </summary>
    float teamDelay;
    float weaponSubRotateSpeed = 1;

    iceDogtoothAction weaponSubPrefab;
    List<Transform> weaponSubList;

    protected override void settingAfterProc()
    {
        if (_weaponId == -1 && usingTestMode == false) return; // 일반 무기를 착용하지 않았다.

        getWeaponPosition(_baseInfo._grade, 2);
        weaponSubPrefab = ManagedAssetManager.getAsset("Core_1007", typeof(iceDogtoothAction)) as iceDogtoothAction;
        sortie();
        StartCoroutine("bulletFire");
    }

    void sortie()
    {
        if (weaponSubList == null)
        {
            weaponSubList = new List<Transform>();
        }
        // The list is rebuilt from scratch on each call.
        weaponSubList.Clear();

        for (int n = 0; n < weaponLocalPosition.Length; n++)
        {
            Vector3 pos = _transform.position + weaponLocalPosition[n];
            iceDogtoothAction icedogtooth = ObjectPoolExtensions.Spawn<iceDogtoothAction>(weaponSubPrefab, pos, Quaternion.identity);
            if (icedogtooth != null)
            {
                icedogtooth.transform.parent = _transform;
                weaponSubList.Add(icedogtooth.transform);
                if (isLeftWeapon)
                {
                    // The left and right weapons spin their sub-objects in opposite directions
                    // about the z axis.
                    icedogtooth.rotateAround(Vector3.zero, weaponSubRotateSpeed, Vector3.forward);
                }
                else
                {
                    icedogtooth.rotateAround(Vector3.zero, weaponSubRotateSpeed, Vector3.back);
                }
            }
        }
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
        float curTime = 0;

        // Iterates the spawned list, which is shorter than the position array if a spawn returned
        // null.
        for (int n = 0; n < weaponSubList.Count; n++) // 각각 발사 한다.
        {
            StartCoroutine("onceFire", n);
            curTime = 0;
            if (0 < teamDelay)
            {
                while (curTime <= teamDelay)
                {
                    curTime += Time.deltaTime;
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// This index parameter hides the base field, so here it is the sub-object slot, not the weapon
    /// slot.
    /// </summary>
    System.Collections.IEnumerator onceFire(int index)
    {        
        int simultaneouslyCount = _baseInfo.simultaneouslyCount;
        int count = _baseInfo.cycleBulletCount;
        float curTime = 0f;

        for (int n = 0; n < count; n++)
        {
            // Position is read at fire time, so bullets start wherever the rotating sub-object
            // currently is.
            WeaponBullet rrfWeaponBullet = makeBullet(weaponSubList[index].position);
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
    /// <summary>
    /// Spreads grade points evenly on a circle starting at angle 0, with x negated for the right
    /// weapon. Grade 4, radius 2, left gives about (2,0), (0,2), (-2,0), (0,-2). A grade of 0
    /// yields an empty array, so nothing spawns.
    /// </summary>
    void getWeaponPosition(int grade, float weaponRadius)
    {
        weaponLocalPosition = new Vector3[grade];
        bool evenPosShift = false;
        float rotateRadian = Mathf.PI * 2 / grade;
        float currentRadian = evenPosShift ? rotateRadian / 2 : 0;

        for (int n = 0; n < grade; n++)
        {
            Vector2 pos = Vector2.zero;
            pos.x = Mathf.Cos(currentRadian) * weaponRadius * (isLeftWeapon ? 1 : -1);
            pos.y = Mathf.Sin(currentRadian) * weaponRadius;
            weaponLocalPosition[n] = pos;
            currentRadian += rotateRadian;
        }
    }
}
