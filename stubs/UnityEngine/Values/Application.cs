// Stand-in for UnityEngine.Application and UnityEngine.RuntimePlatform (Unity engine).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static Application()
        {
            StandIn.Engine.Resetting += () =>
            {
                targetFrameRate = -1;
                runInBackground = false;
            };
        }

        /// <summary>The game is an Android build.</summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        /// <summary>The app's own version ("major.minor", as the version check parses it).</summary>
        public static string version => "1.0";

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        /// <summary>
        /// The folder named by the environment variable GAME_DATA_DIR (read on every call), else ./save;
        /// created if missing.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                dir = string.IsNullOrEmpty(dir) ? Path.GetFullPath("save") : Path.GetFullPath(dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>No browser here: logs the URL.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("[Application] OpenURL " + url);
        }

        /// <summary>Asks the host to stop: sets UnityEngine.StandIn.Engine.QuitRequested.</summary>
        public static void Quit()
        {
            StandIn.Engine.QuitRequested = true;
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }
}
