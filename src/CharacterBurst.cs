/*
 * Sets up a character's burst and fires it. settingBurst loads the character's burst prefab by id
 * and creates its pool, and it starts a per-second soul refill for the Nurse. Start registers
 * BurstFire with PlayerBurstModeChecker, so each burst spawns a pooled action under this
 * transform. The action is given the artifact damage weight summed in settingArtifactBonus.
 * applyLobbyItem adds a second, fixed soul refill.
 */
using UnityEngine;
using System.Collections;

public class CharacterBurst : MonoBehaviour {
    // 캐시객체
    private Transform _transform;

    private gameTag ownerTag;    // 소유자(플레이어?몬스터?)

    // 버스트 인스턴스의 대표코드
    private int _characterId;
    
    // 재활용할 총알 대표파람.
    private CharacterBurstAction _burstActionPrefab;

    void Start() {
        // Registers BurstFire as the burst-mode callback, so settingBurst must have run before the
        // first burst or _burstActionPrefab is still null.
        PlayerBurstModeChecker.ResetBurstModeAction();
        PlayerBurstModeChecker.AddBurstModeAction(BurstFire);
    }

    public void OnEnable()
    {
        _transform = transform;
    }

    public void applyLobbyItem() {
        StartCoroutine("burningSoulProc");
    }
    /// <summary>
    /// Runs until the object is disabled or destroyed, adding 1 soul twice per second, so 2 souls a
    /// second.
    /// </summary>
    IEnumerator burningSoulProc() {     // 버스트바 자동 충전 기능화
        while (true) {
            yield return new WaitForSeconds(1.0f);

            for (int i = 0; i < 2; i++) {
                PlayerBurstModeChecker.addSoul(1);  // 1초마다 2개 충전
            }
        }
    }

    public void settingBurst(gameTag ownerTag, int id, CharacterAttackManager attackMgr) {
        this.ownerTag = ownerTag;
        
        _characterId = id;

        // 캐릭터 대표코드로 리소스 검색 및 초기화
        var assetName = ManagedAssetNames.getCharacterBurstName(_characterId);
        // The cast gives null if the asset isn't a CharacterBurstAction, and CreatePool would then
        // throw.
        _burstActionPrefab = ManagedAssetManager.getAsset(assetName, typeof(CharacterBurstAction)) as CharacterBurstAction;
        _burstActionPrefab.CreatePool();

        setCharacAbility(_characterId);
    }

    void setCharacAbility(int characId) {
        // Nurse
        if (characId == (int)kindOfCharacter.Nurse) {
            StartCoroutine("nurseAbilityRun");
        }
    }

    /// <summary>
    /// Adds characterAbilityArray[6], truncated to an int, every second. For example, 3.7 adds 3.
    /// </summary>
    IEnumerator nurseAbilityRun() {
        while (true) {
            yield return new WaitForSeconds(1.0f);

            PlayerBurstModeChecker.addSoul((int)Constants.characterAbilityArray[6]);  // 1초마다 캐릭터 능력치만큼 충전
        }
    }

    float ArtifactBurstAttackDamageWeight;//아츠팩트 보너스 참조
    /// <summary>
    /// Both single and set bonuses are added up. For example, 10 and 5 give a weight of 15, so
    /// damage is 115% of base.
    /// </summary>
    public void settingArtifactBonus(ArtifactManager artifactMgr) {
        float ability = 0;
        ArtifactBurstAttackDamageWeight = 0;
        
        // 버스트 관련 어빌리티(단일)
        if (artifactMgr.getAbility(ArtifactBonusType.burstBonus, out ability))
            PlayerBurstModeChecker.settingArtifactBurstBonus(ability);

        // 버스트 관련 어빌리티(세트)
        if (artifactMgr.getSetAbility(ArtifactBonusType.burstBonus, out ability))
            PlayerBurstModeChecker.settingArtifactBurstBonus(ability);

        // 버스트 데미지 상승
        if (artifactMgr.getAbility(ArtifactBonusType.Burst_Damage, out ability))
            ArtifactBurstAttackDamageWeight += ability;

        // 버스트 데미지 상승
        if (artifactMgr.getSetAbility(ArtifactBonusType.Burst_Damage, out ability))
            ArtifactBurstAttackDamageWeight += ability;

    }

    public void BurstFire() {
        // Spawning enables the action, so its OnEnableProc has already started before the weight
        // and damage below are set.
        var burstObj = _burstActionPrefab.Spawn(_transform.position);
        burstObj.setParent(_transform);

        // The weight must be copied before setDamage, because getDamage reads it when it computes
        // the damage.
        burstObj.ArtifactBurstAttackDamageWeight = ArtifactBurstAttackDamageWeight;

        burstObj.setDamage();
        burstObj.DoAction();
    }
}
