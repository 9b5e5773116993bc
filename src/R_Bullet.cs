/*
 * Runs one pooled enemy projectile from setup to recycling. OnEnable caches components and looks
 * up the Player-tagged object. The spawner then calls Load and, if it needs them, the load*,
 * applyAccel, switchHomingMode, setDoubleBullet* or explosionReservation methods. Update moves the
 * bullet by direction times base speed plus any acceleration bonus, and on every third frame it
 * recycles the bullet once it leaves a fixed rectangle. A player hit or a timed reservation calls
 * explosionOrder, which can fire a follow-up bullet, plays the explosion clip and disables the
 * collider; the animator's completion callback then recycles the object.
 */
using UnityEngine;
using System.Collections;

#region NPC Bullet
public class R_Bullet : RecycleObject
{
    private Transform _transform;

    private tk2dSpriteAnimator _animator;
    private tk2dSprite _sprite;

    private pveCharacterHp _playerHp;
    private Transform _playerTransform;

    private CircleCollider2D _circleCollider;

    private R_NpcBulletBase _bulletBase;
    /// <summary>
    /// Registration number passed back to _bulletBase.removeBullet when the bullet is cleared;
    /// Clear sets it to -1.
    /// </summary>
    private int _bulletRegistNum;

    /// <summary>
    /// Amount passed to the player's Hurt when this bullet touches the player.
    /// </summary>
    public float _bulletDamage;

    #region 발사체 이펙트
    private tk2dSpriteAnimationClip refExplosionClip;
    private string explosionEffectName;
    #endregion

    #region 총알 속도 및 각도
    private float _bulletSpeed;
    /// <summary>
    /// Bonus added on top of _bulletSpeed. Either accelAction or newHoming rewrites it on each
    /// step, and Clear zeroes it.
    /// </summary>
    private float _addAccelSpeed;
    private Vector3 _bulletDir;
    #endregion

    #region 추적
    /// <summary>
    /// Ends the homingUpdate loop. It is set when the bullet comes within 1 unit of its target or
    /// when giveUpTime runs out.
    /// </summary>
    private bool isGiveUpState;
    private float _homingAngle;
    private float _homingSpeed;
    /// <summary>
    /// Makes DestoryOutView run its bounds test only on every third call.
    /// </summary>
    private readonly int frameLimit = 3;
    private int curFrame = 0;
    #endregion

    #region 추가기능
    private NpcBulletNames _bulletName;
    private int doubleBulletCount = 0;
    /// <summary>
    /// Speed for the follow-up bullet fired by doubleBulletProc; zero or less means it inherits
    /// this bullet's current speed.
    /// </summary>
    private float doubleBulletSpeed;
    #endregion

    /// <summary>
    /// Settings for the oscillating wobble laid over the homing path: the XY plane, radius 7, speed
    /// 1 and range 1.
    /// </summary>
    private RandomMoveCoordinates RandomMoveCoordinates = RandomMoveCoordinates.XY;
    private float RandomRange = 1f;
    private float RandomMoveRadius = 7f;
    private float RandomMoveSpeed = 1f;
    private AccelData _acceleration;

    /// <summary>
    /// Randomised once per homing start by InitRandomVariables and read each frame by
    /// UpdateSmootRandomhPos.
    /// </summary>
    private float deltaSpeed;
    private float startTime;
    private Vector3 smootRandomPos;
    private Vector3 oldSmootRandomPos;
    private float randomSpeed;
    private float randomRadiusX;
    private float randomRadiusY;
    private int randomDirection1;
    private int randomDirection2;
    private int randomDirection3;

    #region Init Proc

    protected override void OnEnable()
    {
        // Pooled objects are enabled many times, so components are cached only on the first
        // enable.
        if (!isInit)
        {
            isInit = true;
            _transform = transform;

            _animator = GetComponent<tk2dSpriteAnimator>();
            // The end of any clip played by this animator, the explosion clip included, recycles
            // the bullet through explosionEnd.
            _animator.AnimationCompleted = explosionEnd;

            _sprite = GetComponent<tk2dSprite>();
            _circleCollider = GetComponent<CircleCollider2D>();
        }

        // The lookup is retried on each enable until a Player-tagged object exists; until then
        // _playerHp stays null and contact deals no damage.
        if (_playerHp == null)
        {
            GameObject playerObj = GameObject.FindWithTag(c_gameTag.Player);
            if (null != playerObj)
            {
                _playerHp = playerObj.GetComponent<pveCharacterHp>();
                _playerTransform = playerObj.transform;
            }
        }

        // Restarts the every-third-frame cadence for the bounds check on each reuse.
        curFrame = 0;
    }

    #endregion

    #region Bullet Control
    private void DestoryOutView()
    {
        curFrame++;
        // The counter goes 1, 2, 3; the test runs on the third call and the counter starts over.
        if (curFrame != frameLimit) { return; }
        curFrame = 0;

        bool isOutCamera = false;
        float xPos = _transform.position.x;
        float yPos = _transform.position.y;

        // The allowed area is x in [-17, 17] and y in [-18, 42]; for example, a bullet at y = 43
        // is closed.
        if ((xPos < -17f) || (17f < xPos))
        {
            isOutCamera = true;
        }
        if ((yPos < -18f) || (42f < yPos))
        {
            isOutCamera = true;
        }

        if (isOutCamera)
        {
            Close();
        }
    }

    public override void Clear()
    {
        // notifyOut needs _bulletBase, so the owner is told before the reference is cleared.
        notifyOut();
        _bulletBase = null;
        _bulletRegistNum = -1;
        refExplosionClip = null;
        explosionEffectName = string.Empty;
        
        if (_animator)
        {
            _animator.Stop();
        }

        _bulletSpeed = 0f;
        _addAccelSpeed = 0f;
        _bulletDir = Vector3.zero;
        _transform.localScale = Vector3.one;

        rigidbody2D.Sleep();

        // Circle is not one of the Double* names, so a reused bullet fires no follow-up until
        // setDoubleBulletName is called again.
        _bulletName = NpcBulletNames.Circle;
        doubleBulletCount = 0;
        doubleBulletSpeed = 0f;
    }

    public void Close()
    {
        Recycle();
    }

    public void Load(Vector3 bulletDir, float bulletSpeed, R_NpcBulletBase _base, int registNum)
    {
        _bulletDir = bulletDir;
        _bulletSpeed = bulletSpeed;
        _bulletBase = _base;
        _bulletRegistNum = registNum;
    }

    void Update()
    {
        // A speed of zero leaves the bullet still here. Homing mode sets it to zero so that
        // homingUpdate alone moves the bullet, and the out-of-view check is skipped meanwhile.
        if (_bulletSpeed == 0)
        {
            return;
        }

        // For example, a base of 5 and a bonus of 2 give 7 units per second; _bulletDir is used as
        // given, so a vector that isn't unit length scales this.
        float currentSpeed = _bulletSpeed + _addAccelSpeed;

        _transform.position += _bulletDir * currentSpeed * Time.deltaTime;

        DestoryOutView();
    }

    public void applyAccel(AccelData accelInfo)
    {
        if (accelInfo == null)
        {
            return;
        }
        // With a zero duration or zero added speed the curve would change nothing, so no coroutine
        // is started.
        if ((accelInfo.applyTime == 0) || (accelInfo.addSpeed == 0))
        {
            return;
        }

        StartCoroutine("accelAction", accelInfo);
    }

    IEnumerator accelAction(AccelData accelInfo)
    {
        float accelStartTime = Time.time;
        float passTime = 0f;

        // Elapsed time is measured after each fixed step and fed to the curve along with the total
        // time; the last value computed stays in _addAccelSpeed after the loop ends.
        while (passTime < accelInfo.applyTime)
        {
            yield return new WaitForFixedUpdate();

            passTime = Time.time - accelStartTime;

            float accelValue = CurveManager.getEvaluateAccel(accelInfo.applyAccelType, passTime, accelInfo.applyTime);
            _addAccelSpeed = accelValue * accelInfo.addSpeed;
        }
    }

    #endregion

    #region - Draw -
    /// <summary>
    /// 스프라이트 로드 후 회전
    /// </summary>
    /// <param name="spriteId"></param>
    public void loadSprite(int spriteId)
    {
        _sprite.SetSprite(spriteId);
        // Spins the sprite 50 degrees every 0.1 s, about 500 degrees per second, for as long as
        // the coroutine runs.
        StartCoroutine("rotateAction");
    }

    IEnumerator rotateAction()
    {
        while (true)
        {
            _transform.Rotate(Vector3.forward, 50);
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void loadAnimator(string clipName)
    {
        _animator.Play(clipName);
    }

    public void loadAnimator(tk2dSpriteAnimationClip _clip)
    {
        _animator.Play(_clip);
    }

    /// <summary>
    /// 콜라이더 로드
    /// </summary>
    /// <param name="data"></param>
    public void loadCollider(NpcBulletCollider data)
    {
        // Only the circle type is handled; any other type leaves the collider as it was.
        if (data.type == NpcBulletCollider.Type.circle)
        {
            _circleCollider.enabled = true;
            _circleCollider.center = data.center;
            _circleCollider.radius = data.radius;
        }
    }

    public void loadExplosion(string explosionName)
    {
        explosionEffectName = explosionName;
    }
    public void loadExplosion(tk2dSpriteAnimationClip _clip)
    {
        refExplosionClip = _clip;
    }

    private void notifyOut()
    {
        if (_bulletBase != null)
        {
            _bulletBase.removeBullet(_bulletRegistNum);
        }
    }

    public void explosionOrder(bool doubleMode = false)
    {
        // An inactive object can't play the clip or run the follow-up, so the call is ignored.
        if (!gameObject.activeSelf) { return; }

        // Cancels a pending timed explosion, so a bullet that explodes early, for example on
        // hitting the player, doesn't explode a second time.
        StopCoroutine("explosionReservationProc");
        _sprite.renderer.sortingLayerName = c_gameSortingLayers.bullet_npc;

        if (doubleMode)
        {
            doubleBulletProc();
        }

        loadAnimator(refExplosionClip);
        _circleCollider.enabled = false;
    }

    void doubleBulletProc()
    {
        // Only the three Double* names spawn a follow-up bullet at this bullet's position.
        if ((_bulletName == NpcBulletNames.DoubleNormal) || (_bulletName == NpcBulletNames.DoubleNway) || (_bulletName == NpcBulletNames.DoubleCircle))
        {
            float bulletSpeed = doubleBulletSpeed;
            // For example, with doubleBulletSpeed 0, base 4 and bonus 1, the follow-up fires at 5.
            if (bulletSpeed <= 0f)
            {
                bulletSpeed = _bulletSpeed + _addAccelSpeed;
            }
            npcBulletPoolManager.In.R_DoubleBulletFire(_bulletName, _transform.position, bulletSpeed);
        }
    }

    public void setDoubleBulletInfo(int count, float speed)
    {
        doubleBulletCount = count;
        doubleBulletSpeed = speed;
    }

    public void setDoubleBulletName(NpcBulletNames bulletName)
    {
        _bulletName = bulletName;
    }

    public void explosionReservation(float reservationTime)
    {
        StartCoroutine("explosionReservationProc", reservationTime);
    }

    IEnumerator explosionReservationProc(float reservationTime)
    {
        yield return new WaitForSeconds(reservationTime);
        // Timed explosions always use double mode, so Double* bullets split when their timer ends.
        explosionOrder(true);
    }

    public void explosionEnd(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        Close();
    }
    #endregion

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col == null) { return; }

        // Only Player-tagged colliders count, and only once the player's health component has been
        // found; the hit then explodes in double mode.
        if ((col.gameObject.CompareTag(c_gameTag.Player)) && (_playerHp != null))
        {
            _playerHp.Hurt(_bulletDamage);
            explosionOrder(true);
            return;
        }
    }

    #region Homing Proc

    /// <summary>
    /// 유도 기능
    /// </summary>
    /// <param name="firstTargetPosition"></param>
    public void switchHomingMode(Vector3 firstTargetPosition, AccelData acceleration, float homingAngle, float homingSpeed, float giveUpTime)
    {
        _homingAngle = homingAngle;
        _homingSpeed = homingSpeed;

        isGiveUpState = false;
        // Zero speed stops Update from moving the bullet while homingUpdate steers it toward the
        // target position, which is captured once here and doesn't track a moving player.
        _bulletSpeed = 0f;
        _acceleration = acceleration;

        InitRandomVariables();
        StartCoroutine("homingUpdate", firstTargetPosition);
        // A giveUpTime of zero or less means homing ends only when the bullet arrives.
        if (0f < giveUpTime)
        {
            StartCoroutine("homingGiveUp", giveUpTime);
        }
    }

    IEnumerator homingUpdate(Vector3 firstTargetPosition)
    {
        while (!isGiveUpState)
        {
            // Yields before moving, so the first homing step happens on the next frame.
            yield return null;

            newHoming(firstTargetPosition);
        }
    }

    private void InitRandomVariables()
    {
        // Random.Range gets float bounds here, so both ends can be drawn. With the defaults, speed
        // 1 × [1, 1001] / 1000 − 1 gives about [−0.999, 0.001].
        deltaSpeed = ((RandomMoveSpeed * UnityEngine.Random.Range(1, 1000 * RandomRange + 1)) / 1000) - 1;

        startTime = Time.time;
        // With radius 7, size = 0.35 and r = 700, so randomRadiusX and randomSpeed fall in
        // [0.0035, 7] and randomRadiusY in [0.0035, 3.5].
        var size = RandomMoveRadius / 20;
        var r = RandomMoveRadius * 100;
        randomRadiusX = UnityEngine.Random.Range(size, r) / 100;
        randomRadiusY = UnityEngine.Random.Range(size, r / 2) / 100;
        randomSpeed = UnityEngine.Random.Range(size, r) / 100;

        // The integer Range(0, 2) yields 0 or 1, giving a sign of −1 or +1 with equal chance.
        randomDirection1 = UnityEngine.Random.Range(0, 2) > 0 ? 1 : -1;
        randomDirection2 = UnityEngine.Random.Range(0, 2) > 0 ? 1 : -1;
        randomDirection3 = UnityEngine.Random.Range(0, 2) > 0 ? 1 : -1;
    }

    private void newHoming(Vector3 endPoint)
    {
        Vector3 smoothPath = new Vector3();
        // Only the change in the oscillating offset since the last frame is added, so the wobble
        // follows its curve and doesn't pile up.
        if (RandomMoveCoordinates != global::RandomMoveCoordinates.OFF)
        {
            UpdateSmootRandomhPos();
            smoothPath = smootRandomPos - oldSmootRandomPos;
        }

        // The bonus is recomputed each frame from the time since InitRandomVariables set
        // startTime.
        _addAccelSpeed = 0f;

        if (_acceleration != null)
        {
            float elapsedTime = Time.time - startTime;
            float accelValue = CurveManager.getEvaluateAccel(_acceleration.applyAccelType, elapsedTime, _acceleration.applyTime);
            _addAccelSpeed = accelValue * _acceleration.addSpeed;
        }

        // MoveTowards never steps past endPoint, but the wobble added next can push the bullet
        // past it.
        Vector3 newPosition = Vector3.MoveTowards(_transform.position, endPoint, (_homingSpeed + _addAccelSpeed) * Time.deltaTime);
        Vector3 newPositionWithPath = newPosition + smoothPath;

        Vector3 oldPos = _transform.position;
        _transform.position = newPositionWithPath;
        Vector3 newPos = _transform.position;

        // Within 1 unit of the target, the bullet switches to straight flight along its last
        // frame's motion at homing speed. Update takes over because _bulletSpeed is now nonzero,
        // and the last _addAccelSpeed still applies there.
        if (Vector3.Distance(_transform.position, endPoint) < 1f)
        {
            Vector3 bulletDir = (newPos - oldPos).normalized;
            _bulletSpeed = _homingSpeed;
            _bulletDir = bulletDir;
            isGiveUpState = true;
        }

        // Stored so that the next frame's wobble is a difference from this one.
        oldSmootRandomPos = smootRandomPos;
    }

    private IEnumerator homingGiveUp(float time)
    {
        yield return new WaitForSeconds(time);
        isGiveUpState = true;
        // After giving up, the bullet flies along _bulletDir as Load set it, because homing
        // changes the direction only on arrival.
        _bulletSpeed = _homingSpeed;
    }

    private void UpdateSmootRandomhPos()
    {
        float x, y;

        // The elapsed seconds since homing began act as the phase.
        float angle = Time.time - startTime;
        float s = angle * randomSpeed;
        float ds = angle * deltaSpeed;

        x = randomDirection2 * Mathf.Sin(s) * randomRadiusX;
        // y runs on the same base phase as x plus a time-growing quarter-turn shift and a slow
        // sin(ds) term, which keeps the path from being a fixed ellipse.
        y = randomDirection3 * Mathf.Sin(s + randomDirection1 * (Mathf.PI / 2) * angle + Mathf.Sin(ds)) * randomRadiusY;

        if (RandomMoveCoordinates == global::RandomMoveCoordinates.XY)
            smootRandomPos = new Vector3(x, y, 0);
        if (RandomMoveCoordinates == global::RandomMoveCoordinates.XZ)
            smootRandomPos = new Vector3(x, 0, y);
        if (RandomMoveCoordinates == global::RandomMoveCoordinates.YZ)
            smootRandomPos = new Vector3(0, x, y);
        if (RandomMoveCoordinates == global::RandomMoveCoordinates.XYZ)
            smootRandomPos = new Vector3(x, y, (x + y) / 2 * randomDirection1);
    }
    #endregion

    #region Reflect Proc

    /// <summary>
    /// 구체 총알 반사각 계산
    /// </summary>
    /// <param name="dir">어느 방향의 벽면에 닿았는지</param>
    public void reflectDir(ReflectDir dir)
    {
        Vector3 beforeAngle = _bulletDir;

        switch (dir)
        {
            case ReflectDir.LEFT:
            case ReflectDir.RIGHT:
                {
                    // Flipping x mirrors the bullet off a vertical wall; for example, (−1, 1)
                    // becomes (1, 1) and theta is 90.
                    _bulletDir.x *= -1;
                }
                break;

            case ReflectDir.TOP:
            case ReflectDir.BOTTOM:
                {
                    _bulletDir.y *= -1;
                }
                break;
        }

        Vector3 afterAngle = _bulletDir;
        float theta = Vector3.Angle(beforeAngle, afterAngle);

        // The sprite turns by theta, with the sign picked from the wall and the new direction. For
        // example, moving (−1, 1) into the left wall gives (1, 1) with y ≥ 0, so it turns −90,
        // which maps (−1, 1) onto (1, 1).
        if (ReflectDir.LEFT == dir)
        {
            if (afterAngle.y >= 0)
            {
                _transform.Rotate(Vector3.forward, -theta);
            }
            else
            {
                _transform.Rotate(Vector3.forward, theta);
            }
        }
        else if (ReflectDir.RIGHT == dir)
        {
            if (afterAngle.y > 0)
            {
                _transform.Rotate(Vector3.forward, theta);
            }
            else
            {
                _transform.Rotate(Vector3.forward, -theta);
            }
        }
        else if (ReflectDir.TOP == dir)
        {
            if (afterAngle.x < 0)
            {
                _transform.Rotate(Vector3.forward, theta);
            }
            else
            {
                _transform.Rotate(Vector3.forward, -theta);
            }
        }
        else if (ReflectDir.BOTTOM == dir)
        {
            if (afterAngle.x < 0)
            {
                _transform.Rotate(Vector3.forward, -theta);
            }
            else
            {
                _transform.Rotate(Vector3.forward, theta);
            }
        }
    }
    #endregion
}

#endregion
