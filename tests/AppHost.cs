using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using LuaInterface;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the app as the Player does, and reaches its Lua state and its log.</summary>
static class AppHost
{
    /// <summary>Lays out the boot scene and steps frames until StartApp has read the image data.</summary>
    public static GameObject Boot(bool finish = true)
    {
        LuaHelper.imageConfigData = null;
        GameObject root = BootScene.Build();
        bool done = FrameLoop.RunUntil(() => LuaHelper.imageConfigData != null, finish ? 600 : 120);
        Assert.True(done || !finish, "the boot did not finish");
        return root;
    }

    /// <summary>Boots with a script bundle of its own: entries under Assets/LuaAssets/, in a fresh persistent folder.</summary>
    public static GameObject BootWith(params (string name, string code)[] scripts) { return BootWith(true, scripts); }
    public static GameObject BootWith(bool finish, params (string name, string code)[] scripts)
    {
        string dir = Path.Combine(Path.GetTempPath(), "arapp-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "appscripts"));
        using (ZipArchive zip = ZipFile.Open(Path.Combine(dir, "appscripts", "0b5edd7afaea9e8d7038fb5b38cffa74.Android.script"), ZipArchiveMode.Create))
            foreach (var s in scripts)
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("Assets/LuaAssets/" + s.name).Open())) w.Write(s.code);
        Application.persistentDataPath = dir;
        try { return Boot(finish); }
        finally { Application.persistentDataPath = null; }
    }

    public static LuaState Lua
    {
        get { return (LuaState)typeof(StartApp).GetField("m_luaS", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(StartApp.Instance); }
    }

    /// <summary>Collects every line the engine logs while it is listening.</summary>
    public sealed class Log : IDisposable
    {
        public readonly List<string> Lines = new List<string>();
        public Log() { Application.logMessageReceived += Add; }
        void Add(string text, string stack, LogType type) { lock (Lines) Lines.Add(text); }
        public bool Has(string part) { lock (Lines) return Lines.Exists(l => l.Contains(part)); }
        public void Dispose() { Application.logMessageReceived -= Add; }
    }
}
