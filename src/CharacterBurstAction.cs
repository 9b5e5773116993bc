/*
 * Serves as the pooled base for character burst actions. On the first enable it caches the
 * character's pveCharacterHp and calls OnEnableInit. Every enable then calls OnEnableProc.
 * getDamage adds the artifact percentage weight to burstDamage.
 */
using UnityEngine;

public class CharacterBurstAction : RecycleObject {
    private bool init = false;

    public float burstDamage;
    public float burstTime;

    public float ArtifactBurstAttackDamageWeight;

    public pveCharacterHp _characterHp = null;

    protected override void OnEnable() {
        if (init == false) {
            init = true;
            _characterHp = GameObject.FindObjectOfType<pveCharacterHp>();

            OnEnableInit();
        }

        OnEnableProc();
    }

    public virtual void setParent(Transform parentTransform) {
        transform.parent = parentTransform;
    }

    /// <summary>
    /// Treats the weight as a percent. For example, burstDamage 100 with a weight of 20 gives 100 +
    /// 100 × 20 × 0.01 = 120.
    /// </summary>
    protected float getDamage() {
        float tmpDamage = 0.0f;

        tmpDamage += burstDamage;

        // 추가 적용 효율
        tmpDamage += burstDamage * ArtifactBurstAttackDamageWeight * 0.01f;

        return tmpDamage;
    }

    protected virtual void OnEnableInit() { }
    protected virtual void OnEnableProc() { }

    public virtual void setDamage() { }
    public virtual void DoAction() { }
}
