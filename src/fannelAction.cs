/*
 * A drone-like projectile that homes to a point 20 units below the target position and hovers
 * there firing upward bullets. The firing time comes from a grade table; after it, the drone rises
 * and shrinks until it is destroyed. Update dispatches on _movePattern. The fannel state starts
 * the firing coroutine once, and that coroutine stops spawning after the state changes.
 * setActionInfo must run before the first Update because it sets the goal, speed, damage, duration
 * and bullet prefab.
 */
using UnityEngine;
using System.Collections;

public class fannelAction : WeaponAction
{
    private enum movePatternType
    {
        moveHoming = 0,
        fannel,
        outOfView,
    };

    private Weapon_fannel _masterComponent;

    private movePatternType _movePattern;
    private Vector3 _targetPos;

    private WeaponBullet _fannelBullet;

    //fannel
    private bool isFannelFire;
    private Vector3 homingDir;

    private float fannelSpeed = 2f;
    private float bulletInterval = 0.1f;
    float[] fannelMaintainTimeTable = { 2, 2, 2, 3, 4 };    //설치후 터지는 타임테이블
    float homingAngle = 0.04f;
    float fannelSustainmentTime = 2f;//탄을 발사하는 지속 발사 시간
    float fannelModeTime;
    Vector3 fannelAttackPos = Vector3.down * 20f;
    #region Status
    float bulletDamage;
    #endregion

    public void setActionInfo(Vector3 targetPos, float speed, WeaponBullet fannelBullet, float damage, int grade, float interval)
    {
        //Init
        _targetPos = targetPos + fannelAttackPos;   //타깃의 20km 밑에 생성합니다
        bulletSpeed = speed;
        bulletDamage = damage;
        // grade indexes the five-entry table from 1: grade 1 gives 2 seconds and grade 5 gives 4;
        // values outside 1–5 throw.
        fannelSustainmentTime = fannelMaintainTimeTable[grade - 1];
        _fannelBullet = fannelBullet;
        bulletInterval = interval;
    }

    #region BulletRecycle
    public override void Clear()
    {

        if (_masterComponent != null)
        {
            _masterComponent = null;
        }

        isFannelFire = false;
        _movePattern = movePatternType.moveHoming;
        // Scale is restored because outOfView shrinks it.
        _transform.localScale = Vector3.one;
    }
    #endregion


    #region MOVE
    void Update()
    {
        switch (_movePattern)
        {
            case movePatternType.moveHoming:
                movePatternHoming();
                break;
            case movePatternType.fannel:
                movePatternFannel();
                break;
            case movePatternType.outOfView:
                movePatternOutOfView();
                break;
        }
    }

    void movePatternOutOfView()
    {
        _transform.position += Vector3.up * bulletSpeed * Time.deltaTime;

        // Shrinks by one unit per second; from scale 1 it drops below zero in just over a second
        // and is then destroyed rather than recycled.
        _transform.localScale -= Vector3.one * Time.deltaTime;
        if (_transform.localScale.x < 0f)
        {
            Destroy(gameObject);
        }
    }

    void movePatternHoming()
    {
        Vector3 _moveDir = (_targetPos - _transform.position);
        // z is zeroed so homing works in the 2D plane; the arrival check uses Vector2 distance and
        // ignores z as well.
        _moveDir.z = 0f;
        _transform.position += _moveDir.normalized * bulletSpeed * Time.deltaTime;
        if (Vector2.Distance(_targetPos, _transform.position) < 2f)
        {
            _movePattern = movePatternType.fannel;
            fannelModeTime = 0f;
        }
    }

    void movePatternFannel()
    {
        fannelModeTime += Time.deltaTime;
        // fannelModeTime is reset to zero on arrival, so the duration counts from reaching the
        // point.
        if (fannelSustainmentTime < fannelModeTime)    //Fanel 시간 만큼만 발사한다
        {
            _movePattern = movePatternType.outOfView;
            return;
        }
        if (!isFannelFire)
        {
            isFannelFire = true;
            StartCoroutine("fannelFire");
        }
    }


    IEnumerator fannelFire()
    {
        //Move
        rigidbody2D.velocity = Vector2.up * fannelSpeed;

        float speed = bulletSpeed;
        float curTime = 0;
        // The condition is checked after each wait, so one bullet spawns per interval until the
        // state switches; interval 0.1 over 2 seconds gives about 20 bullets.
        while (_movePattern == movePatternType.fannel)
        {
            WeaponBullet bullet = _fannelBullet.Spawn(_transform.position);
            // Spawned bullets are parented under the shared bullet container when one exists.
            if (StoreHouse.In.bulletHouse != null)
                bullet.transform.parent = StoreHouse.In.bulletHouse.transform;


            // Each bullet flies straight up at the speed copied from bulletSpeed.
            bullet.setBulletMoveInfo(Vector3.up, speed);
            bullet.bulletDamage = bulletDamage;

            curTime = 0f;
            while (curTime <= bulletInterval)
            {
                curTime += Time.deltaTime;
                yield return null;
            }
        }
    }
    #endregion
}
