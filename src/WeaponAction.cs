/*
 * Base class for pooled weapon projectiles. OnEnable caches the shared components only on the
 * first activation, then calls the subclass OnInit hook. OnDisable drops the target and owner
 * references and calls the subclass Clear, so a recycled instance starts fresh. setMaster works
 * out the side from the owner's local x, then calls directionSetting.
 */
using UnityEngine;

public class WeaponAction : RecycleObject
{
    #region 초기화 - 화살 발사 방향 결정
    protected bool init;

    protected Rigidbody2D _rigidbody;
    protected Transform _transform;
    protected WeaponBullet _bullet;
    public float bulletSpeed { get; set; }

    protected GameObject _targetObj;
    protected Transform _target;
    protected Transform _masterTransform;

    //게임 도중에 타깃 바뀔수있음

    protected override void OnEnable()
    {
        if (!init)
        {
            init = true;
            _transform = transform;
            _rigidbody = GetComponent<Rigidbody2D>();
            _bullet = GetComponent<WeaponBullet>();
            OnInit();
        }
    }


    protected virtual void Start()
    {
        if (_bullet)
        {
            // Selects layer 11 only, for wall raycasts in subclasses; it is set only when a
            // WeaponBullet is present.
            layerMask = 1 << 11; //Wall
        }
    }

    protected virtual void OnInit()
    { }

    protected override void OnDisable()
    {
        _target = null;
        _targetObj = null;
        _masterTransform = null;

        Clear();
    }

    public void setTarget(Transform _targetTransform)
    {
        _target = _targetTransform;
        _targetObj = _target.gameObject;
    }


    protected int layerMask;

    protected bool isLeftWeapon;
    public void setMaster(Transform master)
    {
        _masterTransform = master;
        // An owner left of its parent (negative local x) counts as the left weapon; x of zero
        // counts as right.
        isLeftWeapon = _masterTransform.localPosition.x < 0 ? true : false;

        directionSetting();
    }
    
    protected virtual void directionSetting()
    { }

    protected bool hitModeCheck(RaycastHit2D _hit)
    {
        // Returns true only for hits on an Npc-tagged object.
        if (_hit.transform.CompareTag(c_gameTag.Npc))
        {
            return true;
        }
        return false;
    }
    #endregion
}
