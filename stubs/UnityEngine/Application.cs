// Stand-in for UnityEngine.Application (Unity 5 engine, absent here): platform, levels, URLs and quitting recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Application
    {
        internal static int s_LoadedLevel = -1;
        static bool? s_Mobile;

        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static bool isMobilePlatform
        {
            get { return s_Mobile ?? (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer); }
            set { s_Mobile = value; }
        }
        /// <summary>
        /// Fixed false whatever platform is set to, unlike Unity, where it is true on console
        /// players.
        /// </summary>
        public static bool isConsolePlatform { get { return false; } }
        public static bool isEditor { get { return false; } }
        public static string persistentDataPath { get; set; } = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "UnityGame");
        public static int targetFrameRate { get; set; } = -1;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Logged(string condition, LogType type) { logMessageReceived?.Invoke(condition, "", type); }

        internal static void Reset()
        {
            platform = RuntimePlatform.WindowsPlayer;
            s_Mobile = null;
            quitRequested = false;
            openedURLs.Clear();
            logMessageReceived = null;
        }

        public static int loadedLevel { get { return s_LoadedLevel; } }
        public static string loadedLevelName { get { return Engine.SceneName(s_LoadedLevel) ?? ""; } }

        public static void LoadLevel(int index) { Engine.s_PendingLevel = index; }
        public static void LoadLevel(string name)
        {
            int index = Engine.SceneIndex(name);
            if (index < 0) Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            else Engine.s_PendingLevel = index;
        }
        /// <summary>
        /// Does nothing and reports success; Unity unloads the level's objects.
        /// </summary>
        public static bool UnloadLevel(int index) { return true; }

        /// <summary>
        /// Only records and prints the URL; Unity opens it in the system browser or handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Console.WriteLine("[Application] OpenURL " + url);
        }

        public static void Quit()
        {
            quitRequested = true;
            PlayerPrefs.Save();
            Console.WriteLine("[Application] Quit");
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
}
