// Part of the Photon stand-in: one client of the in-process PUN server (the game's own client or a test's RemoteClient).
namespace PhotonStandIn
{
    internal interface IPunPeer
    {
        string UserId { get; }

        // The client's player in its current room (ID -1 outside a room).
        PhotonPlayer Player { get; }

        Room Room { get; set; }

        // Gives the peer its player for a room it enters.
        void EnterRoom(Room room, int actorId);

        void LeftRoom();

        void PlayerJoined(PhotonPlayer player);

        void PlayerLeft(PhotonPlayer player);

        void MasterClientSwitched(PhotonPlayer newMaster);

        void ReceiveRpc(PhotonPlayer sender, int viewId, string methodName, object[] args);

        void ReceiveStream(PhotonPlayer sender, int viewId, object[] values);

        void OwnershipChanged(int viewId, PhotonPlayer newOwner);
    }

    // One user of the in-process Photon Chat server.
    internal interface IChatEndpoint
    {
        string ChatUserId { get; }

        void ReceivePrivateMessage(string sender, object message, string channelName);
    }
}
