/*
 * Keeps static, process-wide registries for asset bundles: the bundle table (name to
 * AssetBundleRef), each bundle's asset list with the reverse asset-to-bundle map, and the bundles
 * currently loaded from cache. The downloader fills the table and the asset lists first. Later,
 * CacheAssetBundle loads an already cached bundle into the used set, callers pull assets from it,
 * and ClearUsedAssetBundleDic unloads them. ClearAssetBundleData resets all four maps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

static public class AssetBundleManager
{
	static Dictionary<string, AssetBundleRef> assetbundleDic;
	static Dictionary<string, List<AssetInfo>> assetInBundleDic;
	static Dictionary<string, string> bundleInAssetDic;
	static Dictionary<string, AssetBundle> usedAssetBundleDic;

	static AssetBundleManager()
	{
		assetbundleDic = new Dictionary<string, AssetBundleRef>();
		assetInBundleDic = new Dictionary<string, List<AssetInfo>>();
		bundleInAssetDic = new Dictionary<string, string>();
		usedAssetBundleDic = new Dictionary<string, AssetBundle>();
	}

	static public void ClearAssetBundleData()
	{
		assetbundleDic.Clear();
		assetInBundleDic.Clear();
		bundleInAssetDic.Clear();
		ClearUsedAssetBundleDic();
	}

	/// <summary>
	/// True only when a bundle of the same name is registered with the same url and version; a
	/// change in either counts as new, so the table entry gets replaced.
	/// </summary>
	static public bool IsCachingAssetBundle(AssetBundleRef bundleRef)
	{
		AssetBundleRef cachedBundleRef;
		if (assetbundleDic.TryGetValue(bundleRef.bundleName, out cachedBundleRef))
		{
			if (cachedBundleRef.url == bundleRef.url && cachedBundleRef.version == bundleRef.version)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Replaces any existing entry under the same name, so the newest ref wins.
	/// </summary>
	static public void AddAssetBundle(AssetBundleRef bundleRef)
	{
		AssetBundleRef cachedBundleRef;
		if (assetbundleDic.TryGetValue(bundleRef.bundleName, out cachedBundleRef))
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("AssetBundle re-add {0} : {1}.{2} -> {3}.{4}",
				bundleRef.bundleName, cachedBundleRef.url, cachedBundleRef.version, bundleRef.url, bundleRef.version);
			assetbundleDic.Remove(bundleRef.bundleName);
		}
		assetbundleDic.Add(bundleRef.bundleName, bundleRef);
	}

	static public Dictionary<string, AssetBundleRef> getAssetBundleDic()
	{
		return assetbundleDic;
	}

	static public AssetBundleRef getAssetBundleRef(string bundleName)
	{
		AssetBundleRef bundleRef = null;
		if (assetbundleDic.TryGetValue(bundleName, out bundleRef))
		{
			return bundleRef;
		}
		return null;
	}

	/// <summary>
	/// Dictionary.Add throws when a bundle name is registered twice, or when an asset name is
	/// already mapped to a bundle, so each list must be added once per ClearAssetBundleData. A null
	/// list is stored as is.
	/// </summary>
	static public void AddAssetInBundle(string bundleName, List<AssetInfo> assetList)
	{
		assetInBundleDic.Add(bundleName, assetList);
		if (assetList != null && assetList.Count != 0)
		{
			foreach (AssetInfo assetInfo in assetList)
			{
				bundleInAssetDic.Add(assetInfo.name, bundleName);
			}
		}
	}

	static public List<AssetInfo> GetAssetNamesInBundle(string bundleName)
	{
		List<AssetInfo> assetList = null;
		if (assetInBundleDic.TryGetValue(bundleName, out assetList))
		{
			return assetList;
		}
		return null;
	}

	static public AssetBundle getCachedAssetBundle(string bundleName)
	{
		AssetBundle bundle = null;
		if (usedAssetBundleDic.TryGetValue(bundleName, out bundle))
		{
			return bundle;
		}
		return null;
	}

	static public void ClearUsedAssetBundleDic()
	{
		if (usedAssetBundleDic == null || usedAssetBundleDic.Count == 0)
		{
			return;
		}

		// Unload(false) frees each bundle but keeps objects already loaded from it alive, so
		// assets copied into ManagedAssetManager stay usable.
		foreach (string key in usedAssetBundleDic.Keys)
		{
			usedAssetBundleDic[key].Unload(false);
		}
		usedAssetBundleDic.Clear();
	}

	static public IEnumerator CacheAssetBundle(AssetBundleRef bundleRef)
	{
		string bundleName = bundleRef.bundleName;
		string url = AssetBundleManager.getPath(bundleRef.url);
		int version = bundleRef.version;

		// Only bundles downloaded earlier may be loaded here; a cache miss throws instead of
		// starting a download.
		if (false == Caching.IsVersionCached(url, version))
		{
			throw new Exception("Cache Miss : url(" + url + ") version (" + version + ")");
		}

		using (WWW www = WWW.LoadFromCacheOrDownload(url, version))
		{
			yield return www;

			if (www.error != null)
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("{0} ({1},{2}) {3}", bundleName, url, version, www.error);
				throw new Exception(sb.ToString());
			}
			usedAssetBundleDic.Add(bundleName, www.assetBundle);
		}
	}

	static public string getPath(string bundleName)
	{
		switch (Application.platform)
		{
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.OSXEditor:
			return "file://" + Application.dataPath + bundleName;
		case RuntimePlatform.Android:
			return "jar:file://" + Application.dataPath + "!/assets/" + bundleName;
		case RuntimePlatform.IPhonePlayer:
			return "file://" + Application.dataPath + "/Raw/" + bundleName;
		default:
			return string.Empty;
		}
	}
}
