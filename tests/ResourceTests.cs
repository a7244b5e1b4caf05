/*
 * Points ResLoader, LuaHelper and AssetBundleManager at throwaway folder layouts and checks what
 * they load, count and release. BootOn fills fresh streaming, persistent and Resources folders,
 * writes a manifest bundle whose text lists "bundle: dependency" lines, and boots. Each test then
 * drops zip archives named like bundles into streaming or persistent and starts loads from Lua or
 * C#. FrameLoop.RunUntil pumps frames until a callback or an operation is done. Whether a bundle
 * is still held is read through GetLoadedAssetBundle, which gives null once the bundle is
 * unloaded.
 */
using System;
using System.IO;
using LuaInterface;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Resources and asset bundles through ResLoader and AssetBundleManager.</summary>
public class ResourceTests
{
    const string Script = "0b5edd7afaea9e8d7038fb5b38cffa74.Android.script";
    /// <summary>
    /// The same bytes are written as the body of every prefab, sound and bundle entry in these
    /// tests.
    /// </summary>
    static readonly byte[] Prefab = AppHost.Text("placeholder");
    /// <summary>
    /// Each BootOn call sets these; tests use them to place bundle archives and Resources files.
    /// </summary>
    string streaming, persistent, resources;

    /// <summary>Boots on fresh streaming, persistent and Resources folders, with this manifest text (null: a manifest file that is no bundle).</summary>
    void BootOn(string manifest)
    {
        string dir = AppHost.TempDir();
        streaming = Path.Combine(dir, "StreamingAssets");
        persistent = Path.Combine(dir, "persistent");
        resources = Path.Combine(dir, "Resources");
        // The manifest is an archive named AssetBundles.Android with one entry,
        // AssetBundleManifest, that holds the text. For null, the archive is then overwritten with
        // plain text, so the file is not a bundle.
        AppHost.Zip(Path.Combine(streaming, "AssetBundles.Android"), ("AssetBundleManifest", AppHost.Text(manifest ?? "")));
        if (manifest == null) File.WriteAllText(Path.Combine(streaming, "AssetBundles.Android"), "no bundle");
        Directory.CreateDirectory(Path.Combine(persistent, "appscripts"));
        // The script is read from the current persistentDataPath, so this copy has to run before
        // the path is switched to the fresh folder.
        File.Copy(Path.Combine(Application.persistentDataPath, "appscripts", Script), Path.Combine(persistent, "appscripts", Script));
        Directory.CreateDirectory(Path.Combine(resources, "Models"));
        Application.streamingAssetsPath = streaming;
        Application.persistentDataPath = persistent;
        Resources.root = resources;
        try { AppHost.Boot(); }
        finally
        {
            Application.streamingAssetsPath = null;
            Application.persistentDataPath = null;
        }
    }

    /// <summary>
    /// Drops the error text and gives null when the bundle is not loaded.
    /// </summary>
    static LoadedAssetBundle Loaded(string name) { string e; return AssetBundleManager.GetLoadedAssetBundle(name, out e); }

    [Fact]
    public void LoadGameObjFromResourcesAndBundlesWithDependenciesAndUnload()
    {
        BootOn("mainpanel.android.model: common.android.model\n");
        File.WriteAllBytes(Path.Combine(resources, "Models", "box.prefab"), Prefab);
        // MainPanel's bundle is in streaming and its dependency, common, is in persistent, so a
        // dependency is also found in the persistent folder.
        AppHost.Zip(Path.Combine(streaming, "mainpanel.android.model"), ("Assets/Prefabs/UI/MainPanel.prefab", Prefab), ("Assets/Prefabs/UI/Other.prefab", Prefab));
        AppHost.Zip(Path.Combine(persistent, "common.android.model"), ("Assets/Common/font.txt", AppHost.Text("f")));
        LuaState lua = AppHost.Lua;
        // cb stores the asset, or false, under the request's tag: false marks a callback that came
        // without an asset, and nil means no callback yet. A received asset is cloned once more
        // through InstantiateObject. The empty path calls back before LoadGameObj returns.
        // 'Models/box.prefab' comes from the Resources folder, and 'Prefabs/UI/MainPanel.prefab'
        // from the bundle named after the lowercased file name plus ".android.model".
        lua.DoString(@"got = {} copies = {}
            function cb(self, asset, p)
                got[p.tag] = asset or false
                if asset then LuaHelper.InstantiateObject(self, function(s, clone) copies[p.tag] = clone end, asset.gameObj, {}) end
            end
            LuaHelper.LoadGameObj('', {}, cb, {tag = 'empty'})
            emptyAtOnce = got.empty == false
            LuaHelper.LoadGameObj('Models/box.prefab', {}, cb, {tag = 'res'})
            LuaHelper.LoadGameObj('Prefabs/UI/MainPanel.prefab', {}, cb, {tag = 'ui'})");
        Assert.True((bool)lua["emptyAtOnce"]);
        Assert.True(FrameLoop.RunUntil(() => lua.GetTable("got")["ui"] != null && lua.GetTable("got")["res"] != null));
        ResLoader.ILoadAsset res = (ResLoader.ILoadAsset)lua.GetTable("got")["res"];
        ResLoader.ILoadAsset ui = (ResLoader.ILoadAsset)lua.GetTable("got")["ui"];
        // Loaded assets are already instances named with "(Clone)", and the extra copy adds a
        // second suffix.
        Assert.Equal("box(Clone)", res.gameObj.name);
        Assert.Equal("MainPanel(Clone)", ui.gameObj.name);
        Assert.Equal("box(Clone)(Clone)", ((GameObject)lua.GetTable("copies")["res"]).name);
        Assert.NotNull(Loaded("common.android.model"));

        GameObject instance = ui.gameObj;
        lua["ui"] = ui;
        // The UI asset held the only reference to its bundle. Unloading it destroys the instance
        // and releases both the bundle and its dependency, and a later load of the same path works
        // again.
        lua.DoString("LuaHelper.UnloadGameObj(ui)");
        Assert.True(instance == null);
        Assert.Null(Loaded("mainpanel.android.model"));
        Assert.Null(Loaded("common.android.model"));
        lua.DoString("got.ui = nil LuaHelper.LoadGameObj('Prefabs/UI/MainPanel.prefab', {}, cb, {tag = 'ui'})");
        Assert.True(FrameLoop.RunUntil(() => lua.GetTable("got")["ui"] != null));

        // A load that fails, from Resources or from a bundle, once or again, calls back with no asset.
        lua.DoString("LuaHelper.LoadGameObj('Models/none.prefab', {}, cb, {tag = 'none'}) LuaHelper.LoadGameObj('x/UI/Gone.prefab', {}, cb, {tag = 'gone'})");
        Assert.True(FrameLoop.RunUntil(() => lua.GetTable("got")["none"] != null && lua.GetTable("got")["gone"] != null));
        lua.DoString("LuaHelper.LoadGameObj('x/UI/Gone.prefab', {}, cb, {tag = 'again'})");
        Assert.True(FrameLoop.RunUntil(() => lua.GetTable("got")["again"] != null));
        // The missing Resources prefab and the repeated request for the failed bundle both call
        // back without an asset.
        Assert.Equal(false, lua.GetTable("got")["none"]);
        Assert.Equal(false, lua.GetTable("got")["again"]);
    }

    [Fact]
    public void LoadAssetGivesEachKindFromResources()
    {
        BootOn("");
        Texture2D image = new Texture2D(3, 2);
        File.WriteAllBytes(Path.Combine(resources, "Models", "box.prefab"), Prefab);
        File.WriteAllText(Path.Combine(resources, "Models", "note.txt"), "hello");
        File.WriteAllBytes(Path.Combine(resources, "Models", "icon.png"), image.EncodeToPNG());
        File.WriteAllBytes(Path.Combine(resources, "Models", "song.mp3"), Prefab);
        ResLoader loader = ResLoader.Instance;
        // LoadAsset chooses by extension: .prefab gives an instantiated gameObj, .txt a txtAsset,
        // .png a textureAsset with the stored width, and .mp3 an AudioClip in uObj. An unknown
        // extension returns null for the whole result, while a known extension with no file
        // returns a result whose uObj is null.
        Assert.Equal("box(Clone)", loader.LoadAsset("Models/box.prefab").gameObj.name);
        Assert.Equal("hello", loader.LoadAsset("Models/note.txt").txtAsset.text);
        Assert.Equal(3, loader.LoadAsset("Models/icon.png").textureAsset.width);
        Assert.IsType<AudioClip>(loader.LoadAsset("Models/song.mp3").uObj);
        Assert.Null(loader.LoadAsset("Models/box.fbx"));
        Assert.Null(loader.LoadAsset("Models/none.prefab").uObj);
    }

    [Fact]
    public void ScenesLoadWithCallbackAndUnload()
    {
        AppHost.Boot();
        int called = 0;
        // The empty scene name never calls back, so called ends at 1. UnLoadScene with an empty
        // name returns without error, and a single FrameLoop.Step is enough for Arena to be
        // reported unloaded.
        ResLoader.Instance.LoadSceneASync("Arena", () => called++, true);
        ResLoader.Instance.LoadSceneASync("", () => called++, true);
        Assert.True(FrameLoop.RunUntil(() => called > 0));
        Assert.True(SceneManager.GetSceneByName("Arena").isLoaded);
        ResLoader.Instance.UnLoadScene("Arena");
        ResLoader.Instance.UnLoadScene("");
        FrameLoop.Step();
        Assert.Equal(1, called);
        Assert.False(SceneManager.GetSceneByName("Arena").isLoaded);
    }

    [Fact]
    public void ManagerRemapsVariantsRefusesFailedBundlesLoadsLevelsAndPicksLocation()
    {
        // The "@variants" line declares ui.sd and ui.hd as variants. With Variants ordered hd then
        // sd, main's dependency on ui.sd is remapped to ui.hd, which loads while ui.sd stays
        // unloaded.
        BootOn("main.android.model: ui.sd\n@variants: ui.sd ui.hd\nlevel.android.model:\n");
        AppHost.Zip(Path.Combine(streaming, "main.android.model"), ("Assets/Main.prefab", Prefab));
        AppHost.Zip(Path.Combine(streaming, "ui.hd"), ("Assets/Hd.prefab", Prefab));
        AppHost.Zip(Path.Combine(streaming, "ui.sd"), ("Assets/Sd.prefab", Prefab));
        AppHost.Zip(Path.Combine(streaming, "level.android.model"), ("Assets/Arena.unity", Prefab));
        AssetBundleManager.Variants = new[] { "hd", "sd" };
        AssetBundleLoadAssetOperation main = AssetBundleManager.LoadAssetAsync("main.android.model", "Main", typeof(GameObject));
        Assert.True(FrameLoop.RunUntil(() => main.IsDone()));
        Assert.NotNull(main.GetAsset<GameObject>());
        Assert.NotNull(Loaded("ui.hd"));
        Assert.Null(Loaded("ui.sd"));

        // A bundle with no file gives an operation that completes with a null asset. A second
        // request for that bundle returns no operation at all, so callers have to handle null.
        AssetBundleLoadAssetOperation missing = AssetBundleManager.LoadAssetAsync("missing.android.model", "X", typeof(GameObject));
        Assert.True(FrameLoop.RunUntil(() => missing.IsDone()));
        Assert.Null(missing.GetAsset<GameObject>());
        Assert.Null(AssetBundleManager.LoadAssetAsync("missing.android.model", "X", typeof(GameObject)));

        // The scene named in the request is reported loaded once the operation is done.
        AssetBundleLoadOperation level = AssetBundleManager.LoadLevelAsync("level.android.model", "Arena2", false);
        Assert.True(FrameLoop.RunUntil(() => level.IsDone()));
        Assert.True(SceneManager.GetSceneByName("Arena2").isLoaded);

        // A copy in persistent makes GetRealLoadUrl start with FirstDownloadingURL; without one,
        // as for ui.sd, it starts with BaseDownloadingURL.
        File.WriteAllBytes(Path.Combine(persistent, "ui.hd"), Prefab);
        Assert.StartsWith(AssetBundleManager.FirstDownloadingURL, AssetBundleManager.GetRealLoadUrl("ui.hd"));
        Assert.StartsWith(AssetBundleManager.BaseDownloadingURL, AssetBundleManager.GetRealLoadUrl("ui.sd"));

        // A manifest file that is no bundle is refused without an exception.
        using (AppHost.Log log = new AppHost.Log())
        {
            BootOn(null);
            Assert.False(log.Has("NullReferenceException"));
        }
    }

    [Fact]
    public void BundleCountsEveryRequestAndKeepsItsDependenciesUntilTheLast()
    {
        BootOn("panel.android.model: common.android.model\n");
        AppHost.Zip(Path.Combine(streaming, "panel.android.model"), ("Assets/UI/Panel.prefab", Prefab));
        AppHost.Zip(Path.Combine(streaming, "common.android.model"), ("Assets/Common/font.txt", AppHost.Text("f")));
        // Two requests while the bundle downloads, a third once it has loaded.
        AssetBundleLoadAssetOperation a = AssetBundleManager.LoadAssetAsync("panel.android.model", "Panel", typeof(GameObject));
        AssetBundleLoadAssetOperation b = AssetBundleManager.LoadAssetAsync("panel.android.model", "Panel", typeof(GameObject));
        Assert.True(FrameLoop.RunUntil(() => a.IsDone() && b.IsDone()));
        AssetBundleLoadAssetOperation c = AssetBundleManager.LoadAssetAsync("panel.android.model", "Panel", typeof(GameObject));
        Assert.True(FrameLoop.RunUntil(() => c.IsDone()));
        // The three requests took three references. Each of the first two unloads drops one (3 to
        // 2, then 2 to 1), and both bundles stay loaded; the third brings the count to 0 and
        // releases the panel together with its dependency.
        for (int i = 0; i < 2; i++)
        {
            AssetBundleManager.UnloadAssetBundle("panel.android.model");
            Assert.NotNull(Loaded("panel.android.model"));
            Assert.NotNull(Loaded("common.android.model"));
        }
        AssetBundleManager.UnloadAssetBundle("panel.android.model");
        Assert.Null(Loaded("panel.android.model"));
        Assert.Null(Loaded("common.android.model"));
    }

    [Fact]
    public void BundleWhoseDependencyFailedStillAnswers()
    {
        // Both bundles depend on gone.android.model, which has no archive.
        BootOn("panel.android.model: gone.android.model\nmenu.android.model: gone.android.model\n");
        AppHost.Zip(Path.Combine(streaming, "panel.android.model"), ("Assets/UI/Panel.prefab", Prefab));
        AppHost.Zip(Path.Combine(streaming, "menu.android.model"), ("Assets/UI/Menu.prefab", Prefab));
        LuaState lua = AppHost.Lua;
        // The wait ends only when answered is non-nil, so the panel's asset is delivered even
        // though its dependency failed.
        lua.DoString("LuaHelper.LoadGameObj('x/UI/Panel.prefab', {}, function(self, asset) answered = asset end, {})");
        Assert.True(FrameLoop.RunUntil(() => lua["answered"] != null));
        // A second failure of the same dependency does not stop the bundles that come after it.
        lua.DoString("LuaHelper.LoadGameObj('x/UI/Menu.prefab', {}, function(self, asset) menu = asset.gameObj end, {})");
        Assert.True(FrameLoop.RunUntil(() => lua["menu"] != null));
    }

    [Fact]
    public void TestLoadPrefabInstantiatesEveryPrefabOfItsBundle()
    {
        // TestLoadPrefab reads AssetsBundles/Android/prefabbundle.bundle from the folder above
        // dataPath and instantiates every prefab in it. Without the file, it logs "Couldn't open
        // file".
        string data = Path.Combine(AppHost.TempDir(), "Data");
        Application.dataPath = data;
        try
        {
            AppHost.Boot();
            using (AppHost.Log log = new AppHost.Log())
            {
                new GameObject("Tester").AddComponent<TestLoadPrefab>();
                // The result of the wait is not checked here; the assert on the next line reports
                // the failure.
                FrameLoop.RunUntil(() => log.Has("Couldn't open file"), 10);
                Assert.True(log.Has("Couldn't open file"));
                AppHost.Zip(Path.Combine(data, "..", "AssetsBundles", "Android", "prefabbundle.bundle"), ("Assets/A.prefab", Prefab), ("Assets/B.prefab", Prefab));
                new GameObject("Tester2").AddComponent<TestLoadPrefab>();
                FrameLoop.RunUntil(() => GameObject.Find("B(Clone)") != null, 10);
                Assert.NotNull(GameObject.Find("A(Clone)"));
                Assert.NotNull(GameObject.Find("B(Clone)"));
            }
        }
        finally { Application.dataPath = null; }
    }
}
