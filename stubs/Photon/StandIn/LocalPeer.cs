// Part of the Photon stand-in: the game's own PUN client behind PhotonNetwork.
// Its operations reach the server on the next frame, and its callbacks go by name to the MonoBehaviours
// (PunCalls.Broadcast), as PUN does.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

namespace PhotonStandIn
{
    internal sealed class LocalPeer : IPunPeer
    {
        private bool busy;
        private bool fetchingFriends;

        public LocalPeer()
        {
            Player = new PhotonPlayer(-1, string.Empty, null);
        }

        public ConnectionState State { get; private set; } = ConnectionState.Disconnected;
        public bool AutoJoinLobby { get; set; } = true;
        public AuthenticationValues AuthValues { get; set; }
        public bool InLobby { get; private set; }
        public List<FriendInfo> Friends { get; private set; }
        public PhotonPlayer Player { get; private set; }
        public Room Room { get; set; }

        public string UserId
        {
            get { return Player.UserId; }
        }

        public bool IsMasterClient
        {
            get { return Room != null && Room.MasterClientId == Player.ID; }
        }

        // --- connection ------------------------------------------------------------------------------------------

        public bool ConnectUsingSettings(string gameVersion)
        {
            if (State != ConnectionState.Disconnected)
            {
                Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + State);
                return false;
            }
            State = ConnectionState.Connecting;
            // Connecting here never fails: one frame later the peer is connected, so this class
            // never broadcasts OnFailedToConnectToPhoton, which PUN sends when the first
            // connection fails.
            PunServer.Post(() =>
            {
                if (State != ConnectionState.Connecting)
                {
                    return;
                }
                string userId = AuthValues != null && !string.IsNullOrEmpty(AuthValues.UserId) ? AuthValues.UserId : Guid.NewGuid().ToString();
                Player.UserId = userId;
                State = ConnectionState.Connected;
                PunServer.Connect(this);
                PunCalls.Broadcast("OnConnectedToPhoton");
                ReturnToMaster();
            });
            return true;
        }

        // After connecting or leaving a room: the default lobby when autoJoinLobby, else the master server.
        private void ReturnToMaster()
        {
            if (AutoJoinLobby)
            {
                InLobby = true;
                PunCalls.Broadcast("OnJoinedLobby");
            }
            else
            {
                PunCalls.Broadcast("OnConnectedToMaster");
            }
        }

        public void Disconnect()
        {
            if (State == ConnectionState.Disconnected || State == ConnectionState.Disconnecting)
            {
                Debug.LogWarning("Can't execute Disconnect() while not connected. Nothing changed. State: " + State);
                return;
            }
            PunServer.Disconnect(this);
            InLobby = false;
            busy = false;
            fetchingFriends = false;
            State = ConnectionState.Disconnecting;
            PunServer.Post(() =>
            {
                if (State != ConnectionState.Disconnecting)
                {
                    return;
                }
                State = ConnectionState.Disconnected;
                PunCalls.Broadcast("OnDisconnectedFromPhoton");
            });
        }

        // The server lost this client (a test's PhotonServer.DropLocalClient).
        public void Drop(DisconnectCause cause)
        {
            if (State == ConnectionState.Disconnected)
            {
                return;
            }
            PunServer.Disconnect(this);
            InLobby = false;
            busy = false;
            fetchingFriends = false;
            State = ConnectionState.Disconnected;
            PunCalls.Broadcast("OnConnectionFail", cause);
            PunCalls.Broadcast("OnDisconnectedFromPhoton");
        }

        // --- matchmaking -----------------------------------------------------------------------------------------

        private bool ReadyForMatchmaking(string operation)
        {
            if (State != ConnectionState.Connected || Room != null || busy)
            {
                Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
                return false;
            }
            return true;
        }

        public bool CreateRoom(string roomName, RoomOptions options, TypedLobby lobby)
        {
            if (!ReadyForMatchmaking("CreateRoom"))
            {
                return false;
            }
            busy = true;
            PunServer.Post(() =>
            {
                busy = false;
                if (State != ConnectionState.Connected || Room != null)
                {
                    return;
                }
                Room room;
                string message;
                short code = PunServer.CreateRoom(this, roomName, options, lobby, out room, out message);
                if (code != 0)
                {
                    PunCalls.Broadcast("OnPhotonCreateRoomFailed", new object[] { new object[] { code, message } });
                    return;
                }
                PunCalls.Broadcast("OnCreatedRoom");
                PunCalls.Broadcast("OnJoinedRoom");
            });
            return true;
        }

        public bool JoinRoom(string roomName)
        {
            if (string.IsNullOrEmpty(roomName))
            {
                Debug.LogError("JoinRoom failed. A roomname is required. If you don't know one, how will you join?");
                return false;
            }
            if (!ReadyForMatchmaking("JoinRoom"))
            {
                return false;
            }
            busy = true;
            PunServer.Post(() =>
            {
                busy = false;
                if (State != ConnectionState.Connected || Room != null)
                {
                    return;
                }
                Room room;
                string message;
                short code = PunServer.JoinRoom(this, roomName, out room, out message);
                if (code != 0)
                {
                    PunCalls.Broadcast("OnPhotonJoinRoomFailed", new object[] { new object[] { code, message } });
                    return;
                }
                PunCalls.Broadcast("OnJoinedRoom");
            });
            return true;
        }

        public bool JoinRandomRoom(Hashtable expectedProperties, byte expectedMaxPlayers, TypedLobby lobby, string sqlLobbyFilter)
        {
            if (!ReadyForMatchmaking("JoinRandomRoom"))
            {
                return false;
            }
            busy = true;
            Hashtable expected = expectedProperties == null ? null : Copy(expectedProperties);
            PunServer.Post(() =>
            {
                busy = false;
                if (State != ConnectionState.Connected || Room != null)
                {
                    return;
                }
                Room room;
                string message;
                short code = PunServer.JoinRandomRoom(this, expected, expectedMaxPlayers, lobby, sqlLobbyFilter, out room, out message);
                if (code != 0)
                {
                    PunCalls.Broadcast("OnPhotonRandomJoinFailed", new object[] { new object[] { code, message } });
                    return;
                }
                PunCalls.Broadcast("OnJoinedRoom");
            });
            return true;
        }

        private static Hashtable Copy(Hashtable source)
        {
            Hashtable copy = new Hashtable();
            foreach (KeyValuePair<object, object> pair in source)
            {
                copy[pair.Key] = pair.Value;
            }
            return copy;
        }

        public bool LeaveRoom()
        {
            if (Room == null)
            {
                Debug.LogWarning("PhotonNetwork.LeaveRoom() failed to leave room because client is not in a room. State: " + State);
                return false;
            }
            PunServer.LeaveRoom(this);
            busy = true;
            PunServer.Post(() =>
            {
                busy = false;
                if (State != ConnectionState.Connected)
                {
                    return;
                }
                PunCalls.Broadcast("OnLeftRoom");
                ReturnToMaster();
            });
            return true;
        }

        // --- friends ---------------------------------------------------------------------------------------------

        public bool FindFriends(string[] userIds)
        {
            if (State != ConnectionState.Connected || Room != null || fetchingFriends || userIds == null || userIds.Length == 0)
            {
                return false;
            }
            fetchingFriends = true;
            string[] ids = (string[])userIds.Clone();
            PunServer.Post(() =>
            {
                if (!fetchingFriends)
                {
                    return;
                }
                fetchingFriends = false;
                Friends = PunServer.FindFriends(ids);
                PunCalls.Broadcast("OnUpdatedFriendList");
            });
            return true;
        }

        // --- PhotonView traffic ------------------------------------------------------------------------------------

        public void SendRpc(PhotonView view, string methodName, PhotonTargets targets, object[] args)
        {
            args = args ?? new object[0];
            if (Room == null)
            {
                Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
                if (targets == PhotonTargets.All)
                {
                    PunCalls.ExecuteRpc(view, methodName, args, new PhotonMessageInfo(Player, view));
                }
                return;
            }
            bool runHere = targets == PhotonTargets.All || (targets == PhotonTargets.MasterClient && IsMasterClient);
            bool sendOut = targets != PhotonTargets.MasterClient || !IsMasterClient;
            if (sendOut)
            {
                PunServer.SendRpc(this, view.viewID, methodName, targets, args);
            }
            if (runHere)
            {
                PunCalls.ExecuteRpc(view, methodName, args, new PhotonMessageInfo(Player, view));
            }
        }

        public void TransferOwnership(PhotonView view, PhotonPlayer newOwner)
        {
            PunServer.TransferOwnership(this, view.viewID, newOwner);
        }

        // --- server events (IPunPeer) ------------------------------------------------------------------------------

        void IPunPeer.EnterRoom(Room room, int actorId)
        {
            Player.ID = actorId;
            InLobby = false;
        }

        void IPunPeer.LeftRoom()
        {
            Player.ID = -1;
        }

        // Sends the callback on a later frame, unless the local client has left that room by then.
        private void BroadcastInThisRoom(string message, object arg)
        {
            Room room = Room;
            PunServer.Post(() =>
            {
                if (Room == room)
                {
                    PunCalls.Broadcast(message, arg);
                }
            });
        }

        void IPunPeer.PlayerJoined(PhotonPlayer player)
        {
            BroadcastInThisRoom("OnPhotonPlayerConnected", player);
        }

        void IPunPeer.PlayerLeft(PhotonPlayer player)
        {
            BroadcastInThisRoom("OnPhotonPlayerDisconnected", player);
        }

        void IPunPeer.MasterClientSwitched(PhotonPlayer newMaster)
        {
            BroadcastInThisRoom("OnMasterClientSwitched", newMaster);
        }

        void IPunPeer.ReceiveRpc(PhotonPlayer sender, int viewId, string methodName, object[] args)
        {
            Room room = Room;
            PunServer.Post(() =>
            {
                if (Room != room)
                {
                    return;
                }
                List<PhotonView> views = FindViews(viewId);
                if (views.Count == 0)
                {
                    Debug.LogWarning("Received RPC \"" + methodName + "\" for viewID " + viewId + " but this PhotonView does not exist! Was remote PV.");
                    return;
                }
                // Every view with this id runs the RPC; PUN keeps its views in a dictionary keyed
                // by view id, so there only one view can receive it.
                foreach (PhotonView view in views)
                {
                    PunCalls.ExecuteRpc(view, methodName, args, new PhotonMessageInfo(sender, view));
                }
            });
        }

        void IPunPeer.ReceiveStream(PhotonPlayer sender, int viewId, object[] values)
        {
            Room room = Room;
            PunServer.Post(() =>
            {
                if (Room != room)
                {
                    return;
                }
                foreach (PhotonView view in FindViews(viewId))
                {
                    if (!view.isMine)
                    {
                        PunCalls.Serialize(view, new PhotonStream(false, values), new PhotonMessageInfo(sender, view));
                    }
                }
            });
        }

        void IPunPeer.OwnershipChanged(int viewId, PhotonPlayer newOwner)
        {
            Room room = Room;
            PunServer.Post(() =>
            {
                if (Room != room)
                {
                    return;
                }
                foreach (PhotonView view in FindViews(viewId))
                {
                    view.ownerId = newOwner.ID;
                }
            });
        }

        private static List<PhotonView> FindViews(int viewId)
        {
            List<PhotonView> list = new List<PhotonView>();
            foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
            {
                if (view != null && view.viewID == viewId)
                {
                    list.Add(view);
                }
            }
            return list;
        }
    }
}
