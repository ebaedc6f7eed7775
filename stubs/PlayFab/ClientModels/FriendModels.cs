// Stand-in for the PlayFab.ClientModels friends types (PlayFab Unity SDK).
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    /// <summary>
    /// The SDK request also offers FriendPlayFabId, FriendUsername and FriendEmail.
    /// </summary>
    public class AddFriendRequest
    {
        public string FriendTitleDisplayName;
    }

    public class AddFriendResult
    {
    }

    public class RemoveFriendRequest
    {
        public string FriendPlayFabId;
    }

    public class RemoveFriendResult
    {
    }

    public class GetFriendsListRequest
    {
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetFriendsListResult
    {
        public List<FriendInfo> Friends;
    }

    public class FriendInfo
    {
        public string FriendPlayFabId;
        public string TitleDisplayName;
    }
}
