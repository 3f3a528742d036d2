// Part of the stand-in for the Unity engine: Time, Screen, Application, Debug, Random, PlayerPrefs, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double _time, _realtime;
        internal static float levelLoadTime;
        /// <summary>Scaled seconds of the current frame (> 0 once frames run).</summary>
        public static float deltaTime { get; private set; } = 0.02f;
        public static float time => (float)_time;
        public static float timeSinceLevelLoad => (float)_time - levelLoadTime;
        /// <summary>Unscaled simulated seconds (frames times Host.frameTime), so runs are repeatable.</summary>
        public static float realtimeSinceStartup => (float)_realtime;
        public static float timeScale { get; set; } = 1;
        /// <summary>1 in the first frame, +1 per frame, the same for all OnGUI events of a frame.</summary>
        public static int renderedFrameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            renderedFrameCount++;
            deltaTime = dt * timeScale;
            _time += deltaTime;
            _realtime += dt;
        }
        internal static void Reset()
        {
            _time = _realtime = 0;
            levelLoadTime = 0;
            renderedFrameCount = 0;
            timeScale = 1;
            deltaTime = Host.frameTime;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        /// <summary>Pixels; the host may set them (default 1024x768).</summary>
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        public static bool fullScreen { get; set; }
        /// <summary>The modes a display offers, smallest first.</summary>
        public static Resolution[] resolutions => new[] { (800, 600), (1024, 768), (1280, 720), (1920, 1080) }
            .Select(r => new Resolution { width = r.Item1, height = r.Item2, refreshRate = 60 }).ToArray();
        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
        internal static void Reset() => SetResolution(1024, 768, false);
    }

    public static class Application
    {
        public static bool isPlaying => true;
        public static bool isWebPlayer => false;
        /// <summary>Index of the loaded scene in Host.RegisterScene order.</summary>
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "";

        /// <summary>Loads a registered scene at the end of the current frame.</summary>
        public static void LoadLevel(string name)
        {
            if (Host.SceneIndex(name) < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been registered.");
            else Host.PendingLevel = name;
        }
        public static void ExternalEval(string script) => Host.ExternalEvalHandler?.Invoke(script);
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        static void Write(string line) => (Host.Log ?? Console.WriteLine)(line);
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write("Warning: " + (message?.ToString() ?? "Null"));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write("Error: " + (message?.ToString() ?? "Null"));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Write("Exception: " + exception);
    }

    public static class Random
    {
        static System.Random _rng = new System.Random(0);
        static int _seed;
        /// <summary>Fixed by default, so runs repeat; set it for other sequences.</summary>
        public static int seed { get => _seed; set { _seed = value; _rng = new System.Random(value); } }
        /// <summary>0..1 inclusive.</summary>
        public static float value => _rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);
        /// <summary>min..max, both included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;
        /// <summary>min..max-1; min when max &lt;= min.</summary>
        public static int Range(int min, int max) => max <= min ? min : _rng.Next(min, max);
    }

    /// <summary>Key/value settings kept in a plain "key=value" text file (PlayerPrefs.FilePath), loaded on first use.</summary>
    public static class PlayerPrefs
    {
        public static string FilePath;
        static Dictionary<string, string> _values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(FilePath) && File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) _values[line.Substring(0, eq).Trim()] = Unescape(line.Substring(eq + 1));
                    }
                return _values;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s) => s.Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\\\", "\\");

        internal static void Unload() => _values = null;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static void Save()
        {
            if (string.IsNullOrEmpty(FilePath)) return;
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + Escape(p.Value)));
        }
    }

    public static class Resources
    {
        /// <summary>A registered asset (Host.RegisterResource), else a file (ResourceFiles); null when missing.</summary>
        public static Object Load(string path)
        {
            if (Host.Resources.TryGetValue(path, out Object o) && Object.IsAlive(o)) return o;
            return ResourceFiles.Load(path);
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        /// <summary>Assets stay in memory here; nothing to unload.</summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }
}
