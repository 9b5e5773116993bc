using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// 무기를 통해 발사된 총알. RecycleObject
/// </summary>
public class WeaponBullet : RecycleObject 
{
    public int weaponIndex;
    public int weaponGrade;
    
    private Rigidbody2D _rigidbody = null;      // 리지드바디 캐시
    private Transform _transform = null;        // 트랜스폼 캐시
    private Collider2D _collider = null;        // 콜라이더 캐시
    private tk2dSprite _sprite = null;          // tk2d스프라이트 캐시
    private Vector3 originScale;

    public bool _colliderOffMode = false;

    private readonly int frameLimit = 3;        // 외곽체크를 몇 프레임 마다 한 번만 할 것인지 (관리 개체수가 많아서 틈틈히 한 번에 처리하기 위함)
    
    protected int layerMask;                                // 검출전용 비트마스크
    protected bool isLeftWeapon;                            // 빌더가 검출한 좌우부착확인
    protected Transform _target;                            // 무기 탄궤도 타겟잡기가 있을 경우 사용
    protected Transform _masterTransform;                   // 부착된 마스터의 Transform캐시용

    public float bulletDamage = 0;
    
    public WeaponActionType _actionType = WeaponActionType.none;
    public System.Action<Collider2D> actionTrigger = null;

    public bool actionHasDestory = false;
    private int curFrame = 0;
    private Vector3 bulletDir = Vector3.zero;   // 총알의 진행 방향
    private float bulletSpeed = 0;              // 총알 이동 속도

    public bool isExplosionColliderPosition = false;    // 폭발 연출의 타겟 기준이 콜라이더인지, 총알이 적중한 위치인지

    /// <summary>
    /// 폭발 종류 - Character에서는 Burst라고 부릅니다.
    /// </summary>
    public characterBulletBurstKinds burstEffectKind = characterBulletBurstKinds.Default;
    
    private bool _pierceMode = false;
    private int _pierceCount = 0;               // 관통 횟수
    private float _pierceReduceDamageRate = 0;  // 관통 시 데미지 감소율(%)
    
    public bool doNotDestoryRemover = false;    
    public float bossAttackBonus = 0;
    /// <summary>
    /// 타겟객체를 설정합니다.
    /// </summary>
    /// <param name="_targetTransform">As transform.</param>
    public void setTarget(Transform _targetTransform)
    {
        _target = _targetTransform;
    }
    
    /// <summary>
    /// 해당 방향으로 이동속도만큼 이동
    /// </summary>
    public void setBulletMoveInfo(Vector3 dir, float speed) {
        bulletDir = dir;
        bulletSpeed = speed;
    }

    /// <summary>
    /// 총알을 발사한 캐릭터 자신
    /// </summary>
    public void setMaster(Transform master) 
    {
        _masterTransform = master;
        // A local x of exactly 0 counts as a right weapon.
        isLeftWeapon = _masterTransform.localPosition.x < 0 ? true : false;
    }


    #region Default Option
    /// <summary>
    /// 형상기본설정 초기화. (기본설정)
    /// </summary>
    private void ClearDefaultOption() 
    {
        weaponIndex = -1;
        weaponGrade = -1;

        _target = null;
        _masterTransform = null;

        // Sprite scale goes back to the value captured on first enable, undoing setScale and
        // verticalFlip from the previous use.
        _transform.localScale = Vector3.one;

        if (_sprite != null) {
            _sprite.scale = originScale;
            _sprite.color = Color.white;
        }

        // The collider is switched off only in collider-off mode; whoever spawns the bullet must
        // turn it back on.
        if (_colliderOffMode == true && _collider) 
            _collider.enabled = false;
    
        bulletDamage = 0;

        _actionType = WeaponActionType.none;
        actionTrigger = null;
        actionHasDestory = false;

        isExplosionColliderPosition = false;

        bulletDir = Vector3.zero;
        bulletSpeed = 0;
    }
    #endregion

    #region 액션타입 설정
    /// <summary>
    /// 무기액션타입을 선택하는 메서드입니다.
    /// </summary>
    /// <param name="_type">Weapon action type enum</param>
    public void setActionType(WeaponActionType _type)
    {
        // ComeBack reads _target, _masterTransform and bulletSpeed at this moment, so setTarget,
        // setMaster and setBulletMoveInfo must come first.
        _actionType = _type;
        
        // 무기 액션타입에 따른 상호작용
        switch (_actionType)
        {
            case WeaponActionType.ComeBack:
                ComeBackAction comeBackAction = GetComponent<ComeBackAction>();
                if (comeBackAction == null)
                    return;
                comeBackAction.setActionInfo(_target, _masterTransform, bulletSpeed);
                break;
                
            case WeaponActionType.Splash:
                SplashAction splashData = GetComponent<SplashAction>();
                if (splashData == null)
                    return;
                break;
        }
    }
    #endregion

    /// <summary>
    /// RecycleObject에서 총알 설정값을 초기화하기 위한 메서드 (형상, 기본속성 초기화)
    /// </summary>
    public override void Clear() 
    {
        // Default options are always reset; burst kind and pierce data survive reuse when
        // doNotDestoryRemover is set.
        ClearDefaultOption();
        ClearExplosionEffect();
        ClearPierceMode();
    }

    #region 총알 특수폭파 클리어

    private void ClearExplosionEffect()
    {
        if (doNotDestoryRemover)
            return;

        burstEffectKind = characterBulletBurstKinds.Default;
    }
    #endregion

    #region 총알 관통처리

    private void ClearPierceMode() 
    {
        if (doNotDestoryRemover) 
            return;
        
        _pierceMode = false;
        _pierceCount = 0;
        _pierceReduceDamageRate = 0;
    }
    
    /// <summary>
    /// 총알의 관통 횟수와 관통 시 데미지 감소율을 설정한다
    /// </summary>
    public void setPierceData(int _count, float reduceDamageRate) 
    {
        // _count is the total number of NPC hits before the bullet closes; a count of 0 or 1
        // closes it on the first hit.
        _pierceMode = true;
        _pierceCount = _count;
        _pierceReduceDamageRate = reduceDamageRate;
    }
    #endregion

    /// <summary>
    /// 최초 1회 무기객체 콤포넌트 중복참조 최적화
    /// </summary>
    protected override void OnEnable() 
    {
        if (isInit == false) 
        {
            isInit = true;
            _transform = transform;
            _rigidbody = rigidbody2D;
            _collider = GetComponent<Collider2D>();
            _sprite = GetComponent<tk2dSprite>();

            if (_sprite != null) 
                originScale = _sprite.scale;

            layerMask = 1 << 11;

            weaponIndex = -1;
            weaponGrade = -1;
        }
    }
    /// <summary>
    /// 현재 위, 아래로 명시한 영역보다 외곽으로 벗어난 경우 외곽체크함수 실행
    /// </summary>
    private void DestoryOutView() 
    {
        if (doNotDestoryRemover)
            return;

        // 우선 프레임에 맞춰 체크
        curFrame++;
        // Bounds are checked every third frame only, so a bullet may move up to two frames past y
        // -18 or 42 before it closes.
        if (curFrame != frameLimit) 
            return;

        // 실제 체크 후 다시 초기화
        curFrame = 0;

        bool isOut = false;
        if (_transform.position.y < -18 || 42 < _transform.position.y) {
            isOut = true;
        }

        if (isOut == true) {
            Close();
        }
    }

    /// <summary>
    ///  총알 본체이동의 처리
    /// </summary>
    private void Update() 
    {
        // With speed 0 only tweens or other components move the bullet, as during the first phase
        // of beforeAndAfterMove.
        if (bulletSpeed != 0) 
            _transform.position = _transform.position + bulletDir * bulletSpeed * Time.deltaTime;

        DestoryOutView();
    }

    /// <summary>
    /// 총알 종료(풀링 시스템에 즉시 되돌림)
    /// </summary>
    public virtual void Close() 
    {
        this.Recycle();
    }

    #region 총알-타겟 폭발 관련 특수처리 ---------------
    /// <summary>
    /// 타겟 객체에 폭발연출을 명령 (현재 장전된 효과로)
    /// </summary>
    public void explosionOrder() {
        // Unity refuses to start a coroutine on an inactive object, hence the activeSelf check.
        if (gameObject.activeSelf == true)
            StartCoroutine("nextFrameExplosion");
    }

    /// <summary>
    /// 프레임 단위로 인한 처리흐름 오류를 방지하기 위해 다음 프레임에서 즉시 반환 대기
    /// </summary>
    private IEnumerator nextFrameExplosion() 
    {
        yield return new WaitForFixedUpdate();
        Close();
    }
    #endregion

    /// <summary>
    /// 타겟객체의 폭발연출 생성
    /// </summary>
    public void PlayExplosion(Transform other) {
        if(gameObject.activeSelf == false) 
            return;

        EffectManager.bulletBurstPlay(burstEffectKind, other, _transform); 
    }
	
    /// <summary>
    /// 타겟객체를 적중시킬 때 관통 여부에 따른 다음 처리
    /// </summary>
    public void pierceCheck() 
    {
        if (_pierceMode == true && 1 < _pierceCount) {
            _pierceCount--;
            // Each extra hit keeps (100 - rate) percent: with count 3 and rate 20, hits deal 100,
            // 80 and 64.
            bulletDamage = bulletDamage * ((100-_pierceReduceDamageRate) / 100);
        } 
        else 
        {
            // 액션이동여부확인
            if (actionHasDestory)
                return;
                
            if (doNotDestoryRemover)
                return;

            // Reached only when neither actionHasDestory nor doNotDestoryRemover is set; otherwise
            // the bullet stays alive after its last hit.
            _rigidbody.Sleep();
            Close();
        }
    }
    #region 충돌이벤트

    private void OnTriggerEnter2D(Collider2D col) 
    {
        if (col == null)
            return;

        bulletPveCollision(col);
    }
    
    /// <summary>
    /// 무기 총알, 캐릭터 총알 구분없이 적중처리
    /// </summary>
    private void bulletPveCollision(Collider2D col)
    {
        if (col.gameObject.CompareTag(c_gameTag.Npc) == true)
        {
            R_NpcStatus _status = col.gameObject.GetComponent<R_NpcStatus>();

            if (_status != null) {
                // Damage is dealt before pierceCheck, so this target takes the full current damage
                // and only later targets get the reduced value.
                _status.Hurt(bulletDamage, weaponIndex, weaponGrade);

                if (0 < bossAttackBonus) {
                    // The boss bonus is extra damage on top: bulletDamage 120 with bonus 0.25 adds
                    // Round(30) = 30.
                    _status.BossAdditionHurt(CartonUnityHelper.Round(bulletDamage * bossAttackBonus));
                }

            }

            // 무기 액션타입에 의한 이펙트 처리
            if (actionTrigger != null) 
                actionTrigger(col);

            if (isExplosionColliderPosition == true)
                PlayExplosion(col.transform);
            else 
                PlayExplosion(null);

            // 당한 상대에 따른 관통처리
            pierceCheck();
        }
    }
    #endregion

    public void setOrderInLayer(int order) {
        if (_sprite == null)
            return;

        _sprite.SortingOrder = order;
    }

    public void setScale(float size)
    {
        if (_sprite == null)
            return;

        // Multiplies the current sprite scale, so calls compound until Clear: (2, 2) then size 1.5
        // gives (3, 3, 1).
        Vector3 curScale = _sprite.scale;
        curScale.x *= size;
        curScale.y *= size;
        curScale.z = 1;

        _sprite.scale = curScale;
    }
    public void verticalFlip()
    {
        if (_sprite == null)
            return;

        Vector3 curScale = _sprite.scale;
        // Calling this twice restores the original orientation.
        curScale.y = -curScale.y;

        _sprite.scale = curScale;
    }
    
    public void atkBuffEffect() {
        // Scales the transform, not the sprite, so it stacks with setScale; Clear sets it back to
        // one.
        _transform.localScale = Vector3.one * 1.3f;
    }

    /// <summary>
    /// 해당 벡터로 지정 시간동안 이동 후 다른 방향으로 바뀌는 움직임
    /// </summary>
    /// <param name="beforeMove">대기시간 동안의 이동값</param>
    /// <param name="duration">비행 지연시간</param>
    /// <param name="afterMove">비행 후 방향</param>
    /// <param name="speed">비행 후 이동 속도</param>
    public void beforeAndAfterMove(Vector3 beforeMove, float duration, Vector2 afterMove, float speed) {
        // beforeMove is a velocity: (0, 4, 0) over 0.5 s moves 2 units. While bulletSpeed is
        // nonzero, Update moves the bullet on top of the tween.
        _transform.DOMove(_transform.position + beforeMove * duration, duration).OnComplete(
            () => {
                afterMoveProc(afterMove, speed);
            });
    }
    protected void afterMoveProc(Vector2 afterMove, float speed) {
        bulletDir = afterMove;
        bulletSpeed = speed;
    }
}
