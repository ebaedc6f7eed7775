// Part of the Photon stand-in: another player, driven by a test, on the in-process Photon server.
// It uses PUN and Photon Chat. Its operations act on the server at once (the game's client hears of them on the next
// frame); what reaches it is logged: RPCs, serialized view updates, room events, private chat messages.
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace PhotonStandIn
{
    public sealed class RemoteClient : IPunPeer, IChatEndpoint
    {
        private readonly Dictionary<int, List<object[]>> streams = new Dictionary<int, List<object[]>>();
        private PhotonPlayer player;

        private RemoteClient(string nickName, string userId)
        {
            NickName = nickName ?? string.Empty;
            UserId = userId;
            player = new PhotonPlayer(-1, NickName, userId);
        }

        // Connects a client to PUN (in the default lobby, so FindFriends sees it online) and to Photon Chat.
        public static RemoteClient Connect(string nickName, string userId)
        {
            RemoteClient client = new RemoteClient(nickName, userId);
            PunServer.Connect(client);
            PunServer.ChatConnect(client);
            client.IsConnected = true;
            return client;
        }

        public string NickName { get; private set; }
        public string UserId { get; private set; }
        public bool IsConnected { get; private set; }
        public Room Room { get; private set; }

        Room IPunPeer.Room
        {
            get { return Room; }
            set { Room = value; }
        }

        // This client's player in its room (ID -1 outside a room).
        public PhotonPlayer Player
        {
            get { return player; }
        }

        // "code message" of the last failed room operation.
        public string LastError { get; private set; }

        public List<RpcRecord> ReceivedRpcs { get; } = new List<RpcRecord>();
        public List<ChatMessageRecord> ReceivedPrivateMessages { get; } = new List<ChatMessageRecord>();

        // Room events in order, e.g. "JoinedRoom r1", "PlayerConnected #02 'Bob'", "OwnershipTransferred 3 -> #01 'Amy'".
        public List<string> Events { get; } = new List<string>();

        string IChatEndpoint.ChatUserId
        {
            get { return UserId; }
        }

        // --- rooms -----------------------------------------------------------------------------------------------

        public bool CreateRoom(string roomName, RoomOptions options = null, TypedLobby lobby = null)
        {
            Room room;
            string message;
            return Done(IsConnected ? PunServer.CreateRoom(this, roomName, options, lobby, out room, out message) : NotConnected(out message), message);
        }

        public bool JoinRoom(string roomName)
        {
            Room room;
            string message;
            return Done(IsConnected ? PunServer.JoinRoom(this, roomName, out room, out message) : NotConnected(out message), message);
        }

        public bool JoinRandomRoom(string sqlLobbyFilter = null, TypedLobby lobby = null, Hashtable expectedProperties = null, byte expectedMaxPlayers = 0)
        {
            Room room;
            string message;
            return Done(IsConnected
                ? PunServer.JoinRandomRoom(this, expectedProperties, expectedMaxPlayers, lobby, sqlLobbyFilter, out room, out message)
                : NotConnected(out message), message);
        }

        public void Disconnect()
        {
            PunServer.Disconnect(this);
            PunServer.ChatDisconnect(this);
            IsConnected = false;
        }

        private short NotConnected(out string message)
        {
            message = "Not connected.";
            return PunServer.ErrorInvalidOperation;
        }

        private bool Done(short code, string message)
        {
            if (code != 0)
            {
                LastError = code + " " + message;
                Events.Add("Failed " + LastError);
                return false;
            }
            return true;
        }

        // --- PhotonView traffic ------------------------------------------------------------------------------------

        // An RPC from this client's copy of view viewId; Others and All reach the game's client, MasterClient reaches
        // it when it is the master.
        public void SendRpc(int viewId, string methodName, PhotonTargets targets, params object[] args)
        {
            PunServer.SendRpc(this, viewId, methodName, targets, args);
        }

        // One OnPhotonSerializeView update from this client's copy of view viewId (the game reads it on the next frame
        // on its copy of the view when that is not its own).
        public void SendStream(int viewId, params object[] values)
        {
            PunServer.SendStream(this, viewId, values);
        }

        // Makes this client the owner of view viewId, as PhotonView.TransferOwnership(PhotonNetwork.player) does.
        public void TransferOwnership(int viewId)
        {
            PunServer.TransferOwnership(this, viewId, player);
        }

        // Every update received for the view, oldest first.
        public IReadOnlyList<object[]> ReceivedStreams(int viewId)
        {
            List<object[]> list;
            return streams.TryGetValue(viewId, out list) ? list : new List<object[]>();
        }

        public object[] LastStream(int viewId)
        {
            List<object[]> list;
            return streams.TryGetValue(viewId, out list) && list.Count > 0 ? list[list.Count - 1] : null;
        }

        // --- chat ------------------------------------------------------------------------------------------------

        public void SendChatPrivateMessage(string target, object message)
        {
            PunServer.SendPrivateMessage(UserId, target, message);
        }

        void IChatEndpoint.ReceivePrivateMessage(string sender, object message, string channelName)
        {
            ReceivedPrivateMessages.Add(new ChatMessageRecord(sender, message, channelName));
        }

        // --- server events (IPunPeer) ------------------------------------------------------------------------------

        void IPunPeer.EnterRoom(Room room, int actorId)
        {
            player = new PhotonPlayer(actorId, NickName, UserId);
            Events.Add("JoinedRoom " + room.Name);
        }

        void IPunPeer.LeftRoom()
        {
            player = new PhotonPlayer(-1, NickName, UserId);
            Events.Add("LeftRoom");
        }

        void IPunPeer.PlayerJoined(PhotonPlayer newPlayer)
        {
            Events.Add("PlayerConnected " + newPlayer);
        }

        void IPunPeer.PlayerLeft(PhotonPlayer otherPlayer)
        {
            Events.Add("PlayerDisconnected " + otherPlayer);
        }

        void IPunPeer.MasterClientSwitched(PhotonPlayer newMaster)
        {
            Events.Add("MasterClientSwitched " + newMaster);
        }

        void IPunPeer.ReceiveRpc(PhotonPlayer sender, int viewId, string methodName, object[] args)
        {
            ReceivedRpcs.Add(new RpcRecord(sender, viewId, methodName, args));
        }

        void IPunPeer.ReceiveStream(PhotonPlayer sender, int viewId, object[] values)
        {
            List<object[]> list;
            if (!streams.TryGetValue(viewId, out list))
            {
                list = new List<object[]>();
                streams[viewId] = list;
            }
            list.Add(values);
        }

        void IPunPeer.OwnershipChanged(int viewId, PhotonPlayer newOwner)
        {
            Events.Add("OwnershipTransferred " + viewId + " -> " + newOwner);
        }
    }
}
