// Stand-in for FriendInfo (Photon Unity Networking 1): one entry of PhotonNetwork.Friends after FindFriends.
public class FriendInfo
{
    public string Name { get; internal set; }
    public bool IsOnline { get; internal set; }
    public string Room { get; internal set; }

    public bool IsInRoom
    {
        get { return IsOnline && !string.IsNullOrEmpty(Room); }
    }

    public override string ToString()
    {
        return Name + "\t is: " + (!IsOnline ? "offline" : IsInRoom ? "playing" : "on master");
    }
}
