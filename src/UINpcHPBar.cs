/*
 * Sets a slider to currentHp / maxHp, clamped to the range 0 to 1.
 */
using UnityEngine;

public class UINpcHPBar : MonoBehaviour
{
	public UISlider npcHpBar;
	
	public void DoSetValue(float currentHp, float maxHp)
	{
		if (npcHpBar == null)
			return;
		
		npcHpBar.value = Mathf.Clamp01(currentHp / maxHp);
	}
}
