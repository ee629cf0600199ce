// The start: `dotnet run --project host` starts the game at scene Splash and runs until Menu waits;
// then each typed line is a tap (a UI message name, optionally followed by which button of that name,
// counting from 0), `wait N` runs N seconds of frames, `press B` answers the last popup with its button B,
// `quit` ends. Scenes loaded and popups shown are printed.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Debug.Silent = Environment.GetEnvironmentVariable("STICKMAN_LOG") == null;
        Game.Start();
        int popups = 0;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            if (words[0] == "wait" && words.Length > 1)
                EngineLoop.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
            else if (words[0] == "press" && MNPopup.Shown.Count > 0)
                MNPopup.Shown[MNPopup.Shown.Count - 1].Press(line.Trim().Substring(6));
            else
            {
                Game.Tap(words[0], words.Length > 1 ? int.Parse(words[1]) : 0);
                EngineLoop.RunFrames(2);
            }
            for (; popups < MNPopup.Shown.Count; popups++)
                Console.WriteLine("popup " + MNPopup.Shown[popups].title + ": " + MNPopup.Shown[popups].message);
        }
        EngineLoop.Broadcast("OnApplicationQuit");
    }
}
