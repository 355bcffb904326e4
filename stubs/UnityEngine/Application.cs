// Stands in for UnityEngine.Application: paths, platform and language of the headless player.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // The folder that GAME_SAVE_DIR names, else "save" in the working folder.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "save" : dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        // A desktop player (neither Android nor iPhone), so the mouse is the pointer.
        public static RuntimePlatform platform { get { return (RuntimePlatform)13; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return (NetworkReachability)2; } }
        public static string version { get { return "1.0"; } }
        public static int targetFrameRate { get; set; } = 60;

        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        // The player ends, as Unity's does.
        public static void Quit() { Debug.Log("Application.Quit"); System.Environment.Exit(0); }
    }
}
