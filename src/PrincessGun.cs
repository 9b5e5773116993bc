/*
 * Fires a three-way spread of bullet streams on a fixed cycle, with the pattern and bullet counts
 * set by the power gauge. Start fills the three directions, runs powerProc to set bulletDirCount,
 * then starts Fire. Fire launches styleFire every cycleTime without waiting for it. At gauge 0
 * only the middle stream fires; at gauges 1 to 3, styleFire steps through six orderings of the
 * three streams, one per cycle. Each stream is a BulletDir coroutine that fires bulletDirCount
 * bullets.
 */
using UnityEngine;
using System.Collections;

public class PrincessGun : CharacterGunBase
{
    enum styleMark
    {
        Left,
        Middle,
        Right,
    }


    public float cycleTime;					/// 총알 생성 주기
    public float bulletIntervalTime;		/// 총알 간격시간
    public int cyclePerBulletCount;			/// 한 주기당 총알 갯수
    public float _speed;
    public float bulletIntervalAngle;

    /// <summary>
    /// Holds three directions indexed by styleMark: 0 is Left, 1 is Middle and 2 is Right.
    /// </summary>
    private Vector2[] getNwayDir;
    /// <summary>
    /// The pattern index for gauges 1 to 3, which advances once per cycle and wraps after 5.
    /// </summary>
    private int styleNum = 0;
    /// <summary>
    /// Starts at 0 and stays 0 until powerProc runs, so powerProc must run before Fire.
    /// </summary>
    private int bulletDirCount = 0;
    private int nWayDirectionCount = 1;
  

    void Start() 
    {
        initDirection();
        powerProc();
        StartCoroutine("Fire");
	}

    private void initDirection()
    {
        // The array is allocated only once, so later calls reuse the same three slots.
        if (getNwayDir == null)
        {
            getNwayDir = new Vector2[3];
        }

        InitNwayBullets(defaultDirection, bulletIntervalAngle, 3, getNwayDir);
    }

    IEnumerator Fire()
    {
        yield return null;
        float curTime = 0.0f;
        while (true)
        {
            // While the gun is disabled, no cycle starts; the check repeats on each fixed update.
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
        float curTime = 0.0f;
        switch (powerGage)
        {
            case 0:
                StartCoroutine(BulletDir(getNwayDir[(int) styleMark.Middle], bulletDirCount));
                break;
            case 1:
            case 2:
            case 3:
                // The reset runs before the post-increment, so styleNum takes 0 through 5 in turn
                // and the seventh cycle uses case 0 again.
                if (styleNum > 5) { styleNum = 0; }

                switch (styleNum++)
                {
                    // Cases 0 and 1 fire both side streams together, after or before the middle
                    // stream. Cases 2 to 5 fire one stream at a time in the orders M-L-R, L-M-R,
                    // M-R-L and R-M-L. At gauge 1, bulletDirCount is 4, so each case gives three
                    // streams of four bullets, twelve per cycle.
                    case 0:
                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Middle], bulletDirCount));

                        curTime = 0.0f;
                        // Each gap ends only once more than 0.1 seconds have accumulated.
                        while (curTime <= 0.1f)
                        {
                            curTime += Time.deltaTime;
                            yield return null;
                        }

                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Left], bulletDirCount));
                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Right], bulletDirCount));
                        break;
                    case 1:
                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Left], bulletDirCount));
                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Right], bulletDirCount));

                        curTime = 0.0f;
                        while (curTime <= 0.1f)
                        {
                            curTime += Time.deltaTime;
                            yield return null;
                        }

                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Middle], bulletDirCount));
                        break;
                    case 2:
                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Middle], bulletDirCount));

                        curTime = 0.0f;
                        while (curTime <= 0.1f)
                        {
                            curTime += Time.deltaTime;
                            yield return null;
                        }

                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Left], bulletDirCount));

                        curTime = 0.0f;
                        while (curTime <= 0.1f)
                        {
                            curTime += Time.deltaTime;
                            yield return null;
                        }
                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Right], bulletDirCount));

                        break;
                    case 3:
                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Left], bulletDirCount));

                        curTime = 0.0f;
                        while (curTime <= 0.1f)
                        {
                            curTime += Time.deltaTime;
                            yield return null;
                        }
                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Middle], bulletDirCount));

                        curTime = 0.0f;
                        while (curTime <= 0.1f)
                        {
                            curTime += Time.deltaTime;
                            yield return null;
                        }
                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Right], bulletDirCount));

                        break;
                    case 4:
                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Middle], bulletDirCount));

                        curTime = 0.0f;
                        while (curTime <= 0.1f)
                        {
                            curTime += Time.deltaTime;
                            yield return null;
                        }
                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Right], bulletDirCount));

                        curTime = 0.0f;
                        while (curTime <= 0.1f)
                        {
                            curTime += Time.deltaTime;
                            yield return null;
                        }
                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Left], bulletDirCount));

                        break;
                    case 5:
                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Right], bulletDirCount));

                        curTime = 0.0f;
                        while (curTime <= 0.1f)
                        {
                            curTime += Time.deltaTime;
                            yield return null;
                        }
                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Middle], bulletDirCount));

                        curTime = 0.0f;
                        while (curTime <= 0.1f)
                        {
                            curTime += Time.deltaTime;
                            yield return null;
                        }
                        StartCoroutine(BulletDir(getNwayDir[(int)styleMark.Left], bulletDirCount));
                        break;

                }
                break;
        }
       
    }

    /// <summary>
    /// Fires _dirCount bullets from the gun along _dir at _speed. The order value counts down, for
    /// example 6, 5, 4, 3, 2, 1 for a count of 6. Each wait ends only after bulletIntervalTime is
    /// exceeded, so there is at least one frame between shots.
    /// </summary>
    IEnumerator BulletDir(Vector3 _dir, int _dirCount)
    {
        float curTime = 0.0f;
        for (int ii = 0; ii < _dirCount; ii++)
        {
            WeaponBullet bulletInstance = makeBullet(_transform.position, _dir, _speed);
            bulletInstance.setOrderInLayer(_dirCount - ii);

            curTime = 0.0f;
            while (curTime <= bulletIntervalTime)
            {
                curTime += Time.deltaTime;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Runs on power gain and on power loss, so counts and stats match the new gauge before the
    /// next cycle.
    /// </summary>
    protected override void gainPowerProc()
    {
        powerProc();
    }

    protected override void lossPowerProc()
    {
        powerProc();
    }

    /// <summary>
    /// Splits the per-cycle total across the active directions: 8 / 1 = 8 at gauge 0, 12 / 3 = 4 at
    /// gauge 1, and 18 / 3 = 6 at gauges 2 and 3. cyclePerBulletCount is overwritten here, so its
    /// Inspector value does not survive Start. Gauge 2 restores _originDamage with size 1, and
    /// gauge 3 adds ten percent, so 20 becomes 22, with size 1.5. Any other gauge value changes
    /// nothing.
    /// </summary>
    void powerProc()
    {
        switch (powerGage)
        {
            case 0:
                nWayDirectionCount = 1;
                cyclePerBulletCount = 8;
                bulletDirCount = cyclePerBulletCount / nWayDirectionCount;
                break;
            case 1:
                nWayDirectionCount = 3;
                cyclePerBulletCount = 12;
                bulletDirCount = cyclePerBulletCount / nWayDirectionCount;
                break;
            case 2:
                nWayDirectionCount = 3;
                cyclePerBulletCount = 18;
                bulletDirCount = cyclePerBulletCount / nWayDirectionCount;
                _damage = _originDamage;
                _bulletSize = 1.0f;
                break;
            case 3:
                nWayDirectionCount = 3;
                cyclePerBulletCount = 18;
                bulletDirCount = cyclePerBulletCount / nWayDirectionCount;
                _damage = _originDamage + (_originDamage * 0.1f);
                _bulletSize = 1.5f;
                break;

        }
    }


}
