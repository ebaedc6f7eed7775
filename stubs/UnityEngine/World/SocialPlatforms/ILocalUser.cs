// Stand-in for UnityEngine.SocialPlatforms.ILocalUser and IUserProfile (Unity engine).
using System;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Empty here, unlike Unity's IUserProfile, which declares userName, id and image.
    /// </summary>
    public interface IUserProfile
    {
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);

        void Authenticate(Action<bool, string> callback);
    }
}
