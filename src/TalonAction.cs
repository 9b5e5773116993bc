/*
 * A boomerang projectile run by a three-state machine in Update: it flies toward a fixed target
 * point, drifts briefly, then homes back to its owner and recycles. setActionInfo must run first
 * because it sets the direction, owner and speed. Clear tells the owner weapon that the boomerang
 * has returned.
 */
using UnityEngine;

public class TalonAction : WeaponAction
{
    private enum movePatternType
    {
        moveTarget = 0,
        wait,
        moveMaster,
    };

    private Weapon_Talon _masterComponent;

    private movePatternType _movePattern;
    private Vector3 _targetPos;
    private Vector3 _targetDir;

    private float waitCheckTime;
    private float waitTime = 0.3f;

    public void setActionInfo(Vector3 targetPos, Transform _master,  float speed)
    {
        _targetPos = targetPos;
        // The direction is fixed at launch; the target point is not tracked afterward.
        _targetDir = (targetPos - _transform.position).normalized;

        _masterTransform = _master;
        _masterComponent = _masterTransform.GetComponent<Weapon_Talon>();

        bulletSpeed = speed;
        _movePattern = movePatternType.moveTarget;
    }

    #region BulletRecycle
    public override void Clear()
    {
        if (_masterComponent != null)
        {
            // Clear runs on every disable through WeaponAction.OnDisable, so the owner is notified
            // once and the reference is dropped to prevent a second call.
            _masterComponent.returnBoomerang();
            _masterComponent = null;
        }

        waitCheckTime = 0f;
    }
    #endregion


    #region MOVE
    void Update()
    {
        switch(_movePattern)
        {
            case movePatternType.moveTarget:
                movePatternTarget();
                break;
            case movePatternType.wait:
                movePatternWait();
                break;
            case movePatternType.moveMaster:
                movePatternMaster();
                break;
        }
    }

    void movePatternTarget()
    {
        _transform.position += _targetDir * bulletSpeed * Time.deltaTime;
        if(Vector3.Distance(_targetPos, _transform.position) < 1f)
        {
            _movePattern = movePatternType.wait;
        }
        // Leaving this vertical band also ends the outward flight, so the boomerang still returns
        // if it never gets within 1 unit of the target.
        if( 50f < _transform.position.y || _transform.position.y < -20f)
        {
            _movePattern = movePatternType.wait;
        }
    }
    void movePatternWait()
    {
        // During the 0.3 s pause it keeps drifting along the launch direction at a slow fixed
        // speed of 3.
        _transform.position += _targetDir * 3f * Time.deltaTime;
        waitCheckTime += Time.deltaTime;
        if (waitTime < waitCheckTime)
        {
            waitCheckTime = 0f;
            _movePattern = movePatternType.moveMaster;
        }
    }
    void movePatternMaster()
    {
        // The direction is recomputed every frame so the return path follows a moving owner; the
        // boomerang recycles within 2 units of it.
        Vector3 _moveDir = (_masterTransform.position - _transform.position).normalized;
        _transform.position += _moveDir * bulletSpeed * Time.deltaTime;
        if(Vector3.Distance(_masterTransform.position, _transform.position) < 2f)
        {
            this.Recycle();
        }
    }

    #endregion
}
