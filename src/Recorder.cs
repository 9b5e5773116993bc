using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Quest progress: counts kills per quest during play and has the lobby send them (update_quest) when it loads.
/// A kill quest is one whose QuestStepTable _type is a QuestKillType name; its _condition is empty or a stage difficulty name.
/// </summary>
public class Recorder : MonoBehaviour
{
	static Recorder instance;

	public static Recorder In
	{
		get
		{
			// Created on first use and kept across scene loads.
			if (instance == null)
			{
				GameObject recorderObject = new GameObject("_Recorder");
				DontDestroyOnLoad(recorderObject);
				instance = recorderObject.AddComponent<Recorder>();
			}
			return instance;
		}
	}

	public Dictionary<int, ProgressQuest> ProgressQuestList = new Dictionary<int, ProgressQuest>();
	public Queue<int> SendDataUpdateQuestQueue = new Queue<int>();
	public Queue<int> RecvDataUpdateQuestQueue = new Queue<int>();

	public Action SendDataUpdateQuestAction;
	public Action<int> UpdateQuestUIAction;

	Dictionary<int, QuestKillType> killQuestTypes = new Dictionary<int, QuestKillType>();
	Dictionary<int, string> killQuestConditions = new Dictionary<int, string>();
	StageLevelInfo stageLevelInfo;

	void OnLevelWasLoaded(int level)
	{
		// Kills are sent only when the lobby loads; with no action set, the queue is kept.
		if (Application.loadedLevelName != SceneNames.Lobby.ToString())
		{
			return;
		}
		if (SendDataUpdateQuestQueue.Count > 0 && SendDataUpdateQuestAction != null)
		{
			SendDataUpdateQuestAction();
		}
	}

	/// <summary>
	/// Registers kill quests while the quest table is read.
	/// </summary>
	public void CheckQuestType(QuestStepElement entry)
	{
		QuestKillType killType;
		// TryParse ignores case and also accepts numbers, so IsDefined rejects numbers outside the
		// enum.
		if (!Enum.TryParse(entry._type, true, out killType) || !Enum.IsDefined(typeof(QuestKillType), killType))
		{
			return;
		}
		// Indexers overwrite, so reading the table again does not throw.
		killQuestTypes[entry.id] = killType;
		killQuestConditions[entry.id] = entry._condition;
	}

	public void setStageLevelInfo()
	{
		stageLevelInfo = SceneManager.getStageLevelInfo();
	}

	public void Kill(QuestKillType type)
	{
		// free play does not count
		if (stageLevelInfo == null || stageLevelInfo._type == StageType.freePlay)
		{
			return;
		}

		foreach (var pair in killQuestTypes)
		{
			if (pair.Value != type)
			{
				continue;
			}
			string condition = killQuestConditions[pair.Key];
			StageDifficulty difficulty;
			// An empty condition counts at every difficulty; one that does not parse
			// (case-sensitive here) never counts.
			if (!string.IsNullOrEmpty(condition) && (!Enum.TryParse(condition, out difficulty) || difficulty != stageLevelInfo._difficulty))
			{
				continue;
			}

			ProgressQuest quest = getProgressQuest(pair.Key);
			// value (from the server) plus added stays within the max: max 10, value 8, added 2
			// adds no more.
			if (quest.value + quest.added >= quest.questMaxValue)
			{
				continue;
			}
			quest.added++;
			// Each id is queued once however many kills it gets.
			if (!SendDataUpdateQuestQueue.Contains(pair.Key))
			{
				SendDataUpdateQuestQueue.Enqueue(pair.Key);
			}
		}
	}

	/// <summary>
	/// Applies a quest's progress as the server sent it (load_quest_info, update_quest, request_quest_reward replies).
	/// When a known quest becomes ready for its reward, the completion box shows it.
	/// </summary>
	public void RecvDataUpdateQuest(int id, int step, int value)
	{
		// Checked before getProgressQuest adds the quest, so a quest's first info never shows the
		// box.
		bool known = ProgressQuestList.ContainsKey(id);
		UIQuestState.State before = UIAchievementListManager.CheckUIQuestState(id);

		ProgressQuest quest = getProgressQuest(id);
		quest.step = step;
		quest.value = value;

		if (known && before != UIQuestState.State.rewardReady
			&& UIAchievementListManager.CheckUIQuestState(id) == UIQuestState.State.rewardReady)
		{
			QuestStepElement element = QuestContainer.Instance.GetQuestStepElement(id, step);
			UIAchievementCompleteBox box = FindObjectOfType<UIAchievementCompleteBox>();
			if (element != null && box != null)
			{
				box.Show(Localization.Get(element._titleId), Localization.Get(element._descriptionId));
			}
		}

		if (UpdateQuestUIAction != null)
		{
			UpdateQuestUIAction(id);
		}
		else
		{
			// Kept for the UI when nothing listens yet.
			RecvDataUpdateQuestQueue.Enqueue(id);
		}
	}

	ProgressQuest getProgressQuest(int id)
	{
		ProgressQuest quest;
		if (!ProgressQuestList.TryGetValue(id, out quest))
		{
			quest = new ProgressQuest();
			quest.id = id;
			ProgressQuestList.Add(id, quest);
		}
		// The max is read again on every call.
		quest.questMaxValue = QuestContainer.Instance.GetQuestMaxValueInSteps(id);
		return quest;
	}
}
