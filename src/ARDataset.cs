/*
 * Loads a Vuforia target data set from an XML file in the AR config folder, activates it on the
 * object tracker and wires each new trackable object to Lua. LoadXML releases any earlier set,
 * then LoadTargetDataSet renames the new trackable objects, builds cuboid or cylinder geometry for
 * multi and cylinder targets, and attaches an ARTraceEventHandler. That handler reports back
 * through OnFound and OnLost, which forward the trackable name and a found flag to luaTraceFunc.
 * OnRelease undoes the load and empties the handler list.
 */
using System.Collections.Generic;
using Debugger;
using LuaInterface;
using UnityEngine;
using Vuforia;

public class ARDataset
{
    /// <summary>
    /// Base name of the data set; both the XML path and the generated geometry calls use it.
    /// </summary>
    private string dataName;
    private DataSet dataSet;
    /// <summary>
    /// Handlers attached by the last load; OnRelease walks them to destroy their trackables, so
    /// entries must stay in step with dataSet.
    /// </summary>
    private List<ARTraceEventHandler> lstTrackables = new List<ARTraceEventHandler>();
    public LuaTable luaCaller { get; set; }
    public LuaFunction luaTraceFunc { get; set; }
    /// <summary>
    /// Called once per new trackable with its trackable name and GameObject, and skipped unless
    /// luaCaller is also set.
    /// </summary>
    public LuaFunction luaAddTargetCallback { get; set; }

    public void LoadXML(string _xml)
    {
        if (VuforiaARController.Instance == null)
        {
            LogSystem.Log("[Error] ARDataset.LoadXML()---- VuforiaARController is null");
            return;
        }
        if (string.IsNullOrEmpty(_xml))
        {
            LogSystem.Log("[Error] ARDataset.LoadXML()---- _xml is null");
            return;
        }

        // A data set loaded before by this instance is released first.
        OnRelease();
        dataName = _xml;
        LoadTargetDataSet();
    }

    private void LoadTargetDataSet()
    {
        ObjectTracker objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        if (objectTracker == null)
        {
            LogSystem.Log("[Error] ARDataSet.LoaderTargetDataSet()--- objectTracker is null");
            return;
        }

        dataSet = objectTracker.CreateDataSet();

        // For dataName "shop" the path is ArConfigDir + "shop.xml", loaded as an absolute path.
        string _path = UnityHelper.ArConfigDir + dataName + ".xml";
        if (dataSet.Load(_path, VuforiaUnity.StorageType.STORAGE_ABSOLUTE))
        {
            // Activation happens with the tracker stopped; a failed activation is only logged and
            // dataSet stays set, so the trackable wiring below still runs.
            objectTracker.Stop();
            if (!objectTracker.ActivateDataSet(dataSet))
            {
                Debug.Log("<color=yellow>Failed to Activate DataSet: " + dataName + "</color>");
            }
        }
        else
        {
            // Clearing dataSet makes the wiring below return early and keeps OnRelease from
            // touching a set that never loaded.
            dataSet = null;
            Debug.LogError("<color=yellow>Failed to load dataset: \'" + dataName + "\'</color>");
        }
        if (dataSet != null)
        {
            // The state manager lists trackable behaviours from every loaded set, not only this
            // one.
            IEnumerable<TrackableBehaviour> tbs = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours();
            for (IEnumerator<TrackableBehaviour> tb = tbs.GetEnumerator(); tb.MoveNext();)
            {
                if (tb == null || null == tb.Current) continue;
                TrackableBehaviour trackableBh = tb.Current;
                // Only objects still carrying the default name are taken; renaming them below
                // keeps a later load from wiring them again.
                if (!trackableBh.gameObject.name.Equals("New Game Object")) continue;
                // A MultiTarget trackable named "box" becomes "box_Multi"; a type not matched
                // below keeps the bare trackable name.
                string newName = trackableBh.TrackableName;

                //各种主要的Behaviour，有日后有新的需求可以另外加上处理
                if (trackableBh as MultiTargetBehaviour != null)
                {
                    LogSystem.Log("----------------------this is a Multi");

                    //创建长方体
                    ARTools.CreateCuboidImage(dataName, trackableBh.TrackableName, trackableBh.gameObject, null);

                    newName += "_Multi";
                }
                else if (trackableBh as ImageTargetBehaviour != null)
                {
                    newName += "_Image";
                }
                else if (trackableBh as CylinderTargetBehaviour != null)
                {
                    LogSystem.Log("---------------------this is a Cylinder");
                    newName += "_Cylinder";

                    //创建圆柱
                    ARTools.CreateCylinderImage(dataName, trackableBh.TrackableName, trackableBh.gameObject, null);
                }
                else if (trackableBh as ObjectTargetBehaviour != null)
                {
                    newName += "_Object";
                }
                trackableBh.gameObject.name = newName;

                //监视器
                ARTraceEventHandler vfTraceHandler = trackableBh.gameObject.AddComponent<ARTraceEventHandler>();
                lstTrackables.Add(vfTraceHandler);

                vfTraceHandler.OnInit(this);
                if (null != luaAddTargetCallback && null != luaCaller)
                {
                    luaAddTargetCallback.Call(luaCaller, trackableBh.TrackableName, trackableBh.gameObject);
                }
            }
        }
        else
        {
            return;
        }
    }

    public void OnFound(string traceName)
    {
        // Events are dropped while UnityHelper.isTracker is false.
        if (!UnityHelper.isTracker) return;

        LogSystem.Log("ARDataset.OnFound:" + traceName);
        // With luaCaller set it goes first, as the self of a Lua method; otherwise the function
        // gets only the name and true.
        if (null != luaCaller)
        {
            luaTraceFunc.Call(luaCaller, traceName, true);
        }
        else {
            luaTraceFunc.Call(traceName, true);
        }
    }

    public void OnLost(string traceName)
    {
        if (!UnityHelper.isTracker) return;
        // Same call shape as OnFound, with false as the flag.
        if (null != luaCaller)
        {
            luaTraceFunc.Call(luaCaller, traceName, false);
        }
        else {
            luaTraceFunc.Call(traceName, false);
        }
    }

    public void OnRelease()
    {
        if (dataSet != null)
        {
            ObjectTracker objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            // With no tracker it returns early and dataSet stays set.
            if (objectTracker == null)
            {
                LogSystem.Log("[Error] ARDataSet.OnRelease()--- objectTracker is null");
                return;
            }
            // As when activating, the data set changes only with the tracker stopped.
            objectTracker.Stop();
			objectTracker.DeactivateDataSet(dataSet);

			// Each handler's trackable behaviours are destroyed through the state manager, passing
			// true, before the data set itself.
			foreach (var t in lstTrackables)
            {
                if (t == null) continue;
                ARTraceEventHandler vfTrace = t as ARTraceEventHandler;
				if (null == vfTrace) continue;

				TrackerManager.Instance.GetStateManager().DestroyTrackableBehavioursForTrackable(vfTrace.TrackBh.Trackable, true);
            }

            // Resetting dataSet and the list lets a later LoadXML start from empty.
            bool _ret = objectTracker.DestroyDataSet(dataSet, false);
            dataSet = null;
            lstTrackables.Clear();
        }
    }
}
