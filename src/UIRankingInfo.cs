/*
 * Plain data record for one ranking row: rank, name and score.
 */
using UnityEngine;
public class UIRankingInfo
{
    public int ranking;
    public string name;
    public int score;
}
