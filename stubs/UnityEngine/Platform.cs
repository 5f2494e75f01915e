// Stand-in for UnityEngine's platform services: Application, Screen, Input, Time, Debug,
// PlayerPrefs, Resources and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

    public enum KeyCode { Escape = 27 }

    public static class Application
    {
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static string persistentDataPath { get; internal set; }
        public static string bundleIdentifier { get; set; } = "com.example.solitaire";

        public static void LoadLevel(int index) { Engine.RequestLoad(index); }

        /// <summary>
        /// Opens nothing, unlike Unity: the URL is only written to Engine.Out.
        /// </summary>
        public static void OpenURL(string url) { Engine.Out.WriteLine("[url] " + url); }

        /// <summary>
        /// Unity closes the player here; this only writes a line and sets Engine.quitRequested.
        /// </summary>
        public static void Quit()
        {
            Engine.Out.WriteLine("[app] quit");
            Engine.quitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Setting it only stores the value; in Unity it also turns the screen.
        /// </summary>
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class Input
    {
        // The host sets it to turn the device.
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.Portrait;

        // True during the frame after Engine.PressKey.
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }

        /// <summary>
        /// Every level goes to standard error, and QUIET_LOG=1 silences all of them, where Unity
        /// writes to its console and log.
        /// </summary>
        static void Write(string level, object message)
        {
            if (Environment.GetEnvironmentVariable("QUIET_LOG") != "1") Console.Error.WriteLine(level + (message ?? "Null"));
        }
    }

    // Kept in persistentDataPath/PlayerPrefs.json, written by Save and on quit.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        static string file
        {
            get { return Application.persistentDataPath == null ? null : Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        internal static void Load()
        {
            prefs.Clear();
            if (!File.Exists(file)) return;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    prefs[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
        }

        public static void Save()
        {
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return prefs.TryGetValue(key, out v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return prefs.TryGetValue(key, out v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value ?? ""; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
    }

    public static class Resources
    {
        // A registered prefab, else a TextAsset from <BaseDirectory>/Resources/<path>.txt, else null.
        public static Object Load(string path)
        {
            GameObject prefab;
            if (Engine.prefabs.TryGetValue(path, out prefab)) return prefab;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file)) return null;
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
        }
    }
}
