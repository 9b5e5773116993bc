/*
 * Sets up the PvE player when it starts. The character id and level come from the test module,
 * from free play (where the level is fixed at 60) or from the saved selection. initialize then
 * loads the equipped weapons and artifacts and configures buffs, health, attacks and score bonuses
 * in that order. Reload destroys the character model, reloads its asset bundle and runs initialize
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class pvePlayer : CharacterManagerBase
{
    private PlayerMove _move;

    protected override void initProc()
    {
        _move = GetComponent<PlayerMove>();
    }

    public void Reload()
    {
        StartCoroutine("doReload");
    }

    #region Init Proc
    void Start()
    {
        initialize();
    }

    void initialize()
    {
        int charId = 1;
        int charLevel = 1;

        if(TestModule.In.usingTest(TestType.Player))
        {
            charId = (int)TestModule.In.player_id;
            charLevel = TestModule.In.player_level;
        }
        else
        {
            StageLevelInfo stageLevel = SceneManager.getStageLevelInfo();
            switch (stageLevel._type)
            {
                case StageType.freePlay:
                    {
                        charId = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.freePlayCharId);
                        charLevel = 60;
                    }
                    break;
                default:
                    {
                        charId = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.characterId);
                        charLevel = PlayerBaseInformationManager.Instance.getCharacterLevelByChararcterId(charId);
                    }
                    break;
            }
        }

        loadCharacterInfo(charId, charLevel);

        PlayerInventory[] weaapons = null;
        PlayerInventory[] artifacts = null;
        if (TestModule.In.usingTest(TestType.Player))
        { 
            weaapons = TestModule.In.GetPlayerEquipedWeapon();
            artifacts = TestModule.In.GetPlayerEquipedArtifact();
        }
        else
        {
            weaapons = PlayerBaseInformationManager.Instance.GetEquipedWeapons();
            artifacts = PlayerBaseInformationManager.Instance.GetEquipedArtifacts();
        }

        // 버프 우선순위 등록 및 등록정보 체크
        BuffManager.precedenceReference(_characterHp);

        // 아티팩트 설정
        _artifactMgr.setArtifactData(artifacts, weaapons);
        // 로비아이템 설정
        if (LobbyItemManager.checkPurchaedLobbyRandomItem(LobbyRandomItemType.HpPotion))
        {
            // setCharacData reads the bonus fields HPBonus and HPLobbyItemBonus when it computes
            // HpMax, so these bonus calls run before it.
            _characterHp.applyLobbyHpItem();
        }
        if (LobbyItemManager.checkPurchaedLobbyItem(LobbyItemType.DodgeChance))
        {
            _characterHp.applyLobbyDodgeChance();
        }

        // 캐릭터 설정
        _characterHp.setArtifactBonus(_artifactMgr);
        _characterHp.setCharacData(charId, charLevel);
        // Hurt calls this after each damaging hit.
        _characterHp.hurtAction = _attackMgr.characterHurtAction;

        // 총격
        _attackMgr.setAttackData(charId, charLevel, gameTag.Player, weaapons);
        _attackMgr.setArtifactBonus(_artifactMgr);

        // 스코어포인트 계산해준다.
        ScoreManager.settingArtifactBonusProc(_artifactMgr);
        ScoreManager.settingCharacterBonusProc(charId);

        // 플레이어 클래스를 위한 세팅
        playerSetting();

        // 버프 우선순위 정렬
        BuffManager.referenceCheck(gameObject);

        // 캐릭터id에 해당하는 총알을 오브젝트 풀에 미리 등록해준다.
        WeaponBulletSupportCenter.In.setCharacterInfo(charId);
    }
    #endregion

    #region Player
    void playerSetting()
    {
        SmoothMoves.BoneAnimation _playerBone = _character.GetComponent<SmoothMoves.BoneAnimation>();
        if (_playerBone != null)
        {
            // Hands the model's bone animation to the movement component only when the model has
            // one.
            _move.boneAnimation = _playerBone;
        }
    }
    #endregion

    #region Reload
    IEnumerator doReload()
    {
        // Without a current model, the bundle reload is skipped and only initialize runs again.
        if (_character != null)
        {
            Destroy(_character);
            yield return StartCoroutine("CharacterAssetBundleLoad");
            yield return null;
        }

        initialize();
    }

    IEnumerator CharacterAssetBundleLoad()
    {
        int id = 1;
        StageLevelInfo stageLevel = SceneManager.getStageLevelInfo();
        switch (stageLevel._type)
        {
            case StageType.freePlay:
                {
                    id = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.freePlayCharId);
                }
                break;
            default:
                {
                    id = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.characterId);
                }
                break;
        }

        StringBuilder sb = new StringBuilder();
        // The bundle name is "Character" followed by the id, for example Character3.
        sb.AppendFormat("Character{0}", id);

        AssetBundleRef bundleRef = AssetBundleManager.getAssetBundleRef(sb.ToString());
        // The bundle is cached only if a reference exists; assetAllLoad runs either way.
        if (bundleRef != null)
        {
            yield return StartCoroutine(AssetBundleManager.CacheAssetBundle(bundleRef));
        }
        ManagedAssetManager.assetAllLoad(sb.ToString());

        AssetBundleManager.ClearUsedAssetBundleDic();
    }
    #endregion
}
