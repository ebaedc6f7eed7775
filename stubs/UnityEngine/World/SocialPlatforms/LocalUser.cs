// Stand-in for UnityEngine.SocialPlatforms.Impl.LocalUser (Unity engine): the device's signed-in user (internal here).
using System;
using UnityEngine.StandIn;

namespace UnityEngine.SocialPlatforms
{
    internal sealed class LocalUser : ILocalUser
    {
        private bool _authenticated;

        public bool authenticated
        {
            get { return _authenticated; }
        }

        public void Authenticate(Action<bool> callback)
        {
            Authenticate((bool success, string message) =>
            {
                if (callback != null)
                {
                    callback(success);
                }
            });
        }

        /// <summary>
        /// This stub always reports success with an empty message, on a later frame. In Unity, the
        /// active social platform decides the outcome.
        /// </summary>
        public void Authenticate(Action<bool, string> callback)
        {
            Engine.Post(() =>
            {
                _authenticated = true;
                if (callback != null)
                {
                    callback(true, string.Empty);
                }
            });
        }
    }
}
