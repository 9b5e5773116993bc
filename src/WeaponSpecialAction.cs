/*
 * Secondary weapon effects chosen through Order: an explosion trigger that damages targets, an
 * outward radial drift, a timed collider window, and damage over time on one target. Order also
 * records the current game mode, which decides whether damage goes to npc status or character hp,
 * so it should run before setDot or any trigger. OnDisable resets the action, damage and count for
 * reuse. The damage-over-time coroutines destroy the object when they finish.
 */
using UnityEngine;
using System.Collections;

public class WeaponSpecialAction : MonoBehaviour
{
    private bool init;
    private WeaponSpecialActionType _action;

    private Transform _transform;
    private Collider2D _collider;

    //Status
    public float _damage;
    private int _count;

    //MoveRadius
    Vector3 localDir = Vector3.zero;
    float _radius;

    //Timer
    float _waitTime;
    float _activeTime;

    //Dot
    Transform _target;
    float _maintainTime;
    float _interval;
    Vector3 _intervalPos;
    ParticleSystem _particle;

    //mode
    gameTag ownerTag;
    GameMode mode;

    void OnEnable()
    {
        // Components are cached once; later enables reuse them.
        if (!init)
        {
            init = true;
            _transform = transform;
            _collider = GetComponent<Collider2D>();
            _particle = GetComponent<ParticleSystem>();
        }
    }


    void FixedUpdate()
    {
        if(_action == WeaponSpecialActionType.MoveRadius)
        {
            // Moves outward along localDir at half the radius per second until its distance from
            // the parent's origin reaches _radius; with radius 4 and a unit direction that is 2
            // units per second, for about 2 seconds.
            if( Vector3.Distance(Vector3.zero, _transform.localPosition) < _radius )
            {
                _transform.localPosition += localDir * Time.deltaTime * _radius / 2;
            }
        }//MoveRadius End
    }

    void OnDisable()
    {
        _action = WeaponSpecialActionType.None;
        _damage = 0f;
        _count = 0;
    }

    public void setActiveTime(float waitTime, float activeTime)
    {
      	// The collider stays off during the wait; the coroutine then opens it for activeTime
      	// seconds and closes it again.
      	_collider.enabled = false; 
        _waitTime = waitTime;
        _activeTime = activeTime;
        StartCoroutine("ColliderActive");
    }
    IEnumerator ColliderActive()
    {
        yield return new WaitForSeconds(_waitTime);
        _collider.enabled = true;
        yield return new WaitForSeconds(_activeTime);
        _collider.enabled = false;
    }

    public void Order(WeaponSpecialActionType _order)
    {
        _action = _order;
        mode = SceneManager.getMode();
    }

    public void setDamage(float damage)
    {
        _damage = damage;
    }

    public void setCount(int count)
    {
        _count = count;
    }

    public void setRadius(Vector3 direction,float radius)
    {
        localDir = direction;
        _radius = radius;
    }

    public void setDot(Transform targetNpc, Vector3 collisionPos, float interval, float maintainTime, float damage)
    {
        // Disabling the collider means a dot effect deals damage only through its coroutine, not
        // through trigger contact.
        if(_collider)
            _collider.enabled = false;
        _target = targetNpc;
        _intervalPos = collisionPos;
        _interval = interval;
        _maintainTime = maintainTime;
        _damage = damage;
        // In pve every target goes through npc status; in other modes npc-tagged targets use npc
        // status and all others use CharacterHpBase.
        if(mode == GameMode.pve)
        {
            StartCoroutine("DotDamage");
        }
        else
        {
            if (_target.CompareTag(c_gameTag.Npc))
            {

                StartCoroutine("DotDamage");
            }
            else
            {
                StartCoroutine("pvpDotDamage");
            }
        }
    }

    IEnumerator DotDamage()
    {
        float curTime = 0;
        float timeSum = 0;
        
        // 꺼진 npc에 대해 데미지 갱신을 중지하기 위한 구현.
        R_NpcStatus npcStatus = _target.GetComponent<R_NpcStatus>();

        // Each pass deals one tick, then waits until more than _interval has passed and adds the
        // real elapsed time; with interval 0.5 and maintain 2, ticks land near 0, 0.5, 1.0 and
        // 1.5, which makes 4 ticks.
        while (timeSum < _maintainTime)
        {
            // if target is null --> destroy
            if (_target == null)
            {
                break;
            }

            if(_target.gameObject.activeSelf == false)
            {
                break;
            }

            if(npcStatus)
            {
                npcStatus.Hurt(_damage, -1, -1);
            }

            if (_particle)
            {
                _particle.Stop();
                _particle.Clear();
                // The particle restarts at the target's current position plus the original hit
                // offset, so the effect follows a moving target.
                _transform.position = _target.position + _intervalPos;
                _particle.Play();
            }
            
            curTime = 0f;
            while (curTime <= _interval)
            {
                curTime += Time.deltaTime;
                yield return null;
            }
            timeSum += curTime;
        }

        // The whole object is destroyed when the time runs out or the target is gone.
        Destroy(gameObject);
    }


    IEnumerator pvpDotDamage()
    {
        float curTime = 0;
        float timeSum = 0;

        // The hp component is looked up once, before the loop.
        CharacterHpBase target = _target.GetComponent<CharacterHpBase>();

        while (timeSum < _maintainTime)
        {
            if (_target == null)
            {
                break;
            }

            if (_target.gameObject.activeSelf == false)
            {
                break;
            }


            target.Hurt(_damage);

            if (_particle)
            {
                _particle.Stop();
                _particle.Clear();
                _transform.position = _target.position + _intervalPos;
                _particle.Play();
            }

            curTime = 0f;
            while (curTime <= _interval)
            {
                curTime += Time.deltaTime;
                yield return null;
            }
            timeSum += curTime;
        }

        Destroy(gameObject);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col == null) return;

        // Only explosions react to triggers; outside pve both branches call pvpModeTrigger, which
        // then filters by tag.
        if (_action == WeaponSpecialActionType.Explosion)
        {
            if (mode == GameMode.pve)
            {
                pveModeTrigger(col);
            }
            else if (col.CompareTag(c_gameTag.Npc))
            {
                pvpModeTrigger(col);
            }
            else
            {
                pvpModeTrigger(col);
            }
        }

    }//함수End

    #region 폭발 전용 함수
    void pveModeTrigger(Collider2D col)
    {
        if (col.CompareTag(c_gameTag.Npc))
        {
            R_NpcStatus npcStatus = col.gameObject.GetComponent<R_NpcStatus>();
            if ( npcStatus )	//해당 NPC가 맞는지 확인하고 데미지 주기
            {
                npcStatus.Hurt (_damage, -1, -1);
            }
        }
    }

    void pvpModeTrigger(Collider2D col)
    {
        // Damage applies only when the owner is the player and the target is tagged Enemy or
        // EnemyLifeStone.
        if (ownerTag == gameTag.Player)
        {
            if (col.gameObject.CompareTag(c_gameTag.Enemy) || col.gameObject.CompareTag(c_gameTag.EnemyLifeStone))
            {
                CharacterHpBase targetHp = col.gameObject.GetComponent<CharacterHpBase>();
                targetHp.Hurt(_damage);
            }
        }
    }
    #endregion
}
