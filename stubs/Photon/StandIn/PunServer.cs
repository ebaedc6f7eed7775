// Part of the Photon stand-in: the in-process Photon server (PUN rooms and lobbies, friends lookup, Photon Chat users).
// Operations take effect here at once; the game's own client learns of them through callbacks posted to a later frame.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.StandIn;

namespace PhotonStandIn
{
    internal static class PunServer
    {
        public const short ErrorInvalidOperation = -2;
        public const short ErrorNoRandomMatchFound = 32760;
        public const short ErrorGameDoesNotExist = 32758;
        public const short ErrorGameFull = 32765;
        public const short ErrorGameClosed = 32764;
        public const short ErrorGameIdAlreadyExists = 32766;

        // How often the game's PhotonViews send OnPhotonSerializeView updates (PUN's default sendRateOnSerialize).
        public const int SendRateOnSerialize = 10;

        private static readonly List<IPunPeer> peers = new List<IPunPeer>();
        private static readonly List<Room> rooms = new List<Room>();
        private static readonly Dictionary<string, List<IChatEndpoint>> chatUsers = new Dictionary<string, List<IChatEndpoint>>();
        private static int generation;
        private static int framesSinceSerialize;

        static PunServer()
        {
            Local = new LocalPeer();
            Engine.Resetting += ResetState;
            Engine.AfterUpdate += SerializeViews;
        }

        public static LocalPeer Local { get; private set; }

        private static void ResetState()
        {
            generation++;
            peers.Clear();
            rooms.Clear();
            chatUsers.Clear();
            framesSinceSerialize = 0;
            Local = new LocalPeer();
        }

        // Runs the action at the start of the next frame, unless the engine was reset in between.
        public static void Post(Action action)
        {
            int posted = generation;
            Engine.Post(() =>
            {
                if (posted == generation)
                {
                    action();
                }
            });
        }

        // --- connection ------------------------------------------------------------------------------------------

        public static void Connect(IPunPeer peer)
        {
            if (!peers.Contains(peer))
            {
                peers.Add(peer);
            }
        }

        public static void Disconnect(IPunPeer peer)
        {
            LeaveRoom(peer);
            peers.Remove(peer);
        }

        // --- rooms -----------------------------------------------------------------------------------------------

        public static Room FindRoom(string name)
        {
            foreach (Room room in rooms)
            {
                if (room.Name == name)
                {
                    return room;
                }
            }
            return null;
        }

        public static short CreateRoom(IPunPeer peer, string name, RoomOptions options, TypedLobby lobby, out Room room, out string message)
        {
            room = null;
            if (string.IsNullOrEmpty(name))
            {
                name = Guid.NewGuid().ToString();
            }
            if (FindRoom(name) != null)
            {
                message = "A game with the name '" + name + "' already exists.";
                return ErrorGameIdAlreadyExists;
            }
            room = new Room(name, options ?? new RoomOptions(), lobby);
            rooms.Add(room);
            AddToRoom(peer, room);
            message = null;
            return 0;
        }

        public static short JoinRoom(IPunPeer peer, string name, out Room room, out string message)
        {
            room = FindRoom(name);
            if (room == null)
            {
                message = "Game '" + name + "' does not exist.";
                return ErrorGameDoesNotExist;
            }
            if (!room.IsOpen)
            {
                message = "Game '" + name + "' is closed.";
                room = null;
                return ErrorGameClosed;
            }
            if (room.IsFull)
            {
                message = "Game '" + name + "' is full.";
                room = null;
                return ErrorGameFull;
            }
            AddToRoom(peer, room);
            message = null;
            return 0;
        }

        // Joins the oldest open, visible, not full room of the lobby that matches (FillRoom).
        public static short JoinRandomRoom(IPunPeer peer, Hashtable expectedProperties, byte expectedMaxPlayers, TypedLobby lobby,
            string sqlLobbyFilter, out Room room, out string message)
        {
            room = null;
            SqlLobbyFilter filter = null;
            bool sql = lobby != null && !lobby.IsDefault && lobby.Type == LobbyType.SqlLobby;
            if (sql && !string.IsNullOrEmpty(sqlLobbyFilter))
            {
                try
                {
                    filter = SqlLobbyFilter.Parse(sqlLobbyFilter);
                }
                catch (FormatException e)
                {
                    message = "Invalid sqlLobbyFilter: " + e.Message;
                    return ErrorInvalidOperation;
                }
            }
            foreach (Room candidate in rooms)
            {
                if (!candidate.IsOpen || !candidate.IsVisible || candidate.IsFull || !SameLobby(candidate.Lobby, lobby))
                {
                    continue;
                }
                if (expectedMaxPlayers > 0 && candidate.MaxPlayers != expectedMaxPlayers)
                {
                    continue;
                }
                // Each expected property is checked against all of the room's custom properties
                // here, while Photon's matchmaking only matches on properties that the room lists
                // for the lobby.
                if (!HasProperties(candidate, expectedProperties))
                {
                    continue;
                }
                if (filter != null && !filter.Matches(key => LobbyProperty(candidate, key)))
                {
                    continue;
                }
                room = candidate;
                break;
            }
            if (room == null)
            {
                message = "No match found";
                return ErrorNoRandomMatchFound;
            }
            AddToRoom(peer, room);
            message = null;
            return 0;
        }

        private static bool SameLobby(TypedLobby a, TypedLobby b)
        {
            bool aDefault = a == null || a.IsDefault;
            bool bDefault = b == null || b.IsDefault;
            if (aDefault || bDefault)
            {
                return aDefault && bDefault;
            }
            return a.Name == b.Name && a.Type == b.Type;
        }

        private static bool HasProperties(Room room, Hashtable expected)
        {
            if (expected == null)
            {
                return true;
            }
            foreach (KeyValuePair<object, object> pair in expected)
            {
                object value;
                if (!room.CustomProperties.TryGetValue(pair.Key, out value) || !Equals(value, pair.Value))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Any key that the room lists for the lobby can be used by the SQL filter here, while
        /// Photon's SQL lobby filters only on the properties named C0 to C9.
        /// </summary>
        private static object LobbyProperty(Room room, string key)
        {
            if (Array.IndexOf(room.PropertiesListedInLobby, key) < 0)
            {
                return null;
            }
            return room.CustomProperties[key];
        }

        private static void AddToRoom(IPunPeer peer, Room room)
        {
            LeaveRoom(peer);
            room.LastActorId++;
            int actorId = room.LastActorId;
            if (room.Members.Count == 0)
            {
                room.MasterClientId = actorId;
            }
            IPunPeer[] others = room.Members.ToArray();
            room.Members.Add(peer);
            peer.Room = room;
            peer.EnterRoom(room, actorId);
            foreach (IPunPeer other in others)
            {
                other.PlayerJoined(peer.Player);
            }
        }

        public static void LeaveRoom(IPunPeer peer)
        {
            Room room = peer.Room;
            if (room == null)
            {
                return;
            }
            PhotonPlayer leaving = peer.Player;
            room.Members.Remove(peer);
            peer.Room = null;
            peer.LeftRoom();
            if (room.Members.Count == 0)
            {
                rooms.Remove(room);
                return;
            }
            IPunPeer newMaster = null;
            if (room.MasterClientId == leaving.ID)
            {
                foreach (IPunPeer member in room.Members)
                {
                    if (newMaster == null || member.Player.ID < newMaster.Player.ID)
                    {
                        newMaster = member;
                    }
                }
                room.MasterClientId = newMaster.Player.ID;
            }
            foreach (IPunPeer member in room.Members.ToArray())
            {
                member.PlayerLeft(leaving);
                if (newMaster != null)
                {
                    member.MasterClientSwitched(newMaster.Player);
                }
            }
        }

        // --- PhotonView traffic ------------------------------------------------------------------------------------

        // Sends an RPC to the other members of the sender's room (the sender runs its own copy for All itself).
        public static void SendRpc(IPunPeer sender, int viewId, string methodName, PhotonTargets targets, object[] args)
        {
            Room room = sender.Room;
            if (room == null)
            {
                return;
            }
            // Buffered targets reach only the members present now and nothing is kept for players
            // who join later, unlike PUN, where the server caches buffered RPCs and delivers them
            // to players who join afterwards.
            foreach (IPunPeer member in room.Members.ToArray())
            {
                if (member == sender)
                {
                    continue;
                }
                if (targets == PhotonTargets.MasterClient && member.Player.ID != room.MasterClientId)
                {
                    continue;
                }
                member.ReceiveRpc(sender.Player, viewId, methodName, CopyValues(args));
            }
        }

        public static void SendStream(IPunPeer sender, int viewId, object[] values)
        {
            Room room = sender.Room;
            if (room == null)
            {
                return;
            }
            foreach (IPunPeer member in room.Members.ToArray())
            {
                if (member != sender)
                {
                    member.ReceiveStream(sender.Player, viewId, CopyValues(values));
                }
            }
        }

        public static void TransferOwnership(IPunPeer sender, int viewId, PhotonPlayer newOwner)
        {
            Room room = sender.Room;
            if (room == null)
            {
                return;
            }
            foreach (IPunPeer member in room.Members.ToArray())
            {
                if (member != sender)
                {
                    member.OwnershipChanged(viewId, newOwner);
                }
            }
        }

        // Values travel as copies, as they would through the wire: arrays are cloned.
        private static object[] CopyValues(object[] values)
        {
            if (values == null)
            {
                return new object[0];
            }
            object[] copy = new object[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                Array array = values[i] as Array;
                copy[i] = array != null ? array.Clone() : values[i];
            }
            return copy;
        }

        // Each few frames, while the game's client shares its room, its own observed PhotonViews write their state
        // (OnPhotonSerializeView) and the server passes it to the others.
        private static void SerializeViews()
        {
            Room room = Local.Room;
            if (room == null || room.Members.Count < 2)
            {
                framesSinceSerialize = 0;
                return;
            }
            framesSinceSerialize++;
            int interval = Math.Max(1, (int)Math.Round(1.0 / (SendRateOnSerialize * Engine.FrameTime)));
            if (framesSinceSerialize < interval)
            {
                return;
            }
            framesSinceSerialize = 0;
            foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
            {
                if (view == null || view.synchronization == ViewSynchronization.Off || !view.isMine)
                {
                    continue;
                }
                PhotonStream stream = new PhotonStream(true, null);
                PunCalls.Serialize(view, stream, new PhotonMessageInfo(Local.Player, view));
                if (stream.Count > 0 && Local.Room != null)
                {
                    SendStream(Local, view.viewID, stream.ToArray());
                }
            }
        }

        // --- friends ---------------------------------------------------------------------------------------------

        public static List<FriendInfo> FindFriends(string[] userIds)
        {
            List<FriendInfo> result = new List<FriendInfo>();
            foreach (string id in userIds)
            {
                IPunPeer found = null;
                foreach (IPunPeer peer in peers)
                {
                    if (peer.UserId == id)
                    {
                        found = peer;
                        break;
                    }
                }
                result.Add(new FriendInfo
                {
                    Name = id,
                    IsOnline = found != null,
                    Room = found != null && found.Room != null ? found.Room.Name : string.Empty
                });
            }
            return result;
        }

        // --- Photon Chat -----------------------------------------------------------------------------------------

        public static void ChatConnect(IChatEndpoint endpoint)
        {
            List<IChatEndpoint> list;
            if (!chatUsers.TryGetValue(endpoint.ChatUserId, out list))
            {
                list = new List<IChatEndpoint>();
                chatUsers[endpoint.ChatUserId] = list;
            }
            if (!list.Contains(endpoint))
            {
                list.Add(endpoint);
            }
        }

        public static void ChatDisconnect(IChatEndpoint endpoint)
        {
            List<IChatEndpoint> list;
            if (endpoint.ChatUserId != null && chatUsers.TryGetValue(endpoint.ChatUserId, out list))
            {
                list.Remove(endpoint);
                if (list.Count == 0)
                {
                    chatUsers.Remove(endpoint.ChatUserId);
                }
            }
        }

        public static bool IsChatOnline(string userId)
        {
            return userId != null && chatUsers.ContainsKey(userId);
        }

        // Delivers a private message to the target's chat clients and, as Photon Chat does, back to the sender's.
        // Each receiver gets the channel name "<its own user id>:<the other user id>".
        public static void SendPrivateMessage(string senderId, string target, object message)
        {
            List<KeyValuePair<IChatEndpoint, string>> receivers = new List<KeyValuePair<IChatEndpoint, string>>();
            List<IChatEndpoint> list;
            if (target != null && chatUsers.TryGetValue(target, out list))
            {
                foreach (IChatEndpoint endpoint in list)
                {
                    receivers.Add(new KeyValuePair<IChatEndpoint, string>(endpoint, target + ":" + senderId));
                }
            }
            if (senderId != target && senderId != null && chatUsers.TryGetValue(senderId, out list))
            {
                foreach (IChatEndpoint endpoint in list)
                {
                    receivers.Add(new KeyValuePair<IChatEndpoint, string>(endpoint, senderId + ":" + target));
                }
            }
            foreach (KeyValuePair<IChatEndpoint, string> receiver in receivers)
            {
                receiver.Key.ReceivePrivateMessage(senderId, message, receiver.Value);
            }
        }
    }
}
