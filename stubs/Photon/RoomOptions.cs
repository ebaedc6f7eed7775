// Stand-in for RoomOptions (Photon Unity Networking 1): the settings of a room being created.
using ExitGames.Client.Photon;

public class RoomOptions
{
    public bool IsVisible { get; set; } = true;
    public bool IsOpen { get; set; } = true;
    public byte MaxPlayers;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby = new string[0];
}
