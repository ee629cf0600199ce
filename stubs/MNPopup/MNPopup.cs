// Stand-in for Mobile Native Popups' MNPopup: a shown popup is recorded; the host answers it by pressing
// one of its buttons or dismissing it, which runs the game's callback.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MNPopup
{
    /// <summary>Every popup shown, in order, so a host or test can read and answer it.</summary>
    public static readonly List<MNPopup> Shown = new List<MNPopup>();

    static MNPopup() { EngineLoop.Resetting += Shown.Clear; }

    public readonly string title, message;
    readonly List<(string title, Action action)> actions = new List<(string, Action)>();
    Action dismissed;

    public MNPopup(string title, string message)
    {
        this.title = title;
        this.message = message;
    }

    public void AddAction(string title, Action action) => actions.Add((title, action));

    public void AddDismissListener(Action listener) => dismissed += listener;

    public void Show() => Shown.Add(this);

    /// <summary>The host presses the button with this title: its action runs.</summary>
    public void Press(string buttonTitle) => Run(actions.Find(a => a.title == buttonTitle).action);

    /// <summary>The host dismisses the popup: the dismiss listeners run.</summary>
    public void Dismiss() => Run(dismissed);

    static void Run(Action callback)
    {
        try { callback?.Invoke(); }
        catch (Exception e) { EngineLoop.Report(e); }
    }
}
