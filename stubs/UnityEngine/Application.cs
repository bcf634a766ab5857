// Stand-in for UnityEngine's Application and Screen (Unity is not here). Host-facing:
//   Application.persistentDataPath { get; set; }    save folder (default: env GAME_DATA_DIR, else ./save)
//   Application.Quit()                               sets Engine.Quit (the host ends its run)
//   Application.OpenURL(url)                         prints "OpenURL: <url>" to standard output, opens nothing
//   Application.logMessageReceived                   every Debug message (condition, stack trace, LogType)
//   Screen.SetResolution(int width, int height, bool fullscreen)   the screen size (default 1920x1080)
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Application
    {
        static string s_DataPath;
        public static string persistentDataPath
        {
            get => s_DataPath ??= Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") is { Length: > 0 } d ? d : "save");
            set => s_DataPath = value == null ? null : Path.GetFullPath(value);
        }
        public static bool isPlaying => true;
        public static bool isFocused { get; internal set; } = true;
        public static int targetFrameRate { get; set; } = -1;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string trace, LogType type) => logMessageReceived?.Invoke(condition, trace, type);

        public static void Quit() => Engine.Quit = true;
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);

        internal static void Reset() { isFocused = true; targetFrameRate = -1; }
    }

    public static partial class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height;
        }
        internal static void Reset() => SetResolution(1920, 1080, true);
    }
}
