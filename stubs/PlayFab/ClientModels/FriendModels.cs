// Stand-in for the PlayFab.ClientModels friends types (PlayFab Unity SDK).
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    public class AddFriendRequest : PlayFabRequestCommon
    {
        public string FriendTitleDisplayName;
    }

    public class AddFriendResult : PlayFabResultCommon
    {
    }

    public class RemoveFriendRequest : PlayFabRequestCommon
    {
        public string FriendPlayFabId;
    }

    public class RemoveFriendResult : PlayFabResultCommon
    {
    }

    public class GetFriendsListRequest : PlayFabRequestCommon
    {
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetFriendsListResult : PlayFabResultCommon
    {
        public List<FriendInfo> Friends;
    }

    public class FriendInfo
    {
        public string FriendPlayFabId;
        public string TitleDisplayName;
    }
}
