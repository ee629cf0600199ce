// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): the host raises a touch with the object it picked;
// EasyTouch.On_TouchDown delivers it to the game's handlers as a Gesture.
using System;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class BaseFinger
    {
        public GameObject pickedObject;
    }

    public class Gesture : BaseFinger { }

    public class EasyTouch
    {
        public delegate void TouchDownHandler(Gesture gesture);

        public static event TouchDownHandler On_TouchDown;

        static EasyTouch() { EngineLoop.Resetting += () => On_TouchDown = null; }

        /// <summary>The host touches the screen on this object (or on nothing, null): On_TouchDown is raised.</summary>
        public static void TouchDown(GameObject pickedObject)
        {
            var gesture = new Gesture { pickedObject = pickedObject };
            foreach (TouchDownHandler handler in On_TouchDown?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                try { handler(gesture); }
                catch (Exception e) { EngineLoop.Report(e); }
            }
        }
    }
}
