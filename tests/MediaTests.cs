/*
 * Tests downloads, caches and playback against a LoopbackServer made for each test instance and
 * closed in Dispose. The constructor boots the app and sets the Lua global bad to a path the
 * server answers with 404. Add creates a named GameObject carrying the component and exposes it to
 * Lua under that name for colon calls. Downloads finish over frames, so tests step frames until
 * results appear and use hit counts to tell cache hits from new requests.
 */
using System;
using System.IO;
using LuaInterface;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using Xunit;

/// <summary>Downloads, caches and playback, against a loopback server.</summary>
public class MediaTests : IDisposable
{
    readonly LoopbackServer server = new LoopbackServer();
    readonly LuaState lua;

    public MediaTests()
    {
        AppHost.Boot();
        lua = AppHost.Lua;
        lua["bad"] = server.Root + "/none.bin";
    }

    public void Dispose() { server.Dispose(); }

    /// <summary>
    /// Encodes a w by h texture as PNG bytes, so tests can check the decoded size.
    /// </summary>
    static byte[] Png(int w, int h)
    {
        Texture2D t = new Texture2D(w, h);
        t.SetPixel(0, 0, Color.white);
        return t.EncodeToPNG();
    }

    T Add<T>(string name) where T : Component
    {
        T c = new GameObject(name).AddComponent<T>();
        lua[name] = c;
        return c;
    }

    [Fact]
    public void ImageDownloadCachesFailsAndStops()
    {
        string url = server.Url("/img/a.png", Png(4, 2));
        lua["url"] = url;
        lua["slow"] = server.Url("/img/b.png", Png(1, 1));
        Add<AsyncImageDownload>("dl");
        // The handler stores false when no texture arrives, telling a failure apart from a request
        // still pending (nil).
        lua.DoString(@"res = {}
            h = AsyncImageDownload.ImageSetHandler(function(tex, p) res[p.n] = tex or false end)
            dl:SetImage(url, h, {n = 1}) dl:SetImage(bad, h, {n = 2}) dl:SetImage('', h, {n = 3})");
        LuaTable res = lua.GetTable("res");
        // The empty URL is answered at once, before any frame is stepped.
        Assert.Equal(false, res[3]);
        Assert.True(FrameLoop.RunUntil(() => res[1] != null && res[2] != null));
        Assert.Equal(4, ((Texture2D)res[1]).width);
        Assert.Equal(false, res[2]);
        // The cache file is named by the hash of the full URL, under DownLoadImage in the
        // persistent folder.
        Assert.True(File.Exists(Application.persistentDataPath + "/DownLoadImage/" + url.GetHashCode()));
        // The cached URL is answered within the call, so res[4] is read without stepping and hits
        // stay 1; StopLoading drops the slow request, leaving res[5] nil 30 frames later.
        lua.DoString("dl:SetImage(url, h, {n = 4}) dl:SetImage(slow, h, {n = 5}) dl:StopLoading()");
        Assert.Equal(2, ((Texture2D)res[4]).height);
        Assert.Equal(1, server.HitsOf("/img/a.png"));
        for (int i = 0; i < 30; i++) { FrameLoop.Step(); System.Threading.Thread.Sleep(5); }
        Assert.Null(res[5]);
    }

    [Fact]
    public void AudioAndVideoDownloadsCacheAndReportFailure()
    {
        string song = server.Url("/a/song.ogg", AppHost.Text("ogg"));
        string clip = server.Url("/v/clip.mov", AppHost.Text("mov"));
        lua["song"] = song;
        lua["clip"] = clip;
        lua["track"] = server.Url("/a/track", AppHost.Text("no extension"));
        lua["query"] = server.Url("/a/theme.ogg", AppHost.Text("ogg")) + "?v=2";
        Add<AsyncAudioDownload>("audio");
        Add<AsyncVideoDownload>("video");
        // Handlers are built both with a self table, taking (self, u, p), and without, taking (u,
        // p).
        lua.DoString(@"res = {}
            audio:SetAudio(song, AsyncAudioDownload.AudioSetHandler(function(self, u, p) res[p.n] = u end, {}), {n = 1})
            audio:SetAudio(bad, AsyncAudioDownload.AudioSetHandler(function(u, p) res.audioBad = u end), {n = 2})
            video:SetVideo(clip, AsyncVideoDownload.VideoSetHandler(function(u) res.video = u end))
            video:SetVideo(bad, AsyncVideoDownload.VideoSetHandler(function(u) res.videoBad = u or false end))
            audio:SetAudio(track, AsyncAudioDownload.AudioSetHandler(function(u, p) res.track = u end), {})
            audio:SetAudio(query, AsyncAudioDownload.AudioSetHandler(function(u, p) res.query = u end), {})");
        LuaTable res = lua.GetTable("res");
        Assert.True(FrameLoop.RunUntil(() => res[1] != null && res["video"] != null && res["videoBad"] != null && res["track"] != null && res["query"] != null));
        // The extension comes from the path alone: none for "track", "ogg" for a URL with a query.
        Assert.Equal("no extension", File.ReadAllText(((string)res["track"]).Substring(7)));
        Assert.EndsWith(".ogg", (string)res["query"]);
        string audioFile = (string)res[1], videoFile = (string)res["video"];
        Assert.StartsWith("file://" + UtilTools.GetAudioDownLoadUrl(), audioFile);
        Assert.EndsWith(".ogg", audioFile);
        Assert.Equal("ogg", File.ReadAllText(audioFile.Substring(7)));
        Assert.StartsWith("file://" + UtilTools.GetVideoDownLoadUrl(), videoFile);
        // Video is stored with .mp4 whatever the source extension, here .mov.
        Assert.EndsWith(".mp4", videoFile);
        // A failed video download calls its handler with nil; the failed audio download is
        // expected to set nothing.
        Assert.Equal(false, res["videoBad"]);
        Assert.Null(res["audioBad"]);
        lua.DoString(@"res[1] = nil res.video = nil
            audio:SetAudio(song, AsyncAudioDownload.AudioSetHandler(function(u, p) res[1] = u end), {})
            video:SetVideo(clip, AsyncVideoDownload.VideoSetHandler(function(u) res.video = u end))");
        // Repeat requests come from the cache within the call: same file URLs, no more hits.
        Assert.Equal(audioFile, res[1]);
        Assert.Equal(videoFile, res["video"]);
        Assert.Equal(1, server.HitsOf("/a/song.ogg"));
        Assert.Equal(1, server.HitsOf("/v/clip.mov"));
    }

    [Fact]
    public void AudioComponentLoadsThenPlaysAndCountsMilliseconds()
    {
        lua["song"] = server.Url("/a/theme.mp3", AppHost.Text("mp3"));
        AudioComponent ac = Add<AudioComponent>("ac");
        GameObject child = new GameObject("Src");
        child.transform.SetParent(ac.transform);
        AudioSource source = child.AddComponent<AudioSource>();
        // Play comes before any clip; once the download completes the clip plays and the callback
        // gets caller as self and the tag.
        lua.DoString(@"caller = {}
            ac:OnInit(caller, function(self, p) loaded = p.tag playingThen = self == caller end, false)
            ac:Play()
            ac:SetUrl(song, {tag = 'theme'})");
        Assert.True(FrameLoop.RunUntil(() => lua["loaded"] != null));
        Assert.True(source.isPlaying && ac.complete && (bool)lua["playingThen"]);
        System.Threading.Thread.Sleep(60);
        lua.DoString("ms = ac:GetCurrentTimeMs() ac:SetLoop(true) ac:Pause()");
        // After the 60 ms sleep the elapsed time in milliseconds is checked loosely, from 50 to
        // 5000.
        Assert.InRange((double)lua["ms"], 50, 5000);
        Assert.True(source.loop);
        Assert.False(source.isPlaying);
        lua.DoString("ac:Play() ac:Stop()");
        Assert.False(source.isPlaying);
        lua.DoString("ac:Clear()");
        // Clear is expected to leave the loaded clip on the source.
        Assert.NotNull(source.clip);

        // A second track replaces the first: one loader, one load, the second clip.
        lua["one"] = server.Url("/a/one.mp3", AppHost.Text("1"));
        lua["two"] = server.Url("/a/two.mp3", AppHost.Text("2"));
        lua.DoString(@"loads = 0
            ac:OnInit(caller, function(self, p) loads = loads + 1 loaded = p.tag end, false)
            ac:SetUrl(one, {tag = 'one'}) ac:SetUrl(two, {tag = 'two'})");
        // Two SetUrl calls in a row must give one AsyncAudioDownload and a single load, of the
        // second track; the 30 extra frames leave room for any stray callback.
        Assert.True(FrameLoop.RunUntil(() => (double)lua["loads"] > 0));
        for (int i = 0; i < 30; i++) { FrameLoop.Step(); System.Threading.Thread.Sleep(5); }
        Assert.Equal(1.0, lua["loads"]);
        Assert.Equal("two", lua["loaded"]);
        Assert.Single(ac.GetComponents<AsyncAudioDownload>());
    }

    [Fact]
    public void VideoComponentPlaysPacksAlphaAndToggles()
    {
        string file = Path.Combine(AppHost.TempDir(), "my clip.mp4");
        File.WriteAllText(file, "video");
        GameObject screen = new GameObject("Screen");
        MeshRenderer quad = screen.AddComponent<MeshRenderer>();
        GameObject player = new GameObject("Player");
        player.transform.SetParent(screen.transform);
        MediaPlayer mp = player.AddComponent<MediaPlayer>();
        MeshRenderer inner = player.AddComponent<MeshRenderer>();
        ARVideoComponent vc = screen.AddComponent<ARVideoComponent>();
        lua["vc"] = vc;
        lua["screen"] = screen;
        lua["path"] = "file://" + file;
        // Time reads 0 before playback. Packing mode 2 selects TopBottom and puts the packed-alpha
        // shader on the given object's renderer; mode 1, below, selects LeftRight without an
        // object.
        lua.DoString(@"frames = 0 before = vc:GetCurrentTimeMs()
            vc:SetVideo({}, function(self) frames = frames + 1 end)
            vc:SetVideoAlphaPacking(true, 2, screen)
            vc:Play(path)");
        Assert.Equal(0.0, lua["before"]);
        Assert.Equal(AlphaPacking.TopBottom, mp.m_AlphaPacking);
        Assert.Equal("AVProVideo/Unlit/Transparent (texture+color+fog+packed alpha)", quad.material.shader.name);
        // The space in the file name must appear percent-encoded in the player's path.
        Assert.Contains("my%20clip.mp4", mp.m_VideoPath);
        for (int i = 0; i < 3; i++) FrameLoop.Step();
        // The callback runs once per successful Play: 1 after the first, still 1 after playing
        // bad, 2 after playing the file again.
        Assert.Equal(1.0, lua["frames"]);
        System.Threading.Thread.Sleep(30);
        lua.DoString("ms = vc:GetCurrentTimeMs() vc:UpdateRenderComponents(false) vc:Stop() vc:Close()");
        Assert.True((double)lua["ms"] >= 20);
        // UpdateRenderComponents(false) disables the renderer on the player's object.
        Assert.False(inner.enabled);
        lua.DoString("vc:SetVideoAlphaPacking(true, 1, nil) vc:Play(bad)");
        for (int i = 0; i < 3; i++) FrameLoop.Step();
        Assert.Equal(AlphaPacking.LeftRight, mp.m_AlphaPacking);
        Assert.Equal(1.0, lua["frames"]);
        lua.DoString("vc:Play(path)");
        for (int i = 0; i < 3; i++) FrameLoop.Step();
        Assert.Equal(2.0, lua["frames"]);
    }

    [Fact]
    public void ImageLoaderDownloadsOnItsThreadThenReadsTheFile()
    {
        string url = server.Url("/thumb.png", Png(3, 3));
        LoadImageHelper.LoadImageParam p = new LoadImageHelper.LoadImageParam { id = 1 };
        Texture2D got = null;
        int calls = 0;
        // The missing image would add 100 if it ever called back; the later count of 2 shows it
        // does not.
        LoadImageHelper.Instance.AddLoaderTask(url, (t, q) => { got = t; calls++; }, p);
        LoadImageHelper.Instance.AddLoaderTask(server.Root + "/missing.png", new Vector2(8, 8), (t, q) => calls += 100, null);
        Assert.True(FrameLoop.RunUntil(() => calls > 0));
        Assert.Equal(3, got.width);
        // The cache path, ImageDownLoadUrl plus the URL's hash, is written into the parameter.
        Assert.Equal(UnityHelper.ImageDownLoadUrl + url.GetHashCode(), p.tmpPath);
        // The same URL at another size comes from the cache file: one more call, still one hit.
        LoadImageHelper.Instance.AddLoaderTask(url, new Vector2(2, 2), (t, q) => calls++, p);
        Assert.True(FrameLoop.RunUntil(() => calls > 1));
        FrameLoop.RunUntil(() => false, 20);
        Assert.Equal(2, calls);
        Assert.Equal(1, server.HitsOf("/thumb.png"));

        // A body cut off partway leaves no cache file, and a cache file gone before the worker reads
        // it does not stop the requests after it.
        string cut = server.Url("/cut.png", new byte[200000]);
        server.Cut["/cut.png"] = true;
        server.Delays["/slow.png"] = 300;
        LoadImageHelper.Instance.AddLoaderTask(cut, (t, q) => calls += 100, null);
        LoadImageHelper.Instance.AddLoaderTask(server.Url("/slow.png", Png(1, 1)), (t, q) => calls++, null);
        LoadImageHelper.Instance.AddLoaderTask(url, (t, q) => calls += 100, null);
        File.Delete(UnityHelper.ImageDownLoadUrl + url.GetHashCode());
        LoadImageHelper.Instance.AddLoaderTask(server.Url("/after.png", Png(2, 2)), (t, q) => calls++, null);
        // From 2, the slow and after images add one each, making 4; the cut body and the task
        // whose cache file was deleted must not call back, as either adds 100.
        Assert.True(FrameLoop.RunUntil(() => calls == 4));
        // The truncated body leaves no file in the image cache.
        Assert.False(File.Exists(UnityHelper.ImageDownLoadUrl + cut.GetHashCode()));
    }

    [Fact]
    public void ServerImageReachesLuaAndTargetImageLandsOnTheRenderer()
    {
        lua["url"] = server.Url("/target.png", Png(5, 5));
        GameObject target = new GameObject("Target");
        MeshRenderer r = target.AddComponent<MeshRenderer>();
        lua["target"] = target;
        lua["plain"] = new GameObject("Plain");
        lua.DoString(@"LuaHelper.LoadServerUrlImage({}, function(self, tex, p) served = tex tag = p.tag end, url, {tag = 's'})
            noObj = LuaHelper.LoadArTagetImage(nil, url, 3)
            noRenderer = LuaHelper.LoadArTagetImage(plain, url, 3)
            started = LuaHelper.LoadArTagetImage(target, url, 3)");
        // False for a nil object and for an object without a renderer; true once loading starts.
        Assert.False((bool)lua["noObj"] || (bool)lua["noRenderer"]);
        Assert.True((bool)lua["started"]);
        // When done, the target is expected to be inactive, with the texture on its material and
        // the scale set to (-1, -1).
        Assert.True(FrameLoop.RunUntil(() => lua["served"] != null && !target.activeSelf));
        Assert.Equal("s", lua["tag"]);
        Assert.Equal(5, r.material.mainTexture.width);
        Assert.Equal(new Vector2(-1, -1), r.material.mainTextureScale);
    }
}
