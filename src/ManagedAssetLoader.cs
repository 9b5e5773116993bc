/*
 * Prepares an in-game stage. It builds a list of bundle names for the selected stage and
 * character, loads those bundles from Unity's cache, copies all their assets into the caching
 * table and unloads the bundles, then loads the in-game scene asynchronously while a progress
 * slider shows the progress. Start resolves the character id (free play uses its own id and loads
 * as a normal stage), fills the list, and runs Load_Stage before InGameSceneLoad. In the Windows
 * editor, monster and weapon bundles are not queued; their prefabs are searched for in project
 * folders instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ManagedAssetLoader : MonoBehaviour
{
    private List<string> cachingBundleNameList;

    //  loading progress bar
    public UISlider slider;

    // check device
    private bool useAssetBundleMonster = false;
    private bool useAssetBundleWeapon = false;

    IEnumerator Start()
    {
        setDeviceOption();

        int id = 1;
        StageLevelInfo stageLevel = SceneManager.getStageLevelInfo().Copy();

        StageType type = stageLevel._type;
        switch (type)
        {
            case StageType.freePlay:
                id = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.freePlayCharId);
                // Free play loads the normal-stage bundles for the same level index.
                stageLevel._type = StageType.normal;
                break;
            default:
                id = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.characterId);
                break;
        }

        setStageAssetLoad(stageLevel._type, stageLevel._level);
        setCharacterAssetLoad(id);

        yield return StartCoroutine("Load_Stage");   // load assetbundles of this stage

        yield return StartCoroutine("InGameSceneLoad");   // load in-game scene
    }

    private void setDeviceOption()
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            useAssetBundleMonster = true;
            useAssetBundleWeapon = true;
        }
    }

    #region asset setup
    /// <summary>
    /// Bundles every stage needs, added before the stage- and character-specific ones.
    /// </summary>
    private void setStageAssetShared()
    {
        cachingBundleNameList.Add("Bullet");
        cachingBundleNameList.Add("BulletSupport");

        monsterCachingBundleName("MonsterSharedAir");

        weaponCachingBundleName("Weapon");
        weaponCachingBundleName("WeaponUpdate");

        cachingBundleNameList.Add("InGameEtc");
    }

    /// <summary>
    /// Resets the list and queues the shared bundles. It then adds special-stage bundles from the
    /// container, or normal-stage bundles by index: indices 0 to 4 map to Stage1 to Stage5 plus
    /// their monster bundles, and 0, 1 and 4 also use MonsterSharedLand. Any other index or type
    /// adds only the shared set.
    /// </summary>
    public void setStageAssetLoad(StageType type, int stageIndex)
    {
        if (cachingBundleNameList == null)
        {
            cachingBundleNameList = new List<string>();
        }
        cachingBundleNameList.Clear();

        setStageAssetShared();

        if (type == StageType.special)
        {
            List<string> specialAssetBundleList = SpecialStageAssetBundleContainer.Instance.getData(type, stageIndex);

            if (specialAssetBundleList != null)
            {
                foreach (string name in specialAssetBundleList)
                {
                    cachingBundleNameList.Add(name);
                }
            }
        }
        else if (type == StageType.normal)
        {
            switch (stageIndex)
            {
                case 0:
                    cachingBundleNameList.Add("Stage1");
                    monsterCachingBundleName("MonsterStage1");
                    monsterCachingBundleName("MonsterSharedLand");
                    break;
                case 1:
                    cachingBundleNameList.Add("Stage2");
                    monsterCachingBundleName("MonsterStage2");
                    monsterCachingBundleName("MonsterSharedLand");
                    break;
                case 2:
                    cachingBundleNameList.Add("Stage3");
                    monsterCachingBundleName("MonsterStage3");
                    break;
                case 3:
                    cachingBundleNameList.Add("Stage4");
                    monsterCachingBundleName("MonsterStage4");
                    break;
                case 4:
                    cachingBundleNameList.Add("Stage5");
                    monsterCachingBundleName("MonsterStage5");
                    monsterCachingBundleName("MonsterSharedLand");
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Must run after setStageAssetLoad, which creates the list. An id outside the six listed
    /// characters adds no character bundle.
    /// </summary>
    public void setCharacterAssetLoad(int id)
    {
        switch ((kindOfCharacter)id)
        {
            case kindOfCharacter.Alonso:
                cachingBundleNameList.Add("Character1");
                break;
            case kindOfCharacter.Princess:
                cachingBundleNameList.Add("Character2");
                break;
            case kindOfCharacter.Marionette:
                cachingBundleNameList.Add("Character3");
                break;
            case kindOfCharacter.Ninja:
                cachingBundleNameList.Add("Character4");
                break;
            case kindOfCharacter.Robot:
                cachingBundleNameList.Add("Character5");
                break;
            case kindOfCharacter.Nurse:
                cachingBundleNameList.Add("Character6");
                break;
        }
    }
    #endregion

    /// <summary>
    /// Works in two passes: every bundle is loaded from the cache first, then all assets are copied
    /// out. Names with no table entry are skipped, and assetAllLoad ignores them too. Unloading
    /// with false afterwards frees the bundles while the copied assets stay in the caching table.
    /// The list is set to null, so setStageAssetLoad must run again before another call.
    /// </summary>
    public IEnumerator Load_Stage()
    {
        GC.Collect();

        foreach (string bundleName in cachingBundleNameList)
        {
            AssetBundleRef bundleRef = AssetBundleManager.getAssetBundleRef(bundleName);
            if (bundleRef != null)
            {
                yield return StartCoroutine(AssetBundleManager.CacheAssetBundle(bundleRef));
            }
        }

        foreach (string bundleName in cachingBundleNameList)
        {
            ManagedAssetManager.assetAllLoad(bundleName);
        }
        AssetBundleManager.ClearUsedAssetBundleDic();
        cachingBundleNameList.Clear();
        cachingBundleNameList = null;
    }

    private IEnumerator InGameSceneLoad()
    {
        // With activation off, progress stops at 0.9 and isDone never becomes true, so the loop
        // breaks at 0.9 instead. Activation is then turned on to let the scene switch.
        AsyncOperation async = Application.LoadLevelAsync(SceneNames.InGame.ToString());
        Application.backgroundLoadingPriority = ThreadPriority.High;
        async.allowSceneActivation = false;

        if (slider != null)
        {
            slider.value = 0.0f;
        }

        while (!async.isDone)
        {
            if (slider != null)
            {
                slider.value = async.progress;
            }
            
            if (async.progress >= 0.9f)
            {
                break;
            }
			yield return null;
		}

        if (slider != null)
        {
            slider.value = 1.0f;
        }
        async.allowSceneActivation = true;
    }

    /// <summary>
    /// Queues the bundle on devices. In the Windows editor it asks ManagedAssetManagerEditorMode to
    /// search the project folder under that name instead.
    /// </summary>
    private void monsterCachingBundleName(string bundleName)
    {
        if (useAssetBundleMonster)
        {
            cachingBundleNameList.Add(bundleName);
        }
        else
        {
            ManagedAssetManagerEditorMode.searchPrefab(@"/AssetDatas/", bundleName);
        }
    }

    private void weaponCachingBundleName(string bundleName)
    {
        if (useAssetBundleWeapon)
        {
            cachingBundleNameList.Add(bundleName);
        }
        else
        {
            ManagedAssetManagerEditorMode.searchPrefab(@"/AssetDatas/", bundleName);
        }
    }
}
