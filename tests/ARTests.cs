using System;
using System.IO;
using LuaInterface;
using UnityEngine;
using Vuforia;
using Xunit;

/// <summary>Datasets, tracking, target shapes, camera control and capture through the AR SDK stand-in.</summary>
public class ARTests
{
    readonly LuaState lua;
    readonly GameObject root;
    /// <summary>
    /// A fresh boot per test supplies the root object, under which the AR camera is found, and the
    /// Lua state that every script here runs in.
    /// </summary>
    public ARTests() { root = AppHost.Boot(); lua = AppHost.Lua; }

    /// <summary>Writes a dataset under ArConfigDir; names are unique, since ARTools keeps each parsed file.</summary>
    static string Dataset(string targets)
    {
        // The "N" Guid form has no hyphens, so the name is "set" plus eight hex digits;
        // ArConfigDir serves as a bare path prefix.
        string name = "set" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Directory.CreateDirectory(UnityHelper.ArConfigDir);
        File.WriteAllText(UnityHelper.ArConfigDir + name + ".xml", "<?xml version=\"1.0\"?><QCARConfig><Tracking>" + targets + "</Tracking></QCARConfig>");
        return name;
    }

    /// <summary>
    /// Six targets in all (Poster, Box.Front, Box.Top, Box, Can, Toy), which is the count the add
    /// callback must see; the two Box image targets double as the MultiTarget's parts.
    /// </summary>
    const string Shelf = @"<ImageTarget name='Poster' size='1 1'/><ImageTarget name='Box.Front' size='2 3'/><ImageTarget name='Box.Top' size='2 4'/>
        <MultiTarget name='Box'><Part name='Box.Front' translation='0 0 1.5' rotation='AD: 1 0 0 90'/><Part name='Box.Top' translation='0 2 0' rotation='AD: 0 0 1 30'/></MultiTarget>
        <CylinderTarget name='Can' sideLength='1'/><ObjectTarget name='Toy' size='1 1 1'/>";

    void Load(string name, bool withCaller = true)
    {
        lua["setName"] = name;
        // Each call resets added and trace, and sets caller to nil when withCaller is false, so
        // the data set gets no luaCaller. The trace function takes either (caller, name, found) or
        // (name, found): when c is nil it shifts to a and b, giving "caller:Poster:true" or
        // "Solo:true".
        lua.DoString((withCaller ? "caller = {} " : "caller = nil ") + @"added = {} trace = {}
            ds = ARDataset.New()
            if caller then ds.luaCaller = caller end
            ds.luaAddTargetCallback = function(self, name, obj) added[#added + 1] = name end
            ds.luaTraceFunc = function(a, b, c) trace[#trace + 1] = (a == caller and 'caller:' or '') .. tostring(c == nil and a or b) .. ':' .. tostring(c == nil and b or c) end
            ds:LoadXML(setName)");
        FrameLoop.Step();
    }

    [Fact]
    public void LoadXmlTagsTrackablesAndBuildsShapes()
    {
        string first = Dataset(Shelf);
        Load(first);
        foreach (string n in new[] { "Poster_Image", "Box.Front_Image", "Box_Multi", "Can_Cylinder", "Toy_Object" })
            Assert.NotNull(GameObject.Find(n).GetComponent<ARTraceEventHandler>());
        Assert.Equal(6, lua.GetTable("added").Length);
        // The front part's translation 0 0 1.5 is expected as y = 1.5, its size 2 3 as scale x 2
        // and z 3 with y 1, and its child named by the lower-cased suffix after the dot.
        Transform front = GameObject.Find("Box_Multi").transform.Find("ChildTargets/front");
        Assert.Equal(new Vector3(0, 1.5f, 0), front.localPosition);
        Assert.Equal(new Vector3(2, 1, 3), front.localScale);
        // The AD rotations come out negated: 90 degrees about x reads back as 270, and 30 degrees
        // about z as 330.
        Assert.Equal(270, front.localEulerAngles.x, 2);
        Assert.Equal(330, GameObject.Find("Box_Multi").transform.Find("ChildTargets/top").localEulerAngles.z, 2);
        Assert.NotNull(GameObject.Find("Can_Cylinder").transform.Find("Can").GetComponent<MeshRenderer>());

        Load(Dataset("<ImageTarget name='Flyer' size='1 1'/>"));
        Assert.Equal(new object[] { "Flyer" }, new[] { lua.GetTable("added")[1] });
        Assert.Equal(1, lua.GetTable("added").Length);
        using (AppHost.Log log = new AppHost.Log())
        {
            lua.DoString("ds:LoadXML('') ds:LoadXML('nothere')");
            Assert.True(log.Has("_xml is null") && log.Has("Failed to load dataset"));
        }
    }

    [Fact]
    public void StatusChangesReachLuaWhileTracking()
    {
        Load(Dataset("<ImageTarget name='Poster' size='1 1'/><ImageTarget name='Card' size='1 1'/>"));
        TrackableBehaviour poster = GameObject.Find("Poster_Image").GetComponent<TrackableBehaviour>();
        // With tracking off, the change to TRACKED must not reach Lua, so the trace starts at
        // EXTENDED_TRACKED. EXTENDED_TRACKED and DETECTED report true, and NO_POSE and LIMITED
        // report false.
        UnityHelper.isTracker = false;
        poster.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
        lua.DoString("LuaHelper.SendCommandByLua('TRACKER_ENABLE', 'true')");
        poster.OnTrackerUpdate(TrackableBehaviour.Status.EXTENDED_TRACKED);
        poster.OnTrackerUpdate(TrackableBehaviour.Status.NO_POSE);
        poster.OnTrackerUpdate(TrackableBehaviour.Status.DETECTED);
        poster.OnTrackerUpdate(TrackableBehaviour.Status.LIMITED);
        LuaTable trace = lua.GetTable("trace");
        Assert.Equal(new object[] { "caller:Poster:true", "caller:Poster:false", "caller:Poster:true", "caller:Poster:false" }, new[] { trace[1], trace[2], trace[3], trace[4] });

        // Loading without a caller resets trace and drops the caller: prefix.
        Load(Dataset("<ImageTarget name='Solo' size='1 1'/>"), false);
        GameObject.Find("Solo_Image").GetComponent<TrackableBehaviour>().OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
        Assert.Equal("Solo:true", lua.GetTable("trace")[1]);
    }

    [Fact]
    public void ReleaseDestroysTrackablesAndTheDataset()
    {
        Load(Dataset("<ImageTarget name='Poster' size='1 1'/><ObjectTarget name='Toy' size='1 1 1'/>"));
        ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        // Taken after loading because the shared tracker may still hold sets from earlier tests;
        // the later checks compare against this baseline.
        int active = System.Linq.Enumerable.Count(tracker.GetActiveDataSets());
        lua.DoString("LuaHelper.SendCommandByLua('TRACKER_ENABLE', 'true') ds:OnRelease()");
        Assert.Null(GameObject.Find("Poster_Image"));
        Assert.Null(GameObject.Find("Toy_Object"));
        Assert.Equal(active - 1, System.Linq.Enumerable.Count(tracker.GetActiveDataSets()));

        // Loading again on the same instance releases the data set it held.
        Load(Dataset("<ImageTarget name='Card' size='1 1'/>"));
        lua["other"] = Dataset("<ImageTarget name='Flyer' size='1 1'/>");
        lua.DoString("ds:LoadXML(other)");
        Assert.Null(GameObject.Find("Card_Image"));
        Assert.NotNull(GameObject.Find("Flyer_Image"));
        // The count back at the baseline shows that one set was replaced, not added.
        Assert.Equal(active, System.Linq.Enumerable.Count(tracker.GetActiveDataSets()));
    }

    [Fact]
    public void TargetImagesLandOnTheGeneratedShapes()
    {
        string name = Dataset(Shelf);
        // A 4x4 image goes to the front face and a 2048-wide one to the can. Box.Top.jpg is
        // deleted in case an earlier run left one, so the top face gets no image.
        Texture2D small = new Texture2D(4, 4), wide = new Texture2D(2048, 8);
        File.WriteAllBytes(UnityHelper.ArConfigDir + "Box.Front.jpg", small.EncodeToJPG());
        File.WriteAllBytes(UnityHelper.ArConfigDir + "Can.jpg", wide.EncodeToJPG());
        File.Delete(UnityHelper.ArConfigDir + "Box.Top.jpg");
        Load(name);
        Material front = GameObject.Find("Box_Multi").transform.Find("ChildTargets/front").GetComponent<MeshRenderer>().material;
        Material top = GameObject.Find("Box_Multi").transform.Find("ChildTargets/top").GetComponent<MeshRenderer>().material;
        Material can = GameObject.Find("Can_Cylinder").transform.Find("Can").GetComponent<MeshRenderer>().material;
        Assert.True(FrameLoop.RunUntil(() => front.mainTexture != null && can.mainTexture != null));
        // Expected: the front face flipped on both axes with scale -1 -1, the 2048-wide can image
        // at width 1024, and the top face left at scale one.
        Assert.Equal(4, front.mainTexture.width);
        Assert.Equal(new Vector2(-1, -1), front.mainTextureScale);
        Assert.Equal(1024, can.mainTexture.width);
        Assert.Null(top.mainTexture);
        Assert.Equal(Vector2.one, top.mainTextureScale);
    }

    [Fact]
    public void CameraEnableSwitchAndTracker()
    {
        ARCamera cam = ARCamera.Instance;
        ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        // Disabling the camera must also stop a running tracker. Re-enabling starts the camera in
        // continuous autofocus, which the stub accepts only once the camera is active.
        cam.TrackerEnable(true);
        cam.CameraEnable(false);
        Assert.False(CameraDevice.Instance.IsActive || tracker.IsActive);
        cam.CameraEnable(true);
        Assert.True(CameraDevice.Instance.IsActive);
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.CurrentFocusMode);
        Assert.False(cam.IsFrontCameraActive());
        cam.SwitchCamera();
        Assert.True(cam.IsFrontCameraActive() && CameraDevice.Instance.IsActive);
        cam.SwitchCamera();
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.GetCameraDirection());
        cam.TrackerEnable(true);
        Assert.True(tracker.IsActive);
        cam.TrackerEnable(false);
        Assert.False(tracker.IsActive);
    }

    [Fact]
    public void CaptureRendersBothCamerasAndSaveWritesAndCopiesTheJpeg()
    {
        // The AR camera lives under the booted root; a label camera with a white background, set
        // on UnityHelper, must be drawn into the capture.
        Camera arCam = root.transform.Find("ARCamera/Camera").GetComponent<Camera>();
        Camera label = new GameObject("Label").AddComponent<Camera>();
        label.backgroundColor = Color.white;
        UnityHelper.ArlabelCamera = label;
        int arRenders = arCam.renderCount;
        lua.DoString("LuaHelper.ARCameraCapture({}, function(self, p) photo = p end)");
        Assert.True(FrameLoop.RunUntil(() => lua["photo"] != null, 5));
        Texture2D photo = (Texture2D)lua["photo"];
        // Expected: a 1080 by 1920 photo, one extra render of the AR camera, one render of the
        // label camera, and white at pixel 10,10, so the label render lies over the AR image.
        Assert.Equal(1080, photo.width);
        Assert.Equal(1920, photo.height);
        Assert.Equal(arRenders + 1, arCam.renderCount);
        Assert.Equal(1, label.renderCount);
        Assert.Equal(Color.white, photo.GetPixel(10, 10));
        UnityHelper.ArlabelCamera = null;

        lua.DoString("LuaHelper.ARCameraSaveCapture({}, function(self, p) saved = p end)");
        // Saving gets a longer wait than capture. The file must go under V_photos with a
        // fourteen-digit name, begin with the JPEG start bytes FF D8, and be copied into the
        // gallery folder; both files are deleted at the end.
        Assert.True(FrameLoop.RunUntil(() => lua["saved"] != null, 120));
        string path = (string)lua["saved"];
        Assert.Matches(@"/V_photos/\d{14}\.jpg$", path);
        byte[] jpeg = File.ReadAllBytes(path);
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { jpeg[0], jpeg[1] });
        string copy = "/sdcard/DCIM/Camera/" + Path.GetFileName(path);
        Assert.True(File.Exists(copy));
        File.Delete(copy);
        File.Delete(path);
    }

    [Fact]
    public void GyroCameraFollowsTheAttitudeUntilStopped()
    {
        GameObject camObj = new GameObject("GyroCamera");
        camObj.AddComponent<Camera>();
        using (AppHost.Log log = new AppHost.Log())
        {
            // Starting twice must log that the controller exists and leave only one, and starting
            // makes that camera the label camera.
            lua.DoString("LuaHelper.SendCommandByLua('GYRO_DROID_START', 'GyroCamera') LuaHelper.SendCommandByLua('GYRO_DROID_START', 'GyroCamera')");
            Assert.True(log.Has("GyroCamController is already exist"));
        }
        Assert.Single(camObj.GetComponents<GyroCamController>());
        Assert.Same(camObj.GetComponent<Camera>(), UnityHelper.ArlabelCamera);
        Input.gyro.attitude = Quaternion.Euler(0, 0, 30);
        FrameLoop.Step();
        Assert.True(Input.gyro.enabled);
        Quaternion q = Input.gyro.attitude;
        // The camera's angles are expected to match the attitude with z and w negated, turned 90
        // degrees about x.
        Assert.Equal((Quaternion.Euler(90, 0, 0) * new Quaternion(q.x, q.y, -q.z, -q.w)).eulerAngles, camObj.transform.localEulerAngles);
        // After stopping, the gyro is disabled and a new attitude leaves the camera where it was.
        root.GetComponent<UnityHelper>().IOSStopGyroUpdates();
        Input.gyro.attitude = Quaternion.Euler(0, 0, 60);
        Vector3 before = camObj.transform.localEulerAngles;
        FrameLoop.Step();
        Assert.False(Input.gyro.enabled);
        Assert.Equal(before, camObj.transform.localEulerAngles);
        UnityHelper.ArlabelCamera = null;
    }

    [Fact]
    public void ScreenShotNumberKeepsItsValueThroughPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
        Assert.Equal(0, ARCamera.ScreenShotNumber);
        ARCamera.ScreenShotNumber = 7;
        PlayerPrefs.Reload();
        Assert.Equal(7, ARCamera.ScreenShotNumber);
    }
}
