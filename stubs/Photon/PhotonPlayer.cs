// Stand-in for PhotonPlayer (Photon Unity Networking 1): a client as seen in a room (actor number, nickname, user id).
public class PhotonPlayer
{
    public PhotonPlayer(int actorId, string nickName, string userId)
    {
        ID = actorId;
        NickName = nickName ?? string.Empty;
        UserId = userId;
    }

    // The actor number in the current room; -1 while not in a room.
    public int ID { get; internal set; }
    public string NickName { get; set; }
    public string UserId { get; internal set; }

    public override string ToString()
    {
        return "#" + ID.ToString("00") + " '" + NickName + "'";
    }
}
