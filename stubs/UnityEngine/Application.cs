// Stand-in for the Unity engine's application services: Debug, Application (paths from settings),
// PlayerPrefs, JsonUtility, LayerMask, Input with the gyroscope, Screen, SceneManager, and the
// Android bridge (AndroidJavaClass/AndroidJavaObject) that reaches the embedding activity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public static class Debug
    {
        static void Emit(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine((type == LogType.Log ? "" : "[" + type + "] ") + text);
            Application.Raise(text, type);
        }
        public static void Log(object message) { Emit(message, LogType.Log); }
        public static void LogWarning(object message) { Emit(message, LogType.Warning); }
        public static void LogError(object message) { Emit(message, LogType.Error); }
        public static void LogException(Exception e) { Emit(e, LogType.Exception); }
    }

    /// <summary>
    /// Paths come from the settings UNITY_DATA_PATH, UNITY_PERSISTENT_DATA_PATH and
    /// UNITY_STREAMING_ASSETS_PATH, or lie under one run folder (UNITY_RUN_DIR, by default "run"
    /// beside the program): run/data/app/Data (the code keeps files three levels above it, so they
    /// land in run/ too), run/persistent and run/StreamingAssets.
    /// </summary>
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string text, LogType type) { logMessageReceived?.Invoke(text, "", type); }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static string runFolder = Setting("UNITY_RUN_DIR", Path.Combine(AppContext.BaseDirectory, "run"));
        static string m_data, m_persistent, m_streaming;
        public static string dataPath { get { return m_data ?? Setting("UNITY_DATA_PATH", Path.Combine(runFolder, "data", "app", "Data")); } set { m_data = value; } }
        public static string persistentDataPath { get { return m_persistent ?? Setting("UNITY_PERSISTENT_DATA_PATH", Path.Combine(runFolder, "persistent")); } set { m_persistent = value; } }
        public static string streamingAssetsPath { get { return m_streaming ?? Setting("UNITY_STREAMING_ASSETS_PATH", Path.Combine(runFolder, "StreamingAssets")); } set { m_streaming = value; } }

        static string Setting(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return Path.GetFullPath(string.IsNullOrEmpty(v) ? fallback : v);
        }

        public static void Quit() { quitRequested = true; }
        public static bool quitRequested;
    }

    /// <summary>Kept in memory and in persistentDataPath/PlayerPrefs.txt, one "key=value" a line.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (System.IO.File.Exists(File))
                        foreach (string line in System.IO.File.ReadAllLines(File))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
                        }
                }
                return values;
            }
        }
        public static int GetInt(string key, int defaultValue = 0) { string v; return Values.TryGetValue(key, out v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "=" + p.Value));
        }
        /// <summary>Forgets the values in memory, so the next read loads the file again.</summary>
        public static void Reload() { values = null; }
    }

    /// <summary>Serializes public fields only, as the engine's serializer does; a Hashtable has none and gives "{}".</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            StringBuilder sb = new StringBuilder("{");
            bool first = true;
            foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!first) sb.Append(',');
                first = false;
                sb.Append('"').Append(f.Name).Append("\":").Append(Value(f.GetValue(obj), f.FieldType));
            }
            return sb.Append('}').ToString();
        }
        static string Value(object v, Type t)
        {
            if (t == typeof(string)) return System.Text.Json.JsonSerializer.Serialize((string)v ?? "");
            if (t == typeof(bool)) return (bool)v ? "true" : "false";
            if (t.IsPrimitive) return Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
            return v == null ? "{}" : ToJson(v);
        }
    }

    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        /// <summary>The engine's built-in layer names; any other name gives -1.</summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(builtIn, layerName); }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        /// <summary>The device's attitude; a run or test reports it as the sensor would.</summary>
        public Quaternion attitude { get; set; } = Quaternion.identity;
    }

    public static class Input
    {
        public static readonly Gyroscope gyro = new Gyroscope();
    }

    /// <summary>The embedding Android app: the host sets the activity's handler for calls made on it.</summary>
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Receives every Call made on the current activity (method name and arguments).</summary>
        public static Action<string, object[]> activityCalls;
        internal readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            if (className == "currentActivity" && activityCalls != null) activityCalls(methodName, args);
            else Debug.LogWarning("AndroidJavaObject " + className + "." + methodName + ": no receiver");
        }
        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("currentActivity");
            return default(T);
        }
        public override string ToString() { return "AndroidJavaObject(" + className + ")"; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded { get; internal set; }
    }

    /// <summary>Scenes are names only: loading one marks it loaded on the next frame.</summary>
    public static class SceneManager
    {
        static readonly List<string> loaded = new List<string>();

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            int due = Time.frameCount + 1;
            bool done = false;
            return new AsyncOperation
            {
                doneWhen = () =>
                {
                    if (!done && Time.frameCount >= due)
                    {
                        if (mode == LoadSceneMode.Single) loaded.Clear();
                        if (!loaded.Contains(sceneName)) loaded.Add(sceneName);
                        done = true;
                    }
                    return done;
                }
            };
        }
        public static bool UnloadScene(string sceneName) { return loaded.Remove(sceneName); }
        public static Scene GetSceneByName(string name)
        {
            return loaded.Contains(name) ? new Scene { name = name, isLoaded = true } : new Scene();
        }
    }
}
