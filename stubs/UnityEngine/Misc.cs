// Stand-in for the Unity engine (not rebuilt): Debug, Application, PlayerPrefs, Resources, TextAsset, Texture2D, ParticleSystem.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Messages go to standard output with plain prefixes, rather than to Unity's log and
        /// console.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// The version is settable and starts as "1.0.0" here, whereas Unity's is read-only and
        /// comes from the build settings.
        /// </summary>
        public static string version { get; set; } = "1.0.0";
    }

    // Kept in a JSON file: GAME_PREFS_FILE, else playerprefs.json in the current directory.
    // Set* change memory; Save writes the file.
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_store;
        static string s_path;

        public static string FilePath => s_path ??= DefaultPath();

        static string DefaultPath()
        {
            string env = Environment.GetEnvironmentVariable("GAME_PREFS_FILE");
            return string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.json") : env;
        }

        static Store Data
        {
            get
            {
                if (s_store == null) Load();
                return s_store;
            }
        }

        // Reads the file again (like a new launch); filePath null keeps the current path.
        public static void Load(string filePath = null)
        {
            if (filePath != null) s_path = filePath;
            s_store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
        }

        // For tests: forget every key (the file is left until the next Save); filePath null goes back to the default path.
        public static void Reset(string filePath = null)
        {
            s_path = filePath ?? DefaultPath();
            s_store = new Store();
        }

        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Data.ints.Remove(key); Data.strings.Remove(key);
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetInt(string key, int value) { DeleteKey(key); Data.ints[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); Data.strings[key] = value ?? ""; }

        public static void Save()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }
    }

    // Reads assets from the Resources/ folder beside the running assembly.
    public static class Resources
    {
        static readonly string[] s_textExtensions = { ".txt", ".bytes", ".json", ".csv", ".xml" };

        public static T Load<T>(string path) where T : Object
        {
            // Only text assets load here, and only with the listed extensions; any other asset
            // type gives null, whereas Unity loads textures, prefabs and other assets from
            // Resources.
            if (typeof(T) != typeof(TextAsset) && typeof(T) != typeof(Object)) return null;
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string ext in s_textExtensions)
                if (File.Exists(basePath + ext))
                    return (T)(Object)new TextAsset(File.ReadAllBytes(basePath + ext)) { name = Path.GetFileName(path) };
            return null;
        }
    }

    public class Texture2D : Object
    {
        /// <summary>
        /// Only the size is kept, and the texture holds no pixels, unlike Unity's.
        /// </summary>
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public int width { get; }
        public int height { get; }
    }

    // No particles are drawn; the playing state is kept.
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
