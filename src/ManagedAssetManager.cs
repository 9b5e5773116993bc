/*
 * Holds loaded assets by name in two tables. The static table is filled at boot from bundles'
 * cacheState entries and kept for the session. The caching table is filled per bundle by
 * assetAllLoad and emptied by CachingClear. getAsset looks in the static table first, then the
 * caching table. In the Windows editor, it first triggers a one-time editor load when the start
 * scene is InGame or makeStage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngineInternal;

public class ManagedAssetInfo
{
    public string assetName;
    public UnityEngine.Object managedAsset;
    public objectType assetType;
    public string bundleName;
}

static public class ManagedAssetManager
{
    static bool editorLoadComplete = false;

    static Dictionary<string, ManagedAssetInfo> staticAssetDic;
    static Dictionary<string, ManagedAssetInfo> cachingAssetDic;

    static ManagedAssetManager()
    {
        staticAssetDic = new Dictionary<string, ManagedAssetInfo>();
        cachingAssetDic = new Dictionary<string, ManagedAssetInfo>();
    }

    static public void editorLoad()
    {
        if (editorLoadComplete)
        {
            return;
        }

        // Returns without marking completion, so a later call can still load once the conditions
        // hold.
        if (SceneManager.getStartScene() != SceneNames.InGame && SceneManager.getStartScene() != SceneNames.makeStage)
        {
            return;
        }

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            ManagedAssetManagerEditorMode.Load();
            editorLoadComplete = true;
        }
    }

    /// <summary>
    /// Returns the named component from a GameObject asset; null when the asset is missing, is not
    /// a GameObject, or lacks the component.
    /// </summary>
    [TypeInferenceRule(TypeInferenceRules.TypeReferencedBySecondArgument)]
    static public UnityEngine.Object getAsset(string assetName, Type systemTypeInstance)
    {
        editorLoad();

        GameObject go = getAsset(assetName) as GameObject;
        if ( go == null )
        {
            return null;
        }
        return go.GetComponent(systemTypeInstance);
    }

    static public UnityEngine.Object getAsset(string assetName)
    {
        editorLoad();

        ManagedAssetInfo info;
        // Static entries win over caching entries of the same name.
        if (staticAssetDic.TryGetValue(assetName, out info))
        {
            return info.managedAsset;
        }
        if (cachingAssetDic.TryGetValue(assetName, out info))
        {
            return info.managedAsset;
        }

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0} not find managedAssetMgr", assetName);
        }

        return null;
    }

    
    static public void AddStaticAssetInfo(ManagedAssetInfo info)
    {
        // The first registration of a name wins; later ones are ignored rather than replacing it.
        if (staticAssetDic.ContainsKey(info.assetName))
        {
            return;
        }
        staticAssetDic.Add(info.assetName, info);
    }
    static public void AddCachingAssetInfo(ManagedAssetInfo info)
    {
        if (cachingAssetDic.ContainsKey(info.assetName))
        {
            return;
        }
        cachingAssetDic.Add(info.assetName, info);
    }

    /// <summary>
    /// Does nothing unless CacheAssetBundle has loaded this bundle, and needs an asset list
    /// recorded for it by AddAssetInBundle. Assets that fail to load are still registered, with a
    /// null asset. A name already present keeps its first entry.
    /// </summary>
    static public void assetAllLoad(string bundleName)
    {
        AssetBundle bundle = AssetBundleManager.getCachedAssetBundle(bundleName);
        if (bundle == null)
        {
            return;
        }

        List<AssetInfo> list = AssetBundleManager.GetAssetNamesInBundle(bundleName);
        foreach (AssetInfo assetInfo in list)
        {
            UnityEngine.Object prefab = bundle.Load(assetInfo.name, assetInfo.getType());
            AddCachingAssetInfo(new ManagedAssetInfo
                {
                    assetName = assetInfo.name, 
                    assetType = assetInfo.type,
                    bundleName = bundleName,
                    managedAsset = prefab
                });
        }
    }

    static public void CachingClear()
    {
        if (cachingAssetDic != null && cachingAssetDic.Count != 0)
        {
            foreach (string key in cachingAssetDic.Keys)
            {
                // Nulls each stored reference before the entries are dropped.
                cachingAssetDic[key].managedAsset = null;
            }
            cachingAssetDic.Clear();
        }
        cachingAssetDic.Clear();

    }

    /// <summary>
    /// Removes a single entry keyed by asset name; unknown names are ignored.
    /// </summary>
    static public void CachingClear(string assetName)
    {
        ManagedAssetInfo info;
        if (cachingAssetDic.TryGetValue(assetName, out info))
        {
            info.managedAsset = null;
            info = null;
            cachingAssetDic.Remove(assetName);
        }

    }

    static public void logPrefabs()
    {
    }
}
