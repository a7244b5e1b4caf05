using System;
using System.Collections.Generic;
using System.Reflection;
using LuaInterface;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the app as the Player does, and reaches its Lua state and its log.</summary>
static class AppHost
{
    /// <summary>Lays out the boot scene and steps frames until StartApp has read the image data.</summary>
    public static GameObject Boot()
    {
        LuaHelper.imageConfigData = null;
        GameObject root = BootScene.Build();
        Assert.True(FrameLoop.RunUntil(() => LuaHelper.imageConfigData != null), "the boot did not finish");
        return root;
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
