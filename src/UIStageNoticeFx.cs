/*
 * Shows a stage banner on enable. It reads the current stage info and writes a difficulty string
 * and a round caption. It then fades the widget in over 0.25 seconds, holds for 1.5 seconds, fades
 * out over 0.25 seconds and destroys its own object.
 */
using UnityEngine;
using System.Collections;

public class UIStageNoticeFx : MonoBehaviour
{
	public UILabel stageDiffLabel;
	public UILabel stageRoundLabel;

	public UIWidget widget;

	void OnDisable()
	{
		// The labels are dropped on disable, so a re-enabled instance skips the label updates.
		stageDiffLabel = null;
		stageRoundLabel = null;
	}

	void OnEnable()
	{
		StageLevelInfo stageInfo = SceneManager.getStageLevelInfo();
		ShowStageNotice(stageInfo);
	}
	
	public void ShowStageNotice(StageLevelInfo info)
	{
		if (stageDiffLabel != null)
		{
			string diff = "(unknown)";
			
			if (info != null)
			{
				switch (info._type)
				{
				case StageType.special:
					diff = CartonUnityHelper.SpecialStageDiffString(info._difficulty);					
					break;
					
				default:
					diff = CartonUnityHelper.StageDifficultyString(info._difficulty);					
					break;
				}
			}
			
			stageDiffLabel.text = diff;
		}
		
		if (stageRoundLabel != null)
		{
			string round = string.Empty;
			
			// Missing info is treated as a normal stage.
			switch (info != null ? info._type : StageType.normal)
			{
			case StageType.special:
				int stageLevel = 0;
				if (info != null)
				{
					stageLevel = info._level;
				}
				round = Localization.Get(CartonUnityHelper.BossRaidStageNameLocalTag(stageLevel).ToString(),
					                                   ApplyLocalization.English.ToString());
				break;
				
			case StageType.normal:
			case StageType.freePlay:
			default:
				// Levels are zero-based here: level 0 shows ROUND 1, and missing info shows ROUND
				// 0.
				round = info != null ? string.Format("ROUND {0}", (info._level + 1)) : string.Format("ROUND {0}", 0);
				break;
			}
			
			stageRoundLabel.text = round;
		}

		StartCoroutine("doShow");
	}

	IEnumerator doShow()
	{
		// With no widget to fade, the object is destroyed at once.
		if (widget == null)
		{
			Destroy(gameObject);
			yield break;
		}

		float timeTick = 0.25f;
		float endTime = Time.time + timeTick;
		float passedTime = endTime - Time.time;

		widget.alpha = 0.0f;

		while (passedTime > 0.0f)
		{
			// Alpha rises as the remaining time falls: 0.1 seconds left of 0.25 gives 1 - 0.4 =
			// 0.6.
			widget.alpha = 1.0f - Mathf.Clamp01(passedTime / timeTick);
			yield return null;

			passedTime = endTime - Time.time;
		}

		widget.alpha = 1.0f;

		timeTick = 1.5f;
		yield return new WaitForSeconds(timeTick);

		timeTick = 0.25f;
		endTime = Time.time + timeTick;
		passedTime = endTime - Time.time;

		while (passedTime > 0.0f)
		{
			widget.alpha = Mathf.Clamp01(passedTime / timeTick);
			yield return null;

			passedTime = endTime - Time.time;
		}

		widget.alpha = 0.0f;

		Destroy(gameObject);
	}
}
