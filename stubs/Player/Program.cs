// The start: plays the engine's player and the Android activity that embeds it, and no more. It
// lays out the boot scene, runs the frame loop at 60 frames a second, prints every call the app
// makes on the activity (SendAppCommand), and, once the boot has read the image data (or after three
// seconds), delivers each stdin line "Object Method arg" as UnitySendMessage.
//
// Settings: --data DIR, --persistent DIR, --streaming DIR (the engine's dataPath,
// persistentDataPath and streamingAssetsPath; by default run/data/app/Data, run/persistent and
// run/StreamingAssets beside the program), --seconds N (how long it runs; 5 by default).
using System;
using System.Threading;
using UnityEngine;

public static class Program
{
    static readonly ManualResetEventSlim booted = new ManualResetEventSlim();

    public static int Main(string[] args)
    {
        double seconds = 5;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--data": Application.dataPath = args[i + 1]; break;
                case "--persistent": Application.persistentDataPath = args[i + 1]; break;
                case "--streaming": Application.streamingAssetsPath = args[i + 1]; break;
                case "--seconds": seconds = double.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture); break;
                default: Console.Error.WriteLine("unknown setting " + args[i]); return 2;
            }
        }

        AndroidJavaObject.activityCalls = (method, callArgs) =>
            Console.WriteLine("[activity] " + method + " " + string.Join(" ", callArgs));
        new Thread(ReadCommands) { IsBackground = true }.Start();

        BootScene.Build();
        DateTime start = DateTime.UtcNow, end = start.AddSeconds(seconds);
        while (DateTime.UtcNow < end && !Application.quitRequested)
        {
            FrameLoop.Step(1f / 60f);
            if (LuaHelper.imageConfigData != null || DateTime.UtcNow > start.AddSeconds(3)) booted.Set();
            Thread.Sleep(16);
        }
        Console.Out.Flush();
        // The app's worker threads never end by themselves; the player's exit ends them.
        Environment.Exit(0);
        return 0;
    }

    /// <summary>Each line "Object Method arg" becomes UnitySendMessage on the next frame.</summary>
    static void ReadCommands()
    {
        booted.Wait();
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 3);
            if (parts.Length < 2) continue;
            FrameLoop.Post(() =>
            {
                GameObject target = GameObject.Find(parts[0]);
                if (target == null) Debug.LogError("UnitySendMessage: no object " + parts[0]);
                else target.SendMessage(parts[1], parts.Length > 2 ? parts[2] : null);
            });
        }
    }
}
