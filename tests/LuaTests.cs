/*
 * Checks the Lua side of the boot: the default launcher's command handler, launchers supplied
 * through AppHost.BootWith with require, per-frame Update and script errors, UTF-8 text in both
 * directions, LuaLoader's script bundle, wrapped calls failing as Lua errors, and delegates built
 * from Lua functions.
 */
using System;
using LuaInterface;
using UnityEngine;
using Xunit;

public class LuaTests
{
    [Fact]
    public void AppCommandReachesTheLaunchersHandler()
    {
        using (AppHost.Log log = new AppHost.Log())
        {
            GameObject root = AppHost.Boot();
            root.SendMessage("SendCommandByApp", "{\"command\":\"LUA:hello\",\"content\":{\"a\":1}}");
            // The default launcher is expected to log the command without its prefix, a tab, then
            // the content.
            Assert.True(log.Has("hello\t{\"a\":1}"));
        }
    }

    [Fact]
    public void LauncherRequiresModulesAndItsUpdateRunsEveryFrame()
    {
        AppHost.BootWith(
            ("launcher.lua.bytes", "local h = require 'util.helper'\nframes = {}\nfunction Update(dt) frames[#frames + 1] = h.scale * dt end\nok, err = pcall(require, 'broken')"),
            ("util/helper.lua.bytes", "return { scale = 2 }"),
            ("broken.lua.bytes", "local a\n= = 1"));
        Assert.Contains("broken:2: unexpected symbol near '='", (string)AppHost.Lua["err"]);
        FrameLoop.Step(0.25f);
        LuaTable frames = AppHost.Lua.GetTable("frames");
        Assert.True(frames.Length >= 1);
        // One 0.25 s step makes Update store 2 × 0.25 = 0.5 as the newest entry; the launcher has
        // no LateUpdate, and luaLateUpdateFunc stays null.
        Assert.Equal(0.5, (double)frames[frames.Length]);
        Assert.Null(StartApp.luaLateUpdateFunc);
    }

    [Fact]
    public void TextOtherThanAsciiCrossesBothWays()
    {
        using (AppHost.Log log = new AppHost.Log())
        {
            AppHost.BootWith(("launcher.lua.bytes", "print('图片')"));
            AppHost.Lua["place"] = "地图";
            AppHost.Lua.DoString("bytes = #place print(place .. '!')");
            Assert.True(log.Has("图片") && log.Has("地图!"));
            // Each of the two characters takes three UTF-8 bytes, and Lua's # counts bytes, giving
            // 6.
            Assert.Equal(6.0, AppHost.Lua["bytes"]);
        }
    }

    [Fact]
    public void LuaLoaderReadsItsBundleThroughThePackageUrl()
    {
        AppHost.Boot();
        string data = AppHost.TempDir();
        AppHost.Zip(System.IO.Path.Combine(data, "assets", "LuaAssets", UtilTools.GetMD52("luaScript") + ".script"),
            ("Assets/LuaAssets/ui/login.lua.bytes", AppHost.Text("ui")));
        Application.dataPath = data;
        try
        {
            LuaLoader loader = new GameObject("Loader").AddComponent<LuaLoader>();
            loader.StartCoroutine(loader.OnInit());
            // OnInit reads the bundle in a coroutine, so frames are stepped until the script,
            // named by its dotted path, can be loaded.
            Assert.True(FrameLoop.RunUntil(() => LuaLoader.LoadScriptBundle("ui.login.lua") != null));
            Assert.Equal("ui", System.Text.Encoding.UTF8.GetString(LuaLoader.LoadScriptBundle("ui.login.lua")));
        }
        finally { Application.dataPath = null; }
    }

    [Fact]
    public void ErrorInTheLauncherIsLoggedAndTheLoopGoesOn()
    {
        using (AppHost.Log log = new AppHost.Log())
        {
            // With false, Boot does not require the image data; the error is still logged with
            // chunk name and line, and a later frame runs.
            GameObject root = AppHost.BootWith(false, ("launcher.lua.bytes", "error('launcher broke')"));
            Assert.True(log.Has("launcher:1: launcher broke"));
            FrameLoop.Step();
            Assert.NotNull(root.GetComponent<UnityHelper>());
        }
    }

    [Fact]
    public void WrongArgumentsAndExceptionsInWrapsBecomeLuaErrors()
    {
        AppHost.Boot();
        // Each pcall covers one failure: too few arguments, a string for a number, a C# exception
        // from nil, an unknown member.
        AppHost.Lua.DoString(@"
            okCount, errCount = pcall(LuaHelper.SetLog)
            okType, errType = pcall(CoordinateConversion.degreeToRadian, 'north')
            okThrow, errThrow = pcall(LuaHelper.GetComponents, nil, typeof(LuaHelper), {})
            okMissing, errMissing = pcall(function() return LuaHelper.noSuchThing.x end)");
        LuaState lua = AppHost.Lua;
        Assert.False((bool)lua["okCount"]);
        Assert.Contains("takes '0' arguments", (string)lua["errCount"]);
        Assert.False((bool)lua["okType"]);
        Assert.Contains("number expected, got string", (string)lua["errType"]);
        Assert.False((bool)lua["okThrow"]);
        Assert.Contains("Object reference not set", (string)lua["errThrow"]);
        Assert.False((bool)lua["okMissing"]);
    }

    [Fact]
    public void DelegateFromLuaFunctionWithSelfReturnsItsValue()
    {
        AppHost.Boot();
        ScrollItemView item = new GameObject("item").AddComponent<ScrollItemView>();
        LuaState lua = AppHost.Lua;
        lua["item"] = item;
        // The table stays self on every call, so self.item is returned each time.
        lua.DoString("creator = UIScrollView.delegateCreateNewItem(function(self) self.calls = (self.calls or 0) + 1 return self.item end, { item = item })");
        UIScrollView.delegateCreateNewItem create = (UIScrollView.delegateCreateNewItem)lua["creator"];
        Assert.Same(item, create());
        Assert.Same(item, create());
        lua.DoString("same = (creator == creator) and (item == item)");
        Assert.True((bool)lua["same"]);
    }
}
