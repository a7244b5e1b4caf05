using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

/// <summary>
/// Can be yielded from a coroutine. MoveNext stays true until IsDone, and a null Current resumes it
/// next frame.
/// </summary>
abstract public class AssetBundleLoadOperation : IEnumerator
{
    public object Current
    {
        get
        {
            return null;
        }
    }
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

    /// <summary>
    /// Done at once, so yielding it never waits.
    /// </summary>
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

    public override T GetAsset<T>()
    {
        // Returns null when the stored object is not a T.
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

    public LoadedAssetBundle(AssetBundle assetBundle)
    {
        m_AssetBundle = assetBundle;
        // The count starts at 1, covering the holder that created the entry.
        m_ReferencedCount = 1;
    }
}
