/*
 * Runs a timed firing loop for this character's gun and picks bullet patterns from the current
 * power gauge. Start caches two sprite ids, precomputes direction lists and their matching z
 * rotations, applies the power settings, then starts Fire. Fire launches styleFire once per
 * cycleTime without waiting for it, so a pattern longer than the cycle overlaps the next one. The
 * pattern coroutines read the lists built in Start by fixed index, so their loop bounds depend on
 * the list lengths set there. gainPowerProc and lossPowerProc rerun powerProc so damage and bullet
 * size follow the gauge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NurseGun : CharacterGunBase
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
    /// <summary>
    /// When null or empty at Start, this is filled with one point one unit left and one point one
    /// unit right.
    /// </summary>
    public List<Vector3> bulletFirePosList;

    private int bulletDirCount = 1;

    private Vector3 beforeBulletDir;
    /// <summary>
    /// Holds four normalized directions read by index 0 to 3 in power1_Fire and power2_Fire. The
    /// left shot uses each entry as is and its mirror shot negates x.
    /// </summary>
    private List<Vector3> AfterBulletDirList;
    /// <summary>
    /// Holds three normalized directions read by index 0 to 2 in power3_Fire. The entry at the same
    /// index in nWayBulletDirAngleList is the matching sprite rotation.
    /// </summary>
    private List<Vector3> nWayBulletDirList;
    private List<Quaternion> nWayBulletDirAngleList;

    private int mainBulletSpriteId;
    private int subBulletSpriteId;


  

    void Start() 
    {
        powerProc();
        mainBulletSpriteId = getSubSpriteId(ManagedAssetNames.NurseMainBullet);
        subBulletSpriteId = getSubSpriteId(ManagedAssetNames.NurseSubBullet);

        // Each main bullet's first move is this vector times 10 times its step number. For
        // example, step ii = 2 uses a length of 30.
        beforeBulletDir = rotateBullets(-45.0f).normalized;

        if (AfterBulletDirList == null)
        {
            AfterBulletDirList = new List<Vector3>();
        }
        AfterBulletDirList.Clear();

        // The arguments 2, 4, 6 and 8 give four entries, one for each step of the four-step loops.
        for (int ii = 1; ii < 5; ii++)
        {
            AfterBulletDirList.Add(rotateBullets(ii * 2).normalized);
        }

        if (nWayBulletDirList == null)
        {
            nWayBulletDirList = new List<Vector3>();
        }
        nWayBulletDirList.Clear();
        // The arguments 5, 10 and 15 give three entries, matching the three steps of power3_Fire.
        for (int ii = 1; ii < 4; ii++)
        {
            nWayBulletDirList.Add(rotateBullets(ii * 5).normalized);
        }

        if (nWayBulletDirAngleList == null)
        {
            nWayBulletDirAngleList = new List<Quaternion>();
        }
        nWayBulletDirAngleList.Clear();

        for (int ii = 0; ii < nWayBulletDirList.Count; ii++)
        {
            Quaternion qr = new Quaternion();
            // Vector3.Angle is unsigned, so the sign comes from x. A leftward direction gets a
            // positive z angle, which turns the sprite counterclockwise from up. A rightward
            // direction gets the negative angle.
            float angle = Vector3.Angle(Vector3.up, nWayBulletDirList[ii]);

            if (nWayBulletDirList[ii].x < 0)
            {
                qr.eulerAngles = new Vector3(0.0f, 0.0f, angle);
            }
            else
            {
                qr.eulerAngles = new Vector3(0.0f, 0.0f, -angle);
            }
            nWayBulletDirAngleList.Add(qr);
        }


        if (bulletFirePosList == null || bulletFirePosList.Count == 0)
        {
            bulletFirePosList = new List<Vector3>();
            bulletFirePosList.Add(new Vector3(-1.0f, 0.0f, 0.0f));
            bulletFirePosList.Add(new Vector3(1.0f, 0.0f, 0.0f));
        }



        // Fire is started only after every list is filled, because each pattern indexes those
        // lists.
        StartCoroutine("Fire");
	}

    IEnumerator Fire()
    {
        yield return null;
        float curTime = 0.0f;
        while (true)
        {
            // While the gun is disabled, no volley starts; the check repeats on each fixed update.
            while (isDisableState)
            {
                yield return new WaitForFixedUpdate();
            }

            StartCoroutine("styleFire");
            curTime = 0.0f;
            // This loop exits only once curTime exceeds cycleTime, so each cycle lasts at least
            // one frame even when cycleTime is zero.
            while (curTime <= cycleTime)
            {
                curTime += Time.deltaTime;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Gauge 0 runs power1_Fire and gauge 1 runs power2_Fire. Gauges 2 and 3 run power2_Fire and
    /// power3_Fire together, and any other value fires nothing. The patterns are started but not
    /// awaited.
    /// </summary>
    IEnumerator styleFire()
    {
        switch (powerGage)
        {
            case 0:
                StartCoroutine("power1_Fire");
                break;
            case 1:
                StartCoroutine("power2_Fire");
                break;
            case 2:
                StartCoroutine("power2_Fire");
                StartCoroutine("power3_Fire");
                break;
            case 3:
                StartCoroutine("power2_Fire");
                StartCoroutine("power3_Fire");
                break;
        }

        yield return null;
    }

    /// <summary>
    /// Fires four mirrored pairs of main bullets, eight in all. Each bullet spawns at the gun with
    /// speed argument 0 and gets an offset along beforeBulletDir plus an after direction through
    /// beforeAndAfterMove. Waits of more than 0.05 seconds separate the shots.
    /// </summary>
    IEnumerator power1_Fire()
    {
        WeaponBullet bulletInstance = null;
        Vector3 beforeMovePos = Vector3.zero;
        Vector2 afterDir = Vector2.zero;

        float curTime = 0.0f;

        for (int ii = 0; ii < 4; ii++)
        {
            bulletInstance = makeBullet(_transform.position, defaultDirection, 0.0f);
            bulletInstance.GetComponent<tk2dSprite>().SetSprite(mainBulletSpriteId);
            beforeMovePos = beforeBulletDir * (1 + ii) * 10;
            bulletInstance.beforeAndAfterMove(beforeMovePos, 0.2f, AfterBulletDirList[ii], _speed);

            curTime = 0.0f;
            while (curTime <= 0.05f)
            {
                curTime += Time.deltaTime;
                yield return null;
            }



            bulletInstance = makeBullet(_transform.position, defaultDirection, 0.0f);
            bulletInstance.GetComponent<tk2dSprite>().SetSprite(mainBulletSpriteId);
            beforeMovePos = beforeBulletDir * (1 + ii) * 10;
            // The mirror shot negates x on both the offset and the after direction, which reflects
            // the pair across the vertical through the gun.
            beforeMovePos.x = beforeMovePos.x * -1;

            afterDir = AfterBulletDirList[ii];
            afterDir.x = afterDir.x * -1;
            bulletInstance.beforeAndAfterMove(beforeMovePos, 0.2f, afterDir, _speed);

            curTime = 0.0f;
            while (curTime <= 0.05f)
            {
                curTime += Time.deltaTime;
                yield return null;
            }



        }
    }

    /// <summary>
    /// Fires the same four pairs as power1_Fire. From step 2 onward it adds a pair that repeats the
    /// offset and direction of step ii - 2, for twelve bullets in total.
    /// </summary>
    IEnumerator power2_Fire()
    {
        WeaponBullet bulletInstance = null;
        Vector3 beforeMovePos = Vector3.zero;
        Vector2 afterDir = Vector2.zero;

        float curTime = 0.0f;

        for (int ii = 0; ii < 4; ii++)
        {
            bulletInstance = makeBullet(_transform.position, defaultDirection, 0.0f);
            bulletInstance.GetComponent<tk2dSprite>().SetSprite(mainBulletSpriteId);
            beforeMovePos = beforeBulletDir * (1 + ii) * 10;
            bulletInstance.beforeAndAfterMove(beforeMovePos, 0.2f, AfterBulletDirList[ii], _speed);

            curTime = 0.0f;
            while (curTime <= 0.05f)
            {
                curTime += Time.deltaTime;
                yield return null;
            }


            bulletInstance = makeBullet(_transform.position, defaultDirection, 0.0f);
            bulletInstance.GetComponent<tk2dSprite>().SetSprite(mainBulletSpriteId);
            beforeMovePos = beforeBulletDir * (1 + ii) * 10;
            beforeMovePos.x = beforeMovePos.x * -1;
            afterDir = AfterBulletDirList[ii];
            afterDir.x = afterDir.x * -1;
            bulletInstance.beforeAndAfterMove(beforeMovePos, 0.2f, afterDir, _speed);

            /// power 2
            if (2 <= ii)
            {
                // For ii = 3, the offset scale is (1 + 3 - 2) * 10 = 20 and the direction is
                // AfterBulletDirList[1]. The index stays within 0 to 1 only because this block
                // needs ii to be 2 or more.
                bulletInstance = makeBullet(_transform.position, defaultDirection, 0.0f);
                bulletInstance.GetComponent<tk2dSprite>().SetSprite(mainBulletSpriteId);
                beforeMovePos = beforeBulletDir * (1 + ii - 2) * 10;
                bulletInstance.beforeAndAfterMove(beforeMovePos, 0.2f, AfterBulletDirList[ii - 2], _speed);


                // This wait separates the two shots of the repeat pair, so steps 2 and 3 each take
                // three waits instead of two.
                curTime = 0.0f;
                while (curTime <= 0.05f)
                {
                    curTime += Time.deltaTime;
                    yield return null;
                }

                bulletInstance = makeBullet(_transform.position, defaultDirection, 0.0f);
                bulletInstance.GetComponent<tk2dSprite>().SetSprite(mainBulletSpriteId);
                beforeMovePos = beforeBulletDir * (1 + ii - 2) * 10;
                beforeMovePos.x = beforeMovePos.x * -1;

                afterDir = AfterBulletDirList[ii - 2];
                afterDir.x = afterDir.x * -1;
                bulletInstance.beforeAndAfterMove(beforeMovePos, 0.2f, afterDir, _speed);
            }

            curTime = 0.0f;
            while (curTime <= 0.05f)
            {
                curTime += Time.deltaTime;
                yield return null;
            }
        }
    }


    /// <summary>
    /// Fires three mirrored pairs of sub bullets at _speed, one pair per step, with waits of more
    /// than 0.1 seconds between steps. Each sprite is turned to face its direction using the stored
    /// rotation.
    /// </summary>
    IEnumerator power3_Fire()
    {
        WeaponBullet bulletInstance = null;
        Vector2 curDir = Vector2.zero;
        Quaternion rot = Quaternion.identity;

        float curTime = 0.0f;

        for (int ii = 0; ii < 3; ii++)
        {
            curDir = nWayBulletDirList[ii];
            rot = nWayBulletDirAngleList[ii];

            bulletInstance = makeBullet(_transform.position, curDir, _speed);
            bulletInstance.transform.localRotation = rot;
            bulletInstance.GetComponent<tk2dSprite>().SetSprite(subBulletSpriteId);

            curDir.x = curDir.x * -1;
            bulletInstance = makeBullet(_transform.position, curDir, _speed);
            bulletInstance.GetComponent<tk2dSprite>().SetSprite(subBulletSpriteId);

            // For a rotation about z alone, the quaternion is (0, 0, sin(θ/2), cos(θ/2)). Negating
            // z gives the rotation by −θ, which matches the x-negated direction.
            rot.z = rot.z * -1;
            bulletInstance.transform.localRotation = rot;

            curTime = 0.0f;
            while (curTime <= 0.1f)
            {
                curTime += Time.deltaTime;
                yield return null;
            }
        }
    }


    /// <summary>
    /// Fires _dirCount bullets from the gun plus pos, waiting past bulletIntervalTime between
    /// shots. The order value counts down, so a count of 4 gives 4, 3, 2, 1.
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
    /// Only gauges 2 and 3 change stats. Gauge 2 restores _originDamage with size 1. Gauge 3 adds
    /// ten percent with size 1.5, so an _originDamage of 20 gives 22. Gauges 0 and 1 leave damage
    /// and size unchanged.
    /// </summary>
    void powerProc()
    {
        switch (powerGage)
        {
            case 0:
                break;
            case 1:
                break;
            case 2:
                _damage = _originDamage;
                _bulletSize = 1.0f;
                break;
            case 3:
                _damage = _originDamage + (_originDamage * 0.1f);
                _bulletSize = 1.5f;
                break;
        }
    }
}
