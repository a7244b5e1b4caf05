// Stand-in for the AR SDK (Vuforia), a device: the controller with its started callbacks, the
// camera device, the tracker manager with its object tracker, data sets read from the SDK's dataset
// XML, the state manager, and trackable behaviours whose status a run or test reports as the camera
// would (TrackableBehaviour.OnTrackerUpdate).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// One device held in static singletons, so its state outlives any single scene or test.
    /// VuforiaBehaviour's Start brings up the back camera and the object tracker before the started
    /// callbacks run. Loaded data sets register one behaviour per target with the shared state
    /// manager, which drops destroyed behaviours when they are read. A status pushed in from
    /// outside reaches the handlers only when it differs from the current one.
    /// </summary>
    public static class VuforiaUnity
    {
        public enum StorageType { STORAGE_APP, STORAGE_APPRESOURCE, STORAGE_ABSOLUTE }
    }

    /// <summary>Always there; the VuforiaBehaviour's Start runs the started callbacks.</summary>
    public class VuforiaARController
    {
        public static VuforiaARController Instance { get; } = new VuforiaARController();
        readonly List<Action> started = new List<Action>();

        public void RegisterVuforiaStartedCallback(Action callback) { started.Add(callback); }
        public void UnregisterVuforiaStartedCallback(Action callback) { started.Remove(callback); }

        internal void OnStarted()
        {
            foreach (Action a in started.ToArray()) a();
        }
    }

    /// <summary>The AR camera prefab's behaviour: on Start it opens the back camera, starts the tracker and reports started.</summary>
    public class VuforiaBehaviour : MonoBehaviour
    {
        public static VuforiaBehaviour Instance { get; private set; }
        void Awake() { Instance = this; }
        void Start()
        {
            CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
            CameraDevice.Instance.Start();
            TrackerManager.Instance.GetTracker<ObjectTracker>().Start();
            VuforiaARController.Instance.OnStarted();
        }
        /// <summary>Going away releases the camera, as closing the app does.</summary>
        void OnDestroy()
        {
            if (Instance != this) return;
            Instance = null;
            CameraDevice.Instance.Stop();
            CameraDevice.Instance.Deinit();
        }
    }

    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }

        public static CameraDevice Instance { get; } = new CameraDevice();
        CameraDirection direction = CameraDirection.CAMERA_DEFAULT;
        public bool IsInitialized { get; private set; }
        public bool IsActive { get; private set; }
        public FocusMode CurrentFocusMode { get; private set; } = FocusMode.FOCUS_MODE_NORMAL;

        public bool Init(CameraDirection cameraDirection)
        {
            if (IsInitialized) return false;
            direction = cameraDirection == CameraDirection.CAMERA_DEFAULT ? CameraDirection.CAMERA_BACK : cameraDirection;
            IsInitialized = true;
            return true;
        }
        public bool Deinit() { if (IsActive) return false; IsInitialized = false; return true; }
        public bool Start() { if (!IsInitialized) return false; IsActive = true; return true; }
        public bool Stop() { if (!IsActive) return false; IsActive = false; return true; }
        public CameraDirection GetCameraDirection() { return direction; }
        /// <summary>Focus needs a running camera.</summary>
        public bool SetFocusMode(FocusMode mode) { if (!IsActive) return false; CurrentFocusMode = mode; return true; }
    }

    public abstract class Tracker
    {
        public bool IsActive { get; private set; }
        public virtual bool Start() { IsActive = true; return true; }
        public virtual void Stop() { IsActive = false; }
    }

    public class ObjectTracker : Tracker
    {
        readonly List<DataSet> active = new List<DataSet>();
        public DataSet CreateDataSet() { return new DataSet(); }
        /// <summary>Data sets change only while the tracker is stopped.</summary>
        public bool ActivateDataSet(DataSet dataSet)
        {
            if (IsActive || dataSet == null || active.Contains(dataSet)) return false;
            active.Add(dataSet);
            return true;
        }
        public bool DeactivateDataSet(DataSet dataSet) { return !IsActive && active.Remove(dataSet); }
        public bool DestroyDataSet(DataSet dataSet, bool destroyTrackables)
        {
            if (active.Contains(dataSet)) return false;
            if (destroyTrackables) foreach (TrackableBehaviour tb in dataSet.behaviours) TrackerManager.Instance.GetStateManager().DestroyTrackableBehavioursForTrackable(tb.Trackable, true);
            return true;
        }
        public IEnumerable<DataSet> GetActiveDataSets() { return active.ToArray(); }
    }

    public class TrackerManager
    {
        public static TrackerManager Instance { get; } = new TrackerManager();
        readonly ObjectTracker objectTracker = new ObjectTracker();
        readonly StateManager stateManager = new StateManager();
        public T GetTracker<T>() where T : Tracker { return objectTracker as T; }
        public StateManager GetStateManager() { return stateManager; }
    }

    public class StateManager
    {
        internal readonly List<TrackableBehaviour> behaviours = new List<TrackableBehaviour>();
        public IEnumerable<TrackableBehaviour> GetTrackableBehaviours()
        {
            behaviours.RemoveAll(b => b == null);
            return behaviours.ToArray();
        }
        public void DestroyTrackableBehavioursForTrackable(Trackable trackable, bool destroyGameObject)
        {
            foreach (TrackableBehaviour tb in behaviours.Where(b => b != null && b.Trackable == trackable).ToList())
            {
                behaviours.Remove(tb);
                UnityEngine.Object.Destroy(destroyGameObject ? (UnityEngine.Object)tb.gameObject : tb);
            }
        }
    }

    public class Trackable
    {
        public string Name { get; internal set; }
        public int ID { get; internal set; }
    }

    /// <summary>
    /// Load reads the dataset XML (QCARConfig/Tracking with ImageTarget, MultiTarget, CylinderTarget
    /// and ObjectTarget, each with a name) and makes one "New Game Object" per target carrying the
    /// matching behaviour.
    /// </summary>
    public class DataSet
    {
        static int nextId;
        internal readonly List<TrackableBehaviour> behaviours = new List<TrackableBehaviour>();
        public string Path { get; private set; }

        /// <summary>
        /// The storage type is ignored and the path is used as given, whereas Vuforia resolves
        /// STORAGE_APP and STORAGE_APPRESOURCE against the app's storage or streaming-assets
        /// folders.
        /// </summary>
        public bool Load(string path, VuforiaUnity.StorageType storageType)
        {
            if (!System.IO.File.Exists(path)) return false;
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            try { doc.Load(path); }
            catch (XmlException) { return false; }
            XmlNode tracking = doc.SelectSingleNode("QCARConfig/Tracking");
            if (tracking == null) return false;
            Path = path;
            foreach (XmlNode node in tracking.ChildNodes)
            {
                Type type = node.Name == "ImageTarget" ? typeof(ImageTargetBehaviour)
                    : node.Name == "MultiTarget" ? typeof(MultiTargetBehaviour)
                    : node.Name == "CylinderTarget" ? typeof(CylinderTargetBehaviour)
                    : node.Name == "ObjectTarget" ? typeof(ObjectTargetBehaviour) : null;
                string name = node.Attributes?["name"]?.Value;
                if (type == null || name == null) continue;
                GameObject go = new GameObject();
                TrackableBehaviour tb = (TrackableBehaviour)go.AddComponent(type);
                tb.Trackable = new Trackable { Name = name, ID = ++nextId };
                behaviours.Add(tb);
                TrackerManager.Instance.GetStateManager().behaviours.Add(tb);
            }
            return true;
        }
    }

    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, LIMITED, DETECTED, TRACKED, EXTENDED_TRACKED }
        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        public Trackable Trackable { get; internal set; }
        public string TrackableName { get { return Trackable == null ? "" : Trackable.Name; } }
        public Status CurrentStatus { get; private set; } = Status.NO_POSE;

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { handlers.Add(handler); }
        public bool UnregisterTrackableEventHandler(ITrackableEventHandler handler) { return handlers.Remove(handler); }

        /// <summary>The camera's report of this target; a change reaches every registered handler.</summary>
        public void OnTrackerUpdate(Status newStatus)
        {
            Status previous = CurrentStatus;
            if (previous == newStatus) return;
            CurrentStatus = newStatus;
            foreach (ITrackableEventHandler h in handlers.ToArray()) h.OnTrackableStateChanged(previous, newStatus);
        }
    }

    public class ImageTargetBehaviour : TrackableBehaviour { }
    public class MultiTargetBehaviour : TrackableBehaviour { }
    public class CylinderTargetBehaviour : TrackableBehaviour { }
    public class ObjectTargetBehaviour : TrackableBehaviour { }
}
