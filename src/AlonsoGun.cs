/*
 * Drives one character's automatic fire through a chain of coroutines. Start sets the fire offsets
 * and the per-level bullet counts, then Fire starts a volley every cycleTime seconds. At power
 * level 0 a volley is one stream from the gun's centre. At levels 1 to 3 it is two streams, from
 * the left and right offsets, started 0.1 seconds apart, with the leading side alternating each
 * volley. powerProc sets counts, damage and size from powerGage, and runs again through the base
 * class's gain and loss hooks.
 */
using UnityEngine;
using System.Collections;

public class AlonsoGun : CharacterGunBase 
{
    public float cycleTime;
    public float bulletIntervalTime;

    public int cyclePerBulletCount;

    /// <summary>
    /// Passed to makeBullet for each bullet; 0 makes makeBullet skip setting a move direction and
    /// speed.
    /// </summary>
    public float _speed;
    private int fireDirectionCount = 1;
    /// <summary>
    /// Index of the side that leads the next two-stream volley; styleFire wraps it back to Left
    /// once it passes Right.
    /// </summary>
    private int styleNum;

    /// <summary>
    /// Bullets per stream at levels 1 to 3, which is cyclePerBulletCount split over
    /// fireDirectionCount; the level 0 stream uses cyclePerBulletCount instead.
    /// </summary>
    private int bulletDirCount;

    public Vector3[] bulletFirePosList;

    private enum styleMark : int
	{
		Left = 0,
		Right = 1
	}

    #region base method
    void Start () 
    {
        initDirection();

        powerProc();
        StartCoroutine("Fire");
    }
    #endregion

    private void initDirection()
    {
        // The one-unit left and right defaults apply only when there is no array; an assigned
        // array is kept as is.
        if (bulletFirePosList == null)
        {
            bulletFirePosList = new Vector3[2];
            bulletFirePosList[(int)styleMark.Left] = new Vector3(-1f, 0f, 0f);
            bulletFirePosList[(int)styleMark.Right] = new Vector3(1f, 0f, 0f);
        }
    }
	#region Fire
	IEnumerator Fire()
	{
		// The first volley waits one frame after Start.
		yield return null;
		
		float curTime = 0;
		
		while(true)
		{
            // Polls each fixed update while disabled, so no volley starts until procDisablementEnd
            // clears the flag.
            while(isDisableState)
            {
                yield return new WaitForFixedUpdate();
            }

            // styleFire is not awaited, so a volley that lasts longer than cycleTime overlaps the
            // next one.
            StartCoroutine("styleFire");

			curTime = 0;
			
			while(curTime <= cycleTime)
			{
				curTime += Time.deltaTime;
				yield return null;
			}
		}
	}

    IEnumerator styleFire()
    {
        float curTime = 0;

        switch (powerGage)
        {
            case 0:
            {
                StartCoroutine(BulletDir(defaultDirection, cyclePerBulletCount, Vector3.zero));
            }   break;
            case 1:
            case 2:
            case 3:
            {
                   
                // Wrapping after Right makes styleNum++ below yield Left, Right, Left, and so on
                // across volleys.
                if (styleNum > (int)styleMark.Right)
                {
                    styleNum = (int)styleMark.Left;
                }

                switch (styleNum++)
                {
                    case (int)styleMark.Left:
                    {
                        StartCoroutine(BulletDir(defaultDirection, bulletDirCount, bulletFirePosList[(int)styleMark.Left]));

                        curTime = 0;
                        while (curTime <= 0.1f)
                        {
                            curTime += Time.deltaTime;
                            yield return null;
                        }

                        StartCoroutine(BulletDir(defaultDirection, bulletDirCount, bulletFirePosList[(int)styleMark.Right])); 
                    }   break;
                    case (int)styleMark.Right:
                    {
                        StartCoroutine(BulletDir(defaultDirection, bulletDirCount, bulletFirePosList[(int)styleMark.Right]));

                        curTime = 0;
                        while (curTime <= 0.1f)
                        {
                            curTime += Time.deltaTime;
                            yield return null;
                        }

                        StartCoroutine(BulletDir(defaultDirection, bulletDirCount, bulletFirePosList[(int)styleMark.Left]));
                    }   break;
                }
            }   break;
            default:
            break;
        }
    }

	IEnumerator BulletDir(Vector3 _dir, int _dirCount,Vector3 pos)
	{
		float curTime = 0;
		
		int i = 0;
		
		while(i < _dirCount)
		{
            WeaponBullet bulletInstance = makeBullet(_transform.position + pos, _dir, _speed);
            // Earlier bullets get the larger value: six bullets get 6, 5, 4, 3, 2, 1.
            bulletInstance.setOrderInLayer(_dirCount - i);
			curTime = 0;
			
			while(curTime <= bulletIntervalTime)
			{
				curTime += Time.deltaTime;
				yield return null;
			}
		
			++i;
		}
	}
    #endregion


    #region Act
    protected override void gainPowerProc()
    {
        powerProc();
    }

    protected override void lossPowerProc()
    {
        powerProc();
    }

    /// <summary>
    /// Example: level 1 gives 12 / 2 = 6 bullets per side, and levels 2 and 3 give 18 / 2 = 9. Only
    /// levels 2 and 3 touch damage and size. lossPower steps down one level at a time, so leaving
    /// level 3 passes level 2, which restores _originDamage and size 1.
    /// </summary>
    private void powerProc()
    {
        switch (powerGage)
        {
            case 0:
                {
                fireDirectionCount = 1;
                this.cyclePerBulletCount = 8;
                bulletDirCount = this.cyclePerBulletCount / fireDirectionCount;
                }
                
                break;
            case 1:
                {
                    fireDirectionCount = 2;
                    this.cyclePerBulletCount = 12;
                    bulletDirCount = this.cyclePerBulletCount / fireDirectionCount;
                }
                break;
            case 2:
                {
                    fireDirectionCount = 2;
                    this.cyclePerBulletCount = 18;
                    bulletDirCount = this.cyclePerBulletCount / fireDirectionCount;
                    _damage = _originDamage;
                    _bulletSize = 1.0f;
                }
                break;
            case 3:
                {
                    fireDirectionCount = 2;
                    this.cyclePerBulletCount = 18;
                    bulletDirCount = this.cyclePerBulletCount / fireDirectionCount;
                    // Level 3 adds 10 percent: an origin damage of 100 becomes 110.
                    _damage = _originDamage + (_originDamage * 0.1f);
                    _bulletSize = 1.5f;
                }
                break;
            default:
                break;
        }
    }
    #endregion
}
