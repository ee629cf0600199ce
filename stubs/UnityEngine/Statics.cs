// Stand-in for Unity's static services: Time (driven by EngineLoop), Debug, Application, Input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1;
        internal static double timeExact, unscaledExact;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)timeExact;
        public static float timeScale { get => scale; set => scale = Math.Max(0, value); }

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            deltaTime = step * scale;
            timeExact += deltaTime;
            unscaledExact += step;
        }

        internal static void Reset()
        {
            scale = 1;
            timeExact = unscaledExact = 0;
            deltaTime = unscaledDeltaTime = 0;
        }
    }

    public static class Debug
    {
        /// <summary>Quiet, when a host or test wants only its own output.</summary>
        public static bool Silent;
        public static void Log(object message) { if (!Silent) Console.Error.WriteLine(message); }
        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogException(Exception e) => Log("Exception: " + e);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum SystemLanguage
    {
        English, Vietnamese, Spanish, Portuguese, Chinese, Indonesian, Thai, Korean, Japanese, Russian, Unknown
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string version = "1.0";
        /// <summary>The device language; English unless a host or test sets another.</summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>Every URL asked to open, in order: nothing is opened here.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();
        public static void OpenURL(string url) => OpenedURLs.Add(url);
    }

    public static class Input
    {
        /// <summary>Set by the host: the pointer position and whether a press started this frame.</summary>
        public static Vector3 mousePosition;
        public static bool mouseDown;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    }
}
