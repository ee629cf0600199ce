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
        string file = Path.Combine(AppContext.BaseDirectory, "Scenes", name + ".scene");
        if (File.Exists(file)) PrefabFile.LoadScene(File.ReadAllText(file), name);
    }

    public static bool RunUntilScene(string name, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds && Scene != name; t += EngineLoop.FrameTime) EngineLoop.Step();
        return Scene == name;
    }

    /// <summary>A tap: the tk2dUIItem whose click message has that name (the first, or the n-th given after the
    /// name) is clicked; without one, the message goes to every active script that has such a method.</summary>
    public static void Tap(string message, int index = 0)
    {
        var items = UnityEngine.Object.FindObjectsOfType<tk2dUIItem>().Where(i => i.SendMessageOnClickMethodName == message).ToArray();
        if (index < items.Length) items[index].SimulateClick();
        else EngineLoop.Broadcast(message);
    }
}
