// Stand-in for Easy Save 2's ES2Web (cloud saves on the game's web servers). With STICKMAN_SERVER_DIR set,
// each user (URL parameter webfilename) and tag (parameter tag) is one JSON file holding the value:
// <dir>/<host><path>/<webfilename>/<tag>.json. Upload writes it; Download reads it (all the user's tags when
// the URL names no tag), a missing one giving errorCode "05" (data not found); DownloadFilenames lists the users.
// Without the setting the request goes to the network and ends in an error (errorCode "00").
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using StubServices;

public class ES2Web
{
    readonly Uri url;
    readonly string webfilename = "";
    readonly string tag;
    readonly Dictionary<string, JsonElement> data = new Dictionary<string, JsonElement>();
    string[] filenames = new string[0];

    public bool isError { get; private set; }
    public string error { get; private set; }
    public string errorCode { get; private set; }

    public ES2Web(string url)
    {
        this.url = new Uri(url);
        foreach (string pair in this.url.Query.TrimStart('?').Split('&'))
        {
            int eq = pair.IndexOf('=');
            if (eq < 0) continue;
            string value = Uri.UnescapeDataString(pair.Substring(eq + 1));
            if (pair.Substring(0, eq) == "webfilename") webfilename = value;
            else if (pair.Substring(0, eq) == "tag") tag = value;
        }
    }

    string UserFolder => Path.Combine(WebServers.LocalPath(url), webfilename);

    public IEnumerator Upload<T>(T data)
    {
        Send(JsonSerializer.Serialize(data));
        yield break;
    }

    public IEnumerator Upload<T>(T[] data)
    {
        Send(JsonSerializer.Serialize(data));
        yield break;
    }

    public IEnumerator Download()
    {
        if (Unreachable()) yield break;
        string[] files = tag != null ? new[] { Path.Combine(UserFolder, tag + ".json") }
            : Directory.Exists(UserFolder) ? Directory.GetFiles(UserFolder, "*.json") : new string[0];
        foreach (string file in files.Where(File.Exists))
            data[Path.GetFileNameWithoutExtension(file)] = JsonSerializer.Deserialize<JsonElement>(File.ReadAllText(file));
        if (data.Count == 0)
            Fail("05", "Data could not be found on the server (file '" + webfilename + "'" + (tag != null ? ", tag '" + tag + "')" : ")"));
    }

    public IEnumerator DownloadFilenames()
    {
        if (Unreachable()) yield break;
        string folder = WebServers.LocalPath(url);
        filenames = Directory.Exists(folder) ? Directory.GetDirectories(folder).Select(Path.GetFileName).ToArray() : new string[0];
    }

    public string[] GetFilenames() => filenames;

    public T Load<T>(string tag) => data[tag].Deserialize<T>();

    public T[] LoadArray<T>(string tag) => data[tag].Deserialize<T[]>();

    /// <summary>Writes the downloaded tags into the local Easy Save file (stubs/EasySave).</summary>
    public void SaveToFile(string path)
    {
        string file = ES2.Split(path).file;
        var tags = ES2.ReadFile(file);
        foreach (var pair in data) tags[pair.Key] = pair.Value;
        ES2.WriteFile(file, tags);
    }

    void Send(string json)
    {
        if (Unreachable()) return;
        Directory.CreateDirectory(UserFolder);
        File.WriteAllText(Path.Combine(UserFolder, tag + ".json"), json);
    }

    bool Unreachable()
    {
        if (WebServers.Folder != null) return false;
        string networkError = WebServers.NetworkGet(url.AbsoluteUri).error;
        Fail("00", networkError ?? "The server's answer is not Easy Save data");
        return true;
    }

    void Fail(string code, string message)
    {
        isError = true;
        errorCode = code;
        error = message;
    }
}
