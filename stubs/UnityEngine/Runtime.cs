// Stand-in for the engine's runtime services: Time, Input (one pointer), Screen, Application, Handheld,
// Debug, PlayerPrefs (saved to the file that the setting PLAYERPREFS_PATH names) and the inspector
// attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// Read-only here and fixed at 0.02, unlike Unity, where fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static bool held;
        internal static int downFrame = -1;
        internal static int upFrame = -1;

        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>
        /// Only button 0 is ever reported pressed, unlike Unity, which also tracks the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && downFrame == Time.frameCount; }
        public static bool GetMouseButton(int button) { return button == 0 && (held || downFrame == Time.frameCount); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && upFrame == Time.frameCount; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed size and dpi, unlike Unity, which reports the real screen.
        /// </summary>
        public static int width { get { return 640; } }
        public static int height { get { return 1136; } }
        public static float dpi { get { return 326f; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        public static string version { get { return "1.0"; } }
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("[vibrate]"); }
    }

    public static class Debug
    {
        /// <summary>Written to standard error when the setting GAME_LOG is 1.</summary>
        public static void Log(object message)
        {
            if (Environment.GetEnvironmentVariable("GAME_LOG") == "1")
                Console.Error.WriteLine(message);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string loadedPath;

        static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.prefs"; } }

        /// <summary>Reads the file again whenever the setting points at another one.</summary>
        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedPath != FilePath)
                {
                    loadedPath = FilePath;
                    values.Clear();
                    if (File.Exists(loadedPath))
                    {
                        foreach (string line in File.ReadAllLines(loadedPath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, value); }

        /// <summary>
        /// Every set rewrites the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            var lines = new List<string>();
            foreach (var pair in values)
                lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(loadedPath, lines);
        }

        internal static void Reload() { loadedPath = null; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
