/*
 * Provides loading operations that a coroutine can yield on. Each one is an IEnumerator whose
 * MoveNext stays true until IsDone reports completion, while Update is driven separately to
 * advance the work. The simulation operations finish at once and hand back a preset object. The
 * full asset and level operations poll AssetBundleManager.GetLoadedAssetBundle until their bundle
 * is ready or has failed, then start an asynchronous Unity load. LoadedAssetBundle pairs a loaded
 * bundle with a reference count.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

abstract public class AssetBundleLoadOperation : IEnumerator
{
    /// <summary>
    /// A null Current makes Unity resume the waiting coroutine on the next frame, so each step is a
    /// one-frame poll.
    /// </summary>
    public object Current
    {
        get
        {
            return null;
        }
    }
    /// <summary>
    /// Keeps the enumerator alive until IsDone is true; it advances no work itself, so Update must
    /// be called elsewhere for progress.
    /// </summary>
    public bool MoveNext()
    {
        return !IsDone();
    }

    public void Reset()
    {
    }

    abstract public bool Update();

    abstract public bool IsDone();
}

public class AssetBundleLoadLevelSimulationOperation : AssetBundleLoadOperation
{
    public AssetBundleLoadLevelSimulationOperation()
    {
    }


    public override bool Update()
    {
        return false;
    }

    public override bool IsDone()
    {
        return true;
    }
}

public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
{
    public abstract T GetAsset<T>() where T : UnityEngine.Object;
}

public class AssetBundleLoadAssetOperationSimulation : AssetBundleLoadAssetOperation
{
    UnityEngine.Object m_SimulatedObject;

    public AssetBundleLoadAssetOperationSimulation(UnityEngine.Object simulatedObject)
    {
        m_SimulatedObject = simulatedObject;
    }

    /// <summary>
    /// Returns null when the preset object is not a T.
    /// </summary>
    public override T GetAsset<T>()
    {
        return m_SimulatedObject as T;
    }


    public override bool Update()
    {
        return false;
    }

    public override bool IsDone()
    {
        return true;
    }
}

public class LoadedAssetBundle
{
    public AssetBundle m_AssetBundle;
    public int m_ReferencedCount;

    /// <summary>
    /// The count starts at 1 for the load that created this entry.
    /// </summary>
    public LoadedAssetBundle(AssetBundle assetBundle)
    {
        m_AssetBundle = assetBundle;
        m_ReferencedCount = 1;
    }
}

/// <summary>
/// Waits for the bundle and its dependencies through AssetBundleManager.GetLoadedAssetBundle,
/// then loads the asset from it. Done when the asset request is done, or when a download failed.
/// </summary>
public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
{
    protected string m_AssetBundleName;
    protected string m_AssetName;
    protected string m_DownloadingError;
    protected System.Type m_Type;
    protected AssetBundleRequest m_Request = null;

    public AssetBundleLoadAssetOperationFull(string bundleName, string assetName, System.Type type)
    {
        m_AssetBundleName = bundleName;
        m_AssetName = assetName;
        m_Type = type;
    }

    /// <summary>
    /// Null until the asset request has finished, and also null when the loaded asset is not a T.
    /// </summary>
    public override T GetAsset<T>()
    {
        if (m_Request != null && m_Request.isDone)
        {
            return m_Request.asset as T;
        }
        return null;
    }

    /// <summary>
    /// Returns true while AssetBundleManager must keep calling it.
    /// </summary>
    public override bool Update()
    {
        // Once the asset request exists there is nothing left to drive; progress is reported by
        // IsDone.
        if (m_Request != null)
        {
            return false;
        }
        LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
        // The bundle is ready, so start the asynchronous asset load and stop asking to be updated.
        if (bundle != null)
        {
            m_Request = bundle.m_AssetBundle.LoadAssetAsync(m_AssetName, m_Type);
            return false;
        }
        // Still waiting returns true; a download error returns false, leaving IsDone to log the
        // error and finish.
        return m_DownloadingError == null;
    }

    public override bool IsDone()
    {
        // A failed download ends the operation with no request, so GetAsset then returns null.
        if (m_Request == null && m_DownloadingError != null)
        {
            Debug.LogError(m_DownloadingError);
            return true;
        }
        return m_Request != null && m_Request.isDone;
    }
}

/// <summary>
/// Waits for the bundle like AssetBundleLoadAssetOperationFull, then loads the scene it holds.
/// </summary>
public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
{
    protected string m_AssetBundleName;
    protected string m_LevelName;
    protected bool m_IsAdditive;
    protected string m_DownloadingError;
    protected AsyncOperation m_Request;

    public AssetBundleLoadLevelOperation(string assetbundleName, string levelName, bool isAdditive)
    {
        m_AssetBundleName = assetbundleName;
        m_LevelName = levelName;
        m_IsAdditive = isAdditive;
    }

    public override bool Update()
    {
        if (m_Request != null)
        {
            return false;
        }
        LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
        if (bundle != null)
        {
            // isAdditive chooses between adding the scene to those already loaded and replacing
            // them.
            m_Request = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(m_LevelName,
                m_IsAdditive ? UnityEngine.SceneManagement.LoadSceneMode.Additive : UnityEngine.SceneManagement.LoadSceneMode.Single);
            return false;
        }
        return m_DownloadingError == null;
    }

    public override bool IsDone()
    {
        if (m_Request == null && m_DownloadingError != null)
        {
            Debug.LogError(m_DownloadingError);
            return true;
        }
        return m_Request != null && m_Request.isDone;
    }
}
