/*
 * Runs the boot download sequence and then opens the start scene. Start caps Unity's cache size,
 * clears the bundle registry and runs five coroutines in order: read the app version, fetch the
 * bundle table, load every listed bundle and record its asset list, retry failures once and then
 * wait on the retry button for each further round, and load the Xmls bundle's data once. Each
 * bundle goes through LoadAsset, which reads its ManagedNames manifest and registers assets
 * flagged for static caching. When a DownloaderUI is set, the two progress properties keep it
 * updated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class Downloader : MonoBehaviour
{
    public UIButton retryButton;
    bool retryClick;
    int _downloadCompleteCount = 0;
    float _currentDownloadPercent = 0f;
    public DownloaderUI downloaderUI;
    int totalDownload = 0;

    List<AssetBundleRef> failedBundles = new List<AssetBundleRef>();

    /// <summary>
    /// When true, bundle urls from the remote table are used as given. When false, urls are turned
    /// into local platform paths by AssetBundleManager.getPath, and the cache is wiped at start.
    /// </summary>
    private bool GameOpen = true;

    /// <summary>
    /// Cache cap in megabytes; Start multiplies it by 1024*1024, so 300 gives 314,572,800 bytes.
    /// </summary>
    private int maxCaching = 300;

    /// <summary>
    /// Setting this pushes the new count and totalDownload to the UI, so totalDownload must be set
    /// before the count is reset.
    /// </summary>
    int downloadCompleteCount
    {
        get { return _downloadCompleteCount; }
        set 
        {
            _downloadCompleteCount = value;
            if (downloaderUI != null)
            {
                downloaderUI.downloadCompleteUpdate(_downloadCompleteCount, totalDownload);
            }
        }
    }

    float currentDownloadPercent
    {
        get { return _currentDownloadPercent; }
        set 
        {
            _currentDownloadPercent = value; 
            if (downloaderUI != null)
            {
                downloaderUI.progress_Update(_currentDownloadPercent);
            }	    
        }
    }

    void Awake()
    {
        retryButton.onClick.Add(new EventDelegate(this, "retryProc"));
        retryClick = false;

        CartonUnityHelper.LanguageSetting(true);
    }

    void OnRetryButton()
    {
        retryButton.gameObject.SetActive(true);
    }
    /// <summary>
    /// Sets the flag that loadFailAssetBundle polls each frame; the button stays hidden until the
    /// next failed round.
    /// </summary>
    void retryProc()
    {
        retryClick = true;
        retryButton.gameObject.SetActive(false);
    }

    IEnumerator Start()
    {
        Caching.maximumAvailableDiskSpace = maxCaching * 1024 * 1024;
        
        AssetBundleManager.ClearAssetBundleData();

        if (!GameOpen)
        {
            Caching.CleanCache();
        }

        if (downloaderUI != null)
        {
            downloaderUI.setStatusLabel("Download...");
        }
        // Each step waits for the previous one. loadAllAssetBundle reads the table that
        // loadBundleTable fills, and loadFailAssetBundle reads the failures that
        // loadAllAssetBundle records.
        yield return StartCoroutine("loadAppVersion");
        yield return StartCoroutine("loadBundleTable");
        yield return StartCoroutine("loadAllAssetBundle");
        yield return StartCoroutine("loadFailAssetBundle");
        yield return StartCoroutine("loadOnceData");

        SceneManager.LoadScene(SceneNames.Start);
    }

    IEnumerator LoadAsset(AssetBundleRef bundleRef)
    {
        string path = bundleRef.url;
        if (!GameOpen)
        {
            path = AssetBundleManager.getPath(bundleRef.url);
        }
        int version = bundleRef.version;

        while (!Caching.ready)
        {
            yield return null;
        }

        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("Load Version({0}) : {1}", version, path);

        //downloadComplete 체크용
        bool isDownload = false;

        // Checked before loading so that only real downloads, not cache hits, advance
        // downloadCompleteCount.
        if (!Caching.IsVersionCached(path, version))
        {
            //full load
            isDownload = true;
        }

        List<AssetInfo> assetList = new List<AssetInfo>();

        using (WWW asset = WWW.LoadFromCacheOrDownload(path, version))
        {
            currentDownloadPercent = 0;
            // Progress is reported each frame. On error the bundle is queued for retry and nothing
            // is registered for it.
            while (!asset.isDone)
            {
                currentDownloadPercent = asset.progress;
                if (asset.error != null)
                {
                    failedBundles.Add(bundleRef);
                    yield break;
                }

                yield return null;
            }
            if (asset.error != null)
            {
                failedBundles.Add(bundleRef);
                yield break;
            }

            AssetBundle bundle = asset.assetBundle;


            // Each bundle carries a ManagedNames text asset holding an XML array of AssetInfo
            // entries. If a bundle lacks it, managedNames is null and the ToString call throws.
            TextAsset managedNames = bundle.Load(AssetBundleDefine.ManagedNames, typeof(TextAsset)) as TextAsset;

            XmlTextReader reader = new XmlTextReader(new StringReader(managedNames.ToString()));

            using (reader)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(AssetInfo[]));
                AssetInfo[] entries = serializer.Deserialize(reader) as AssetInfo[];

                foreach (AssetInfo entry in entries)
                {
                    // Entries with an empty name are dropped. Entries with cacheState are loaded
                    // now and kept for the session in the static table; the rest are only listed,
                    // for later loading by assetAllLoad.
                    if (entry.name.Length > 0)
                    {
                        if (entry.cacheState)
                        {
                            UnityEngine.Object prefab = bundle.Load(entry.name, typeof(UnityEngine.Object));
                            if (prefab != null)
                            {
                                ManagedAssetManager.AddStaticAssetInfo(new ManagedAssetInfo { 
                                    assetName = entry.name, 
                                    assetType = entry.type,
                                    bundleName = bundleRef.bundleName,
                                    managedAsset = prefab });
                            }
                        }

                        assetList.Add(entry);
                    }
                }

                reader.Close();
            }

            sb.Length = 0;
            sb.AppendFormat("Success Version({0}) : {1}", version, path);

            // Unload(false) frees the bundle but keeps the objects just put into the static table
            // alive; the bundle is read again from the cache later through CacheAssetBundle.
            asset.assetBundle.Unload(false);

            if (!Caching.MarkAsUsed(path, version))
            {
            }
        }

        if (isDownload)
        {
            downloadCompleteCount++;
        }

        // Registers the list even when it is empty; a second registration under the same bundle
        // name would throw inside AddAssetInBundle.
        AssetBundleManager.AddAssetInBundle(bundleRef.bundleName, assetList);
    }


    /// <summary>
    /// Picks the name of the table bundle and of the text asset inside it: the web Android table
    /// when GameOpen, otherwise one per platform, and an empty string on any other platform.
    /// </summary>
    private string getBundleTableAssetName()
    {
        if (GameOpen)
        {
            return BundleSubTarget.webAndroidBundle.ToString();
        }

        switch (Application.platform)
        {
        case RuntimePlatform.WindowsEditor:
        case RuntimePlatform.OSXEditor:
            return BundleSubTarget.pcBundle.ToString();
        case RuntimePlatform.Android:
            return BundleSubTarget.localAndroidBundle.ToString();
        case RuntimePlatform.IPhonePlayer:
            return BundleSubTarget.localIosBundle.ToString();
        default:
            return string.Empty;
        }
    }
    
    /// <summary>
    /// Reads the first line of a remote text file as an integer app version and stores it on the
    /// player info. A download error or a non-numeric line throws.
    /// </summary>
    private IEnumerator loadAppVersion()
    {
        StringBuilder bundleUrlSb = new StringBuilder();
        // The folder name joins major, minor and code with hyphens; for example, versions 1, 2 and
        // 7 give gamedata-1-2-7/appVersion.txt.
        bundleUrlSb.Append("https://bundles.example/gamedata");
        bundleUrlSb.Append("-");
        bundleUrlSb.Append(CurrentBundleVersion.versionMajor);
        bundleUrlSb.Append("-");
        bundleUrlSb.Append(CurrentBundleVersion.versionMinor);
        bundleUrlSb.Append("-");
        bundleUrlSb.Append(CurrentBundleVersion.versionCode);
        bundleUrlSb.Append("/");
        bundleUrlSb.Append("appVersion.txt");

        string BundleURL = bundleUrlSb.ToString();
        
        using (WWW www = new WWW(BundleURL))
        {
            yield return www;

            if (www.error != null)
            {
                throw new Exception("WWW download had an error : " + BundleURL + " (error : " + www.error + ")");
            }

            
            // Skips the first three bytes, the size of a UTF-8 byte order mark, before decoding.
            // Only the text up to the first newline is used, with a trailing carriage return
            // trimmed.
            string loadtext  = System.Text.Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3);
            string[] loadtextArray = loadtext.Split('\n');
            string versionLine = loadtextArray[0].Trim('\n');
            versionLine = versionLine.Trim('\r');
            int appVersion = int.Parse(versionLine);

            PlayerBaseInformationManager.Instance.appVersion = appVersion;
        }
    }

    private IEnumerator loadBundleTable()
    {
        string AssetName = getBundleTableAssetName();

        string BundleURL = string.Empty;

        if (GameOpen)
        {
            StringBuilder bundleUrlSb = new StringBuilder();

            // Version codes above 5 read the table from the versioned folder; 5 and below use one
            // fixed folder.
            if (CurrentBundleVersion.versionCode > 5)
            {
                bundleUrlSb.Append("https://bundles.example/gamedata");
                bundleUrlSb.Append("-");
                bundleUrlSb.Append(CurrentBundleVersion.versionMajor);
                bundleUrlSb.Append("-");
                bundleUrlSb.Append(CurrentBundleVersion.versionMinor);
                bundleUrlSb.Append("-");
                bundleUrlSb.Append(CurrentBundleVersion.versionCode);
                bundleUrlSb.Append("/");
                bundleUrlSb.Append("webAndroidBundle.unity3d");
            }
            else
            {
                bundleUrlSb.Append("https://bundles.example/gamedata-data/webAndroidBundle.unity3d");
            }

            BundleURL = bundleUrlSb.ToString();
        }
        else
        {
            // Local paths point the Windows editor at the Android bundles and the macOS editor at
            // the iPhone ones; on any other platform BundleURL stays empty.
            switch ( Application.platform )
            {
            case RuntimePlatform.WindowsEditor:
                BundleURL = AssetBundleManager.getPath("/" + AssetBundleDefine.savePath + "/Android/" + AssetName + ".unity3d");
                break;
            case RuntimePlatform.OSXEditor:
                BundleURL = AssetBundleManager.getPath("/" + AssetBundleDefine.savePath + "/iPhone/" + AssetName + ".unity3d");
                break;
            case RuntimePlatform.Android:
                BundleURL = AssetBundleManager.getPath("Android/" + AssetName + ".unity3d");
                break;
            case RuntimePlatform.IPhonePlayer:
                BundleURL = AssetBundleManager.getPath("iPhone/" + AssetName + ".unity3d");
                break;
            }
        }
        
        using (WWW www = new WWW(BundleURL))
        {
            yield return www;

            if (www.error != null)
            {
                throw new Exception("WWW download had an error : " + BundleURL + " (error : " + www.error + ")");
            }
            
            AssetBundle bundle = www.assetBundle;
            
            TextAsset prefabNames = bundle.Load(AssetName, typeof(TextAsset)) as TextAsset;

            XmlTextReader reader = new XmlTextReader(new StringReader(prefabNames.ToString()));

            using (reader)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(AssetBundleRef[]));
                AssetBundleRef[] entries = serializer.Deserialize(reader) as AssetBundleRef[];

                foreach (AssetBundleRef entry in entries)
                {
                    // Entries already registered with the same url and version are skipped;
                    // changed ones replace the old entry.
                    if (AssetBundleManager.IsCachingAssetBundle(entry))
                    {
                        continue;
                    }
                    AssetBundleManager.AddAssetBundle(entry);
                }

                reader.Close();
            }

            bundle.Unload(false);
        }
    }

    /// <summary>
    /// Counts the bundles missing from the cache first, so the UI shows done-of-total for real
    /// downloads only. It then loads every bundle in turn, cached ones included, since their
    /// manifests still need reading.
    /// </summary>
    private IEnumerator loadAllAssetBundle()
    {
        failedBundles.Clear();
        Dictionary<string, AssetBundleRef>.ValueCollection bundleRefs = AssetBundleManager.getAssetBundleDic().Values;
        
        totalDownload = 0;
        downloadCompleteCount = 0;

        foreach (AssetBundleRef bundleRef in bundleRefs)
        {
            string bundlePath = bundleRef.url;
            if (!GameOpen)
            {
                bundlePath = AssetBundleManager.getPath(bundleRef.url);
            }
            if (!Caching.IsVersionCached(bundlePath, bundleRef.version))
            {
                totalDownload++;
            }
        }

        foreach (AssetBundleRef bundleRef in bundleRefs)
        {
            yield return StartCoroutine("LoadAsset", bundleRef);
        }

        ManagedAssetManager.logPrefabs();
    }

    private IEnumerator loadFailAssetBundle()
    {
        if (failedBundles == null || failedBundles.Count == 0)
        {
            yield break;
        }

        // Each retry round resets the counters to the number of bundles it retries.
        totalDownload = failedBundles.Count;
        downloadCompleteCount = 0;

        // A copy is iterated because LoadAsset appends to failedBundles while this round runs.
        AssetBundleRef[] retryBundles = failedBundles.ToArray();
        failedBundles.Clear();

        foreach (AssetBundleRef bundleRef in retryBundles)
        {
            yield return StartCoroutine("LoadAsset", bundleRef);
        }

        ManagedAssetManager.logPrefabs();

        // Failures left after the automatic retry wait for the player's retry click, then run this
        // method again, which repeats for as long as bundles keep failing.
        if (failedBundles.Count > 0)
        {
            OnRetryButton();

            while (true)
            {
                yield return null;
                if (retryClick)
                {
                    retryClick = false;

                    yield return StartCoroutine("loadFailAssetBundle");
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Loads every asset of the Xmls bundle into the caching table, lets
    /// SceneManager.LoadAntecedence run with them, then calls CachingClear with the bundle name. If
    /// there is no Xmls ref, assetAllLoad finds no cached bundle and returns without loading.
    /// </summary>
    private IEnumerator loadOnceData()
    {
        string xmlBundleName = "Xmls";
        AssetBundleRef bundleRef = AssetBundleManager.getAssetBundleRef(xmlBundleName);
        if  (bundleRef != null)
        {
            yield return StartCoroutine(AssetBundleManager.CacheAssetBundle(bundleRef));
        }
        ManagedAssetManager.assetAllLoad(xmlBundleName);

        SceneManager.LoadAntecedence();

        ManagedAssetManager.CachingClear(xmlBundleName);
    }
}
