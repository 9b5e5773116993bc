/*
 * A projectile that grows from zero scale while easing to a random point below its start, on its
 * weapon's side. It reports its arrival position through moveCompleteAction, waits half a second,
 * then shrinks to nothing and destroys itself. setActionInfo starts the sequence and depends on
 * setMaster having set the side.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class yamatoAction : WeaponAction
{
    //OutSide Action
    public System.Action<Vector3> moveCompleteAction;

    bool isPlayer;
    //Move - 탄 개수별로 Tween
    float _minMoveTime = 0.5f;
    float _maxMoveTime = 1.5f;
    float dischargeAngle = 30f;
    float minDischargeRadius = 6f;
    float maxDischargeRadius = 10f;
    float _fireTime = 0.5f;
    float _disappearTime = 1f;

    public void setActionInfo()
    {
        //Init
        _transform.localScale = Vector3.zero;
        movePatternYamato();
    }

    #region BulletRecycle
    public override void Clear()
    {
        _transform.localScale = Vector3.one;
        // The callback is cleared so that a reused instance does not notify an earlier listener.
        moveCompleteAction = null;
    }
    #endregion


    #region MOVE

    void movePatternYamato()
    {
        Vector3 dischargePos = getDischargeMovePosition();
        float moveTime = UnityEngine.Random.Range(_minMoveTime, _maxMoveTime);
        // OutBack overshoots slightly past the point before it settles.
        _transform.DOMove(dischargePos, moveTime).SetEase(Ease.OutBack)
                .OnComplete(moveComplete);
        _transform.DOScale(1, moveTime).SetEase(Ease.Linear);
    }

    void moveComplete()
    {
        if (moveCompleteAction != null)
        {
            moveCompleteAction(_transform.position);
        }
        StartCoroutine("Fire");
    }


    IEnumerator Fire()
    {
        yield return new WaitForSeconds(_fireTime);
        disappearPatternOutOfView();
    }

    void disappearPatternOutOfView()
    {
        _transform.DOScale(0, _disappearTime).SetEase(Ease.Linear)
                    .OnComplete(disappearComplete);
    }

    void disappearComplete()
    {
        Destroy(gameObject);
    }

    Vector3 getDischargeMovePosition()
    {
        Vector3 retPos = Vector3.zero;
        
        float leftWeapon = -1;
        if( !isLeftWeapon)
        {
            leftWeapon = 1;
        }

        // The right weapon sweeps 0 to +30 degrees from straight down, which lands to the right;
        // the left weapon sweeps 0 to -30 degrees, which lands to the left.
        float mdischargeAngle = dischargeAngle * leftWeapon;

        //기준 각도 +
        float rad = Mathf.Deg2Rad * (-90f + UnityEngine.Random.Range(0, mdischargeAngle));
        // The distance is 6 to 10; for example, an angle of -75 degrees with r 8 gives about
        // (2.07, -7.73) from the start.
        float r = UnityEngine.Random.Range(minDischargeRadius, maxDischargeRadius);

        retPos.x = Mathf.Cos(rad) * Mathf.Abs(r);
        retPos.y = Mathf.Sin(rad) * Mathf.Abs(r);
        
        return retPos + _transform.position;
    }

    #endregion
}
