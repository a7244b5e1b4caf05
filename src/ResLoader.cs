/*
 * Loads assets in two ways and wraps each result in ILoadAsset. Paths containing "/UI/" or
 * "/ARTargets/" are loaded from asset bundles through AssetBundleManager and the prefab is
 * instantiated, while other paths go to Resources.Load. UnloadAsset destroys the instance and, for
 * bundle loads, drops the bundle reference through the name kept in ILoadAsset.path. Scenes are
 * loaded and unloaded through SceneManager, with an optional callback on completion. Instance is
 * set in Awake, so it is usable right after AddComponent.
 */
using System.Collections;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;


/// <summary>
/// Load.
/// </summary>
public class ResLoader : BaseLoader
{
    /// <summary>
    /// The callback gets the wrapper and the caller's param back unchanged.
    /// </summary>
    public delegate void DelegateLoadAssets(ILoadAsset asset, System.Object param);

    private static ResLoader ms_instance = null;

    public static ResLoader Instance
    {
        get
        {
            return ms_instance;
        }
    }

    public void Awake()
    {
        ms_instance = this;
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());
    }

    /// <summary>
    /// Each typed accessor casts uObj with as, so asking for the wrong type gives null rather than
    /// an exception. path holds the bundle name for bundle loads and stays empty for Resources
    /// loads.
    /// </summary>
    public class ILoadAsset
    {
        public UnityEngine.GameObject gameObj
        {
            get
            {
                return uObj as UnityEngine.GameObject;
            }
        }

        public UnityEngine.TextAsset txtAsset
        {
            get
            {
                return uObj as UnityEngine.TextAsset;
            }
        }

        public UnityEngine.Texture textureAsset
        {
            get
            {
                return uObj as UnityEngine.Texture;
            }
        }

        public UnityEngine.RuntimeAnimatorController animatorController
        {
            get
            {
                return uObj as UnityEngine.RuntimeAnimatorController;
            }
        }

        public UnityEngine.Object uObj = null;
        public string path = string.Empty;
    }

    public ILoadAsset LoadAsset(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        ILoadAsset iAsset = new ILoadAsset();
        System.Type type = null;
        // The extension match is case-sensitive, so "icon.PNG" or an unlisted extension returns
        // null. The type only decides whether the result is instantiated; Resources.Load is called
        // without it.
        string ext = Path.GetExtension(path);
        if (ext.Equals(".prefab"))
        {
            type = typeof(GameObject);
        }
        else if (ext.Equals(".txt"))
        {
            type = typeof(TextAsset);
        }
        else if (ext.Equals(".png"))
        {
            type = typeof(Texture);
        }
        else if (ext.Equals(".jpg"))
        {
            type = typeof(Texture);
        }
        else if (ext.Equals(".mp3") || ext.Equals(".ogg") || ext.Equals(".wav"))
        {
            type = typeof(AudioClip);
        }

        if (null == type)
        {
            return null;
        }

        // Resources.Load takes a path without extension, so "Icons/star.png" is rebuilt from
        // "Icons" and "star".
        string realPath = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));
        UnityEngine.Object obj = UnityEngine.Resources.Load(realPath);
        if (null != obj)
        {
            if (type == typeof(GameObject))
            {
                // Prefabs are instantiated so the caller gets its own scene object, which
                // UnloadAsset later destroys.
                iAsset.uObj = Instantiate(obj) as GameObject;
            }
            else
            {
                iAsset.uObj = obj;
            }
        }
        // A wrapper is returned even when nothing was found; its uObj is then null.
        return iAsset;
    }

    /// <summary>
    /// Stops every coroutine on this component, so loads still in flight never call their
    /// callbacks.
    /// </summary>
    public void StopResLoader() {
        StopAllCoroutines();
    }

    public IEnumerator doLoadAssetAsync(string path, DelegateLoadAssets callback, System.Object param)
    {
        ILoadAsset iLoader = null;
        LogSystem.Log("doLoadAssetAsync-------------------0000000000000000");
        {
            int findPos = path.IndexOf("/ARTargets/");
            int findPos1 = path.IndexOf("/UI/");
            LogSystem.Log("doLoadAssetAsync-------------------path:" + path + "  |||  " + findPos + "__" + findPos1);
            // With neither marker present, the asset comes from Resources after one frame, so the
            // callback never runs inside the call that started the load.
            if (findPos < 0 && findPos1 < 0)
            {
                yield return null;
                iLoader = LoadAsset(path);
                if (callback != null)
                {
                    callback(iLoader, param);
                }
            }
            else
            {
                iLoader = new ILoadAsset();

                string sAssetName = Path.GetFileNameWithoutExtension(path);
                // For "x/UI/LoginPanel.prefab" the bundle is "LoginPanel." plus the platform name
                // plus ".model", lowercased because the path has no "/ARTargets/", while the asset
                // name stays "LoginPanel". Paths with "/ARTargets/" keep their case.
                string sBoundleName = sAssetName + "." + BaseLoader.GetPlatformName(Application.platform) + ".model";
                if (findPos < 0)
                {
                    sBoundleName = sBoundleName.ToLower();
                }

                Debug.Log("doLoadAssetAsync --->>> " + path + " *** " + sBoundleName + " *** " + sAssetName);
                AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(sBoundleName, sAssetName, typeof(GameObject), false);

                if (request == null)
                {
                    // A bundle that failed before gets the callback with no asset at once.
                    if (callback != null)
                    {
                        callback(iLoader, param);
                    }
                    yield break;
                }

                // The operation runs as a coroutine until it finishes; if GetAsset gives no
                // prefab, uObj stays null.
                yield return StartCoroutine(request);

                GameObject prefab = request.GetAsset<GameObject>();

                if (null != prefab)
                {
                    iLoader.uObj = Instantiate(prefab);
                }

                // Set so UnloadAsset drops the bundle reference taken by
                // AssetBundleManager.LoadAssetAsync.
                iLoader.path = sBoundleName;

                if (callback != null)
                {
                    callback(iLoader, param);
                }
            }
        }
    }

    public void LoadAssetAsync(string path, DelegateLoadAssets callback, System.Object param)
    {
        StartCoroutine(doLoadAssetAsync(path, callback, param));
    }

    public IEnumerator DoLoadSceneASync(string sceneName, UnityAction callback, bool bAdditive = false)
    {
        if (!string.IsNullOrEmpty(sceneName))
        {
            AsyncOperation request = null;
            if (bAdditive)
            {
                request = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            }
            else
            {
                request = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
            }

            // The callback runs after the scene has finished loading; an empty name ends the
            // coroutine without calling it.
            yield return request;

            if (callback != null)
            {
                callback();
            }
        }
    }

    public void LoadSceneASync(string sceneName, UnityAction callback, bool bAdditive = false)
    {
        if (string.IsNullOrEmpty(sceneName))
        {
            return;
        }
        StartCoroutine(DoLoadSceneASync(sceneName, callback, bAdditive));
    }

    public void UnLoadScene(string sceneName)
    {
        if (string.IsNullOrEmpty(sceneName))
        {
            return;
        }
        SceneManager.UnloadScene(sceneName);
    }

    public void UnloadAsset(ILoadAsset iLoader)
    {
        if (iLoader == null)
        {
            return;
        }

        if (null != iLoader.gameObj)
        {
            // Destroy takes effect at the end of the frame, while the bundle reference is dropped
            // right away.
            GameObject.Destroy(iLoader.gameObj);
        }

        if (!string.IsNullOrEmpty(iLoader.path))
        {
            AssetBundleManager.UnloadAssetBundle(iLoader.path);
        }

        iLoader.uObj = null;
        iLoader = null;
    }
}
