/*
 * A beam weapon whose animation drives its hit window: setActionInfo sets the damage and plays the
 * animation, and the end of the animation turns the collider off. enableMode and timeOut form a
 * separate path: the beam is shown and its collider stays on for 0.3 seconds. Then the colour
 * fades out over 0.2 seconds and the object is deactivated.
 */
using UnityEngine;
using System.Collections;

public class mirrorLightAction : WeaponAction
{
	tk2dTiledSprite _tiledSprite;
    tk2dSpriteAnimator _animator;

    protected override void OnInit()
    {
        _tiledSprite = GetComponent<tk2dTiledSprite>();
        _animator = GetComponent<tk2dSpriteAnimator>();

        _animator.AnimationCompleted = FireEnd;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
	}

	public void setActionInfo(float damage)
	{
        _bullet.bulletDamage = damage;

	    FireStart();
	}

    void FireStart()
    {
        if (_animator != null)
        {
            _animator.Play();
        }
    }

    void FireEnd(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
		collider2D.enabled = false;
    }


	void enableMode()
	{
		_tiledSprite.color = Color.white;
		collider2D.enabled = true;
		gameObject.SetActive (true);
		StartCoroutine("timeOut", 0.3f);
	}

	IEnumerator timeOut( float lifeTime )
	{
		yield return new WaitForSeconds (lifeTime);

		Holoville.HOTween.TweenParms param = new Holoville.HOTween.TweenParms();
		param.Prop("color",Color.clear);
		param.OnComplete(disableMode);
		Holoville.HOTween.HOTween.To(_tiledSprite, 0.2f, param);


		// The collider goes off as soon as the fade begins, not when it ends, so the fading light
		// deals no damage.
		collider2D.enabled = false;
	}

	void disableMode()
	{
		gameObject.SetActive (false);
	}

}
