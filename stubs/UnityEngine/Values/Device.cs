// Stand-in record of what the game asked of the device (vibrations, opened URLs); no Unity counterpart.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    /// <summary>What Handheld.Vibrate and Application.OpenURL were asked to do, for tests and the host.</summary>
    public static class Device
    {
        private static readonly List<string> openedUrls = new List<string>();

        static Device()
        {
            Engine.Resetting += () =>
            {
                Vibrations = 0;
                openedUrls.Clear();
            };
        }

        /// <summary>How many times Handheld.Vibrate was called.</summary>
        public static int Vibrations { get; internal set; }

        /// <summary>The URLs passed to Application.OpenURL, oldest first.</summary>
        public static IReadOnlyList<string> OpenedUrls => openedUrls;

        internal static void RecordUrl(string url)
        {
            openedUrls.Add(url);
        }
    }
}
