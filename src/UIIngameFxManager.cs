/*
 * Plays in-game effects: the stage notice, the boss approach warning with its music changes, a
 * game-over animation followed by a callback, and special bonus banners. Banners are shown one at
 * a time. A bonus shows at once only when the queue is empty and the banner animation is idle;
 * otherwise it waits in the queue. When a banner finishes, doCheckEndSpecialBonusAni parks it off
 * screen and shows the next queued bonus. The banner object stays active and is moved off screen
 * instead of being hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIIngameFxManager : MonoBehaviour
{
    public GameObject   stageNoticeFx;
    public GameObject   approachWarningFx;	// 보스 경고처럼 보이게 해주는 효과

    public GameObject   gameOverFx;			// 게임오버 연출

    public GameObject   specialBonusFx;
    public UISprite     specialBonusNameSprite;
    public UILabel      specialBonusValueLabel;
    private Animation   specialBonusAni;
    private Transform   _specialBonusFxTransform;
    private Vector3     _specialBonusFxLocalPos;
    private Queue<UIGameSpecialBonus> gameSpecialBonusQueue = new Queue<UIGameSpecialBonus>();

    /// <summary>
    /// Off-screen parking spot for the bonus banner between showings.
    /// </summary>
    private Vector3     _offLocalPos = new Vector3(2000, 0, 0);

    void Awake()
    {
        // Activates the banner and caches its Animation, then stores its designed position and
        // parks it off screen.
        checkAndSampleAnimation(specialBonusFx, out specialBonusAni);
        if (null != specialBonusFx)
        {
            _specialBonusFxTransform  = specialBonusFx.transform;
            _specialBonusFxLocalPos   = specialBonusFx.transform.localPosition;
            _specialBonusFxTransform.localPosition = _offLocalPos;
        }
    }

    public void ShowStageNotice()
    {
        // 스테이지 표시 글자를 나타내는 메서드
        NGUITools.SetActive(stageNoticeFx, true);
    }

    public void ShowGameOver(System.Action afterAction)
    {
        // 게임오버 라벨을 나타내고 약간의 딜레이 후 후처리를 진행하는 메서드
        StartCoroutine("doShowGameOver", afterAction);
    }

    public void UpdateUIGameSpecialBonus(UIGameSpecialBonus info)
    {
        // 특별보너스 정보가 갱신되었을때의 메서드
        if (null == specialBonusAni)
        {
            return;
        }

        // Queuing whenever anything is already waiting keeps bonuses in arrival order.
        if (0 >= gameSpecialBonusQueue.Count && false == specialBonusAni.isPlaying)
        {
            showSpecialBonus(info);
        }
        else
        {
            gameSpecialBonusQueue.Enqueue(info);
        }
    }

    private void showSpecialBonus(UIGameSpecialBonus info)
    {
        if (true == specialBonusAni.isPlaying
            || null == info)
        {
            return;
        }

        if (specialBonusNameSprite != null)
        {
            // Types not listed below keep the combo image; the sprite name is the enum member's
            // name.
            ImageTag tag = ImageTag.img_specialBonus_combo;

            switch (info.type)
            {
                case GameSpecialBonusType.COMBO_BONUS: tag = ImageTag.img_specialBonus_combo; break;
                case GameSpecialBonusType.REMOVE_BONUS: tag = ImageTag.img_specialBonus_remove; break;
                case GameSpecialBonusType.PIONEER_BONUS: tag = ImageTag.img_specialBonus_pioneer; break;
                case GameSpecialBonusType.VALIANT_BONUS: tag = ImageTag.img_specialBonus_valiant; break;
                case GameSpecialBonusType.KILL_BONUS: tag = ImageTag.img_specialBonus_kill; break;
            }

            specialBonusNameSprite.spriteName = tag.ToString();
        }

        if (specialBonusValueLabel != null)
        {
            // The value is truncated to an int, so 1234.9 shows as 1234.
            specialBonusValueLabel.text = CartonUnityHelper.SeperatedPointString((int)info.value);
        }

        if (_specialBonusFxTransform != null)
        {
            _specialBonusFxTransform.localPosition = _specialBonusFxLocalPos;
        }

        specialBonusAni.Play();

        // This coroutine waits for the animation to end, parks the banner and shows at most one
        // queued bonus, which starts it again.
        StartCoroutine("doCheckEndSpecialBonusAni");
    }
    // 대상을 활성화하고 애니메이션 컴포넌트를 가져오는 메서드
    private void checkAndSampleAnimation(GameObject target, out Animation animation, float time = 0f)
    {
        animation = null;
        if (null != target)
        {
            target.SetActive(true);
            animation = target.GetComponent<Animation>();
        }
    }

    // 코루틴
    // 보스 경고 연출을 나타내는 코루틴
    public System.Collections.IEnumerator doShowApproachWarning()
    {
        // The caller starts this coroutine. If the warning is already playing, it exits without
        // touching the music.
        NGUITools.SetActive(approachWarningFx, true);
        Animation approachWarningAni = approachWarningFx.GetComponent<Animation>();

        if (true == approachWarningAni.isPlaying)
        {
            yield break;
        }

        approachWarningAni.Play();
        // 보스가 등장하였으므로 긴장감을 나타내는 BGM을 재생한다
        CartonUnityHelper.PlayBgm(BgmPlayListNames.alertBGM, 0, true);

        while(true == approachWarningAni.isPlaying)
        {
            yield return null;
        }

        // 보스가 등장하였으므로 보스 등장 스프라이트는 제거한다
        Destroy(approachWarningFx);
        // 보스와 전투를 나타내는 BGM 중 하나를 무작위로 재생한다
        int clipCnt = CartonUnityHelper.GetBgmPlayListClipCount(BgmPlayListNames.bossBGM);
        // The integer Random.Range excludes the upper bound, so with 3 clips the index is 0 to 2.
        CartonUnityHelper.PlayBgm(BgmPlayListNames.bossBGM, UnityEngine.Random.Range(0, clipCnt), true);
    }

    // 게임오버 연출을 나타내는 코루틴 
    private System.Collections.IEnumerator doShowGameOver(System.Action afterAction)
    {
        NGUITools.SetActive(gameOverFx, true);
        Animation animation = gameOverFx.GetComponent<Animation>();

        // afterAction runs only after the animation has stopped playing.
        animation.Play();

        while (animation.isPlaying)
        {
            yield return null;
        }

        if (null != afterAction)
        {
            afterAction();
        }
    }

    private System.Collections.IEnumerator doCheckEndSpecialBonusAni()
    {
        if (null == specialBonusAni)
        {
            yield break;
        }

        while(true == specialBonusAni.isPlaying)
        {
            yield return null;
        }

        if (_specialBonusFxTransform != null)
        {
            _specialBonusFxTransform.localPosition = _offLocalPos;
        }

        if (0 < gameSpecialBonusQueue.Count)
        {
            UIGameSpecialBonus info = gameSpecialBonusQueue.Dequeue();
            showSpecialBonus(info);
        }
    }

    void OnDisable()
    {
        // Stopping here can leave the banner at its visible position with bonuses still queued.
        StopAllCoroutines();
    }
}
