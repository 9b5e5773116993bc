/*
 * Displays a ranking list for four tabs, indexed 0 to 3 and cycled by the left and right buttons.
 * Each tab's data is fetched with a load_ranking request and cached in infos and myInfo.
 * CheckAndRefresh sends the request when the current tab has no cache. LoadRanking stores the
 * reply under the index of the request that produced it and then calls Refresh. Refresh redraws
 * the tab sprites, the player's own row and the recycled scroll list from the cache. While
 * enabled, a coroutine updates the countdown to the weekly reset every second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIRankingListManager : MonoBehaviour {
    public UIRankingListItem myRankingListItem;
    public UISprite showRankingTypeWordSprite;
    public UISprite showRankingTypeBgSprite;
    public UILabel remainingTimeBeforeResetLabel;
    public UIButton leftSelectButton;
    public UIButton rightSelectButton;
    public UIScrollBar scrollBar;
    private UIScrollViewRecycleViewer _uiScrollViewRecycleViewer;
    private UIGrid _uiGrid;
    private UIRankingInfo _myRankingInfo;
    private RankingComparer _rankingComparer;
	[HideInInspector]
    public Dictionary<int, List<UIRankingInfo>> infos = new Dictionary<int, List<UIRankingInfo>>();
	[HideInInspector]
    public Dictionary<int, UIRankingInfo> myInfo = new Dictionary<int, UIRankingInfo>();
	[HideInInspector]
	public List<UIRankingInfo> items = new List<UIRankingInfo>();

    /// <summary>
    /// Current tab, 0 to 3; it starts on 3, the entry tagged total in both image arrays.
    /// </summary>
    private int rankingIdx = 3;
    // 응답이 온 load_ranking 요청의 난이도 (요청 중에 난이도를 바꿔도 요청한 난이도로 저장한다)
    private int _loadRankingIdx = 3;
    private ImageTag[] showRankingTypeBgImgTags = new ImageTag[] {
        ImageTag.img_ranking_diff_bg_easy,
        ImageTag.img_ranking_diff_bg_normal,
        ImageTag.img_ranking_diff_bg_hard,
        ImageTag.img_ranking_diff_bg_total
    };

    private ImageTag[] showRankingTypeWordImgTags = new ImageTag[] {
        ImageTag.img_ranking_diff_word_easy,
        ImageTag.img_ranking_diff_word_normal,
        ImageTag.img_ranking_diff_word_hard,
        ImageTag.img_ranking_diff_word_total
    };


	private void Awake () {
        // Buttons call the handlers by method name, so renaming LeftSelectButtonClick or
        // RightSelectButtonClick breaks the buttons without a compile error.
        leftSelectButton.onClick.Add(new EventDelegate(this, "LeftSelectButtonClick"));
		rightSelectButton.onClick.Add(new EventDelegate(this, "RightSelectButtonClick"));
	}

    public void Refresh()
    {
        //난이도별 sprite 갱신
        updateShowRankingTypeSprite();
        //Local User info update
        myInfo.TryGetValue(rankingIdx, out _myRankingInfo);

        // A tab with no stored personal info gets a fresh UIRankingInfo, so the checks below never
        // see null.
        if (_myRankingInfo == null) {
            _myRankingInfo = new UIRankingInfo();
        }

        if (myRankingListItem != null) {

            // A negative rank is shown as a dash with a no-record note instead of a number.
            if (_myRankingInfo.ranking < 0) {
                myRankingListItem.UpdateUI("-",
                    PlayerBaseInformationManager.Instance.USER_NAME,
                    "[i]NO RECORD[/i]");
            }
            else {
                myRankingListItem.UpdateUI(_myRankingInfo.ranking, 
                    PlayerBaseInformationManager.Instance.USER_NAME, 
                    _myRankingInfo.score);
            }
        }

        // TryGetValue sets items to null when the tab has no list. The next step swaps that for an
        // empty list, so the scroll view gets a count of 0.
        infos.TryGetValue (rankingIdx, out items);

        if (items == null) {
            items = new List<UIRankingInfo> ();
        }
        
        if(_uiScrollViewRecycleViewer == null) {
            _uiScrollViewRecycleViewer = GetComponent<UIScrollViewRecycleViewer>();
        }
        
        if(_uiScrollViewRecycleViewer != null) {
            // The recycle viewer is given the row count and calls onIndexChanged to fill each
            // visible row.
            _uiScrollViewRecycleViewer.initialize(items.Count, 1, onIndexChanged, false);
        }

        //texture leak를 대비하여 scrollbar on change를 clear해준다.
        if(scrollBar != null && scrollBar.onChange != null) {
            scrollBar.onChange.Clear();
        }

        if(_uiGrid == null) {
            _uiGrid = GetComponent<UIGrid>();
        }
        
        if(_uiGrid != null) {
            _uiGrid.Reposition();
        }
    }

    private void onIndexChanged(RecycleItem item)
    {
        // A row index can exceed a shorter list after a tab change, so an index past the end is
        // ignored.
        if(items == null || item.index >= items.Count) return;

        UIRankingListItem rankingListItem = item.target.GetComponent<UIRankingListItem>();
        if(rankingListItem == null) return;

        // The row gets this manager as its owner before it is given its index.
        if(rankingListItem.manager == null) {
            rankingListItem.manager = this;
        }

        rankingListItem.UpdateInformation(item.index);
    }

    void OnEnable() {
        StartCoroutine("doUpdateRemainingTimeBeforeResetLabel");
        // Passing true means a tab that is already cached is not redrawn on enable; only missing
        // data starts a request.
        CheckAndRefresh(true);
    }

    void OnDisable() {
        // This also stops driving a pending doLoadRanking. If its reply has not been stored by
        // then, infos still lacks the tab, and the next CheckAndRefresh requests it again.
        StopAllCoroutines();
    }

	private void CheckAndRefresh(bool onEnable = false) {
        if (infos.ContainsKey (rankingIdx) == false) {
            if(myRankingListItem != null) {
                myRankingListItem.UpdateUI(string.Empty, string.Empty, string.Empty);
            }
            Dictionary<string, object> sendData = new Dictionary<string, object>();
            if(sendData == null) return;
            sendData.Add("stage_type", 0);
            sendData.Add("difficulty", rankingIdx);
            // The request enumerator is wrapped by doLoadRanking, which pins the tab index for
            // this request.
            StartCoroutine(doLoadRanking(rankingIdx, NetworkModule.NetworkManager.Instance.sendData(NetworkModule.PacketInfo.load_ranking, sendData, true)));
        } else if(onEnable == false){//새로 ranking ui에 on 시킬때는 갱신하지 않는다.
            Refresh();
        }
  }

	public void LeftSelectButtonClick() {
        // Steps back and wraps from 0 to 3.
        rankingIdx--;

        if(rankingIdx < 0) {
            rankingIdx = 3;
        }

		CheckAndRefresh();
	}

	public void RightSelectButtonClick() {
        // Steps forward and wraps from 3 to 0.
        rankingIdx++;

        if(rankingIdx > 3) {
            rankingIdx = 0;
        }

        CheckAndRefresh();
	}

    /// <summary>
    /// 요청한 난이도(_loadRankingIdx)에 맞게 유저 ranking 리스트 정보를 연결한다.
    /// </summary>
    /// <param name="resultData"></param>
    public void LoadRanking(Dictionary<string, object> resultData) {
        UIRankingInfo info = null;

        info = new UIRankingInfo();
        object v;
        // Missing or null ranking and score fields keep the UIRankingInfo defaults; fields that
        // are present go through int.Parse.
        resultData.TryGetValue("ranking", out v);
        if(v != null) {
            info.ranking = int.Parse(v.ToString());
        }
        resultData.TryGetValue("score", out v);
        if(v != null) {
            info.score = int.Parse(v.ToString());
        }

        // Uses _loadRankingIdx, which doLoadRanking sets to the requested tab, rather than
        // rankingIdx, which may have changed while the request was pending.
        if (myInfo.ContainsKey (_loadRankingIdx) == false) {
			myInfo.Add (_loadRankingIdx, info);
        }

		resultData.TryGetValue("top", out v);
        if(v != null) {
            List<UIRankingInfo> tempInfos = new List<UIRankingInfo>();
            // top is read as an array of two-element arrays, name then score; entries of any other
            // shape are skipped.
            object[] topEntries = v as object[];
            object[] infoDatas = null;
            if(topEntries != null) {
                foreach (object o in topEntries) {
                    infoDatas = o as object[];
                    if(infoDatas == null || infoDatas.Length != 2) continue;
                    info = new UIRankingInfo();
                    info.name = infoDatas[0].ToString();
                    info.score = int.Parse(infoDatas[1].ToString());
                    tempInfos.Add(info);
                }
                if (infos.ContainsKey (_loadRankingIdx) == false) {
                    if(_rankingComparer == null) {
                        _rankingComparer = new RankingComparer();
                    }

                    // Sorted high to low by score before caching. List.Sort is not stable, so
                    // entries with equal scores may end up in any order.
                    tempInfos.Sort(_rankingComparer);
                    infos.Add(_loadRankingIdx, tempInfos);
                }
            }
        }
        
        // Refresh draws the current tab, which may differ from the one just stored if the player
        // switched tabs in the meantime.
        Refresh();

    }

    private void updateShowRankingTypeSprite() {
        if(showRankingTypeBgSprite != null) {
            // Falls back to the last tag when the index is outside the array.
            ImageTag imgTag = showRankingTypeBgImgTags[showRankingTypeBgImgTags.Length - 1];
            if (rankingIdx >= 0 && rankingIdx < showRankingTypeBgImgTags.Length) {
                imgTag = showRankingTypeBgImgTags[rankingIdx];
            }

            CartonUnityHelper.ChangeIconImage (imgTag, showRankingTypeBgSprite);
        }

        if(showRankingTypeWordSprite != null) {
            ImageTag imgTag = showRankingTypeWordImgTags[showRankingTypeWordImgTags.Length - 1];
            if (rankingIdx >= 0 && rankingIdx < showRankingTypeWordImgTags.Length) {
                imgTag = showRankingTypeWordImgTags[rankingIdx];
            }

            CartonUnityHelper.ChangeIconImage (imgTag, showRankingTypeWordSprite);
            showRankingTypeWordSprite.MakePixelPerfect();
        }
    }

    private void updateRemainingTimeBeforeResetLabel() {
        // Works in UTC+9.
        DateTime currentTime = DateTime.UtcNow.AddHours(9);
        // 다음 주 일요일까지 남은 날짜 구하기.
        int remainingDayOfNextSunday = 8 - getDayOfWeekToInt(currentTime.DayOfWeek);
        DateTime nextSundayTime = currentTime.AddDays(remainingDayOfNextSunday);
        // Sunday counts as day 7, so 8 minus the day gives the days to the following Monday, cut
        // to midnight. On Wednesday at 15:30 that is 5 days ahead, Monday 00:00, a span of 4 days
        // 8 hours 30 minutes.
        DateTime nextDateTime = new DateTime(nextSundayTime.Year, nextSundayTime.Month, nextSundayTime.Day, 0, 0, 0);
        TimeSpan subTime = nextDateTime.Subtract(currentTime);

        string showText = string.Empty;
        // True only when less than one minute remains.
        if(subTime.Days <= 0 && subTime.Hours <= 0 && subTime.Minutes <= 0) {
            showText = Localization.Get(LocalizationTag.UI_RANKING_REMAININGTIME_WITHIN1M);
        } else {
            // subTime에 +1분을 더해주지 않으면 59초짜리 subTime으로 구해질 수 있다.
            subTime = subTime.Add(TimeSpan.FromMinutes(1));
            // With the extra minute, 4 days 8 hours 29 minutes 30 seconds shows as 4 days 8 hours
            // 30 minutes.
            showText = string.Format(Localization.Get(LocalizationTag.UI_RANKING_REMAININGTIME), subTime.Days, subTime.Hours, subTime.Minutes);
        }

        remainingTimeBeforeResetLabel.text = showText;
    }

    private int getDayOfWeekToInt(DayOfWeek dayOfWeek) {
        // Keeps Monday 1 through Saturday 6 as in DayOfWeek and turns Sunday from 0 into 7.
        return (dayOfWeek == DayOfWeek.Sunday)? 7 : (int)dayOfWeek;
    }

    // 요청의 응답(LoadRanking)이 그 요청의 난이도로 처리되도록 한다
    IEnumerator doLoadRanking(int idx, IEnumerator send) {
        // Each step reassigns _loadRankingIdx before MoveNext, so code run inside this step sees
        // this request's tab even if another request's coroutine changed the field in between. The
        // loop ends when the request enumerator finishes.
        do {
            _loadRankingIdx = idx;
            if (!send.MoveNext()) yield break;
            yield return send.Current;
        } while (true);
    }

    IEnumerator doUpdateRemainingTimeBeforeResetLabel() {
        while(true) {
            updateRemainingTimeBeforeResetLabel();
            yield return new WaitForSeconds(1f);
        }
    }
}

public class RankingComparer : IComparer<UIRankingInfo> {
    public int Compare(UIRankingInfo a, UIRankingInfo b) {
        // Orders by descending score with nulls last; a negative result places a first.
        if(a == null && b == null) return 0;
        if(a == null && b != null) return 1;
        if(a != null && b == null) return -1;

        if(a.score < b.score) {
            return 1;
        }
        if(a.score > b.score) {
            return -1;
        }
        
        return 0;
    }
}
