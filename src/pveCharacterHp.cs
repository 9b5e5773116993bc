/*
 * Holds the player's health in PvE stages. Hurt passes damage through noDie, two invulnerability
 * flags, a dodge roll and shield charges before subtracting HP, shaking the camera and starting a
 * blinking invulnerability window. At zero HP, dieCheck tries revival charges, and outside free
 * play it also offers a continue, before DieProc shuts down weapons and bullets, shows game over
 * and returns to the lobby. saveValue is subscribed to changeNotify and writes HpCur to
 * PlayerStatusManager, and setCharacData reads that value back so HP carries across scenes.
 */
using UnityEngine;
using System.Collections;
using System;

public class pveCharacterHp : CharacterHpBase
{
    public bool noDie;

    public float PlayerHpCur
    {
        get { return HpCur; }
        set { HpCur = value; }
    }

    private bool isUnbreakableState = false;    //무적상태

    // 전체화면 폭파 스킬 screenBurstProc 상태동안 무적상태
    private bool isBurstUnbreakableState = false;
    /// <summary>
    /// Counts overlapping burst activations. For example, after two starts and one end the count is
    /// 1 and the player stays invulnerable; only the second end clears the flag.
    /// </summary>
    private int sumCount = 0;       // 스킬 발동 횟수

    private Renderer _renderer;
    private StageLevelInfo _stageLevelInfo;

    void Awake()
    {
        changeNotify += saveValue;

        _stageLevelInfo = SceneManager.getStageLevelInfo();
    }

    public void burstUnbreakableState(bool state)
    {
        if (state)
        {
            sumCount++;
        }
        if (!state)
        {
            sumCount--;
        }
        if (state)
        {
            isBurstUnbreakableState = state;
        }
        else
        {
            if (sumCount <= 0)
            {
                isBurstUnbreakableState = state;
            }
        }
    }

    // 무적상태 해제
    private void returnUnbreakableState()
    {
        isUnbreakableState = false;
    }

    private IEnumerator unbreakableMode()
    {
        // The renderer toggles every 0.1 s while the remaining time stays at or above zero, so a 1
        // s window gives about eleven toggles. After that the renderer is left visible unless the
        // player is dead.
        float curUnbreakableTime = unbreakableTime;

        while (curUnbreakableTime >= 0f)
        {
            if (_renderer == null) { break; }

            _renderer.enabled = !_renderer.enabled;
            curUnbreakableTime -= 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
        if (_renderer != null)
        {
            _renderer.enabled = !(IsDead());
        }
    }

    private bool dieCheck()
    {
        if (HpCur <= 0)
        {
            // In free play there is no achievement and no continue offer, and revivalCheck skips
            // artifact revival, so only ability revival applies.
            if (_stageLevelInfo._type == StageType.freePlay)
            {
                if (revivalCheck()) { return false; }
                DieProc();

                return true;
            }
            else
            {
                // The achievement is counted before revival is tried, so each lethal hit counts
                // even if the player is revived.
                CartonGpgHelper.IncrementingAchievement(GameAchievementType.K, 1, false);

                if (revivalCheck()) { return false; }
                // When a continue is offered this returns true without DieProc, so Hurt treats the
                // player as dead and skips the blink window.
                if (isContinuableGame()) { return true; }
                DieProc();

                return true;
            }
        }

        return false;
    }

    public bool IsDead()
    {
        return (PlayerHpCur <= 0);
    }

    public void DieProc()
    {
        if (_collider != null)
        {
            _collider.enabled = false;
        }

        SpriteAniSupport explosionPrefab = ManagedAssetManager.getAsset(ManagedAssetNames.CharacterExplosion, typeof(SpriteAniSupport)) as SpriteAniSupport;
        SpriteAniSupport effect = explosionPrefab.Spawn(transform.position);
        effect.DefaultPlay();

        CharacterAttackManager charAttackManager = GetComponentInChildren<CharacterAttackManager>();
        if (charAttackManager != null)
        {
            if (charAttackManager.gunObj != null)
            {
                charAttackManager.gunObj.SetActive(false);
            }
            if (charAttackManager.weaponObjList != null)
            {
                foreach (GameObject weaponObj in charAttackManager.weaponObjList)
                {
                    if (weaponObj != null)
                    {
                        weaponObj.SetActive(false);
                    }
                }
            }
        }

        // Closes every PlayerBullet-tagged object still on screen.
        GameObject[] bulletObjs = GameObject.FindGameObjectsWithTag(gameTag.PlayerBullet.ToString());
        if (bulletObjs != null)
        {
            foreach (GameObject obj in bulletObjs)
            {
                WeaponBullet bullet = obj.GetComponent<WeaponBullet>();
                bullet.Close();
            }
        }

        DropItemAction[] dropItems = FindObjectsOfType<DropItemAction>();
        if (dropItems != null)
        {
            foreach (DropItemAction item in dropItems)
            {
                item.enableMagnetAction = false;
            }
        }

        if (_renderer != null)
        {
            _renderer.enabled = false;
        }

        // Play data is kept before the game-over UI opens.
        ScoreManager.KeepPlayData();

        UIIngamePauseMenu menu = FindObjectOfType<UIIngamePauseMenu>();


        if (menu != null)
        {
            menu.PanelOpenIngameGameOver();
        }

        UIIngameFxManager fx = FindObjectOfType<UIIngameFxManager>();
        if (fx != null)
        {
            // The lobby load is handed to the game-over effect as a callback; without that effect
            // the lobby loads at once.
            fx.ShowGameOver(LoadSceneLobby);
        }
        else
        {
            LoadSceneLobby();
        }
    }

    private void LoadSceneLobby()
    {
        StartCoroutine(doLoadSceneLobby());
    }

    private IEnumerator doLoadSceneLobby()
    {
        // Waits one second, then sets the lobby load state to exitFreePlay for free play or reward
        // for any other stage type.
        yield return new WaitForSeconds(1f);
        switch (_stageLevelInfo._type)
        {
            case StageType.freePlay:
                {
                    PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.exitFreePlay);
                }
                break;
            default:
                {
                    PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.reward);
                }
                break;
        }

        Stage sceneObj = FindObjectOfType<Stage>();
        sceneObj.enterLobby();
    }

    #region Abstract

    public override void Hurt(float damage)
    {
        if (noDie) { return; }
        if (isUnbreakableState) { return; }
        if (isBurstUnbreakableState) { return; }

        // 생존아이템 회피도 계산
        if (0 < dodgeChance)
        {
            // Averages three integers from 0 to 99, so results cluster near 49; a dodgeChance of
            // 20 therefore succeeds less than 20% of the time.
            int randDodge = 0;
            for (int i = 0; i < 3; ++i)
            {
                randDodge += UnityEngine.Random.Range(0, 100);
            }
            randDodge /= 3;

            if (randDodge < dodgeChance)
            {
                dodgeChanceAction();

                return;
            }
        }

        // 실드 체크
        if (0 < ShieldDefenceCount)
        {
            // A shield charge absorbs the whole hit, with no HP loss and no invulnerability
            // window.
            ShieldDefenceCount--;
        }
        else
        {
            // Invulnerability begins before the damage is applied, and Invoke clears it after
            // unbreakableTime.
            isUnbreakableState = true;
            Invoke("returnUnbreakableState", unbreakableTime);
            CartonUnityHelper.MasterAudioFireCustomEvent("OnMasterAudioPlayerHit", this.transform.position);
            PlayerHpCur -= damage;
            StartCoroutine("Shake");

            if (hurtAction != null)
            {
                hurtAction();
            }

            // On death, or when a continue is pending, the blink window and the play-data reset
            // are skipped.
            if (dieCheck()) { return; }

            StartCoroutine("unbreakableMode");
            ScoreManager.resetPlayData();
        }
    }

    #region Revival Proc
    private bool revivalCheck()
    {
        if (0 < PlayerHpCur) { return false; }

        // Artifact revival is tried first and never in free play. In PvE mode the remaining count
        // is saved, and HP becomes HpMax × percent; for example, 200 × 0.3 = 60.
        if (0 < artifactRevivalCount && (_stageLevelInfo._type != StageType.freePlay))
        {
            artifactRevivalCount--;
            if (SceneManager.getMode() == GameMode.pve)
            {
                PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameBuffRevivalCount, artifactRevivalCount);
            }

            PlayerHpCur = HpMax * artifactRevivalHpPercent;
            BuffManager.AttachPlayBuffAni(BuffType.reviveBuff);
            return true;
        }
        else if (0 < abilityRevivalCount)
        {
            abilityRevivalCount--;
            if (SceneManager.getMode() == GameMode.pve)
            {
                PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.charAbilityRevivalCount, abilityRevivalCount);
            }

            PlayerHpCur = HpMax * abilityRevivalHpPercent;
            BuffManager.AttachPlayBuffAni(BuffType.reviveBuff);
            return true;
        }

        return false;
    }

    private bool revivalLobbyItemCheck()
    {
        if (0 < PlayerHpCur) { return false; }

        if (useRivivalLobbyItem)
        {
            // Restores half of the maximum HP; for example, 200 becomes 100.
            PlayerHpCur = HpMax * 0.5f;
            BuffManager.AttachPlayBuffAni(BuffType.reviveBuff);
            return true;
        }

        return false;
    }

    #endregion

    #endregion

    #region Init Proc
    public override void setCharacData(int id, int level)
    {
        CharacterLevelUpInformation info = CharacterLevelUpXml.getCharacterLevelUp(id, level);
        settingCharacterBonus(id);

        // Bonuses are fractions of the base HP; for example, a base of 100 with HPBonus 0.2 and a
        // lobby bonus of 0.1 gives 130.
        HpMax = info.healthPoint;

        if (0f < HPBonus)
        {
            HpMax += HPBonus * info.healthPoint;
        }
        if (0f < HPLobbyItemBonus)
        {
            HpMax += HPLobbyItemBonus * info.healthPoint;
        }

        float currentHp = PlayerStatusManager.Instance.getValue<float>(PlayerStatusManager.PlayerStatus.gameCurrentHp);
        // A saved value of zero or less is taken as a fresh start, so HP starts full.
        if (currentHp <= 0)
        {
            currentHp = HpMax;
        }

        PlayerHpCur = currentHp;
        _renderer = GetComponent<SkinnedMeshRenderer>();
        if (_renderer == null)
        {
            _renderer = GetComponentInChildren<SkinnedMeshRenderer>();
        }

        // Grants spawn invulnerability with blinking.
        reloadAction();
    }

    public void settingCharacterBonus(int id)
    {
        // Ninja gets one ability revival, with the HP percentage taken from Constants.
        if (id == (int)kindOfCharacter.Ninja)
        {
            abilityRevivalCount = 1;
            abilityRevivalHpPercent = Constants.characterAbilityArray[(int)kindOfCharacter.Ninja];
        }

        int count = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.charAbilityRevivalCount);
        // A negative saved count means none is stored yet, so the default is written; otherwise
        // the saved count replaces it, so revivals already used stay used.
        if (count < 0)
        {
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.charAbilityRevivalCount, abilityRevivalCount);
        }
        else
        {
            abilityRevivalCount = count;
        }
    }
    #endregion

    #region Event Action - Revival

    /// <summary>
    /// 컨티뉴창을 호출해준다.
    /// </summary>
    /// <returns></returns>
    public bool isContinuableGame()
    {
        // 일단 시간을 멈춘다.
        Time.timeScale = 0f;

        // 유성몬스터 모드는 제외한다.
        if (_stageLevelInfo._type == StageType.special)
        {
            // Special stages never offer a continue; they record a failed result and resume time.
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.specialStageResult, false);
            Time.timeScale = 1.0f;
            return false;
        }

        // The purchase limit is half the length of PRICEINFOS_CONTIUNE_GAME; without a manager,
        // the count is set to the limit, so no continue is offered.
        int contiunePurchaseCount = PlayerStatusManager.Instance != null ? PlayerStatusManager.Instance.GetContinueGameCount() : (Constants.PRICEINFOS_CONTIUNE_GAME.Length / 2);
        if (contiunePurchaseCount >= Constants.PRICEINFOS_CONTIUNE_GAME.Length / 2)
        {
            Time.timeScale = 1.0f;
            return false;
        }

        InGameScene sceneObj = FindObjectOfType<InGameScene>();
        if (sceneObj != null)
        {
            // Returns true with timeScale left at 0 while the continue panel is open.
            sceneObj.PausePlayerMove();
            sceneObj.PanelOpenIngameContinue();
            return true;
        }

        Time.timeScale = 1.0f;

        return false;
    }

    #endregion

    private void OnParticleCollision(GameObject other)
    {
        if (other == null) { return; }
    }

    #region LowHitAnim
    private IEnumerator Shake()
    {
        float elapsed = 0.0f;
        float duration = 0.5f;
        float magnitude = 0.5f;

        Transform mainCameraTransform = Camera.main.transform;
        Vector3 originalCampos = mainCameraTransform.position;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / duration;
            // The damper stays at 1 for the first 75% of the shake and then falls linearly to 0;
            // for example, at 87.5% it is 0.5.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map value to [-1, 1]
            float x = UnityEngine.Random.value * 2.0f - 1.0f;
            float y = UnityEngine.Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;

            mainCameraTransform.position = new Vector3(originalCampos.x + x, originalCampos.y + y, originalCampos.z);

            yield return null;
        }

        // Puts the camera back where it was before the shake.
        mainCameraTransform.position = originalCampos;
    }
    #endregion

    void reloadAction()
    {
        isUnbreakableState = true;
        Invoke("returnUnbreakableState", unbreakableTime);
        StartCoroutine("unbreakableMode");
    }

    void saveValue(float value)
    {
        // Ignores the passed value and stores the current HpCur.
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameCurrentHp, HpCur);
    }
}
