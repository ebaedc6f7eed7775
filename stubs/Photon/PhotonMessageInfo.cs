// Stand-in for PhotonMessageInfo (Photon Unity Networking 1): who sent an RPC or a serialized update, and for which view.
public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer player, PhotonView view)
    {
        sender = player;
        photonView = view;
    }

    public override string ToString()
    {
        return "[PhotonMessageInfo: Sender='" + sender + "' View=" + (photonView == null ? "-" : photonView.viewID.ToString()) + "]";
    }
}
