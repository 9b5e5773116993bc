/*
 * Plays a super burst of six pre-placed weapon animations that strike alternately from the left
 * and right of the screen. Start registers SuperBurstFire with PlayerBurstModeChecker and caches
 * the Stage. Each fire starts a coroutine that switches the animations on 0.3 seconds apart. Each
 * animation's trigger frame damages every NPC through the stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AlonsoSuperBurstAction : MonoBehaviour 
{
    public List<SpriteAniSupport> superBurstAniList;

    // 무기들은 화면 각 모서리를 날아다니며 공격을 한다.-------
    public float superBurstDamage;

    /// <summary>
    /// Each value is used as an index into superBurstAniList, so the list must hold these six
    /// animations in this order.
    /// </summary>
    enum AniNum {
        left_down,
        right_down,
        left_middle,
        right_middle,
        left_top,
        right_top,
    }
    private Stage _stage;

    void Start()
    {
        PlayerBurstModeChecker.ResetSuperBurstModeAction();
        PlayerBurstModeChecker.AddSuperBurstModeAction(SuperBurstFire);

        _stage = GameObject.FindObjectOfType<Stage>();
    }

    public void SuperBurstFire()
    {
        if (superBurstAniList == null || superBurstAniList.Count == 0)
            return;

        StartCoroutine("superBurstAction");
    }

    /// <summary>
    /// Alternates sides in the order left, right, left, right, left, right, and cycles through the
    /// bottom, middle and top rows. The last animation starts 1.5 seconds after the first.
    /// </summary>
    IEnumerator superBurstAction() {
        aniPlay(AniNum.left_down);
        yield return new WaitForSeconds(0.3f);
        aniPlay(AniNum.right_middle);
        yield return new WaitForSeconds(0.3f);
        aniPlay(AniNum.left_top);
        yield return new WaitForSeconds(0.3f);
        aniPlay(AniNum.right_down);
        yield return new WaitForSeconds(0.3f);
        aniPlay(AniNum.left_middle);
        yield return new WaitForSeconds(0.3f);
        aniPlay(AniNum.right_top);
    }

    void aniPlay(AniNum aniNum) {
        superBurstAniList[(int)aniNum].gameObject.SetActive(true);
        superBurstAniList[(int)aniNum].setAnimationEndAction();
        superBurstAniList[(int)aniNum].setAnimationTriggerEvent(animationDamageEvent);
        superBurstAniList[(int)aniNum].DefaultPlay();
    }

    /// <summary>
    /// Called on each trigger frame of any of the six animations, so one animation can damage every
    /// NPC more than once. Nothing happens if no Stage was found in Start.
    /// </summary>
    void animationDamageEvent(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNo) {
        if (_stage != null)
        {
            superBurstDamage = 10000;
            _stage.R_AllNpcDamaged(superBurstDamage);
        }
    }
}
