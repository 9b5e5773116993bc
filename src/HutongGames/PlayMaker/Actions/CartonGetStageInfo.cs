/*
 * On entry, writes the current stage's level and difficulty into FSM int variables, then finishes
 * at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CARTON")]
	[Tooltip("Npc Get Stage Info")]
	public class CartonGetStageInfo : FsmStateAction 
	{	
		[RequiredField]
		public FsmOwnerDefault gameObject;
		
		public FsmInt	level;
		public FsmInt	diffcult;
		
		public override void Reset()
		{
			gameObject	= null;
			level		= null;
			diffcult	= null;
		}
		
		public override void OnEnter()
		{		
			DoGetInfo();
			
			Finish();
		}
		
		void DoGetInfo()
		{
			StageLevelInfo _levelInfo = SceneManager.getStageLevelInfo();
			
			if( _levelInfo == null )
			{
				// Only the stage-making scene falls back to the test module's level info when no
				// stage info is loaded.
				if( SceneManager.getSceneName() == SceneNames.makeStage )
				{ _levelInfo = TestModule.In.test_LevelInfo; }
			}
			
			// If no info is found, level is 0 and difficulty is easy. Difficulty is stored as the
			// enum's int value.
			level.Value		= _levelInfo == null ? 0 : _levelInfo._level;
			diffcult.Value	= (int)(_levelInfo == null ? StageDifficulty.easy : _levelInfo._difficulty);

		}
	}
}
