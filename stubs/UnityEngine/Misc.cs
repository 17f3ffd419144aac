// Stand-in for Unity's small services: Time, Debug (to the console), Application, QualitySettings,
// Screen, PlayerPrefs (one JSON file), Resources (files copied beside the build) and the
// inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.DeltaTime;
        public static float time => Engine.time;
        public static int frameCount => Engine.frameCount;
    }

    public static class Debug
    {
        public static TextWriter Out = Console.Out;
        public static void Log(object message) => Out.WriteLine(message);
        public static void LogWarning(object message) => Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Out.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Out.WriteLine("Exception: " + e);
    }

    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This is built from the assembly's Major.Minor.Build, unlike Unity, which returns the
        /// version set in the project's Player Settings.
        /// </summary>
        public static string version
        {
            get { var v = typeof(Application).Assembly.GetName().Version; return v.Major + "." + v.Minor + "." + v.Build; }
        }
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("UNITY_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>The device's language, from the machine's UI culture.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ja": return SystemLanguage.Japanese;
                    case "zh": return SystemLanguage.Chinese;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }
        /// <summary>The browser or store is the host's; the stand-in prints the URL.</summary>
        public static void OpenURL(string url) => Debug.Out.WriteLine("OpenURL: " + url);
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here, whatever the window, unlike Unity, which reports the current
        /// screen or window size in pixels.
        /// </summary>
        public static int width => 750;
        public static int height => 1334;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string>();
                return values;
            }
        }
        internal static void Forget() { values = null; }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) => Values[key] = "i:" + value.ToString(CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => Values[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => Values[key] = "s:" + value;
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.StartsWith("i:") ? int.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && v.StartsWith("f:") ? float.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
        public static void DeleteAll() => Values.Clear();
        /// <summary>
        /// Values stay in memory until Save writes the whole dictionary to the JSON file, and
        /// nothing here saves on exit, unlike Unity, which also writes PlayerPrefs when the
        /// application quits.
        /// </summary>
        public static void Save() =>
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Text files give a TextAsset, .asset files a ScriptableObject (JSON naming its
        /// type), sound and image files blank placeholders; a missing path gives null.</summary>
        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var hit)) return hit;
            var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir)
                ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            if (file == null) return null;
            var name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".asset":
                    var json = File.ReadAllText(file);
                    using (var doc = JsonDocument.Parse(json))
                    {
                        var type = Serialization.FindType(doc.RootElement.GetProperty("type").GetString());
                        asset = ScriptableObject.CreateInstance(type);
                        JsonUtility.FromJsonOverwrite(json, asset);
                    }
                    break;
                case ".wav": case ".ogg": case ".mp3": asset = new AudioClip(); break;
                case ".png": case ".jpg": asset = new Texture2D(1, 1); break;
                default: asset = new TextAsset { text = File.ReadAllText(file) }; break;
            }
            asset.name = name;
            return cache[path] = asset;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    /// <summary>
    /// The range and header text are dropped here, unlike Unity, whose RangeAttribute keeps min and
    /// max fields and whose HeaderAttribute keeps a header field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MultilineAttribute : Attribute { }
}
