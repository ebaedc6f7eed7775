// Stand-in for Room (Photon Unity Networking 1): a room on the in-process server, shared by every client in it.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using PhotonStandIn;

public class Room
{
    internal readonly List<IPunPeer> Members = new List<IPunPeer>();
    internal readonly TypedLobby Lobby;
    internal readonly string[] PropertiesListedInLobby;
    internal int MasterClientId;
    internal int LastActorId;

    internal Room(string name, RoomOptions options, TypedLobby lobby)
    {
        Name = name;
        IsOpen = options.IsOpen;
        IsVisible = options.IsVisible;
        MaxPlayers = options.MaxPlayers;
        CustomProperties = new Hashtable();
        if (options.CustomRoomProperties != null)
        {
            foreach (KeyValuePair<object, object> pair in options.CustomRoomProperties)
            {
                CustomProperties[pair.Key] = pair.Value;
            }
        }
        PropertiesListedInLobby = options.CustomRoomPropertiesForLobby ?? new string[0];
        Lobby = lobby ?? new TypedLobby();
    }

    public string Name { get; private set; }
    /// <summary>
    /// Setting IsOpen or IsVisible changes the one shared Room at once for every client in it; PUN
    /// instead sends the change to the server as a room property.
    /// </summary>
    public bool IsOpen { get; set; }
    public bool IsVisible { get; set; }

    // 0: no limit.
    public int MaxPlayers { get; private set; }

    public int PlayerCount
    {
        get { return Members.Count; }
    }

    public Hashtable CustomProperties { get; private set; }

    internal bool IsFull
    {
        get { return MaxPlayers > 0 && Members.Count >= MaxPlayers; }
    }

    internal bool HasActor(int actorId)
    {
        foreach (IPunPeer peer in Members)
        {
            if (peer.Player.ID == actorId)
            {
                return true;
            }
        }
        return false;
    }

    public override string ToString()
    {
        return "Room: '" + Name + "' " + (IsVisible ? "visible" : "hidden") + "," + (IsOpen ? "open" : "closed") + " " + PlayerCount + "/" + MaxPlayers + " players.";
    }
}
