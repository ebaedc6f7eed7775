// Stand-in for GooglePlayGames.PlayGamesPlatform (Google Play Games plugin, v0.10 API): hands out server auth codes for the device's Google account.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.StandIn;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;
        private static PlayGamesClientConfiguration configuration;
        private static bool activated;

        static PlayGamesPlatform()
        {
            Engine.Resetting += () =>
            {
                instance = null;
                configuration = default(PlayGamesClientConfiguration);
                activated = false;
            };
        }

        private PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            configuration = config;
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            activated = true;
            return Instance;
        }

        /// <summary>A one-time code for the device's Google account (sign-in itself goes through Social.localUser),
        /// or null when the platform is not active or the configuration did not ask for server auth codes.</summary>
        public string GetServerAuthCode()
        {
            if (!activated || !configuration.IsRequestingAuthCode)
            {
                return null;
            }
            return GoogleAuthCodes.NewCode(GoogleAuthCodes.AccountFor(SystemInfo.deviceUniqueIdentifier));
        }

        /// <summary>Answers on a later frame with a fresh code (null as for GetServerAuthCode).</summary>
        public void GetAnotherServerAuthCode(bool reAuthenticateIfNeeded, Action<string> callback)
        {
            string code = GetServerAuthCode();
            Engine.Post(() => callback?.Invoke(code));
        }
    }
}
