using UnityEngine;
using System.Collections.Generic;

// A quest of the achievement list: its current step's title and goal, the player's progress in it (Recorder) and its state.
public class UIAchievementListItem : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel progressLabel;
	public GameObject rewardReadyMark;
	public GameObject completeMark;
	public UIButton rewardButton;
	public UIAchievementListManager manager;
	public int index = -1;

	void Awake()
	{
		if (rewardButton != null)
			rewardButton.onClick.Add(new EventDelegate(this, "OnRewardButtonClick"));
	}

	public void UpdateInformation(int newIndex)
	{
		index = newIndex;

		UIQuestState quest = manager.items[index];
		List<QuestStepElement> steps = null;
		if (!QuestContainer.Instance._StepTable.TryGetValue(quest.questId, out steps) || steps.Count == 0) { return; }

		ProgressQuest progress = null;
		Recorder.In.ProgressQuestList.TryGetValue(quest.questId, out progress);
		int step = progress != null ? progress.step : 1;
		int value = progress != null ? progress.value : 0;

		// after the last step the quest is done: it keeps showing its last step
		QuestStepElement element = steps.Find(x => x._step == step);
		if (element == null) { element = steps[steps.Count - 1]; }

		int shown = Mathf.Min(value, element._value);

		titleLabel.text = Localization.Get(element._titleId);
		progressLabel.text = string.Format("{0} / {1}", CartonUnityHelper.SeperatedPointString(shown), CartonUnityHelper.SeperatedPointString(element._value));

		NGUITools.SetActive(rewardReadyMark, quest.state == UIQuestState.State.rewardReady);
		NGUITools.SetActive(completeMark, quest.state == UIQuestState.State.rewardcomplete);
	}

	// a quest ready for its reward asks for it (request_quest_reward); the reply moves the quest on to its next step
	public void OnRewardButtonClick()
	{
		if (index < 0 || manager.items[index].state != UIQuestState.State.rewardReady) { return; }

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("quest_id", manager.items[index].questId);
		StartCoroutine(NetworkModule.NetworkManager.Instance.sendData(NetworkModule.PacketInfo.request_quest_reward, data, true));
	}
}
