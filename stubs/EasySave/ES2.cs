// Stand-in for Easy Save 2's local part: each file is a small JSON map of tag to value in the folder
// ES2/ of the save folder (setting STICKMAN_SAVE_DIR). A path is "file" or "file?tag=name";
// a plain path is both the file and its tag.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class ES2
{
    internal static (string file, string tag) Split(string path)
    {
        int q = path.IndexOf("?tag=");
        return q < 0 ? (path, path) : (path.Substring(0, q), path.Substring(q + 5));
    }

    static string FilePath(string file) => Path.Combine(PlayerPrefs.SaveFolder, "ES2", file + ".json");

    internal static Dictionary<string, JsonElement> ReadFile(string file) =>
        File.Exists(FilePath(file))
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath(file)))
            : new Dictionary<string, JsonElement>();

    internal static void WriteFile(string file, Dictionary<string, JsonElement> tags)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath(file)));
        File.WriteAllText(FilePath(file), JsonSerializer.Serialize(tags));
    }

    public static bool Exists(string path)
    {
        var (file, tag) = Split(path);
        return ReadFile(file).ContainsKey(tag);
    }

    public static T Load<T>(string path)
    {
        var (file, tag) = Split(path);
        return ReadFile(file)[tag].Deserialize<T>();
    }

    public static T[] LoadArray<T>(string path) => Load<T[]>(path);

    public static void Save<T>(T value, string path)
    {
        var (file, tag) = Split(path);
        var tags = ReadFile(file);
        tags[tag] = JsonSerializer.SerializeToElement(value);
        WriteFile(file, tags);
    }
}

public static class PlayerPrefsX
{
    public static void SetIntArray(string key, int[] value) => PlayerPrefs.SetString(key, string.Join(",", value));

    public static int[] GetIntArray(string key)
    {
        string s = PlayerPrefs.GetString(key, "");
        return s.Length == 0 ? new int[0] : System.Array.ConvertAll(s.Split(','), int.Parse);
    }

    public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
    public static bool GetBool(string key) => PlayerPrefs.GetInt(key, 0) == 1;
}
