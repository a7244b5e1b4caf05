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
        // A new start of the app: the bundle bookkeeping begins empty.
        foreach (FieldInfo f in typeof(AssetBundleManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            if (f.GetValue(null) is System.Collections.IDictionary d) d.Clear();
            else if (f.GetValue(null) is List<AssetBundleLoadOperation> l) l.Clear();
        AssetBundleManager.Variants = new string[0];
        GameObject root = BootScene.Build();
        bool done = FrameLoop.RunUntil(() => LuaHelper.imageConfigData != null, finish ? 600 : 120);
        Assert.True(done || !finish, "the boot did not finish");
        return root;
    }

    /// <summary>Boots with a script bundle of its own: entries under Assets/LuaAssets/, in a fresh persistent folder.</summary>
    public static GameObject BootWith(params (string name, string code)[] scripts) { return BootWith(true, scripts); }
    public static GameObject BootWith(bool finish, params (string name, string code)[] scripts)
    {
        string dir = TempDir();
        Zip(Path.Combine(dir, "appscripts", "0b5edd7afaea9e8d7038fb5b38cffa74.Android.script"),
            Array.ConvertAll(scripts, s => ("Assets/LuaAssets/" + s.name, Text(s.code))));
        Application.persistentDataPath = dir;
        try { return Boot(finish); }
        finally { Application.persistentDataPath = null; }
    }

    /// <summary>Writes a zip, as the build tool writes a bundle: entry names and their bytes.</summary>
    public static string Zip(string path, params (string entry, byte[] data)[] entries)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.Delete(path);
        using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            foreach (var e in entries)
                using (Stream s = zip.CreateEntry(e.entry).Open()) s.Write(e.data, 0, e.data.Length);
        return path;
    }

    public static byte[] Text(string s) { return System.Text.Encoding.UTF8.GetBytes(s); }

    public static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "arapp-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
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
