// The start: `dotnet run --project host` starts the game at scene Splash and runs until Menu waits;
// then each typed line is a tap (a UI message name, optionally followed by which button of that name,
// counting from 0 in the window that opened last), `wait N` runs N seconds of frames, `press B` answers the
// last popup with its button B, `touch NAME` touches that object (EasyTouch), `type TEXT` types into the input
// field, `room NAME`, `join NAME` and `ready` play a second Photon player, `scene NAME` loads that scene,
// `quit` ends. Scenes loaded, popups shown and the texts that appeared or changed are printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ExitGames.Client.Photon;
using HedgehogTeam.EasyTouch;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    static int popups;
    /// <summary>The texts of active objects at the last line, by their component.</summary>
    static Dictionary<Component, string> texts = new Dictionary<Component, string>();

    public static void Main()
    {
        Debug.Silent = Environment.GetEnvironmentVariable("STICKMAN_LOG") == null;
        Game.Start();
        ShowChanges();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            string error = Run(words[0], words.Length > 1 ? words[1].Trim() : null);
            if (error != null) Console.WriteLine("? " + error);
            ShowChanges();
        }
        EngineLoop.Broadcast("OnApplicationQuit");
    }

    /// <summary>Plays one typed line; returns why it could not, or null.</summary>
    static string Run(string command, string rest)
    {
        switch (command)
        {
            case "wait":
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    return "wait takes seconds: wait 3";
                EngineLoop.RunSeconds(seconds);
                return null;
            case "press":
                if (MNPopup.Shown.Count == 0) return "no popup to answer";
                MNPopup.Shown[MNPopup.Shown.Count - 1].Press(rest);
                break;
            case "touch":
                GameObject touched = GameObject.Find(rest ?? "");
                if (touched == null) return "nothing named " + rest + " is on screen";
                EasyTouch.TouchDown(touched);
                break;
            case "type":
                var field = UnityEngine.Object.FindObjectOfType<TMP_InputField>();
                if (field == null) return "no input field is open";
                field.text = rest ?? "";
                break;
            case "room":
                int number = PhotonNetwork.GetRoomList().Length + 1;
                PhotonServer.AddRoom("Room " + number.ToString("D3"),
                    new Hashtable { { "RoomNumber", number }, { "RoomOwner", rest ?? "Friend" } }, 1, 2);
                break;
            case "join":
                if (PhotonNetwork.room == null) return "you are in no room";
                PhotonServer.AddPlayer(rest ?? "Friend", new Hashtable { { "Index", PhotonNetwork.playerList.Length }, { "Ready", false } });
                break;
            case "ready":
                var others = PhotonNetwork.playerList.Where(p => !p.IsLocal).ToArray();
                if (others.Length == 0) return "no other player in your room";
                foreach (var other in others) other.SetCustomProperties(new Hashtable { { "Ready", true } });
                break;
            case "scene":
                if (!File.Exists(Game.SceneFile(rest ?? ""))) return "no scene named " + rest;
                SceneManager.LoadScene(rest);
                break;
            default:
                int index = 0;
                if (rest != null && (!int.TryParse(rest, out index) || index < 0)) return "a button number counts from 0: " + command + " 1";
                if (!Game.Tap(command, index)) return "nothing answers " + command + (rest == null ? "" : " " + rest);
                break;
        }
        EngineLoop.RunFrames(2);
        return null;
    }

    /// <summary>Prints the popups shown and the texts of active objects that appeared or changed since the last line.</summary>
    static void ShowChanges()
    {
        for (; popups < MNPopup.Shown.Count; popups++)
            Console.WriteLine("popup " + MNPopup.Shown[popups].title + ": " + MNPopup.Shown[popups].message);
        var now = UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>().Select(t => ((Component)t, t.text))
            .Concat(UnityEngine.Object.FindObjectsOfType<TMP_Text>().Select(t => ((Component)t, t.text ?? "")))
            .ToDictionary(t => t.Item1, t => t.Item2);
        foreach (var text in now)
            if (text.Value.Length > 0 && !(texts.TryGetValue(text.Key, out string old) && old == text.Value))
                Console.WriteLine(text.Key.name + ": " + text.Value);
        texts = now;
    }
}
