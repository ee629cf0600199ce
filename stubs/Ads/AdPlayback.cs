// Shared by the ad stand-ins (AdMob, Unity Monetization): a shown ad plays while the frame ends
// and reports itself watched to the end on the next frame's hook, after the caller of Show has returned.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StubServices
{
    internal static class AdPlayback
    {
        static readonly List<Action> playing = new List<Action>();

        static AdPlayback()
        {
            EngineLoop.FrameUpdate += Finish;
            EngineLoop.Resetting += playing.Clear;
        }

        internal static void Play(Action watchedToEnd) => playing.Add(watchedToEnd);

        static void Finish()
        {
            var done = playing.ToArray();
            playing.Clear();
            foreach (var end in done)
            {
                try { end(); }
                catch (Exception e) { EngineLoop.Report(e); }
            }
        }
    }
}
