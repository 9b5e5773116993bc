/*
 * A wave projectile that rises at bulletSpeed and grows its sprite and box collider together until
 * they reach a maximum scale. OnInit records the starting sizes, OnEnable restores them on each
 * reuse, and setActionInfo supplies the growth limit and rate.
 */
using UnityEngine;

public class SupersonicWaveAction : WeaponAction
{
	tk2dSprite _sprite;
	Vector3 _originScale;
	BoxCollider2D _collider;
	Vector2 _originSize;
	Vector2 _colliderScale;

	float _maxScale;
	float _scaleSpeed;

	protected override void OnEnable()
	{
		base.OnEnable();

		//Init Reset
		_sprite.scale = _originScale;
		_collider.size = _originSize;
		_bullet.isExplosionColliderPosition = true;
	}

	protected override void OnInit()
	{
		_sprite = GetComponent<tk2dSprite>();
		_originScale = _sprite.scale;
		_collider = GetComponent<BoxCollider2D>();
		_originSize = _collider.size;

		// Collider size per unit of sprite scale, which keeps the hitbox in proportion as the
		// sprite grows; for example, size 2 at scale 0.5 gives 4 per scale unit.
		float x = _originSize.x / _originScale.x;
		float y = _originSize.y / _originScale.y;
		_colliderScale = new Vector2(x, y);
	}

	public override void Clear()
	{

	}

	void Update()
	{
		_transform.position += Vector3.up * bulletSpeed * Time.deltaTime;

		// Growth stops once x exceeds _maxScale, so the last step can overshoot by one frame's
		// increment.
		if(_maxScale < _sprite.scale.x)
		{
			return;
		}

		float scaleVal = _scaleSpeed * Time.deltaTime;

		_sprite.scale += new Vector3(1, 1) * scaleVal;
		_collider.size += _colliderScale * scaleVal;
	}

	public void setActionInfo( float maxScale, float scaleSpeed)
	{
		//Init
		_maxScale = maxScale;
		_scaleSpeed = scaleSpeed;
	}
}
