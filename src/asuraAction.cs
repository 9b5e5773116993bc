/*
 * Drives a laser attack. setActionInfo sets the damage, a pierce count of 99 and the position.
 * runAction shows both laser parts and starts their animations. When the core animation completes,
 * both parts are hidden and the bullet is closed.
 */
using UnityEngine;

public class asuraAction : MonoBehaviour
{
	public GameObject laserMain;
	public GameObject laserCore;

	tk2dSpriteAnimator _CoreAni;
	Animation _mainAni;
	WeaponBullet _bullet;
	Transform _transform;


	void Awake()
	{
		_CoreAni = laserCore.GetComponent<tk2dSpriteAnimator>();
        // The end of the core clip, not the main Animation, decides when the beam ends.
        _CoreAni.AnimationCompleted = beamEnd;
		_mainAni = GetComponent<Animation>();
		_bullet = GetComponent<WeaponBullet>();
		_transform = transform;
	}

	public void setActionInfo(float damage, Vector3 pos)
	{
		_bullet.bulletDamage = damage;
		_bullet.setPierceData(99, 0f);
		_transform.localPosition = pos;
	}

	public void runAction()
	{
		laserCore.SetActive(true);
		laserMain.SetActive(true);

		_CoreAni.Play();

		_mainAni.Play();

	}

	public void beamEnd(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		laserCore.SetActive(false);
		laserMain.SetActive(false);
		_bullet.Close();
	}


}
