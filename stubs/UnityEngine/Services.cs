// Stands in for the Unity engine's static services: Time, Input, Debug, Application, Screen, SystemInfo,
// PlayerPrefs (a JSON file under persistentDataPath), Resources (files under Resources/ beside the program),
// WWW/WWWForm (local files only), and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0;
            frameCount = 0;
            timeScale = 1;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public static class Input
    {
        internal static readonly bool[] down = new bool[3], up = new bool[3];
        internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && down[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && up[button];
        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);

        internal static void EndFrame()
        {
            Array.Clear(down); Array.Clear(up);
        }

        internal static void Reset()
        {
            EndFrame();
            keysHeld.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
    }

    class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;

        // Unity's rule: exceptions always pass; otherwise types up to the filter, unless the filter is Exception.
        internal bool Allowed(LogType t) => logEnabled && (t == LogType.Exception || filterLogType != LogType.Exception && t <= filterLogType);
    }

    public static class Debug
    {
        static readonly Logger logger = new Logger();
        public static ILogger unityLogger => logger;

        static void Write(LogType t, object message)
        {
            if (!logger.Allowed(t)) return;
            message ??= "Null";
            if (t == LogType.Log) Console.Out.WriteLine(message);
            else Console.Error.WriteLine((t == LogType.Warning ? "Warning: " : t == LogType.Exception ? "" : "Error: ") + message);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        /// <summary>
        /// Draws nothing in this stub, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Application
    {
        public static string persistentDataPath => Host.DataPath;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// Only raises a flag for the host in this stub, while Unity shuts the player down.
        /// </summary>
        public static void Quit() { Host.QuitRequested = true; }
    }

    public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3, AutoRotation = 5 }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 in this stub, while Unity reports the actual screen size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always "Console" in this stub, while Unity reports the model of the device.
        /// </summary>
        public static string deviceModel => "Console";
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints = new Dictionary<string, int>();
        static Dictionary<string, float> floats = new Dictionary<string, float>();
        static Dictionary<string, string> strings = new Dictionary<string, string>();
        static bool loaded;

        class Store
        {
            public Dictionary<string, int> ints { get; set; }
            public Dictionary<string, float> floats { get; set; }
            public Dictionary<string, string> strings { get; set; }
        }

        static string FilePath => Path.Combine(Host.DataPath, "playerprefs.json");

        internal static void Load()
        {
            loaded = true;
            ints = new Dictionary<string, int>(); floats = new Dictionary<string, float>(); strings = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return;
            try
            {
                Store s = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath));
                ints = s.ints ?? ints; floats = s.floats ?? floats; strings = s.strings ?? strings;
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + e.Message); }
        }

        static void EnsureLoaded() { if (!loaded) Load(); }

        public static void Save()
        {
            EnsureLoaded();
            File.WriteAllText(FilePath, JsonSerializer.Serialize(new Store { ints = ints, floats = floats, strings = strings }));
        }

        static void Drop(string key) { ints.Remove(key); floats.Remove(key); strings.Remove(key); }
        public static bool HasKey(string key) { EnsureLoaded(); return ints.ContainsKey(key) || floats.ContainsKey(key) || strings.ContainsKey(key); }
        public static void SetInt(string key, int value) { EnsureLoaded(); Drop(key); ints[key] = value; }
        public static void SetFloat(string key, float value) { EnsureLoaded(); Drop(key); floats[key] = value; }
        public static void SetString(string key, string value) { EnsureLoaded(); Drop(key); strings[key] = value ?? ""; }
        public static int GetInt(string key, int defaultValue = 0) { EnsureLoaded(); return ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { EnsureLoaded(); return floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { EnsureLoaded(); return strings.TryGetValue(key, out string v) ? v : defaultValue; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        static Object Load(string path, Type type)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta"))
                .OrderBy(f => f.EndsWith(".json") ? 0 : f.EndsWith(".txt") ? 1 : 2).FirstOrDefault();
            return file == null ? null : FromFile(file, type);
        }

        static Object FromFile(string file, Type type)
        {
            if (cache.TryGetValue((file, type), out Object hit) && hit) return hit;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            bool text = ext == ".json" || ext == ".txt";
            Object o = null;
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
            {
                if (ext != ".json") return null;
                o = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), o);
            }
            else if (type == typeof(TextAsset) || type == typeof(Object) && text)
                o = text ? new TextAsset(File.ReadAllText(file)) : null;
            else if (type == typeof(AudioClip)) o = new AudioClip();
            else if (type == typeof(Sprite)) o = new Sprite();
            else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(1, 1);
            else if (type == typeof(Material)) o = new Material();
            if (o == null) return null;
            o.name = Path.GetFileNameWithoutExtension(file);
            cache[(file, type)] = o;
            return o;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
                .Select(f => FromFile(f, typeof(T)) as T).Where(o => o != null).ToArray();
        }

        /// <summary>
        /// Loads at once, before the request is returned, while Unity loads in the background.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { _asset = Load<T>(path) };
        /// <summary>
        /// Does nothing in this stub, while Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public class WWW : CustomYieldInstruction
    {
        public byte[] bytes { get; }
        public string error { get; }
        /// <summary>
        /// Always true because the read happens in the constructor, while Unity's WWW finishes
        /// later.
        /// </summary>
        public bool isDone => true;
        public override bool keepWaiting => false;
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);

        // Local files only (a path or a file:// URL), read at once.
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
            try
            {
                if (path.Contains("://")) error = "Cannot connect to destination host";
                else bytes = File.ReadAllBytes(path);
            }
            catch (Exception e) { error = e is FileNotFoundException || e is DirectoryNotFoundException ? "404 Not Found" : e.Message; }
        }

        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
        public void AddField(string fieldName, string value) { fields[fieldName] = value ?? ""; }
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
    }

    // ---- inspector attributes ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute(float height) { this.height = height; } }
    public class TextAreaAttribute : PropertyAttribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public readonly Type type; public RequireComponent(Type requiredComponent) { type = requiredComponent; } }
    public sealed class ExecuteInEditMode : Attribute { }
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute { public MonoPInvokeCallbackAttribute(Type type) { } }
}
