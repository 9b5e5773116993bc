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

    static Dictionary<string, ManagedAssetInfo> staticgAssetDic;
    static Dictionary<string, ManagedAssetInfo> cachingAssetDic;

    static ManagedAssetManager()
    {
        staticgAssetDic = new Dictionary<string, ManagedAssetInfo>();
        cachingAssetDic = new Dictionary<string, ManagedAssetInfo>();
    }

    static public void editorLoad()
    {
        if (editorLoadComplete)
        {
            return;
        }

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

    [TypeInferenceRule(TypeInferenceRules.TypeReferencedBySecondArgument)]
    static public UnityEngine.Object getAsset(string assetName, Type systemTypeInstance)
    {
        editorLoad();

        GameObject go = getAsset(assetName) as GameObject;
        if ( go == null )
        {
            return null;
        }
        Component component = go.GetComponent(systemTypeInstance);

        return component;
    }

    static public UnityEngine.Object getAsset(string assetName)
    {
        editorLoad();

        ManagedAssetInfo ainfo;
        if (staticgAssetDic.TryGetValue(assetName, out ainfo))
        {
            return ainfo.managedAsset;
        }
        if (cachingAssetDic.TryGetValue(assetName, out ainfo))
        {
            return ainfo.managedAsset;
        }

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0} not find managedAssetMgr", assetName);
        }

        return null;
    }

    
    static public void AddStaticAssetInfo(ManagedAssetInfo obj)
    {
        if (staticgAssetDic.ContainsKey(obj.assetName))
        {
            return;
        }
        staticgAssetDic.Add(obj.assetName, obj);
    }
    static public void AddCachingAssetInfo(ManagedAssetInfo obj)
    {
        if (cachingAssetDic.ContainsKey(obj.assetName))
        {
            return;
        }
        cachingAssetDic.Add(obj.assetName, obj);
    }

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
                cachingAssetDic[key].managedAsset = null;
            }
            cachingAssetDic.Clear();
        }
        cachingAssetDic.Clear();

    }

    static public void CachingClear(string assetName)
    {
        ManagedAssetInfo ainfo;
        if (cachingAssetDic.TryGetValue(assetName, out ainfo))
        {
            ainfo.managedAsset = null;
            ainfo = null;
            cachingAssetDic.Remove(assetName);
        }

    }

    static public void logPrefabs()
    {
    }
}
