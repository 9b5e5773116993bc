/*
 * Moves a pooled projectile straight up at a random speed and scale, damaging NPCs and removing
 * NPC bullets it touches. The unit is recycled once it rises past y 42.
 */
using UnityEngine;

public class SuperBurstUnit : RecycleObject
{
	public float unitDamage = 0;

	bool init = false;

	Transform _transform;
	Rigidbody2D _rigidbody;

	float _speed = 0;

	protected override void OnEnable()
	{
		if( !init )
		{
			init = true;

			_transform = transform;

			_rigidbody = rigidbody2D;
		}

		// Speed is cleared on every reuse, so a unit stays still until setRandomUnit runs.
		_speed = 0;
	}

	void Update()
	{
		DestoryOutView();

		_transform.position += Vector3.up * _speed * Time.deltaTime;
	}
	
	void DestoryOutView()
	{
		if( _transform.position.y > 42 )
		{
			Close();
		}
	}

	public void Close()
	{
		this.Recycle();
	}

	public void setRandomUnit(float damage)
	{
		unitDamage = damage;

		// The integer overload gives 60 to 99 units per second, while the float scale range
		// includes both ends.
		_speed = Random.Range(60, 100);
		_transform.localScale = Vector3.one * Random.Range(0.3f, 1f);
	}

	void OnTriggerEnter2D( Collider2D col )
	{
		if( col == null )
			return;

		if( col.CompareTag(c_gameTag.Npc) )
		{
			R_NpcStatus npcStatus = col.gameObject.GetComponent<R_NpcStatus>();

			if( npcStatus != null )
			{
				npcStatus.Hurt( unitDamage, -1, -1 );

				explosionOrder( col.transform, false );
			}
		}

		if( col.CompareTag( c_gameTag.NpcBullet ) )
		{
			R_Bullet targetBullet = col.gameObject.GetComponent<R_Bullet>();

			if( targetBullet != null)
			{
				targetBullet.explosionOrder(false);
				ScoreManager.AddRemoveBullet();
			}

			explosionOrder( col.transform, false );
		}
	}

	/// <summary>
	/// Plays the effect for any active unit, but only isClose = true sleeps the body and recycles
	/// it, so this class's calls with false let the unit keep flying through targets.
	/// </summary>
	public void explosionOrder( Transform other, bool isClose )
	{
		if( !gameObject.activeSelf )
			return;
		
		EffectManager.superBurstUnitPlay(other, _transform);
		
		if( isClose )
		{
			_rigidbody.Sleep();
			
			Close();
		}
	}
}
