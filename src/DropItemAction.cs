using UnityEngine;
using System.Collections;

/// <summary>
/// A dropped item: pops out where the npc was, then falls, or flies to the player while enableMagnetAction is on.
/// The player picks it up: a soul fills the burst gauge, the other kinds apply their buff.
/// </summary>
public class DropItemAction : RecycleObject
{
	public float popSpeed = 10f;		// speed it pops out with, slowed down to the fall within magnetDelay
	public float fallSpeed = 3f;
	public float magnetDelay = 0.5f;	// time after the drop before the player draws it
	public float magnetSpeed = 30f;
	public float changeTime = 1f;		// RandomChangeAction: time between two kinds

	[HideInInspector]
	public bool enableMagnetAction;

	// the buff of each kind after Soul
	static readonly BuffType[] kindBuffs = { BuffType.powerBuff, BuffType.shieldBuff, BuffType.hpBuff, BuffType.atkBuff,
		BuffType.burstBuff, BuffType.GoldBonusBuff, BuffType.ScoreBonusBuff };

	DropItemKind _kind;
	Transform _transform;
	Transform _playerTransform;
	tk2dSpriteAnimator _animator;

	bool _dropping;
	float _dropTime;
	Vector3 _velocity;
	System.Action _endAction;

	protected override void OnEnable()
	{
		if (!isInit)
		{
			isInit = true;
			_transform = transform;
			_animator = GetComponent<tk2dSpriteAnimator>();
		}

		if (_playerTransform == null)
		{
			GameObject playerObj = GameObject.FindWithTag(c_gameTag.Player);
			if (playerObj != null)
			{
				_playerTransform = playerObj.transform;
			}
		}
	}

	public override void Clear()
	{
		_dropping = false;
		enableMagnetAction = false;
		_endAction = null;
	}

	/// <summary>
	/// Dropped by DropItemManager
	/// </summary>
	public void Action(DropItemKind kind)
	{
		setKind(kind);

		float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;
		_velocity = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * popSpeed;
		_dropTime = Time.time;
		_dropping = true;
		enableMagnetAction = true;
	}

	/// <summary>
	/// Put in place by AppearItemManager: stays there and changes kind until picked up, then endAction is called
	/// </summary>
	public void RandomChangeAction(System.Action endAction)
	{
		_endAction = endAction;
		StartCoroutine("randomChange");
	}

	IEnumerator randomChange()
	{
		while (true)
		{
			// a buff, as DropItemManager's random drop
			setKind((DropItemKind)Random.Range(2, 8));
			yield return new WaitForSeconds(changeTime);
		}
	}

	void setKind(DropItemKind kind)
	{
		_kind = kind;
		if (_animator != null)
		{
			_animator.Play(kind.ToString());
		}
	}

	void Update()
	{
		if (!_dropping)
		{
			return;
		}

		if (enableMagnetAction && _playerTransform != null && magnetDelay <= Time.time - _dropTime)
		{
			_transform.position = Vector3.MoveTowards(_transform.position, _playerTransform.position, magnetSpeed * Time.deltaTime);
			return;
		}

		_velocity = Vector3.MoveTowards(_velocity, Vector3.down * fallSpeed, popSpeed / magnetDelay * Time.deltaTime);
		_transform.position += _velocity * Time.deltaTime;

		if (CartonUnityHelper.OutOfGameView(_transform.position))
		{
			Recycle();
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (!col.gameObject.CompareTag(c_gameTag.Player))
		{
			return;
		}

		if (_kind == DropItemKind.Soul)
		{
			PlayerBurstModeChecker.addSoul();
		}
		else
		{
			BuffManager.ApplyBuff(kindBuffs[(int)_kind - 1]);
		}
		SoundManager.Instance.PlayPlayerGetItem(_kind);

		System.Action endAction = _endAction;
		Recycle();
		if (endAction != null)
		{
			endAction();
		}
	}
}
