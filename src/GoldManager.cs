/*
 * Tracks gold earned during a run. It loads the saved value from PlayerStatusManager on enable,
 * adds gold from kills, coins and wave bonuses, and writes the total back when KeepPlayData is
 * called. Every change goes through playData_gold, which refreshes the InGameScene gold display.
 * Kill gold is scaled by a timed buff rate and a difficulty multiplier. Special stages and a dead
 * player block some gold sources.
 */
using UnityEngine;
using System.Collections;

public class GoldManager : MonoBehaviour {
	
	static GoldManager instance;
	int _playData_gold;
	/// <summary>
	/// The setter pushes each new value to the in-game UI whenever a scene was found.
	/// </summary>
	int playData_gold {
		get { return _playData_gold;}
		set { 
			_playData_gold = value;
			if(_inGameScene != null){
				_inGameScene.UpdateUIGameGold(_playData_gold);
			}
		}
	}

	readonly int monsterKillGold = 1;	//monster default cost
	/// <summary>
	/// Set by attachGoldBonusBuff and returned to 1 by detachGoldBonusBuff after the buff time.
	/// </summary>
	int buffGoldBonusRate = 1;
	int _stageMultiplier = 1;
	pveCharacterHp _pveCharHp;
	InGameScene _inGameScene;
	bool _isSpeicialStage = false;

	/// <summary>
	/// The scene is looked up before loadPlayData, so the loaded gold is shown right away.
	/// </summary>
	void OnEnable(){
		if(instance == null){
			instance = FindObjectOfType<GoldManager> ();
		}
		if(_inGameScene == null){
			_inGameScene = FindObjectOfType<InGameScene>();
		}
		loadPlayData ();
		_pveCharHp = FindObjectOfType<pveCharacterHp> ();//could be null when tuitorial

		StageLevelInfo _stageLevelInfo = SceneManager.getStageLevelInfo ();
		if(_stageLevelInfo != null){

			// A difficulty index past the end of the array keeps the multiplier at 1.
			if(Constants.MULTIPLIER_STAGE_NORMAL.Length > (int)_stageLevelInfo._difficulty)
				_stageMultiplier = Constants.MULTIPLIER_STAGE_NORMAL[(int)_stageLevelInfo._difficulty];
			if(_stageLevelInfo._type == StageType.special){
				_isSpeicialStage = true;
			}
		}
	}
	void loadPlayData(){
		playData_gold = PlayerStatusManager.Instance.getValue<int> (PlayerStatusManager.PlayerStatus.gameGold);
	}
	public static void KeepPlayData(){
		if(PlayerStatusManager.Instance == null || instance == null){
			return;
		}
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameGold, instance.playData_gold);
	}

	/// <summary>
	/// Ignored when there is no instance, on special stages, or once the player is dead.
	/// </summary>
	public static void AddMonsterKill(NpcGrade grade){
		if(instance == null){
			return;
		}
		if(instance._isSpeicialStage){
			return;
		}
		if(instance.isDead ()){
			return;
		}
		instance.AddMonsterKillProc ();
		instance.AddMontserGradeProc (grade);
	}

	void AddMonsterKillProc(){
		// Example: a buff rate of 2 and a multiplier of 3 give 1 * (2 * 3) = 6 gold per kill.
		playData_gold += monsterKillGold * (buffGoldBonusRate * _stageMultiplier);
	}
	//by gold coin
	public static void GetGoldCoin(int goldCoin){
		// Unlike kill gold, coins still count on special stages, but not once the player is dead.
		if(instance == null){
			return;
		}
		if(instance.isDead ()){
			return;
		}
		instance.GetGoldCoinProc (goldCoin);
	}
	//by wave clear tiem
	public static void AddMonsterKillBonus(int bonusGold){
		// Skipped on special stages, but unlike kills and coins it does not check whether the
		// player is dead.
		if(instance == null){
			return;
		}
		if(instance._isSpeicialStage){
			return;
		}
		instance.AddMonsterKillBonusProc (bonusGold);
	}	
	void AddMonsterKillBonusProc(int bonusGold){
		playData_gold += bonusGold;
	}
	
	void GetGoldCoinProc(int goldCoin){
		playData_gold += goldCoin;
	}

	void AddMontserGradeProc(NpcGrade grade){
	}

	public static void ApplyGoldBonusItem(int buffValue, float buffLiveTime){
		instance.attachGoldBonusBuff (buffValue, buffLiveTime);
	}
	
	/// <summary>
	/// A nonzero value stops the pending reset, so the new buff runs for its full time; a zero
	/// value leaves any earlier reset timer running.
	/// </summary>
	void attachGoldBonusBuff(int buffValue, float buffLiveTime){
		if(buffValue != 0){
			StopCoroutine ("detachGoldBonusBuff");
		}
		buffGoldBonusRate = buffValue;
		StartCoroutine ("detachGoldBonusBuff", buffLiveTime);
	}
	/// <summary>
	/// Returns false when no pveCharacterHp exists, so gold still accrues in that case.
	/// </summary>
	bool isDead()
	{
		if(_pveCharHp != null 
		   && _pveCharHp.IsDead()){
			return true;
		}
		return false;
	}
	IEnumerator detachGoldBonusBuff(float liveTime){
		yield return new WaitForSeconds (liveTime);
		buffGoldBonusRate = 1;
	}

}
