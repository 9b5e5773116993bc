/*
 * Tracks the active scene and the selected stage in static state. On some scene changes it clears
 * caches and reloads data containers before asking Unity to load the level. The stage info is
 * stored by LoadStageInfo or checkStageInfo and read by the background and other code.
 */
using UnityEngine;

public static class SceneManager
{
    private static SceneNames startSceneName;
	private static StageLevelInfo _stageLevelInfo;

	static SceneManager() {
		// Records the scene active when this class is first used.
		startSceneName = getSceneName ();
	}

	public static SceneNames getStartScene() {
		return startSceneName;
	}

    public static void LoadScene( SceneNames loadSceneName )
	{
           SceneNames currentSceneName = getSceneName(); 

           // Leaving InGame or Lobby clears the managed asset cache.
           if( currentSceneName == SceneNames.InGame || currentSceneName == SceneNames.Lobby )
           {
               //씬 이동시에는 캐싱을 날린다.       
               ManagedAssetManager.CachingClear();
           }
           // Data is applied before the level load is requested.
           LoadSceneApplyData(loadSceneName);
           UnityEngine.Application.LoadLevel(loadSceneName.ToString());
	}

	/// <summary>
	/// 레벨 값들 조절.
	/// </summary>
    private static void LoadSceneApplyData(SceneNames loadSceneName)
	{
		if( loadSceneName == SceneNames.Title )
		{
			CartonUnityHelper.StopBgm( false );
		    ExpContainer.Instance.ResetCheckEnvironment();
        }

        //-XML 데이터를 로드한다.
        //-여기에 넣는 이유는 xml 로드 한 후에 메니저를 부르듯이 해야하기 때문에
        //- 다른 입력된 값에 따른 데이터 계산도 존재할 수 있음.
        if (loadSceneName == SceneNames.Lobby)
        {
            //-기존 객체를 해제한다.
            ObjectPool.Clear();

            //-로딩한다.
            QuestContainer.Instance.Check();
            // Entering the Lobby clears the object pool and then runs Check on each lobby data
            // container and XML table.
            ItemContainer.Instance.Check();
            EquipStoreContainer.Instance.Check();
            ExpContainer.Instance.Check();
            ShopContainer.Instance.Check();

            WeaponLevelupContainer.Instance.Check();
            WeaponBaseInfoContainer.Instance.Check();
            WeaponLevelDamageContainer.Instance.Check();

            CharacterLevelUpPriceXml.Check();
            CharacterLevelUpXml.Check();

            CharacterXml.Check();
            ItemBoxXml.Check();

            StageRewardXml.Check();
            RandomBoxItemXml.Check();
			ArtifactContainer.Instance.Check();
        }
    }

	public static void LoadAntecedence()
	{
		SpecialStageAssetBundleContainer.Instance.Check ();
		R_NpcStatusContainer.Instance.Check();
		StageContainer.Instance.Check();
		StagePieceContainer.Instance.Check();
		R_GeneralSpawnContainer.Instance.Check();
		FsmTemplateContainer.Instance.Check();
		HotweenPathContainer.Instance.Check();
	}

	public static void LoadStageInfo( StageLevelInfo _info )
	{
		_stageLevelInfo = _info;
	}

	public static StageLevelInfo getStageLevelInfo()
	{
		return _stageLevelInfo;
	}

	// 일반 or 특수
	public static StageType getStageType()
	{
		// Requires stage info to be stored first; it is dereferenced without a null check.
		return _stageLevelInfo._type;
	}

	public static StageDifficulty getDifficulty()
	{
		return _stageLevelInfo._difficulty;
	}

	public static void checkStageInfo( StageLevelInfo _info )
	{
		// Keeps an already stored stage and ignores the new one.
		if( _stageLevelInfo == null )
		{
			_stageLevelInfo = _info;
		}
	}

	public static GameMode getMode()
	{
		// Returns pve unconditionally.
		return GameMode.pve;
	}

	public static SceneNames getSceneName()
	{
		// Enum.Parse throws if the loaded level's name is not a SceneNames member.
		return (SceneNames)System.Enum.Parse( typeof( SceneNames ) , Application.loadedLevelName );
	}
}
