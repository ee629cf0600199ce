// The start: `dotnet run --project host` starts the game at scene Splash and runs until Menu waits;
// then each typed line is a tap (a UI message name, optionally followed by which button of that name,
// counting from 0), `wait N` runs N seconds of frames, `quit` ends.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Debug.Silent = Environment.GetEnvironmentVariable("STICKMAN_LOG") == null;
        Game.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            if (words[0] == "wait" && words.Length > 1)
                EngineLoop.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
            else
            {
                Game.Tap(words[0], words.Length > 1 ? int.Parse(words[1]) : 0);
                EngineLoop.RunFrames(2);
            }
        }
        EngineLoop.Broadcast("OnApplicationQuit");
    }
}
