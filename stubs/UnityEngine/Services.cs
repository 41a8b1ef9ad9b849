// Stand-in for the game engine (not the engine itself): time, screen, log, application, input and
// saved preferences. Values the engine would read from the device are plain settings here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }

        /// <summary>
        /// The frame step, scaled by timeScale.
        /// </summary>
        public static float deltaTime { get; internal set; }

        public static float timeScale = 1f;

        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width = 800;
        public static int height = 1280;
    }

    public sealed class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static readonly Logger unityLogger = new Logger();

        public static void Log(object message)
        {
            if (unityLogger.logEnabled)
                Console.WriteLine(message);
        }

        /// <summary>
        /// Nothing is drawn.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        public static string version = "1.0";

        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;

        /// <summary>
        /// No browser here: the address is printed.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[open url] " + url);
    }

    public enum KeyCode
    {
        Space, Q, S
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>
        /// True during the one frame after the host presses the key.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    /// <summary>
    /// String values kept in a JSON file at <see cref="path"/>, written by Save (and when the host quits).
    /// </summary>
    public static class PlayerPrefs
    {
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.json";

        static Dictionary<string, string> s_data;
        static string s_loadedFrom;

        static Dictionary<string, string> Data
        {
            get
            {
                if (s_data == null || s_loadedFrom != path)
                {
                    s_loadedFrom = path;
                    s_data = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return s_data;
            }
        }

        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetString(string key, string value) => Data[key] = value;

        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static void DeleteKey(string key) => Data.Remove(key);

        public static void Save()
        {
            File.WriteAllText(path, JsonSerializer.Serialize(Data));
        }

        /// <summary>
        /// Forgets what was not saved, as a restart does.
        /// </summary>
        internal static void Reload() => s_data = null;
    }
}
