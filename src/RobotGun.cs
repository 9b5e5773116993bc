/*
 * Fires bullet streams from up to three ball transforms that follow looping path tweens, one
 * stream per active ball, on a fixed cycle. Start begins the tweens on every ball, runs powerProc
 * to show the balls the gauge allows, then starts Fire. Fire launches styleFire every cycleTime
 * without waiting for it. Each powerN_Fire coroutine reads the ball at index N - 1, so
 * _ballTransformArray needs at least three entries.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class RobotGun : CharacterGunBase
{
    enum styleMark
    {
        Left,
        Right,
    }


    public float cycleTime;					/// 총알 생성 주기
    public float bulletIntervalTime;		/// 총알 간격시간
    public int cyclePerBulletCount;			/// 한 주기당 총알 갯수
    public float _speed;
    public Transform[] _ballTransformArray;


    void Start() 
    {
        ballMoveStart();
        powerProc();
        StartCoroutine("Fire");
    }

    private void ballMoveStart()
    {
        // Each ball's tween is requested with the same path name and a duration of 2.7 seconds
        // (0.9 * 3), and SetLoops(-1) repeats it without end. Starts are delayed 0.9 seconds per
        // index, so three balls begin at 0, 0.9 and 1.8 seconds, each a third of the duration
        // apart.
        float tweenDuration = 0.9f;
        for (int ii = 0; ii < _ballTransformArray.Length; ii++)
        {
            Tween ballMoveTween = HotweenPathContainer.Instance.DoFind(_ballTransformArray[ii], tweenDuration * 3.0f, "Character_Robot_Use", false, false);
            ballMoveTween.SetLoops(-1);

            // Index 0 gets no delay, so the first ball starts at once.
            if(0.0f < tweenDuration * ii)
            {
                ballMoveTween.SetDelay(tweenDuration * ii);
            }
        }
    }

    IEnumerator Fire()
    {
        yield return null;

        float curTime = 0.0f;
        while (true)
        {
            while (isDisableState)
            {
                yield return new WaitForFixedUpdate();
            }

            StartCoroutine("styleFire");
            curTime = 0.0f;
            while (curTime <= cycleTime)
            {
                curTime += Time.deltaTime;
                yield return null;
            }
        }
    }

    IEnumerator styleFire()
    {
        // Waits one frame before choosing streams.
        yield return null;

        // Gauge 0 fires eight shots from ball 0. Gauge 1 fires six each from balls 0 and 1, and
        // gauges 2 and 3 fire six each from all three. Any other value fires nothing.
        switch (powerGage)
        {
            case 0:
                StartCoroutine("power1_Fire", 8);
                break;
            case 1:
                StartCoroutine("power1_Fire", 6);
                StartCoroutine("power2_Fire", 6);
                break;
            case 2:
                StartCoroutine("power1_Fire", 6);
                StartCoroutine("power2_Fire", 6);
                StartCoroutine("power3_Fire", 6);
                break;
            case 3:
                StartCoroutine("power1_Fire", 6);
                StartCoroutine("power2_Fire", 6);
                StartCoroutine("power3_Fire", 6);
                break;
        }
    }

    /// <summary>
    /// Aims from the ball's local position toward (0, 200) in the same local space, so shots lean
    /// toward x = 0 as the ball moves. For example, a ball at local (-20, 0) fires along (20, 200)
    /// normalized. Bullets spawn at the ball's world position at a fixed speed of 80, not _speed,
    /// with more than 0.1 seconds between shots.
    /// </summary>
    IEnumerator power1_Fire(int count)
    {
        WeaponBullet bulletInstance = null;
        float curTime = 0.0f;

        Vector3 targetPos = new Vector3(0.0f, 200.0f, 0.0f);

        for (int ii = 0; ii < count; ii++)
        {
            Vector3 _dir = targetPos - _ballTransformArray[0].localPosition;
            bulletInstance = makeBullet(_ballTransformArray[0].position, _dir.normalized, 80.0f);

            curTime = 0.0f;
            while (curTime <= 0.1f)
            {
                curTime += Time.deltaTime;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Works the same way as power1_Fire but uses ball 1.
    /// </summary>
    IEnumerator power2_Fire(int count)
    {
        WeaponBullet bulletInstance = null;
        float curTime = 0.0f;

        Vector3 targetPos = new Vector3(0.0f, 200.0f, 0.0f);

        for (int ii = 0; ii < count; ii++)
        {
            Vector3 _dir = targetPos - _ballTransformArray[1].localPosition;
            bulletInstance = makeBullet(_ballTransformArray[1].position, _dir.normalized, 80.0f);

            curTime = 0.0f;
            while (curTime <= 0.1f)
            {
                curTime += Time.deltaTime;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Works the same way as power1_Fire but uses ball 2.
    /// </summary>
    IEnumerator power3_Fire(int count)
    {
        WeaponBullet bulletInstance = null;
        float curTime = 0.0f;

        Vector3 targetPos = new Vector3(0.0f, 200.0f, 0.0f);

        for (int ii = 0; ii < count; ii++)
        {
            Vector3 _dir = targetPos - _ballTransformArray[2].localPosition;
            bulletInstance = makeBullet(_ballTransformArray[2].position, _dir.normalized, 80.0f);

            curTime = 0.0f;
            while (curTime <= 0.1f)
            {
                curTime += Time.deltaTime;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Fires _dirCount bullets from the gun position plus pos, with order values counting down, and
    /// waits past bulletIntervalTime between shots.
    /// </summary>
    IEnumerator BulletDir(Vector3 _dir, int _dirCount, Vector3 pos)
    {
        float curTime = 0.0f;
        for (int ii = 0; ii < _dirCount; ii++)
        {
            WeaponBullet bulletInstance = makeBullet(_transform.position + pos, _dir, _speed);
            bulletInstance.setOrderInLayer(_dirCount - ii);

            curTime = 0.0f;
            while (curTime <= bulletIntervalTime)
            {
                curTime += Time.deltaTime;
                yield return null;
            }
        }
    }

    protected override void gainPowerProc()
    {
        powerProc();
    }

    protected override void lossPowerProc()
    {
        powerProc();
    }

    /// <summary>
    /// Gauge 0 activates ball 0, gauge 1 activates balls 0 and 1, and gauges 2 and 3 activate all
    /// three, matching the streams styleFire starts. Gauge 2 restores _originDamage with size 1,
    /// and gauge 3 adds ten percent, so 20 becomes 22, with size 1.5.
    /// </summary>
    void powerProc()
    {
        switch (powerGage)
        {
            case 0:
                _ballTransformArray[0].gameObject.SetActive(true);
                _ballTransformArray[1].gameObject.SetActive(false);
                _ballTransformArray[2].gameObject.SetActive(false);
                break;
            case 1:
                _ballTransformArray[0].gameObject.SetActive(true);
                _ballTransformArray[1].gameObject.SetActive(true);
                _ballTransformArray[2].gameObject.SetActive(false);
                break;
            case 2:
                _ballTransformArray[0].gameObject.SetActive(true);
                _ballTransformArray[1].gameObject.SetActive(true);
                _ballTransformArray[2].gameObject.SetActive(true);
                _damage = _originDamage;
                _bulletSize = 1.0f;
                break;
            case 3:
                _ballTransformArray[0].gameObject.SetActive(true);
                _ballTransformArray[1].gameObject.SetActive(true);
                _ballTransformArray[2].gameObject.SetActive(true);
                _damage = _originDamage + (_originDamage * 0.1f);
                _bulletSize = 1.5f;
                break;

        }
    }


}
