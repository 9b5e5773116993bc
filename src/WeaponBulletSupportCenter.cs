using UnityEngine;

/// <summary>
/// 총알 적중 및 몬스터 처치 이벤트 처리. 캐릭터가 죽을 때 레퍼런스 연결이 깨지는 문제로 별도 스크립트로 독립시킴.
/// </summary>
public class WeaponBulletSupportCenter : MonoBehaviour 
{
    /// <summary>
    /// 싱글턴 캐시
    /// </summary>
	private static WeaponBulletSupportCenter instance = null;
    /// <summary>
    /// Searches the scene on every access while no instance is found, and returns null if none
    /// exists.
    /// </summary>
    public static WeaponBulletSupportCenter In {
        get {
            if(instance == null )
                instance = FindObjectOfType(typeof(WeaponBulletSupportCenter)) as WeaponBulletSupportCenter;

            return instance;
        }
    }

    pveCharacterHp characterHp = null;                  // 체력 회복 처리를 위한 캐시

    #region Event-Artifact-1607-ClickBooster-Propertys

    public int artifactScoreBonusCharacId = 0;                          // 지정캐릭터 캐릭터코드
    public float artifactScoreBonus = 0;                                // 지정캐릭터 처치 점수 보너스

    public float artifactGoldBonus = 0;                                 // 골드 보너스
    #endregion

    private int characId;
        
    /// <summary>
    /// 캐릭터 대표코드 읽음. artifactScoreBonusCharacId값과 비교 최적화
    /// </summary>
    public void setCharacterInfo(int id) {
        // The kill bonuses compare against this id, so it should be set before NPCs start dying.
        characId = id;
    }

    // 총알 이벤트 (적중) ----------------
    public void damagedCharacterBullet(R_NpcStatus npcStatus) { }
    

    public void damagedWeaponBullet(R_NpcStatus npcStatus, int weaponId, int weaponGrade)
    {
        // 뇌명탄 [흩어짐] 몬스터 적중 시 2% 확률로 마력의 기운 드랍
        if (weaponId == 1011)
        {
            // Random.Range with ints gives 0 to 99, so below 2 is a 2 percent chance.
            int probability = Random.Range(0, 100);
            if (probability < 2 && npcStatus != null)
                DropItemManager.soulRewardDrop(npcStatus.transform, 1);
        }

        ///토사곽란액 [이중가치] 히트시 해당 적의 점수 가중치 2배
        if(weaponId == 1017 || weaponId == 1012)
        {
            // The weight is set to 2, not added, so repeated hits leave it at 2.
            if (npcStatus != null)
                npcStatus.hurtScroeWeight = 2;
        }

    }

    // 몬스터 킬 이벤트 ------------------
    public void killedCharacterBullet(R_NpcStatus npcStatus)
    {
        // Both bonuses add to the same weight, so a Marionette that is also the bonus character
        // gets both.
        if (artifactScoreBonus != 0 && artifactScoreBonusCharacId == characId && npcStatus != null)
            npcStatus.killScoreWeight += artifactScoreBonus;

        if (characId == (int)kindOfCharacter.Marionette && npcStatus != null)
            npcStatus.killScoreWeight += Constants.characterAbilityArray[3];
    }

    /// <summary>
    /// Weight bonuses add up per kill; the grade bonus scales linearly, so grade 3 adds 0.15.
    /// </summary>
    public void killedWeaponBullet(R_NpcStatus npcStatus, int weaponId, int weaponGrade)
    {
        // 칼 [인프레] 몬스터 처치 시 점수 가중치 20% 증가
        if (weaponId == 1005 && npcStatus != null)
            npcStatus.killScoreWeight += 0.20f;
        
        ///토사곽란액 [집결], 검은 폭탄 [실체]
        ///몬스터 처치 시 등급당 5% 득점 보너스
        if((weaponId == 1014 || weaponId == 1012 || weaponId == 1006) && npcStatus != null)
            npcStatus.killScoreWeight += 0.05f * weaponGrade;
        
        ///녹색원소 폭탄 [휴대성] 몬스터 처치시 골드 보너스
        if (weaponId == 1011 || weaponId ==1015 )
        {
            GoldManager.AddMonsterKillBonus(1);
        }
        /// [폭발 무기고]
        /// 적 처치 시 2/100확률로 HP 10 회복
        if (weaponId == 1014 || weaponId == 1012 || weaponId == 1016)
        {
            // Weapons 1012 and 1014 match several blocks here and collect each matching bonus.
            int probability = Random.Range(0, 100);
            if (probability < 2)
                characterHpHeal(10.0f);
        }
    }

    // 몬스터 처치시 캐릭터 hp처리 이벤트 핸들러 
    private void characterHpHeal(float healValue)
    {
        // The hp component is searched for until found; with none in the scene the heal is
        // skipped.
        if (characterHp == null)
        {
            characterHp = FindObjectOfType<pveCharacterHp>();
        }

        if (characterHp != null)
            characterHp.recoveryHpFixed(healValue);
    }
}
