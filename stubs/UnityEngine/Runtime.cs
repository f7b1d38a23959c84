// Stand-in for the Unity engine's runtime services: Time, Input (keys and touches given by the
// host for one frame), Screen (1080 x 1920), Application (Android), Debug (prints a line) and
// PlayerPrefs (kept in a file between runs).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double elapsed, realElapsed;
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float time => (float)elapsed;
        public static float realtimeSinceStartup => (float)realElapsed;
    }

    public enum KeyCode { None, Backspace, Escape, A, D, N, P, V }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        internal static KeyCode[] keysDown = new KeyCode[0];
        public static Touch[] touches { get; internal set; } = new Touch[0];
        public static bool GetKeyDown(KeyCode key) => Array.IndexOf(keysDown, key) >= 0;
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate;
        public static void Quit() { Engine.Quit(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message ?? "Null"); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS") is string p && p != "" ? p : "playerprefs.txt";

        /// <summary>Read from the file on first use; one "key=value" line per entry.</summary>
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(Path))
                    foreach (string line in File.ReadAllLines(Path))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
                    }
                return values;
            }
        }

        /// <summary>Forgets what was read, so the next use reads the file again, as a new run does.</summary>
        public static void Reload() { values = null; }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static int GetInt(string key) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0;
        public static void SetString(string key, string value) { Values[key] = value; }
        public static string GetString(string key) => Values.TryGetValue(key, out string v) ? v : "";
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in Values) lines.Add(kv.Key + "=" + kv.Value);
            File.WriteAllLines(Path, lines);
        }
    }
}
