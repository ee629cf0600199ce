// Stand-in for Unity's PlayerPrefs: keys kept in memory and written by Save() to playerprefs.json in the
// save folder (setting STICKMAN_SAVE_DIR; by default the user's local application data folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        /// <summary>The folder of the local save files (PlayerPrefs and Easy Save's file).</summary>
        public static string SaveFolder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("STICKMAN_SAVE_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StickmanGhost2");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        static string FilePath => Path.Combine(SaveFolder, "playerprefs.json");

        /// <summary>
        /// An engine reset drops the keys held in memory, so keys not written by Save are lost and
        /// the next access reloads the file, whereas Unity writes preferences to disk itself when
        /// the application quits.
        /// </summary>
        static PlayerPrefs() { EngineLoop.Resetting += () => values = null; }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
                        values[p.Key] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }
}
