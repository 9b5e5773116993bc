/*
 * Controls a pooled beam made of three children: the beam, its explosion and a damage collider.
 * OnEnable resets the children and wires callbacks, and Load launches the beam and gives the
 * collider its damage. When BeamParticleSupport reports a collision, the explosion starts moving
 * at the same velocity. After 0.15 s the collider activates, turned to face the travel direction,
 * and the collider's disableAction recycles the whole object.
 */
using UnityEngine;
using System.Collections;

public class R_BulletBeam : RecycleObject
{
    #region 게임 오브젝트
    public GameObject beamObj;
    public GameObject beamExplosionObj;
    public BeamCollider beamColliderObj;
    #endregion

    public float beamSpeed;
    private Vector3 bulletDir;

    private BeamParticleSupport beam_support;
    private BeamParticleSupport beamExplosion_support;

    #region Init Proc

    protected override void OnEnable()
    {
        // 빔
        beamObj.SetActive(true);
        beam_support = beamObj.GetComponent<BeamParticleSupport>();
        beamObj.transform.localPosition = Vector3.zero;
        beam_support.beamCollision = beamCollision;

        // 빔 폭파
        beamExplosionObj.SetActive(false);
        beamExplosion_support = beamExplosionObj.GetComponent<BeamParticleSupport>();
        beamExplosionObj.transform.localPosition = Vector3.zero;

        // 빔 폭파 콜라이더
        beamColliderObj.gameObject.SetActive(false);
        beamColliderObj.disableAction = beamExplosionCollision;
    }

    public void Load(Vector3 bulletDir, float bulletDamage)
    {
        this.bulletDir = bulletDir;
        // bulletDir is not normalised here, so its length scales the beam's speed.
        beamObj.rigidbody2D.velocity = bulletDir * beamSpeed;
        beamColliderObj.damage = bulletDamage;
    }

    #endregion

    private void beamCollision()
    {
        beamExplosionObj.SetActive(true);
        beamExplosionObj.rigidbody2D.velocity = bulletDir * beamSpeed;

        StartCoroutine("colliderStart");
    }

    IEnumerator colliderStart()         // 폭파가 커질 시간을 기다려준다.
    {
        yield return new WaitForSeconds(0.15f);

        beamColliderObj.gameObject.SetActive(true);
        beamColliderObj.rigidbody2D.velocity = bulletDir * beamSpeed;

        Quaternion rot;
        rot = new Quaternion();
        // Vector3.Angle is unsigned, from 0 to 180, so the side comes from x; for example, (1, −1)
        // gives z = 45, and straight down gives 0.
        float theta = Vector3.Angle(Vector3.down, bulletDir);
        if (bulletDir.x < 0)
        {
            rot.eulerAngles = new Vector3(0, 0, -theta);
        }
        else
        {
            rot.eulerAngles = new Vector3(0, 0, theta);
        }
        beamColliderObj.transform.rotation = rot;
    }

    private void beamExplosionCollision()
    {
        Recycle();
    }
}
