/*
 * Keeps a sorted list of every quest that has step data and feeds it to a recycling scroll view.
 * Start builds one UIQuestState per quest key, Refresh sets up the viewer, and sortUIItem orders
 * the list and redraws the rows. While the object is enabled, quest updates arrive through
 * Recorder.In.UpdateQuestUIAction and are handled one at a time. Ids queued in
 * RecvDataUpdateQuestQueue while it was disabled are drained on the next OnEnable, with a single
 * sort at the end.
 */
using UnityEngine;
using System.Collections.Generic;

//Quest클래스로 UI 관리작업
public class UIQuestState
{
    public int questId = -1;
    public int step = -1;
    public State state = State.ready;
    public enum State
    {
        rewardReady,
        progress,
        ready,
        rewardcomplete,
        COUNT
    }
}
/// <summary>
/// Sorts by state in enum order (rewardReady, progress, ready, rewardcomplete), then by ascending
/// questId. Claimable quests come first and finished ones last.
/// </summary>
public class UIQuestStateComparer : IComparer<UIQuestState>
{
    public int Compare(UIQuestState a, UIQuestState b)
    {
        if ((int)a.state > (int)b.state) return 1;
        else if ((int)a.state < (int)b.state) return -1;
        else return QuestIdCompare(a,b);
    }

    public int QuestIdCompare(UIQuestState a, UIQuestState b)
    {
        if (a.questId > b.questId) return 1;
        else if (a.questId < b.questId) return -1;
        else return 0;
    }
}

public class UIAchievementListManager : MonoBehaviour
{
    UIScrollViewRecycleViewer uiScrollViewRecycleViewer;
    bool initializeFlag = false;

    public List<UIQuestState> items = new List<UIQuestState>();
    public enum SortType
    {
        doing,              //진행중
        receiveRewardDone,  //보상 처리 완료
        all,                //전체
        COUNT,
    }

    private UIQuestStateComparer _uiQuestStateComparer = new UIQuestStateComparer();

    /// <summary>
    /// Falls back to ready when the player has no progress entry or the quest has no step list. If
    /// no step element matches the player's current step, the quest counts as rewardcomplete.
    /// Otherwise it compares progress to the step target: target 10 with value 12 gives
    /// rewardReady, and value 7 gives progress.
    /// </summary>
    public static UIQuestState.State CheckUIQuestState(int questId)
    {
        bool success = false;
        ProgressQuest playerProgressQuest = null;
        success = Recorder.In.ProgressQuestList.TryGetValue(questId, out playerProgressQuest);
        if (!success || playerProgressQuest == null) return UIQuestState.State.ready;
        var stepElements = new List<QuestStepElement>();
        success = QuestContainer.Instance._StepTable.TryGetValue(questId, out stepElements);
        if (!success || stepElements == null) return UIQuestState.State.ready;
        var stepElement = stepElements.Find(x => x._step == playerProgressQuest.step);

        if (stepElement == null) return UIQuestState.State.rewardcomplete; // 실행할 스텝이 없음

        if (playerProgressQuest.value >= stepElement._value) return UIQuestState.State.rewardReady; // 보상 받을수 있음
        return UIQuestState.State.progress;  // 진행중입니다
    }

    void Start()
    {
        Recorder.In.UpdateQuestUIAction += UpdateUI;
        // States are computed fresh below, so queued update ids from before this point are no
        // longer needed.
        if (Recorder.In.RecvDataUpdateQuestQueue.Count > 0) Recorder.In.RecvDataUpdateQuestQueue.Clear();

        foreach (var questId in QuestContainer.Instance._StepTable.Keys)
        {
            // Skips quests already in the list, for example entries set up before Start runs.
            if (items.FindIndex(x => x.questId == questId) >= 0) continue;

            ProgressQuest playerProgressQuest = null;
            Recorder.In.ProgressQuestList.TryGetValue(questId, out playerProgressQuest);

            UIQuestState item = new UIQuestState();
            // A quest with no progress entry is shown at step 1.
            if (playerProgressQuest == null) item.step = 1;
            else item.step = playerProgressQuest.step;
            item.questId = questId;
            item.state = CheckUIQuestState(questId);
            items.Add(item);
        }
        Refresh();
    }

    public void Refresh()
    {
        // The viewer is fetched or added here, and sortUIItem relies on this field, so Refresh
        // must run before any sort.
        uiScrollViewRecycleViewer = gameObject.GetComponent<UIScrollViewRecycleViewer>();
        if (uiScrollViewRecycleViewer == null) uiScrollViewRecycleViewer = gameObject.AddComponent<UIScrollViewRecycleViewer>();
        uiScrollViewRecycleViewer.initialize(items.Count, 1, onIndexChanged, false);

        UIGrid grid = gameObject.GetComponent<UIGrid>();
        if (grid != null) grid.Reposition();

        sortUIItem();
        initializeFlag = true;
    }

    /// <summary>
    /// Called by the viewer when a row is bound to a new index; indices past the list end are
    /// ignored.
    /// </summary>
    void onIndexChanged(RecycleItem item)
    {
        if (items == null || item.index >= items.Count) return;

        UIAchievementListItem ui = item.target.GetComponent<UIAchievementListItem>();
        if (ui == null) return;

        if( ui.manager == null )
		{
			ui.manager = this;
		}

        ui.UpdateInformation(item.index);
    }

    /// <summary>
    /// Event handler for a single quest change: it recomputes that quest's state and resorts at
    /// once.
    /// </summary>
    public void UpdateUI(int questId)
    {
        var item = items.Find(x => x.questId == questId);
        if (item != null)
        {
            item.state = CheckUIQuestState(questId);
            sortUIItem();
        }
    }

    /// <summary>
    /// Same update without the sort, so OnEnable can apply many queued ids and sort once.
    /// </summary>
    private void updateUIQuestState(int questId)
    {
        var item = items.Find(x => x.questId == questId);
        if (item != null)
        {
            item.state = CheckUIQuestState(questId);
        }
    }

    void sortUIItem()
    {
        //정렬
        if (_uiQuestStateComparer != null)
        {
            items.Sort(_uiQuestStateComparer);
        }
        //정렬 바뀐거 update
        uiScrollViewRecycleViewer.ForceUpdateAllItem();
    }

    void OnEnable()
    {//OnEnable은 초기화보다 먼저 실행됨으로 initializeFlag사용
        if (!initializeFlag) return;
        // Start subscribes the first time; this line re-subscribes after each OnDisable.
        Recorder.In.UpdateQuestUIAction += UpdateUI;
        if (Recorder.In.RecvDataUpdateQuestQueue.Count == 0) return;

        while (Recorder.In.RecvDataUpdateQuestQueue.Count > 0)
        {
            int questId = Recorder.In.RecvDataUpdateQuestQueue.Dequeue();
            updateUIQuestState(questId);
        }
        sortUIItem();
    }

    void OnDisable()
    {
        Recorder.In.UpdateQuestUIAction -= UpdateUI;
    }

}
