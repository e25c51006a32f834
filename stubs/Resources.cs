// Stand-in for Unity: Resources.Load (files under Resources/ beside the program) and PlayerPrefs (one JSON file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            // Only .csv and .txt become TextAssets here; Unity also loads other text and binary
            // extensions, such as .json and .bytes.
            if (typeof(T) == typeof(TextAsset))
                foreach (var ext in new[] { ".csv", ".txt" })
                    if (File.Exists(file + ext)) return new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(path) } as T;
            if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png"))
            {
                if (!sprites.TryGetValue(path, out var sprite) || sprite == null)
                    sprites[path] = sprite = new Sprite { name = Path.GetFileName(path) };
                return sprite as T;
            }
            return null;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string loadedFrom;

        static string FilePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json") : path;
            }
        }

        static Dictionary<string, string> Data
        {
            get
            {
                var path = FilePath;
                if (data == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    data = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : null;
                    data ??= new Dictionary<string, string>();
                }
                return data;
            }
        }

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetString(string key, string value) => Data[key] = value;
        public static void DeleteAll() => Data.Clear();

        /// <summary>
        /// Values reach the file only through Save; Unity also writes PlayerPrefs to disk when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            var values = Data;
            var dir = Path.GetDirectoryName(loadedFrom);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, WriteIndented = true }));
        }
    }
}
