/*
 * Holds one scene-wide instance that static calls use to show, hide and update the boss health
 * bar. The bar starts hidden. Show and hide calls are ignored in the makeStage scene.
 */
using UnityEngine;

public class UISliderNpcHpBarManager : MonoBehaviour
{
	private static UISliderNpcHpBarManager instance;

	public UINpcHPBar npcBossHpBar;

	void Awake()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(UISliderNpcHpBarManager)) as UISliderNpcHpBarManager;
			NGUITools.SetActive(npcBossHpBar.gameObject, false);
		}
	}

	void OnDestroy()
	{
		// Clears the static reference so static calls do nothing after destruction.
		instance = null;
	}
	
	public static void SetValue(NpcGrade grade, float currentHp, float maxHp)
	{
		// Unlike the show and hide calls, SetValue does not check the scene.
		if (instance == null)
			return;
		
		instance.DoSetValue(grade, currentHp, maxHp); 
	}
	
	public static void ShowNpcBossHpBar(NpcGrade grade, float currentHp, float maxHp)
	{
		if (SceneManager.getSceneName() == SceneNames.makeStage)
			return;
		
		if (instance == null)
			return;
		
		NGUITools.SetActive(instance.npcBossHpBar.gameObject, true);
		instance.DoSetValue(grade, currentHp, maxHp);
	}
	
	public static void HideNpcBossHpBar()
	{
		if (SceneManager.getSceneName() == SceneNames.makeStage)
			return;
		
		if (instance == null || instance.npcBossHpBar == null || instance.npcBossHpBar.gameObject == null)
			return;
		
		NGUITools.SetActive(instance.npcBossHpBar.gameObject, false);
	}
	
	public void DoSetValue(NpcGrade grade, float currentHp, float maxHp)
	{
		if (npcBossHpBar != null)
		{
			// Only the MiddleBoss and StageBoss grades update the bar; any other grade is ignored.
			if (grade == NpcGrade.MiddleBoss)
			{
				npcBossHpBar.DoSetValue(currentHp, maxHp);
			}
			else if (grade == NpcGrade.StageBoss)
			{
				npcBossHpBar.DoSetValue(currentHp, maxHp);
			}
		}
	}
}
