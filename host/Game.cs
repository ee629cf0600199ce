// The host: plays Unity's part. It builds each scene that the game loads by name from Scenes/<name>.scene
// (the objects that carry the scene's scripts, in the prefab text format of stubs/UnityEngine/Resources.cs),
// drives the frames and taps the buttons. Tests play it the same way.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Game
{
    /// <summary>Every scene built since the last Reset, in order.</summary>
    public static readonly List<string> ScenesLoaded = new List<string>();
    public static TextWriter Output = Console.Out;
    /// <summary>The open windows (active root objects), each with the number of the tap that first saw it open.</summary>
    static Dictionary<GameObject, int> windows = new Dictionary<GameObject, int>();
    static int taps;

    public static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>Clears every object and stand-in state; scene loads go to this host.</summary>
    public static void Reset()
    {
        EngineLoop.Reset();
        ScenesLoaded.Clear();
        EngineLoop.SceneBuilder = BuildScene;
    }

    /// <summary>Starts the game as Unity would: scene Splash, then frames until Menu has started.</summary>
    public static void Start()
    {
        Reset();
        SceneManager.LoadScene("Splash");
        EngineLoop.Step();
        RunUntilScene("Menu", 30);
        EngineLoop.RunFrames(2);
    }

    public static void BuildScene(string name)
    {
        ScenesLoaded.Add(name);
        Output?.WriteLine("scene " + name);
        if (File.Exists(SceneFile(name))) PrefabFile.LoadScene(File.ReadAllText(SceneFile(name)), name);
    }

    public static string SceneFile(string name) => Path.Combine(AppContext.BaseDirectory, "Scenes", name + ".scene");

    public static bool RunUntilScene(string name, float maxSeconds) => RunUntil(() => Scene == name, maxSeconds);

    /// <summary>Runs frames until the game reaches the condition, at most the given seconds.</summary>
    public static bool RunUntil(Func<bool> done, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds && !done(); t += EngineLoop.FrameTime) EngineLoop.Step();
        return done();
    }

    /// <summary>A tap: the tk2dUIItem whose click message has that name (the first, or the n-th given after the
    /// name; none past the last) is clicked, counting from the window that opened last; without one, the message
    /// goes to every active script that has such a method. False when nothing took the tap.</summary>
    public static bool Tap(string message, int index = 0)
    {
        taps++;
        windows = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)
            .ToDictionary(t => t.gameObject, t => windows.TryGetValue(t.gameObject, out int opened) ? opened : taps);
        var items = UnityEngine.Object.FindObjectsOfType<tk2dUIItem>().Where(i => i.SendMessageOnClickMethodName == message)
            .OrderByDescending(i => windows[i.transform.root.gameObject]).ToArray();
        if (items.Length == 0) return EngineLoop.Broadcast(message) > 0;
        if (index < items.Length) items[index].SimulateClick();
        return index < items.Length;
    }
}
