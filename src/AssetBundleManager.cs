using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class AssetBundleManager : MonoBehaviour
{
    static string m_firstDownloadingURL = string.Empty;         // 数据去存放地址
    static string m_BaseDownloadingURL = string.Empty;
    static string m_FirstCheckURL = string.Empty;          // 数据去存放地址
    static string[] m_Variants = new string[] { };

    static AssetBundleManifest m_AssetBundleManifest = null;
    /// <summary>
    /// An entry is added only in Update, once a download has finished without error; dependency
    /// names are stored after variant remapping.
    /// </summary>
    static Dictionary<string, LoadedAssetBundle> m_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
    static Dictionary<string, WWW> m_DownloadingWWWs = new Dictionary<string, WWW>();
    /// <summary>
    /// Entries are not cleared anywhere in this class, so a bundle that failed once is refused by
    /// LoadAssetAsync from then on.
    /// </summary>
    static Dictionary<string, string> m_DownloadingErrors = new Dictionary<string, string>();
    static List<AssetBundleLoadOperation> m_InProgressOperations = new List<AssetBundleLoadOperation>();
    /// <summary>
    /// The dependency list of each bundle, recorded when its download starts and removed when its
    /// last reference is dropped.
    /// </summary>
    static Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>();
    /// <summary>
    /// Requests for a bundle made while it was still downloading, beyond the first.
    /// </summary>
    static Dictionary<string, int> m_PendingReferences = new Dictionary<string, int>();
    public static string BaseDownloadingURL
    {
        get
        {
            return m_BaseDownloadingURL;
        }
        set
        {
            m_BaseDownloadingURL = value;
        }
    }
    public static string FirstDownloadingURL
    {
        get
        {
            return m_firstDownloadingURL;
        }
        set
        {
            m_firstDownloadingURL = value;
        }
    }

    public static string FirstCheckURL
    {
        get
        {
            return m_FirstCheckURL;
        }
        set
        {
            m_FirstCheckURL = value;
        }
    }
    public static string[] Variants
    {
        get { return m_Variants; }
        set { m_Variants = value; }
    }

    public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
    {
        // Returns null if the bundle failed (error set), is not loaded, or has a missing
        // dependency ahead of the first failed one. With dependencies [a, b], a loaded and b still
        // downloading, the result is null; if b has failed instead, the bundle is returned and
        // error holds b's message. In every other case error ends null, because each failed
        // TryGetValue resets it.
        if (m_DownloadingErrors.TryGetValue(assetBundleName, out error))
        {
            return null;
        }

        LoadedAssetBundle bundle = null;
        m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
        if (bundle == null)
        {
            return null;
        }

        string[] dependencies = null;
        if (!m_Dependencies.TryGetValue(assetBundleName, out dependencies))
        {
            return bundle;
        }

        foreach (var dependency in dependencies)
        {
            if (m_DownloadingErrors.TryGetValue(dependency, out error))
            {
                return bundle;
            }
            LoadedAssetBundle dependentBundle;
            m_LoadedAssetBundles.TryGetValue(dependency, out dependentBundle);
            if (dependentBundle == null)
            {
                return null;
            }
        }

        return bundle;
    }

    /// <summary>
    /// Loads the bundle named "AssetBundles." plus the platform name from the URL GetRealLoadUrl
    /// picks, and reads its AssetBundleManifest asset; run it to completion before any load, since
    /// LoadDependencies and RemapVariantName read m_AssetBundleManifest.
    /// </summary>
    public static IEnumerator Initialize(string manifestAssetBundleName)
    {
        string extension = string.Empty;
        extension = BaseLoader.GetPlatformName(Application.platform);

        string bundleName = "AssetBundles." + extension;
        string url = GetRealLoadUrl(bundleName);
        Debug.Log("AssetBundleManifest --->>>> " + url);

        WWW requestWWW = new WWW(url);
        yield return requestWWW;

        // A failed or unreadable download leaves the manifest unset.
        if (requestWWW.isDone && requestWWW.assetBundle != null)
        {
            AssetBundleRequest abRequest = requestWWW.assetBundle.LoadAssetAsync("AssetBundleManifest", typeof(AssetBundleManifest));
            yield return abRequest;
            if (abRequest.isDone)
            {
                m_AssetBundleManifest = abRequest.asset as AssetBundleManifest;
            }
        }
        requestWWW.Dispose();
    }

    /// <summary>
    /// Dependencies are walked only when this call started a new download, so a bundle that is
    /// already loaded or downloading keeps its earlier dependency list and its dependencies are not
    /// counted again.
    /// </summary>
    protected static void LoadAssetBundle(string assetBundleName, bool isLoadingAssetBundleManifest = false)
    {
        bool isAlreadyProcessed = LoadAssetBundleInternal(assetBundleName, isLoadingAssetBundleManifest);
        if (!isAlreadyProcessed && !isLoadingAssetBundleManifest)
        {
            LoadDependencies(assetBundleName);
        }
    }

    /// <summary>
    /// Swaps a bundle name for the variant listed first in Variants. With Variants {"hd", "sd"} and
    /// variant bundles "ui.sd" and "ui.hd", a request for "ui.sd" matches both by the part before
    /// the dot; "hd" has index 0, so "ui.hd" is returned. Names that are not variant bundles, or
    /// whose variants are all absent from Variants, come back unchanged.
    /// </summary>
    protected static string RemapVariantName(string assetBundleName)
    {
        string[] bundlesWithVariant = m_AssetBundleManifest.GetAllAssetBundlesWithVariant();

        if (System.Array.IndexOf(bundlesWithVariant, assetBundleName) < 0)
        {
            return assetBundleName;
        }

        string[] split = assetBundleName.Split('.');

        int bestFit = int.MaxValue;
        int bestFitIndex = -1;
        for (int i = 0; i < bundlesWithVariant.Length; i++)
        {
            string[] curSplit = bundlesWithVariant[i].Split('.');
            if (curSplit[0] != split[0])
            {
                continue;
            }

            int found = System.Array.IndexOf(m_Variants, curSplit[1]);
            if (found != -1 && found < bestFit)
            {
                bestFit = found;
                bestFitIndex = i;
            }
        }

        if (bestFitIndex != -1)
        {
            return bundlesWithVariant[bestFitIndex];
        }
        else
        {
            return assetBundleName;
        }
    }

    /// <summary>
    /// FirstCheckURL is tested as a local file path: when FirstCheckURL + sName exists the URL
    /// starts with FirstDownloadingURL, otherwise with BaseDownloadingURL. Plain concatenation is
    /// used, so each prefix must already end with its separator.
    /// </summary>
    public static string GetRealLoadUrl(string sName) {
        string firfilepath = m_FirstCheckURL + sName;
        string realLoadURL = string.Empty;

        if (System.IO.File.Exists(firfilepath))
        {
            realLoadURL = m_firstDownloadingURL + sName;
        }
        else {
            realLoadURL = m_BaseDownloadingURL + sName;
        }
        return realLoadURL;
    }

    /// <summary>
    /// Returns true when no new download was started: the bundle is already loaded (its count is
    /// raised) or already downloading (it is counted and raised once the bundle has loaded).
    /// </summary>
    protected static bool LoadAssetBundleInternal(string assetBundleName, bool isLoadingAssetBundleManifest)
    {
        // Already loaded.
        LoadedAssetBundle bundle = null;
        m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
        if (bundle != null)
        {
            bundle.m_ReferencedCount++;
            return true;
        }

        if (m_DownloadingWWWs.ContainsKey(assetBundleName))
        {
            // Counted now and added to the bundle's count once it has loaded.
            int pending;
            m_PendingReferences.TryGetValue(assetBundleName, out pending);
            m_PendingReferences[assetBundleName] = pending + 1;
            return true;
        }

        WWW download = null;
        string realLoadURL = GetRealLoadUrl(assetBundleName);
        // Stored so that Update polls it each frame until it finishes or fails.
        download = new WWW(realLoadURL);
        m_DownloadingWWWs.Add(assetBundleName, download);

        return false;
    }

    protected static void LoadDependencies(string assetBundleName)
    {
        // Without the manifest nothing is recorded, so the bundle still downloads but its
        // dependencies are neither fetched nor released later.
        if (m_AssetBundleManifest == null)
        {
            Debug.LogError("Please initialize AssetBundleManifest by calling AssetBundleManager.Initialize()");
            return;
        }

        // Get dependecies from the AssetBundleManifest object..
        string[] dependencies = m_AssetBundleManifest.GetAllDependencies(assetBundleName);
        // GetAllDependencies gives the whole set, direct and indirect, so one flat loop covers
        // every bundle needed.
        if (dependencies.Length == 0)
        {
            return;
        }

        for (int i = 0; i < dependencies.Length; i++)
        {
            // Remapped before being recorded, so GetLoadedAssetBundle and UnloadDependencies later
            // look up the same names that were loaded.
            dependencies[i] = RemapVariantName(dependencies[i]);
        }

        // Record and load all dependencies.
        m_Dependencies.Add(assetBundleName, dependencies);
        for (int i = 0; i < dependencies.Length; i++)
        {
            // The internal call keeps a dependency from walking dependencies again; each one
            // either gains a reference or starts downloading.
            LoadAssetBundleInternal(dependencies[i], false);
        }
    }

    /// <summary>
    /// Drops one reference from the bundle. Its dependencies were loaded once for it, so each drops
    /// one reference when the bundle's last reference goes.
    /// </summary>
    public static void UnloadAssetBundle(string assetBundleName)
    {
        UnloadAssetBundleInternal(assetBundleName);
        // True when the count just reached zero, and also when the bundle is not loaded at all, in
        // which case any recorded dependencies are still released.
        if (!m_LoadedAssetBundles.ContainsKey(assetBundleName))
        {
            UnloadDependencies(assetBundleName);
        }
    }

    protected static void UnloadDependencies(string assetBundleName)
    {
        string[] dependencies = null;
        if (!m_Dependencies.TryGetValue(assetBundleName, out dependencies))
        {
            return;
        }

        foreach (var dependency in dependencies)
        {
            UnloadAssetBundleInternal(dependency);
        }

        // Removing the entry lets a later LoadDependencies record the list again.
        m_Dependencies.Remove(assetBundleName);
    }

    protected static void UnloadAssetBundleInternal(string assetBundleName)
    {
        string error;
        // Looked up through GetLoadedAssetBundle, so nothing is dropped while the bundle or one of
        // its dependencies has not finished loading.
        LoadedAssetBundle bundle = GetLoadedAssetBundle(assetBundleName, out error);
        if (bundle == null)
        {
            return;
        }

        if (--bundle.m_ReferencedCount == 0)
        {
            // Unload(false) frees the bundle data but keeps objects already loaded or instantiated
            // from it.
            bundle.m_AssetBundle.Unload(false);
            m_LoadedAssetBundles.Remove(assetBundleName);
        }
    }

    public void Update()
    {
        // Keys are gathered first because a Dictionary cannot be changed while it is being
        // enumerated.
        List<string> keysToRemove = new List<string>();
        foreach (var keyValue in m_DownloadingWWWs)
        {
            // The error is checked before isDone, since a failed WWW also reports done and has no
            // usable bundle.
            WWW download = keyValue.Value;

            // If downloading fails.
            if (download.error != null)
            {
                m_DownloadingErrors[keyValue.Key] = download.error;
                keysToRemove.Add(keyValue.Key);
                continue;
            }

            // If downloading succeeds.
            if (download.isDone)
            {
                LoadedAssetBundle loaded = new LoadedAssetBundle(download.assetBundle);
                int pending;
                m_PendingReferences.TryGetValue(keyValue.Key, out pending);
                // Requests that arrived during the download are added here, so each one matches a
                // later UnloadAssetBundle.
                loaded.m_ReferencedCount += pending;
                m_LoadedAssetBundles.Add(keyValue.Key, loaded);
                keysToRemove.Add(keyValue.Key);
            }
        }

        // Move all downloaded assetbundles to memory.
        foreach (var key in keysToRemove)
        {
            WWW download = m_DownloadingWWWs[key];
            m_DownloadingWWWs.Remove(key);
            // Pending counts are dropped with the download whether it succeeded or failed.
            m_PendingReferences.Remove(key);
            download.Dispose();
        }

        // Update all in progress operations
        for (int i = 0; i < m_InProgressOperations.Count; )
        {
            // An operation whose Update returns false is removed; the index moves on only when one
            // is kept, because RemoveAt shifts the next one into place.
            if (!m_InProgressOperations[i].Update())
            {
                m_InProgressOperations.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }
    /// <summary>
    /// Returns null without loading anything when the bundle failed before, so callers must check
    /// for null; otherwise the bundle and its dependencies are requested and the operation is
    /// queued for Update.
    /// </summary>
    public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, System.Type type, bool isLoadBundle = false)
    {
        AssetBundleLoadAssetOperation operation = null;
        if (m_DownloadingErrors.ContainsKey(assetBundleName))
        {
            Debug.Log(assetBundleName + "--->>>> not found!!!");
        }
        else
        {
            LoadAssetBundle(assetBundleName);
            operation = new AssetBundleLoadAssetOperationFull(assetBundleName, assetName, type);
            m_InProgressOperations.Add(operation);
        }
        return operation;
    }

    public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
    {
        AssetBundleLoadOperation operation = null;

        LoadAssetBundle(assetBundleName);
        operation = new AssetBundleLoadLevelOperation(assetBundleName, levelName, isAdditive);
        m_InProgressOperations.Add(operation);
        return operation;
    }
}
