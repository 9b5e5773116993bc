/*
 * Animates the exp gained at stage end on a level label, a progress text and a bar. SetToStart
 * records the player's exp and the gain, works out the levels before and after, and draws the
 * state before the gain. SetToUpdate then starts a coroutine that fills the bar one level at a
 * time up to the final level. SetToStop and OnDisable end the animation where it stands.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class UIRewardExpIncreaseFx : MonoBehaviour {
    public UILabel postUserLevelValueLabel;
    public UILabel expStateValueLabel;
    public UIProgressBar expBar;

    private int _curExp;
	private int _gainExp;
    /// <summary>
    /// Seconds taken to fill a whole level; a level filled from empty takes this long.
    /// </summary>
    private float _updateExpBarTimeScale = 1;
	StringBuilder sb = new StringBuilder ();
	int _preLv = 1;
	int _postLv = 1;

    /// <summary>
    /// Without both singletons the state stays at level 1 with 0 of 0 exp, which draws a full bar.
    /// </summary>
    public void SetToStart(int gainExp) {

		_preLv = 1;
		_postLv = 1;
		_curExp = 0;
		int pureCurExp = 0;
		int pureMaxExp = 0;

        if(ExpContainer.Instance != null && PlayerBaseInformationManager.Instance != null) {
            _curExp = PlayerBaseInformationManager.Instance.exp;
            _gainExp = gainExp;
			_preLv = ExpContainer.Instance.GetUserLevel(_curExp - _gainExp);
			_postLv = ExpContainer.Instance.GetUserLevel(_curExp);
			ExpContainer.Instance.GetPureExpInfo (_curExp - _gainExp, out pureCurExp, out pureMaxExp);//마지막 저장한 경험치 params
		}

		updatePostUserLevelValueLabel (_preLv);// userlevel
		updateExpStateValueLabel (_preLv, pureCurExp, pureMaxExp);
		updateExpBar (pureCurExp, pureMaxExp);
    }

    public void SetToUpdate() {
        StartCoroutine("doSetToUpdate");
    }

    public void SetToStop() {
        StopAllCoroutines();
    }

    private void updatePostUserLevelValueLabel(int rank) {
        if(postUserLevelValueLabel == null) return;
		postUserLevelValueLabel.text = rank.ToString ();
    }

	private void updateExpStateValueLabel(int userLv, int cur, int max) {
        if(expStateValueLabel == null) return;

		// Reuses one builder; clearing it first keeps text from the previous call out.
		sb.Remove(0, sb.Length);

		// Below the level cap this shows current / max with a percent, so 250 of 1000 gives 25.0%,
		// and a max of 0 shows 100.0%. At the cap, or without ExpContainer, it shows the localized
		// max text.
		if(ExpContainer.Instance != null &&  userLv< Constants.USERLEVEL_MAX) {
			sb.Append(CartonUnityHelper.SeperatedPointString(cur));
			sb.Append(" / ");
			sb.Append(CartonUnityHelper.SeperatedPointString(max));
			if(max > 0)
			{
				sb.AppendFormat(" ({0:0.0}%)", ((float)cur / (float)max ) * 100.0f);
			}else{
				sb.Append(" (100.0%)");
			}
		} else {
			sb.Append(Localization.Get(LocalizationTag.UI_MAX));
		}
		expStateValueLabel.text = sb.ToString();
	}

	private void updateExpBar(int cur, int max) {
		if(expBar == null) return;
		// An empty max draws the bar full, and other ratios are clamped to 0..1.
		expBar.value = max > 0 ? Mathf.Clamp01((float)cur / (float)max) : 1f;
	}

    IEnumerator doSetToUpdate() {
		int updateLv = _preLv;// 현재 레벨
		int pureCurExp = 0;
		int pureMaxExp = 0;
		int startPureCurexp = 0;
		int startPureMaxExp = 0;
        float timeTick = 0f;
        float passedTime = 0f;
        int updateVal = 0;// 경험치
		float value01 = 0f;// 얼만큼 경험치가 올라가는지

		//시작 경험치
		if(ExpContainer.Instance != null) {
			ExpContainer.Instance.GetPureExpInfo (_curExp - _gainExp, out startPureCurexp, out startPureMaxExp);
		}

		// Runs once per level, from the level before the reward up to the level after it.
		while (updateLv <= _postLv) {

			pureCurExp = 0;
			pureMaxExp = 0;

			if(ExpContainer.Instance != null) {
				// Gets the progress inside updateLv at the final exp total; value01 is that
				// progress as a fraction of the level.
				ExpContainer.Instance.GetPureExpInfo(updateLv, _curExp, out pureCurExp, out pureMaxExp);
			}

			//변화량 계산
			value01 = pureMaxExp > 0 ? Mathf.Clamp01((float)pureCurExp / (float)pureMaxExp) : 0f;

			passedTime = 0f;

			//시작일때 더적게 돌린다.
			if (value01 > 0f && updateLv == _preLv) {
				passedTime += Mathf.Clamp01((float)startPureCurexp / (float)startPureMaxExp);
			}

            timeTick = value01 * _updateExpBarTimeScale;
            passedTime *= _updateExpBarTimeScale;
            updateVal = 0;
            
			// fx돌리기
			while(passedTime < timeTick ) {
				
                // Shows exp in proportion to elapsed time, one step per frame.
                updateVal = Mathf.FloorToInt((float)pureCurExp * Mathf.Clamp01(passedTime / timeTick));
                updateExpStateValueLabel(updateLv, updateVal, pureMaxExp);
                updateExpBar(updateVal, pureMaxExp);
                passedTime += Time.deltaTime;
				yield return null;
			}
			//fx돌리기 마무리
			updateExpStateValueLabel(updateLv, pureCurExp , pureMaxExp);
            updateExpBar(pureCurExp, pureMaxExp);
			updateLv++;
			// updateVal now holds the exp value for the next level, used both to redraw it and in
			// the stop check below.
			updateVal = ExpContainer.Instance.GetExp(updateLv); // 레벨업 하면서만 나옴

			// A fully filled level advances the level label, but not past USERLEVEL_MAX, and
			// redraws the bar for the new level.
			if(value01 >= 1.0f)
			{
				if(updateLv <= Constants.USERLEVEL_MAX) {
					updatePostUserLevelValueLabel(updateLv);
				}

				//userlevel 경험치 계산후 최종 위치돌리기
				if(ExpContainer.Instance != null) {
					ExpContainer.Instance.GetPureExpInfo(updateLv, updateVal, out pureCurExp, out pureMaxExp);
				}

				updateExpStateValueLabel(updateLv, pureCurExp, pureMaxExp);
                updateExpBar(pureCurExp, pureMaxExp);
			}
			
			// Stops at the level cap, once past the final level, or on the final level when its
			// exp value equals the player's exp. Otherwise it pauses 0.25 seconds before the next
			// level.
			if (updateLv >= Constants.USERLEVEL_MAX || (updateLv == _postLv && updateVal == _curExp) || updateLv > _postLv) {
				//최대 레벨또는 현재 레벨과 경험치를 다 채우면 종료
				break;
			}

            yield return new WaitForSeconds(0.25f);
		}
    }

    void OnDisable() {
        StopAllCoroutines();
    }
}
