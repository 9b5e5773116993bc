/*
 * Runs the Ninja burst. It is placed at a fixed point instead of under the character, and it plays
 * its main animation while the character is unbreakable. The burst ends and recycles itself when
 * that animation completes. It hurts NPCs and removes enemy bullets on trigger entry. Toggling the
 * collider every 0.5 seconds makes enemies that stay inside register a new hit each time it comes
 * back on.
 */
using UnityEngine;
using System.Collections;

public class NinjaBurst : CharacterBurstAction {
    private Collider2D _collider;
    public tk2dSpriteAnimator _mainAni;

    private void Awake() {
        // Assigns rather than adds the handler, so burstEnd is the only completion callback on
        // this animator.
        _mainAni.AnimationCompleted = burstEnd;
        _collider = collider2D;
    }

    // 특수한 경우로 Burst를 실행하는 목표가 실행 오브젝트의 하위가 아닌 별도공간에서 실행해야함
    public override void setParent(Transform parentTransform) {
        // Ignores parentTransform, so the burst stays at world position (0, 16, 0) instead of
        // following the character.
        transform.position = new Vector3(0, 16, 0);
    }

    protected override void OnEnableProc() {
        // 미리 생성해두는 객체라 Collider 활성화의 리셋이 필요 (switchColliderEnable의 첫 교체로 켜진다)
        _collider.enabled = false;
        _characterHp.burstUnbreakableState(true);

        _mainAni.Play();

        // 데미지 판정이 연속적으로 일어나도록 0.5초마다 콜라이더 교체를 진행하도록 함
        StartCoroutine("switchColliderEnable");
    }

    /// <summary>
    /// Unbreakable state ends only through this callback, so the clip must complete for the burst
    /// to finish.
    /// </summary>
    private void burstEnd(tk2dSpriteAnimator _ani, tk2dSpriteAnimationClip _clip) {
        _characterHp.burstUnbreakableState(false);

        this.Recycle();
    }


    private void OnTriggerEnter2D(Collider2D col) {
        if (col == null)
            return;

        GameObject colObj = col.gameObject;

        if (col.CompareTag(c_gameTag.Npc) == true) {
            R_NpcStatus _status = colObj.GetComponent<R_NpcStatus>();

            if (_status != null)
                _status.Hurt(getDamage(), -1, -1);
        }
        if (col.CompareTag(c_gameTag.NpcBullet) == true) {
            R_Bullet _bullet = colObj.GetComponent<R_Bullet>();
            if (_bullet != null) {
                _bullet.explosionOrder(false);
                ScoreManager.AddRemoveBullet();
            }
        }
    }
    IEnumerator switchColliderEnable() {
        while (true) {
            // The first toggle turns the collider on, after OnEnableProc turned it off. The
            // collider is then on for 0.5 seconds and off for 0.5 seconds, for as long as the
            // object stays active.
            _collider.enabled = !_collider.enabled;
            yield return new WaitForSeconds(0.5f);
        }
    }
}
