/*
 * A projectile that first tweens to a random point below its start and then flies upward at
 * bulletSpeed. setActionInfo sets the speed and starts the tween. The shared tween parameters call
 * moveComplete, which switches on the straight climb in Update.
 */
using UnityEngine;
using DG.Tweening;

public class bluePrickleAction : WeaponAction
{

    //Move - 전체 탄 DOTween
    TweenParams tParams;
    Ease _moveEaseType = Ease.Linear;
    float _minMoveTime = 0.2f;
    float _maxMoveTime = 0.5f;

    //Move - 탄 개수별로 Tween
    float dischargeAngle = 30f;
    float minDischargeRadius = 1f;
    float maxDischargeRadius = 3f;
    bool moveStart;

    protected override void OnInit()
    {
        // The parameters are built once per instance, because OnInit runs only on the first
        // enable.
        if (tParams == null)
        {
            tParams = new TweenParams().SetEase(_moveEaseType).OnComplete(moveComplete);
        }
    }

    public void setActionInfo(float speed)
    {
        //Init
        bulletSpeed = speed;

        movePatternBluePrickle();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    #region BulletRecycle
    public override void Clear()
    {
        _transform.localScale = Vector3.one;
        // Reset so that a reused instance waits for its tween before climbing.
        moveStart = false;
    }
    #endregion


    #region MOVE
    void movePatternBluePrickle()
    {
        float moveTime = UnityEngine.Random.Range(_minMoveTime, _maxMoveTime);
        _transform.DOMove(getDischargeMovePosition(), moveTime)
                .SetAs(tParams);
    }

    void Update()
    {
        if (moveStart)
        {
            _transform.position += Vector3.up * bulletSpeed * Time.deltaTime;
        }
    }

    void moveComplete()
    {
        moveStart = true;
    }

    Vector3 getDischargeMovePosition()
    {
        Vector3 retPos = Vector3.zero;

        //기준 각도 +
        float rad = Mathf.Deg2Rad * (-90f + UnityEngine.Random.Range(-dischargeAngle / 2, dischargeAngle / 2));
        // The angle is -90 degrees (straight down) plus up to 15 degrees either way, and the
        // distance is 1 to 3; for example, an offset of +10 degrees with r 2 gives about (0.35,
        // -1.97).
        float r = UnityEngine.Random.Range(minDischargeRadius, maxDischargeRadius);

        retPos.x = Mathf.Cos(rad) * Mathf.Abs(r);
        retPos.y = Mathf.Sin(rad) * Mathf.Abs(r);

        return retPos + _transform.position;
    }

    #endregion
}
