/*
 * Exercises the commands that pass between the app and Lua. Each test boots afresh and installs a
 * Lua handler that records every forwarded command. It then calls UnityHelper from C# or LuaHelper
 * from Lua, and checks the recorded sequence, the activity hook, the camera and tracker, the log
 * or the files written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LuaInterface;
using UnityEngine;
using Vuforia;
using Xunit;

/// <summary>The app and Lua talking through UnityHelper and LuaHelper.</summary>
public class CommandTests
{
    /// <summary>
    /// The handler passed to LuaHelper.OnInit gets the command and its content after self, and
    /// appends them as "command=content" to the Lua global got; Got reads that table back in order.
    /// </summary>
    static LuaState BootWithHandler(out GameObject root)
    {
        root = AppHost.Boot();
        LuaState lua = AppHost.Lua;
        lua.DoString("got = {} LuaHelper.OnInit({}, function(self, c, v) got[#got + 1] = c .. '=' .. tostring(v) end)");
        return lua;
    }

    static List<string> Got(LuaState lua)
    {
        LuaTable t = lua.GetTable("got");
        List<string> list = new List<string>();
        // Lua tables count from 1, so the loop runs from 1 to Length.
        for (int i = 1; i <= t.Length; i++) list.Add((string)t[i]);
        return list;
    }

    [Fact]
    public void AppCommandsReachLuaAndOthersAreDropped()
    {
        GameObject root;
        LuaState lua = BootWithHandler(out root);
        UnityHelper helper = root.GetComponent<UnityHelper>();
        // Only "LUA:" commands are expected to reach the handler, without the prefix: the JSON
        // form yields open with its content re-serialized, and the two-argument form yields
        // close=now. The APP: command, the empty string, the broken JSON and the JSON without
        // content must add nothing.
        helper.SendCommandByApp("{\"command\":\"LUA:open\",\"content\":{\"id\":7}}");
        helper.SendCommandByApp("LUA:close", "now");
        helper.SendCommandByApp("{\"command\":\"APP:open\",\"content\":{}}");
        helper.SendCommandByApp("");
        helper.SendCommandByApp("{not json");
        helper.SendCommandByApp("{\"command\":\"LUA:nocontent\"}");
        Assert.Equal(new[] { "open={\"id\":7}", "close=now" }, Got(lua));
    }

    [Fact]
    public void LuaAppCommandsReachTheActivity()
    {
        GameObject root;
        LuaState lua = BootWithHandler(out root);
        List<string> sent = new List<string>();
        // The hook is set after the boot, so only these two calls are recorded; 'App:share' from
        // Lua arrives as SendAppCommand with the prefix stripped, like the direct "close".
        AndroidJavaObject.activityCalls = (m, a) => sent.Add(m + " " + a[0] + " " + a[1]);
        lua.DoString("LuaHelper.SendCommandByLua('App:share', 'photo.jpg')");
        root.GetComponent<UnityHelper>().SendCommandToApp("close", "1");
        Assert.Equal(new[] { "SendAppCommand share photo.jpg", "SendAppCommand close 1" }, sent);
    }

    [Fact]
    public void LuaEventsDriveCameraTrackerAndGyro()
    {
        GameObject root;
        LuaState lua = BootWithHandler(out root);
        // The object must exist first: GYRO_DROID_START finds it by the name given as content,
        // adds a GyroCamController and keeps its Camera in UnityHelper.ArlabelCamera.
        GameObject gyroCam = new GameObject("GyroCam");
        Camera cam = gyroCam.AddComponent<Camera>();
        lua.DoString("LuaHelper.SendCommandByLua('TRACKER_ENABLE', 'true')");
        Assert.True(TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive);
        Assert.True(UnityHelper.isTracker);
        lua.DoString("LuaHelper.SendCommandByLua('CAMERA_SWITCH', '')");
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.GetCameraDirection());
        // Turning the camera off is expected to stop the object tracker as well and clear
        // UnityHelper.isTracker.
        lua.DoString("LuaHelper.SendCommandByLua('CAMERA_ENABLE', 'false')");
        Assert.False(CameraDevice.Instance.IsActive);
        Assert.False(TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive);
        Assert.False(UnityHelper.isTracker);
        lua.DoString("LuaHelper.SendCommandByLua('CAMERA_ENABLE', 'true') LuaHelper.SendCommandByLua('GYRO_DROID_START', 'GyroCam')");
        Assert.True(CameraDevice.Instance.IsActive);
        Assert.NotNull(gyroCam.GetComponent<GyroCamController>());
        Assert.Same(cam, UnityHelper.ArlabelCamera);
        UnityEngine.Object.Destroy(gyroCam);
    }

    [Fact]
    public void DelayInvokeCallsOnceReplacesAndCancels()
    {
        GameObject root;
        LuaState lua = BootWithHandler(out root);
        // Both calls share one caller table, so the second replaces the first: 20 steps of 0.02 s
        // (0.4 s, past the 0.1 s delay) leave one entry, self.name "c".
        lua.DoString(@"calls = {} caller = {name = 'c'}
            LuaHelper.DelayInvoke(caller, function(self) calls[#calls + 1] = 'first' end, 0.1)
            LuaHelper.DelayInvoke(caller, function(self) calls[#calls + 1] = self.name end, 0.1)");
        for (int i = 0; i < 20; i++) FrameLoop.Step(0.02f);
        Assert.Equal(new object[] { "c" }, new object[] { lua.GetTable("calls")[1] });
        Assert.Equal(1, lua.GetTable("calls").Length);
        // DelayInvokeCanel drops the pending 'late' call and LUA_DELAY_INVOKE adds none, so after
        // another 0.4 s calls still has one entry.
        lua.DoString("LuaHelper.DelayInvoke(caller, function(self) calls[#calls + 1] = 'late' end, 0.1) LuaHelper.DelayInvokeCanel()");
        lua.DoString("LuaHelper.SendCommandByLua('LUA_DELAY_INVOKE', 'x')");
        for (int i = 0; i < 20; i++) FrameLoop.Step(0.02f);
        Assert.Equal(1, lua.GetTable("calls").Length);
    }

    [Fact]
    public void PermissionAnswerCapturesWithTheLastPhotoHandler()
    {
        GameObject root;
        LuaState lua = BootWithHandler(out root);
        // The capture runs one frame later; the count comes back to C# as a double, hence 1.0.
        lua.DoString("photos = 0 LuaHelper.ARCameraCapture({}, function(self, photo) photos = photos + 1 lastWidth = photo.width end)");
        FrameLoop.Step();
        Assert.Equal(1.0, lua["photos"]);
        UnityHelper helper = root.GetComponent<UnityHelper>();
        // Only a well-formed answer of type 4 with state 1 triggers a capture: the first three
        // answers leave the count at 1, and the grant raises it to 2 through the handler last
        // given to ARCameraCapture.
        helper.JudgeJurisdiction("{\"type\":4,\"state\":0}");
        helper.JudgeJurisdiction("{\"type\":3,\"state\":1}");
        helper.JudgeJurisdiction("{\"type\":");
        FrameLoop.Step();
        Assert.Equal(1.0, lua["photos"]);
        helper.JudgeJurisdiction("{\"type\":4,\"state\":1}");
        FrameLoop.Step();
        Assert.Equal(2.0, lua["photos"]);
    }

    [Fact]
    public void SetLogSilencesAndRestoresLogSystem()
    {
        GameObject root;
        LuaState lua = BootWithHandler(out root);
        using (AppHost.Log log = new AppHost.Log())
        {
            // Lines logged between SetLog(false) and SetLog(true) never reach the engine log, so
            // the listener catches only the second.
            lua.DoString("LuaHelper.SetLog(false)");
            LogSystem.Log("hidden line");
            lua.DoString("LuaHelper.SetLog(true)");
            LogSystem.Log("shown line");
            Assert.False(log.Has("hidden line"));
            Assert.True(log.Has("shown line"));
        }
    }

    [Fact]
    public void StaticVarsReadAndSetFromLua()
    {
        GameObject root;
        LuaState lua = BootWithHandler(out root);
        lua.DoString("helper = LuaHelper.LoadHelper canvas = LuaHelper.UIRoot t0 = LuaHelper.unityStartLongTime data = LuaHelper.imageConfigData");
        Assert.Same(root, lua["helper"]);
        Assert.Same(GameObject.Find("Canvas"), lua["canvas"]);
        Assert.Same(LuaHelper.imageConfigData, lua["data"]);
        System.Threading.Thread.Sleep(20);
        // unityStartLongTime grows with time, hence the 20 ms sleep, and assigning it from Lua
        // fails inside pcall; imageConfigData can be assigned, as checked below.
        lua.DoString("grew = LuaHelper.unityStartLongTime > t0 ok = pcall(function() LuaHelper.unityStartLongTime = 1 end)");
        Assert.True((bool)lua["grew"]);
        Assert.False((bool)lua["ok"]);
        System.Collections.Hashtable other = new System.Collections.Hashtable();
        lua["other"] = other;
        lua.DoString("LuaHelper.imageConfigData = other");
        Assert.Same(other, LuaHelper.imageConfigData);
    }

    [Fact]
    public void InstantiateAndDestroyObjects()
    {
        GameObject root;
        LuaState lua = BootWithHandler(out root);
        GameObject original = new GameObject("Original");
        original.AddComponent<ComponentHit>();
        lua["original"] = original;
        // The callback gets the clone, with its components, and the parameter table; given nil, it
        // still runs with clone nil.
        lua.DoString(@"LuaHelper.InstantiateObject({}, function(self, clone, p) copy = clone tag = p.tag end, original, {tag = 'x'})
            LuaHelper.InstantiateObject({}, function(self, clone, p) missing = (clone == nil) end, nil, {})");
        GameObject copy = (GameObject)lua["copy"];
        Assert.NotSame(original, copy);
        Assert.NotNull(copy.GetComponent<ComponentHit>());
        Assert.Equal("x", lua["tag"]);
        Assert.True((bool)lua["missing"]);
        lua.DoString("LuaHelper.DestroyObj(copy)");
        Assert.True(copy == null);
    }

    [Fact]
    public void SetCullingMaskSetsTheListedLayers()
    {
        GameObject root;
        LuaState lua = BootWithHandler(out root);
        GameObject camObj = new GameObject("MaskCam");
        Camera cam = camObj.AddComponent<Camera>();
        lua["camObj"] = camObj;
        lua["plain"] = new GameObject("Plain");
        // The listed layers replace the mask: Default is layer 0 and UI layer 5, so 1 + 32 = 33.
        // Calls on an object without a Camera, or on nil, must leave this mask unchanged.
        lua.DoString("LuaHelper.SetCullingMask('Default,UI', camObj) LuaHelper.SetCullingMask('Water', plain) LuaHelper.SetCullingMask('Water', nil)");
        Assert.Equal(33, cam.cullingMask);
    }

    [Fact]
    public void ComponentsUnderAnObjectFillTheTable()
    {
        GameObject root;
        LuaState lua = BootWithHandler(out root);
        GameObject panel = new GameObject("Panel");
        foreach (string name in new[] { "a", "b" })
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(panel.transform);
            child.AddComponent<ComponentHit>();
        }
        lua["panel"] = panel;
        // GetComponents puts each ComponentHit under panel into list;
        // GetObjectsByComponentInChildren keys each child GameObject by its name.
        lua.DoString(@"list = {} byName = {}
            LuaHelper.GetComponents(panel, typeof(ComponentHit), list)
            LuaHelper.GetObjectsByComponentInChildren(panel, typeof(ComponentHit), byName)
            count = #list");
        Assert.Equal(2L, Convert.ToInt64(lua["count"]));
        Assert.Same(panel.transform.GetChild(0).gameObject, lua.GetTable("byName")["a"]);
        Assert.IsType<ComponentHit>(lua.GetTable("list")[2]);
    }

    [Fact]
    public void PhotoLocationIsRecordedAndReadBackOnTheNextBoot()
    {
        string json = UnityHelper.CameraPath + "/pelnelixImages.json";
        Directory.CreateDirectory(UnityHelper.CameraPath);
        File.Delete(json);
        LuaHelper.imageConfigData = null;
        // With imageConfigData null, recording returns false.
        Assert.False(LuaHelper.RecordPhotoImageLocation("x/p0.jpg", "{}"));
        GameObject root;
        LuaState lua = BootWithHandler(out root);
        // Records are keyed by file name without folder or extension, so '/c/p1.jpg' becomes "p1";
        // the second Boot reads pelnelixImages.json back and finds both keys.
        lua.DoString("r1 = LuaHelper.RecordPhotoImageLocation('/c/p1.jpg', '{\"lat\":1}') r2 = LuaHelper.RecordPhotoImageLocation('/c/p2.jpg', '{}')");
        Assert.True((bool)lua["r1"] && (bool)lua["r2"]);
        AppHost.Boot();
        Assert.Equal("{\"lat\":1}", LuaHelper.imageConfigData["p1"]);
        Assert.True(LuaHelper.imageConfigData.ContainsKey("p2"));
    }
}
