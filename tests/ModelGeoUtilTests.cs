/*
 * Runs the model animation controller and the coordinate helpers through Lua on a booted AppHost,
 * then calls the UtilTools file, hash, parsing, texture and hierarchy helpers and LogSystem
 * directly from C#. Lua results are read back as globals through the indexer, and Lua numbers
 * arrive as doubles, so expected values are written as 1.5, -1.0 and 2.0. The Lua-driven tests
 * call AppHost.Boot before they use AppHost.Lua. The file tests work inside a fresh
 * AppHost.TempDir folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using LuaInterface;
using UnityEngine;
using Xunit;

/// <summary>The model controller and the geo helpers from Lua; UtilTools and LogSystem.</summary>
public class ModelGeoUtilTests
{
    /// <summary>
    /// Creates a named child under parent; passing false to SetParent keeps the new object's local
    /// position, rotation and scale instead of adjusting them to hold its world pose.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    [Fact]
    public void ModelControllerPlaysClipsAndSoundsFromLua()
    {
        AppHost.Boot();
        GameObject model = new GameObject("Model");
        // The Animator sits on a child, and OnInit(model) finds it below the root; its clip list
        // is what DoPlayAnimation and HaveAnimation consult, so 'walk' returns its length of 1.5.
        Animator animator = Child(model, "Body").AddComponent<Animator>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController
        {
            animationClips = new[] { new AnimationClip { name = "walk", length = 1.5f }, new AnimationClip { name = "jump", length = 0.8f } }
        };
        AudioSource voice = Child(model, "Voice").AddComponent<AudioSource>();
        voice.clip = new AudioClip { length = 2f };
        // Step has no clip, so DoPlaySound('Step') returns -1 even though the source ends up
        // enabled and playing.
        AudioSource step = Child(model, "Step").AddComponent<AudioSource>();
        // The Animator starts disabled, is still disabled after StopAnimation, and is enabled
        // after AnimatorEnabled(true).
        animator.enabled = false;
        LuaState lua = AppHost.Lua;
        lua["model"] = model;
        lua.DoString(@"c = ARModelAnimationController.New() c:OnInit(model)
            walk = c:DoPlayAnimation('walk') fly = c:DoPlayAnimation('fly')
            hasJump = c:HaveAnimation('jump') hasFly = c:HaveAnimation('fly')
            voiceLen = c:DoPlaySound('Voice') stepLen = c:DoPlaySound('Step') hasVoice = c:HaveSound('Voice') hasNope = c:HaveSound('Nope')
            c:SetSoundVolume(3)");
        Assert.Equal(1.5, lua["walk"]);
        Assert.Equal("walk", animator.currentState);
        // An unknown clip name returns -1, and HaveAnimation and HaveSound answer false for names
        // the model lacks.
        Assert.Equal(-1.0, lua["fly"]);
        Assert.True((bool)lua["hasJump"] && (bool)lua["hasVoice"]);
        Assert.False((bool)lua["hasFly"] || (bool)lua["hasNope"]);
        Assert.Equal(2.0, lua["voiceLen"]);
        Assert.Equal(-1.0, lua["stepLen"]);
        // Playing Step after Voice leaves Voice disabled and Step enabled, so of these two sources
        // only the last one requested stays on.
        Assert.False(voice.enabled);
        Assert.True(step.enabled && step.isPlaying);
        // SetSoundVolume(3) leaves the voice source at volume 1.
        Assert.Equal(1f, voice.volume);
        lua.DoString("c:StopAnimation() stopped = true c:StopAudio()");
        Assert.False(animator.enabled);
        Assert.False(step.enabled);
        // After OnRelease, both play calls answer -1, the same as for names the controller never
        // had.
        lua.DoString("c:AnimatorEnabled(true) c:OnRelease() after = c:DoPlayAnimation('walk') afterSound = c:DoPlaySound('Voice')");
        Assert.True(animator.enabled);
        Assert.Equal(-1.0, lua["after"]);
        Assert.Equal(-1.0, lua["afterSound"]);
    }

    [Fact]
    public void CoordinateConversionFromLua()
    {
        AppHost.Boot();
        LuaState lua = AppHost.Lua;
        // MillierConvertion returns a two-element C# array, which Lua indexes from 0. Arguments
        // (0, 90) put the point 90 degrees of arc along x with y at 0, and (45, 0) gives a y
        // between 5,000,000 and 5,600,000. pcall catches the error that LatLng.New raises when it
        // is given one argument.
        lua.DoString(@"C = CoordinateConversion
            pi = C.degreeToRadian(180) right = C.radianToDegree(math.pi / 2)
            m = C.MillierConvertion(0, 90) mx, my, mlen = m[0], m[1], m.Length
            north = C.MillierConvertion(45, 0)[1]
            o = LatLng.New(0, 0) b = LatLng.New(1, 0)
            oneDegree = C.calculateLineDistance(o, b)
            east = LatLng.New(0, 0.001)
            flat = C.desPointXY1(o, east) mill = C.get2DPoint(o, east) arc = C.get2DPointAndArc(o, LatLng.New(0.001, 0))
            sw = C.getTest(o, LatLng.New(-0.001, -0.001))
            b.latitude = 2 lat = b.latitude fix = C.dis_fix
            ok, err = pcall(LatLng.New, 1)");
        // This is the length of one degree of arc on a sphere of EARTH_RADIUS.
        // calculateLineDistance from (0,0) to (1,0) must equal it, and offsets of 0.001 degree map
        // to a thousandth of it.
        double degree = CoordinateConversion.EARTH_RADIUS * Math.PI / 180;
        Assert.Equal(Math.PI, (double)lua["pi"], 9);
        Assert.Equal(90, (double)lua["right"], 9);
        Assert.Equal(degree * 90, (double)lua["mx"], 3);
        Assert.Equal(0, (double)lua["my"], 6);
        Assert.Equal(2L, Convert.ToInt64(lua["mlen"]));
        Assert.InRange((double)lua["north"], 5000000, 5600000);
        Assert.Equal(degree, (double)lua["oneDegree"], 3);
        LuaTable flat = lua.GetTable("flat"), mill = lua.GetTable("mill"), arc = lua.GetTable("arc"), sw = lua.GetTable("sw");
        // desPointXY1 and get2DPoint put an offset in LatLng's second argument on x with z at 0;
        // get2DPointAndArc puts an offset in the first argument on z with x at 0.
        Assert.Equal(degree / 1000, (double)flat["x"], 2);
        Assert.Equal(0, (double)flat["z"], 6);
        Assert.Equal(degree / 1000, (double)mill["x"], 2);
        Assert.Equal(0, (double)arc["x"], 2);
        Assert.Equal(degree / 1000, (double)arc["z"], 2);
        Assert.True((double)sw["x"] < -100 && (double)sw["z"] < -100);
        Assert.Equal(2.0, lua["lat"]);
        Assert.Equal(0.3, (double)lua["fix"], 6);
        Assert.False((bool)lua["ok"]);
        Assert.Contains("LatLng.New", (string)lua["err"]);
    }

    [Fact]
    public void UnzipAndCopyDirectoryFollowTheirRules()
    {
        string dir = AppHost.TempDir();
        // The archive holds directory entries ("a/", "e/"), nested and top-level files, and an
        // entry whose name climbs out with "../"; that entry must not be written beside the output
        // folder.
        string zip = AppHost.Zip(Path.Combine(dir, "pack.zip"), ("a/", new byte[0]), ("a/b.txt", AppHost.Text("b")), ("c.txt", AppHost.Text("c")), ("../evil.txt", AppHost.Text("x")), ("e/", new byte[0]));
        string outDir = Path.Combine(dir, "out") + "/";
        UtilTools.UnzipDir(outDir, zip);
        // A second unzip over the files from the first must not throw.
        UtilTools.UnzipDir(outDir, zip);
        Assert.Equal("b", File.ReadAllText(outDir + "a/b.txt"));
        Assert.Equal("c", File.ReadAllText(outDir + "c.txt"));
        Assert.True(Directory.Exists(outDir + "e"));
        Assert.False(File.Exists(Path.Combine(dir, "evil.txt")));
        // A path with no archive behind it returns without an exception.
        UtilTools.UnzipDir(outDir, Path.Combine(dir, "none.zip"));

        string src = Path.Combine(dir, "src"), dest = Path.Combine(dir, "dest");
        Directory.CreateDirectory(Path.Combine(src, "sub"));
        Directory.CreateDirectory(dest);
        foreach (string f in new[] { "x.png", "y.txt", "sub/z.PNG", "sub/w.txt" }) File.WriteAllText(Path.Combine(src, f), "new " + f);
        File.WriteAllText(Path.Combine(dest, "x.png"), "old");
        // A file is copied only if its extension is on the list, compared without case, so z.PNG
        // passes ".png". Subfolders are walked, and the existing x.png in dest is overwritten with
        // the new content.
        UtilTools.CopyDirectory(src, dest, new List<string> { ".png" });
        Assert.Equal("new x.png", File.ReadAllText(Path.Combine(dest, "x.png")));
        Assert.True(File.Exists(Path.Combine(dest, "sub", "z.PNG")));
        Assert.False(File.Exists(Path.Combine(dest, "y.txt")) || File.Exists(Path.Combine(dest, "sub", "w.txt")));
        // With no extension list, every file is copied into a destination folder that did not
        // exist before.
        UtilTools.CopyDirectory(src, Path.Combine(dir, "all"));
        Assert.True(File.Exists(Path.Combine(dir, "all", "sub", "w.txt")));
    }

    [Fact]
    public void HashesParsingAndUrlEncoding()
    {
        // GetMD52 is the MD5 of the UTF-8 bytes written as lowercase two-digit hex.
        string md5 = string.Concat(MD5.HashData(Encoding.UTF8.GetBytes("luaScript")).Select(b => b.ToString("x2")));
        Assert.Equal(md5, UtilTools.GetMD52("luaScript"));
        // An empty string is hashed as the text "default_image".
        Assert.Equal(UtilTools.GetMD52("default_image"), UtilTools.GetMD52(""));
        // GetMD5 hashes the UTF-16 bytes and formats each byte with "x" and no padding. A byte of
        // 0x0A adds "a" rather than "0a", so the result can be shorter than 32 characters.
        string unpadded = string.Concat(MD5.HashData(Encoding.Unicode.GetBytes("photo")).Select(b => b.ToString("x")));
        Assert.Equal(unpadded, UtilTools.GetMD5("photo"));
        Assert.Equal(new Vector3(1, 2, 3), UtilTools.Str1ToVec3("1 2 3"));
        // A doubled space makes the parse fail, and the result falls back to Vector3.zero.
        Assert.Equal(Vector3.zero, UtilTools.Str1ToVec3("1  2 3"));
        // Str2ToVec3 puts its two numbers on x and z and leaves y at 0.
        Assert.Equal(new Vector3(3, 0, 4), UtilTools.Str2ToVec3("3 4"));
        Vector4 v4 = UtilTools.StrToVec4("1 0 0 90");
        Assert.Equal(90, v4.w);
        // StrToVec4 with only three parts returns a vector whose x is 0.
        Assert.Equal(0, UtilTools.StrToVec4("1 0 0").x);
        // A dot is the decimal point on a device whose locale writes a comma.
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { Assert.Equal(new Vector3(1.5f, 0, 2.25f), UtilTools.Str2ToVec3("1.5 2.25")); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        Assert.Equal("http://x/" + WWW.EscapeURL("图片") + "/a b/" + WWW.EscapeURL("头像") + ".png", UtilTools.UrlEncoder("http://x/图片/a b/头像.png"));
    }

    [Fact]
    public void TexturesLayersChildrenAndFolders()
    {
        Texture2D src = new Texture2D(4, 2);
        for (int x = 0; x < 4; x++) for (int y = 0; y < 2; y++) src.SetPixel(x, y, x < 2 ? Color.black : Color.white);
        // The left half of the 4x2 source is black and the right half white. At 2x1 the first
        // pixel is black and the second has red 0.5, so the scaler blends source pixels rather
        // than copying a single one.
        Texture2D scaled = UtilTools.ScaleTexture(src, 2, 1);
        Assert.Equal(2, scaled.width);
        Assert.Equal(0, scaled.GetPixel(0, 0).r, 2);
        Assert.Equal(0.5, scaled.GetPixel(1, 0).r, 2);

        GameObject root = new GameObject("Root");
        GameObject leaf = Child(Child(root, "Mid"), "Leaf");
        leaf.SetActive(false);
        // SetLayer reaches Leaf two levels down even though Leaf is inactive.
        UtilTools.SetLayer(root.transform, 5);
        Assert.Equal(5, leaf.layer);
        GameObject moved = new GameObject("Moved");
        moved.transform.localPosition = new Vector3(5, 5, 5);
        moved.transform.localScale = new Vector3(2, 2, 2);
        root.transform.localPosition = new Vector3(1, 0, 0);
        // AddChild puts Moved under Root and resets its local position to zero and its local scale
        // to one, whatever they were and wherever Root stands.
        UtilTools.AddChild(root.transform, moved.transform);
        Assert.Same(root.transform, moved.transform.parent);
        Assert.Equal(Vector3.zero, moved.transform.localPosition);
        Assert.Equal(Vector3.one, moved.transform.localScale);
        // Each download folder is persistentDataPath plus a fixed folder name and a trailing
        // slash.
        Assert.Equal(Application.persistentDataPath + "/DownLoadImage/", UtilTools.GetImageDownLoadUrl());
        Assert.Equal(Application.persistentDataPath + "/DownLoadAudio/", UtilTools.GetAudioDownLoadUrl());
        Assert.Equal(Application.persistentDataPath + "/DownLoadVideo/", UtilTools.GetVideoDownLoadUrl());
    }

    [Fact]
    public void LogSystemPrintsOnlyWhileDebugIsSet()
    {
        // LogSystem.Log writes only when isDebug is true at the time of the call; the capture ends
        // with the block.
        using (AppHost.Log log = new AppHost.Log())
        {
            LogSystem.isDebug = false;
            LogSystem.Log("quiet");
            LogSystem.isDebug = true;
            LogSystem.Log("loud");
            Assert.False(log.Has("quiet"));
            Assert.True(log.Has("loud"));
        }
    }
}
