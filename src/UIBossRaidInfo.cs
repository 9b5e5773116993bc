/*
 * Turns a SpecialDungeonInfo into display data: level, open and close times, and a
 * UIBossRaidUIInfo from UIBossRaidListManager.UIInfos.
 */
using UnityEngine;

public class UIBossRaidInfo 
{	
	public SpecialDungeonInfo specialDungeonInfo;
	
	public int level;
	public UIBossRaidUIInfo UIInfo;
	public double openTime;
	public double closeTime;
    
    public UIBossRaidInfo () { }
    
	public UIBossRaidInfo ( SpecialDungeonInfo info ) 
	{
		level = info.stageLevel;
        int index = 0;
        // Levels at or beyond the UIInfos length fall back to entry 0; with a length of 5, level 7
        // uses entry 0.
        if (info.stageLevel < UIBossRaidListManager.UIInfos.Length)
	        index = info.stageLevel;
		UIInfo = UIBossRaidListManager.UIInfos[index];
		openTime = info.openTime;
		closeTime = info.closeTime;
	}
}
