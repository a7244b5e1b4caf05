using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the loaders. Initialize sets AssetBundleManager's locations, makes sure one
/// AssetBundleManager runs beside this component, and loads the platform manifest.
/// </summary>
public class BaseLoader : MonoBehaviour
{
    public virtual IEnumerator Initialize()
    {
        // First location: the persistent folder, checked as a file path and loaded as file://.
        AssetBundleManager.FirstCheckURL = Application.persistentDataPath + "/";
        AssetBundleManager.FirstDownloadingURL = "file://" + Application.persistentDataPath + "/";
        // Base location: the streaming-assets folder as a URL; on Android it is one already.
        string streaming = Application.streamingAssetsPath;
        AssetBundleManager.BaseDownloadingURL = (streaming.Contains("://") ? streaming : "file://" + streaming) + "/";

        if (null == GetComponent<AssetBundleManager>())
        {
            gameObject.AddComponent<AssetBundleManager>();
        }
        yield return StartCoroutine(AssetBundleManager.Initialize(GetPlatformName(Application.platform)));
    }

    /// <summary>
    /// The platform part of bundle names, as in "AssetBundles.Android" and "name.Android.model".
    /// </summary>
    public static string GetPlatformName(RuntimePlatform platform)
    {
        switch (platform)
        {
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.IPhonePlayer:
                return "iOS";
            default:
                return platform.ToString();
        }
    }
}
