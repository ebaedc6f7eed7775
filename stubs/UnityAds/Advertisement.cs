// Stand-in for UnityEngine.Advertisements.Advertisement (Unity Ads 3.x legacy API): ads are ready once initialised and always play to the end.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public const string DefaultPlacement = "video";

        private static bool initialized;
        private static bool showing;

        static Advertisement()
        {
            Engine.Resetting += () =>
            {
                initialized = false;
                showing = false;
            };
        }

        public static bool isSupported
        {
            get { return true; }
        }

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady()
        {
            return IsReady(DefaultPlacement);
        }

        public static bool IsReady(string placementId)
        {
            return initialized && !showing && !string.IsNullOrEmpty(placementId);
        }

        /// <summary>Plays the ad: it finishes on a later frame (Failed when not ready).</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Action<ShowResult> callback = showOptions != null ? showOptions.resultCallback : null;
            if (!IsReady(placementId))
            {
                Engine.Post(() => callback?.Invoke(ShowResult.Failed));
                return;
            }
            showing = true;
            Engine.Post(() =>
            {
                showing = false;
                callback?.Invoke(ShowResult.Finished);
            });
        }
    }
}
