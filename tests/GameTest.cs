// Each test plays the host: a fresh engine, first-run GameManager values, and its own save and server folders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string SaveDir, ServerDir;

    protected GameTest()
    {
        // Each test gets its own root folder, named by a new Guid, that holds both the save and
        // the server folders. Dispose deletes the whole root.
        string root = Path.Combine(Path.GetTempPath(), "sg2-" + Guid.NewGuid().ToString("N"));
        SaveDir = Path.Combine(root, "save");
        ServerDir = Path.Combine(root, "server");
        // Only the server folder is created. The save folder is left for the game to create, so
        // its absence stands for a device without a save.
        Directory.CreateDirectory(ServerDir);
        Environment.SetEnvironmentVariable("STICKMAN_SAVE_DIR", SaveDir);
        Environment.SetEnvironmentVariable("STICKMAN_SERVER_DIR", ServerDir);
        // Clears the user id so a test that needs one must set it itself.
        Environment.SetEnvironmentVariable("STICKMAN_USER_ID", null);
        Debug.Silent = true;
        Game.Output = null;
        RestoreStatics();
        Game.Reset();
    }

    /// <summary>Static state of the game's classes as a fresh start of the program has it (GameManager's first-run
    /// defaults), taken before any test runs.</summary>
    static readonly Dictionary<FieldInfo, object> firstValues = new[] { typeof(GameManager), typeof(SaveGameController),
        typeof(SelectMapController), typeof(ArenaController) }
        .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => Copy(f.GetValue(null)));

    /// <summary>
    /// Literal and readonly fields are left out of firstValues, as they cannot be set. Each restore
    /// hands out a new copy, so writes to an array during a test never change the stored first
    /// value.
    /// </summary>
    static void RestoreStatics()
    {
        foreach (var p in firstValues) p.Key.SetValue(null, Copy(p.Value));
    }

    static object Copy(object value)
    {
        // Arrays are copied element by element, nested arrays included. An IList is rebuilt one
        // level deep through its type's constructor that takes a list. Other reference values are
        // shared.
        if (value is Array a)
        {
            var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i)), i);
            return copy;
        }
        return value is IList l ? Activator.CreateInstance(l.GetType(), l) : value;
    }

    /// <summary>A restart of the program: statics and objects as new; only the save folder stays.</summary>
    protected static void Restart()
    {
        RestoreStatics();
        Game.Reset();
    }

    /// <summary>Builds objects as a scene would hold them, from the host's scene format (each child of the
    /// top line is a root object).</summary>
    protected static GameObject[] Scene(string text) => PrefabFile.LoadScene(text, "Test");

    /// <summary>A tap on a button: its tk2dUIItem sends its message.</summary>
    protected static void Tap(GameObject button) => button.GetComponent<tk2dUIItem>().SimulateClick();

    /// <summary>The hub as a player reaches it: the start (Splash, LoadingFirst, Menu), then scene Shop.</summary>
    protected static SelectMapController Hub()
    {
        Game.Start();
        SceneManager.LoadScene("Shop");
        // A LoadScene call takes effect on a later frame. The second frame lets the Shop objects
        // start.
        EngineLoop.RunFrames(2);
        return Find<SelectMapController>();
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public void Dispose()
    {
        Game.Reset();
        // DirectoryNotFoundException derives from IOException, so a test that never created the
        // folders still disposes.
        try { Directory.Delete(Path.GetDirectoryName(SaveDir), true); } catch (IOException) { }
    }
}
