using System.IO;
using System.Reflection;
using UnityEngine;
using Vuforia;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootRunsLoaderCameraHelperLuaAndImageData()
    {
        string json = UnityHelper.CameraPath + "/pelnelixImages.json";
        if (File.Exists(json)) File.Delete(json);
        string sent = null;
        AndroidJavaObject.activityCalls = (m, a) => sent = m + ":" + a[0] + ":" + a[1];
        using (AppHost.Log log = new AppHost.Log())
        {
            GameObject root = AppHost.Boot();

            // ResLoader.Initialize: the manifest bundle was read from the streaming-assets folder.
            object manifest = typeof(AssetBundleManager).GetField("m_AssetBundleManifest", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.IsType<AssetBundleManifest>(manifest);
            Assert.NotNull(root.GetComponent<AssetBundleManager>());
            // ARCamera.OnInit: the prefab sits under the root and the started callback set the focus.
            Transform arCamera = root.transform.Find("ARCamera");
            Assert.NotNull(arCamera.GetComponent<VuforiaBehaviour>());
            Assert.True(CameraDevice.Instance.IsActive);
            Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.CurrentFocusMode);
            // UnityHelper.OnInit: events registered and the activity found.
            root.GetComponent<UnityHelper>().SendCommandToApp("ready", "1");
            Assert.Equal("SendAppCommand:ready:1", sent);
            // The launcher ran and handed LuaHelper its handler; the image data file exists.
            Assert.Same(root, LuaHelper.LoadHelper);
            Assert.Equal("{}", File.ReadAllText(json));
            Assert.DoesNotContain(log.Lines, l => l.Contains("Exception"));
        }
    }
}
