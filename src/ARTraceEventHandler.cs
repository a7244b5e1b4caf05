/*
 * Component that ARDataset adds to each trackable GameObject to turn Vuforia tracking state
 * changes into found and lost calls on that data set, by trackable name.
 */
using UnityEngine;
using Vuforia;

public class ARTraceEventHandler : MonoBehaviour, ITrackableEventHandler
{
    private TrackableBehaviour mTrackableBehaviour;

    /// <summary>
    /// 数据集
    /// </summary>
    private ARDataset m_Dataset;

    public TrackableBehaviour TrackBh
    {
        get { return mTrackableBehaviour; }
    }

    public void OnInit(ARDataset _dataset)
    {
        m_Dataset = _dataset;
    }

    void Start()
    {
        // Finds the TrackableBehaviour on the same GameObject and registers for its events;
        // without one no events arrive.
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        // Detected, tracked and extended tracked count as found; any other status is reported as
        // lost.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
    }

    private void OnTrackingFound()
    {
        // Events are dropped until Start has found the behaviour and while isTracker is false;
        // m_Dataset stays null until OnInit.
        if (null == mTrackableBehaviour) return;
        if (!UnityHelper.isTracker) return;
        if (m_Dataset != null)
        {
            m_Dataset.OnFound(mTrackableBehaviour.TrackableName);
        }
    }

    private void OnTrackingLost()
    {
        if (null == mTrackableBehaviour) return;
        if (!UnityHelper.isTracker) return;
        if (m_Dataset != null)
        {
            m_Dataset.OnLost(mTrackableBehaviour.TrackableName);
        }
    }
}
