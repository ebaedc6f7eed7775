// Stand-in for UnityEngine.Social (Unity engine): the local game-services user.
// Without a device the local user signs in at once; the callback runs on a later frame.
using UnityEngine.SocialPlatforms;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Social
    {
        private static LocalUser _localUser = new LocalUser();

        static Social()
        {
            Engine.Resetting += () => _localUser = new LocalUser();
        }

        public static ILocalUser localUser
        {
            get { return _localUser; }
        }
    }
}
