/*
 * Holds a lazily created singleton list of friend ranking entries and keeps it ordered by high
 * score. setRankInfo appends friends from a server-style dictionary and then calls SortRanking,
 * which rebuilds the list in descending score order.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingInfoMgr : ScriptableObject 
{
    public struct tempStruct
    {
        public string s_strName;
        public int s_iHighScore;
    }

    private static RankingInfoMgr instance;
    
    public List<sRankingInfo> m_listsRankingInfo;
    public int m_iTempUserHighScore;
    
    public void Start()
	{
        m_listsRankingInfo = new List<sRankingInfo>();
        SortRanking();
	}
    
    void Update()
	{
	}

	/// <summary>
	/// Created through ScriptableObject.CreateInstance on first access.
	/// </summary>
	public static RankingInfoMgr Instance
	{
		get
		{
			if(instance == null)
			{
				instance = ScriptableObject.CreateInstance("RankingInfoMgr") as RankingInfoMgr;
			}
			return instance;
		}
	}

	public void Release()
	{
		// Unity treats a destroyed object as equal to null, so the next Instance access builds a
		// fresh one.
		DestroyImmediate(instance);
	}
   
    public void setRankInfo(Dictionary<string , object> rankData)
    {
        if (null == rankData)
        {
            return;
        }

        if (null == m_listsRankingInfo)
        {
            m_listsRankingInfo = new List<sRankingInfo>();
        }

        object value;
        // friend_count must be present and boxed as int. Zero returns without adding entries.
        rankData.TryGetValue("friend_count" , out value);
        
        int friendCount = (int)value;

        if (0 == friendCount)
        {
            return;
        }

        rankData.TryGetValue("friend_info" , out value);

        Dictionary<string , object>[] friendInfoList = new Dictionary<string, object>[friendCount];
        friendInfoList = (Dictionary<string , object>[])value;

        // New entries are appended to any existing ones; max_score is parsed from its string form.
        foreach (Dictionary<string , object> friend in friendInfoList)
        {
            string name = friend["name"].ToString();
            int score = int.Parse(friend["max_score"].ToString());

            sRankingInfo info = new sRankingInfo();
            
            // Every friend entry gets the same guid, 1.
            info.s_iGuid = 1;
            info.s_strName = name;
            info.s_iHighScore = score;
            
            m_listsRankingInfo.Add(info);
        }

        SortRanking();
    }
    
    /// <summary>
    /// Walks from the end, inserting each entry before the first lower score. Ties end up in
    /// reverse order: [A:5, B:5] becomes [B, A].
    /// </summary>
    public void SortRanking()
    {
        int n = m_listsRankingInfo.Count;
        
        List<sRankingInfo> sortedList = new List<sRankingInfo>();

        for (int i = n - 1; 0 <= i; --i)
        {
            sRankingInfo info = m_listsRankingInfo[i];
            
            if (0 < m_listsRankingInfo.Count)
            {
                bool inserted = false;
                
                for (int j = 0; j < sortedList.Count; ++j)
                {
                    if (sortedList[j].s_iHighScore < info.s_iHighScore)
                    {
                        inserted = true;
                        sortedList.Insert(j , info);
                        break;
                    }
                }

                if (!inserted)
                {
                    sortedList.Add(info);
                }
            }
            else
            {
                sortedList.Add(info);
            }

            m_listsRankingInfo.RemoveAt(i);
        }

        m_listsRankingInfo = sortedList;
    }
}
