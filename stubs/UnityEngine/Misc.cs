// Stand-in of the Unity engine (UnityEngine): Debug (to standard output), Application, PlayerPrefs (a file under
// Application.persistentDataPath), Screen and Input (no device: nothing pressed).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Always true in this stub; a Unity release build gives false.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static bool developerConsoleVisible { get; set; }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }


    public static class Application
    {
        static string dataDir;
        internal static bool quitRequested;
        internal static void SetPersistentDataPath(string path)
        {
            dataDir = path ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
            Directory.CreateDirectory(dataDir);
            PlayerPrefs.Reload();
            quitRequested = false;
        }
        public static string persistentDataPath { get { if (dataDir == null) SetPersistentDataPath(null); return dataDir; } }
        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "Cache"); } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>
        /// This only sets quitRequested; in a Unity player the application closes.
        /// </summary>
        public static void Quit() { quitRequested = true; }
        public static void LoadLevelAdditive(string name) { }
        // scenes are not shipped with the stand-in: a scene not there loads nothing (as a missing asset is a blank)
        public static void LoadLevelAdditive(int index) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        internal static void Reload() { prefs = null; }
        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(File_) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(File_)) : new Dictionary<string, string>();
                return prefs;
            }
        }
        // values are stored with their type: "s:text", "i:5"
        static void Put(string key, string value) { Prefs[key] = value; Save(); }
        static string Get(string key, char type) { return Prefs.TryGetValue(key, out var v) && v[0] == type ? v.Substring(2) : null; }
        /// <summary>
        /// Each setter rewrites the whole JSON file through Put and Save. Unity keeps changes in
        /// memory until Save is called or the application quits normally.
        /// </summary>
        public static void SetString(string key, string value) { Put(key, "s:" + value); }
        public static void SetInt(string key, int value) { Put(key, "i:" + value); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void Save() { File.WriteAllText(File_, JsonSerializer.Serialize(Prefs)); }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        /// <summary>"Fire1" (the left button / a touch) is released in the frame after the player's click.</summary>
        public static bool GetButtonUp(string buttonName) { return buttonName == "Fire1" && Time.frameCount == clickUpFrame; }
        internal static int clickUpFrame = -1;
        public static float GetAxis(string axisName) { return 0f; }
    }
}
