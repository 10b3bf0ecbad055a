// Stand-in for the Unity engine's device and player services (UnityEngine): application settings,
// PlayerPrefs kept in a file, input, screen, time, logging, resources and JSON. The host sets what a
// device would. Written from what the game calls, not Unity's code.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum SystemLanguage { English, Korean, Japanese }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ScreenOrientation { Portrait, LandscapeLeft }

    public static class Application
    {
        // Chosen by the host; PlayerPrefs live in a file there
        public static string persistentDataPath = Environment.CurrentDirectory;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate = -1;
    }

    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> prefs;

        // Read again whenever the host moves the persistent data folder
        static Dictionary<string, string> Prefs
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (path != file)
                {
                    file = path;
                    prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static string GetString(string key)
        {
            string value;
            return Prefs.TryGetValue(key, out value) ? value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
            Save();
        }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }
    }

    public static class Input
    {
        static bool down, up, held;

        public static Vector3 mousePosition;
        public static bool multiTouchEnabled = true;

        public static bool GetMouseButtonDown(int button) { return down; }
        public static bool GetMouseButtonUp(int button) { return up; }
        public static bool GetMouseButton(int button) { return held; }

        // The host presses at a screen point, moves by setting mousePosition and lets go; a press and
        // a release each last one frame
        public static void Press(Vector3 position)
        {
            mousePosition = position;
            down = held = true;
        }

        public static void Release()
        {
            up = true;
            held = false;
        }

        internal static void EndFrame() { down = up = false; }
    }

    public static class Screen
    {
        public static bool fullScreen = true;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        public static int width = 768;
        public static int height = 1024;
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time;
        public static float deltaTime;
        public static int frameCount;
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public static class Handheld
    {
        public static void StopActivityIndicator() { }
    }

    public static class GL
    {
        public static void Flush() { }
    }

    public class TextAsset : Object
    {
        public readonly string text;
        public TextAsset(string text) { this.text = text; }
    }

    // The files of src/Resources, built into the game
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream(path))
                return stream == null ? null : new TextAsset(new StreamReader(stream).ReadToEnd()) as T;
        }
    }

    // Public fields to and from JSON
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
    }
}
