// Each test plays the host: a fresh engine, first-run GameManager values, and its own save and server folders.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string SaveDir, ServerDir;

    protected GameTest()
    {
        string root = Path.Combine(Path.GetTempPath(), "sg2-" + Guid.NewGuid().ToString("N"));
        SaveDir = Path.Combine(root, "save");
        ServerDir = Path.Combine(root, "server");
        Directory.CreateDirectory(ServerDir);
        Environment.SetEnvironmentVariable("STICKMAN_SAVE_DIR", SaveDir);
        Environment.SetEnvironmentVariable("STICKMAN_SERVER_DIR", ServerDir);
        Environment.SetEnvironmentVariable("STICKMAN_USER_ID", null);
        Debug.Silent = true;
        Game.Output = null;
        ResetStatics(typeof(GameManager));
        Game.Reset();
    }

    /// <summary>Runs a static class's field initializers again: the values of a fresh start of the program.</summary>
    protected static void ResetStatics(Type type) => type.TypeInitializer.Invoke(null, null);

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public void Dispose()
    {
        Game.Reset();
        try { Directory.Delete(Path.GetDirectoryName(SaveDir), true); } catch (IOException) { }
    }
}
