// Stand-in for PhotonNetwork (Photon Unity Networking 1): the game's client of the in-process Photon server.
// The server is in stubs/Photon/StandIn; PhotonStandIn.PhotonServer and RemoteClient let a test play the other side.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using PhotonStandIn;

public static class PhotonNetwork
{
    public static bool autoJoinLobby
    {
        get { return PunServer.Local.AutoJoinLobby; }
        set { PunServer.Local.AutoJoinLobby = value; }
    }

    public static AuthenticationValues AuthValues
    {
        get { return PunServer.Local.AuthValues; }
        set { PunServer.Local.AuthValues = value; }
    }

    public static string playerName
    {
        get { return PunServer.Local.Player.NickName; }
        set { PunServer.Local.Player.NickName = value ?? string.Empty; }
    }

    public static PhotonPlayer player
    {
        get { return PunServer.Local.Player; }
    }

    public static bool connected
    {
        get { return PunServer.Local.State == ConnectionState.Connected; }
    }

    public static ConnectionState connectionState
    {
        get { return PunServer.Local.State; }
    }

    public static Room room
    {
        get { return PunServer.Local.Room; }
    }

    public static bool isMasterClient
    {
        get { return PunServer.Local.IsMasterClient; }
    }

    // Null until the first FindFriends answer arrives.
    public static List<FriendInfo> Friends
    {
        get { return PunServer.Local.Friends; }
    }

    /// <summary>
    /// gameVersion reaches LocalPeer but is not used there, so clients of any version meet; in PUN
    /// different game versions are kept apart.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        return PunServer.Local.ConnectUsingSettings(gameVersion);
    }

    public static void Disconnect()
    {
        PunServer.Local.Disconnect();
    }

    public static bool CreateRoom(string roomName)
    {
        return PunServer.Local.CreateRoom(roomName, null, null);
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return PunServer.Local.CreateRoom(roomName, roomOptions, typedLobby);
    }

    public static bool JoinRoom(string roomName)
    {
        return PunServer.Local.JoinRoom(roomName);
    }

    public static bool JoinRandomRoom()
    {
        return PunServer.Local.JoinRandomRoom(null, 0, null, null);
    }

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType,
        TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null)
    {
        // matchingType and expectedUsers are dropped here; PUN uses them to choose how rooms are
        // filled and to reserve slots for the listed users.
        return PunServer.Local.JoinRandomRoom(expectedCustomRoomProperties, expectedMaxPlayers, typedLobby, sqlLobbyFilter);
    }

    public static bool LeaveRoom()
    {
        return PunServer.Local.LeaveRoom();
    }

    public static bool FindFriends(string[] friendsToFind)
    {
        return PunServer.Local.FindFriends(friendsToFind);
    }
}
